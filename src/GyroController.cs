using UnityEngine;

public class GyroController : MonoBehaviour
{
    bool draw = false;
    bool gyinfo = false;

    Gyroscope gyro;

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
        gyro = Input.gyro; //获取陀螺仪

        if (ison)
        {
            gyro.enabled = true;
        }
        else
        {
            gyro.enabled = false;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (gyinfo)
        {
            Vector3 angles = gyro.attitude.eulerAngles;
            angles = new Vector3(-angles.x, -angles.y, angles.z);

            transform.eulerAngles = angles;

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
