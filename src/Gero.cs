/*
 * Drives this object's local rotation from the device gyroscope. Start first puts an empty
 * camParent between this object and its parent, so a fixed 90° tilt can sit on camParent in
 * LandscapeLeft.
 */
using UnityEngine;

public class Gero : MonoBehaviour {
	
	private bool gyroBool;
	private Gyroscope gyro;
	private Quaternion rotFix;
	
	void Start() {
		Transform cameraTransform = this.transform.parent;
		GameObject emptyParent = new GameObject("camParent");
		emptyParent.transform.position = this.transform.position;
		this.transform.parent = emptyParent.transform;
		emptyParent.transform.parent = cameraTransform;
		
		gyroBool = SystemInfo.supportsGyroscope;
		
		if (gyroBool) {
			gyro = Input.gyro;
			gyro.enabled = true;
		
			if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
				emptyParent.transform.eulerAngles = new Vector3(90, 0, 0);
			} 
						
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		} else {
			print("NO GYRO");
		}
	}
	
	void Update() {
		
		if(gyroBool == true) {

			rotFix = gyro.attitude;
			
			// Negating x and y turns the gyroscope's right-handed attitude into Unity's
			// left-handed rotation.
			rotFix.x *= -1;
			rotFix.y *= -1;

			this.transform.localRotation = rotFix;
		}
		
	}

}
