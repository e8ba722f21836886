/*
 * Turns this object to face _mianC every frame, and hides TheScanningTipOfTangka once the object's
 * position is inside _cam's viewport and clip range.
 */
using UnityEngine;

public class ShaiDaFoManager : MonoBehaviour
{
    public Transform _mianC;
    public Camera _cam;
    public HiAREngineMonoBehaviour _hiar;
    public SlamAndRecoManager _SlamAndRecoManager;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        var lookDirection = _mianC.position - transform.position;
        Quaternion newTarget = Quaternion.LookRotation(lookDirection);
        transform.rotation = newTarget;
		
		if( IsAPointInACamera(_cam, transform.position) )		
		{			
			_SlamAndRecoManager.TheScanningTipOfTangka.SetActive(false);
		}
    }
	
		///<summary>
 ///点是否在摄象机的范围之内, 如果点与摄象机的连线被物体阻挡，依然会返回true
 ///</summary>
 private bool IsAPointInACamera(Camera cam, Vector3 worldPos ){
  //看这个点是否在摄象机的顶底左右前后六个平面的范围之内
  Vector3 viewPos = cam.WorldToViewportPoint( worldPos );
  // Rect.Contains with a Vector3 tests only x and y, so depth is checked separately below.
  bool inner = new Rect(0, 0, 1, 1).Contains( viewPos );
  
  //看这个点是否在摄象机range的范围之内，如果开启了fog，超出fog浓度达到100%范围的物体是看不到的
  bool inF = false;
  // A point behind the camera has negative z and fails here. For example, viewport (0.5, 0.5, -2)
  // returns false.
  if( viewPos.z >  cam.nearClipPlane && viewPos.z <= cam.farClipPlane) {
            inF = true; 
        } 
  return inner && inF;
 }
	

}
