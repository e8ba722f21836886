using UnityEngine;

public class GyroController : MonoBehaviour
{
    bool draw = false;
    bool gyinfo = false;

    Gyroscope go;

    // Use this for initialization
    void Start()
    {

    }
    //关闭或开启陀螺仪使能
    public void SetGyroEnable(bool ison)
    {
        // gyinfo is only set here, so until the first call Update ignores the gyro and OnGUI shows
        // the failure label. Disabling clears gyinfo again, and Update stops applying the attitude.
        gyinfo = SystemInfo.supportsGyroscope && ison; //判断设备是否支持陀螺仪
        go = Input.gyro; //获取陀螺仪

        if (ison)
        {
            go.enabled = true;
        }
        else
        {
            go.enabled = false;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (gyinfo)
        {
            Vector3 position = go.attitude.eulerAngles;
            position = new Vector3(-position.x, -position.y, position.z);

            transform.eulerAngles = position;

            transform.Rotate(Vector3.right * 90, Space.World);
            draw = false;
        }
        else
        {
            draw = true;
        }
    }

    void OnGUI()
    {
        if (draw)
        {
            // Shown whenever gyinfo is false, which covers devices without a gyroscope.
            GUI.Label(new Rect(100, 100, 100, 30), "启动失败");
        }
    }
}
