/*
 * Each frame, sets the camera depth to 2 while HiAREngine reports a SLAM target, and to 0 once
 * none has been seen for over 0.2 seconds, raising find on the first detection.
 */
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// ARCamera 的渲染层级随图片跟踪状态进行改变。
/// <para>图片丢失时，将相机的渲染层级（唯独层级）设置为 0，从而不影响其他相机的渲染顺序。</para>
/// <para>图片识别到时，层级则设置为 2，使得相机可以渲染到画面中。</para>
/// </summary>
public class CameraDepth : MonoBehaviour
{
    private Camera cam;
    private float _lastFound = 0;
    private float HideTimer = 0.2f;
    public UnityEvent find;
    private int count;
	public bool isFounded;
	private void Awake() {
		cam = GetComponent<Camera>();
	}
	void Start () {
	  cam.depth = 2;
	}

	void Update(){
		hideWhenLoseTarget();
	}
    /// <summary>
    /// 识别失败时隐藏相机渲染。
    /// </summary>
    private void hideWhenLoseTarget()
    {
        if (HiAREngine.HasSlamFound)
        {
            count++;
            // count grows on every found frame and is never reset, so find fires once per
            // component lifetime, not on each reacquisition.
            if (count == 1)
            {
                find.Invoke();
                isFounded = true;
            }
            _lastFound = Time.time;
            cam.depth = 2;
			isFounded = true;
        }
        else if (Time.time - _lastFound > HideTimer) 
        {
            cam.depth = 0.0f;
			isFounded = false;
        }
    }
}
