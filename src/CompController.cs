/*
 * Each frame turns this object toward _target and, when none of the four marker points is visible
 * to the main camera, activates the scanning-tip object held by the SLAM and recognition manager.
 * A point counts as visible only if its viewport position lies in the unit rect and between the
 * near and far clip planes.
 */
using UnityEngine;
using DG.Tweening;
using HiAR;
using UnityEngine.UI;

public class CompController : MonoBehaviour
{
    #region Public Properties
    public Transform _target;
    public Transform point1;
    public Transform point2;
    public Transform point3;
    public Transform point4;
    public SlamAndRecoManager _slamAndRecoManager = null;
    #endregion

    #region MonoBehaviour

    void Start()
    {
     
    }

    void Update()
    {

        this.gameObject.transform.LookAt(_target);

        bool isIn = IsAPointInACamera(Camera.main, point1.position)
            || IsAPointInACamera(Camera.main, point2.position)
            || IsAPointInACamera(Camera.main, point3.position)
            || IsAPointInACamera(Camera.main, point4.position);

        // Only ever activates the tip. Nothing here hides it again.
        if (!isIn) {
			_slamAndRecoManager.TheScanningTipOfTiaoqiamu.SetActive(true);

		}
    }
    #endregion

    #region Methods

    private bool IsAPointInACamera(Camera cam, Vector3 worldPos) {

		bool result = false;
		Vector3 posViewport = cam.WorldToViewportPoint(worldPos);
		Debug.Log("posviewport" + posViewport.ToString());

		// Contains(Vector3) tests only x and y, so a point behind the camera can pass here. The z
		// check below rules that case out.
		result = new Rect(0, 0, 1, 1).Contains(posViewport);

		Debug.Log("resultl"+result);

		bool result2 = false;
		if (posViewport.z > cam.nearClipPlane && posViewport.z <= cam.farClipPlane)
		{
			result2 = true;
		}
		bool result3 = result && result2;
		Debug.Log("result:" + result3);

		return result3;
        
    }
    #endregion
}
