/*
 * Turns this transform to match the device gyro attitude every frame once Init has run. ObjON
 * places _ShaiDaFo at _Pos with that rotation.
 */
using UnityEngine;

public class TuoLuoYi : MonoBehaviour
{

    bool draw = false;
    public bool gyinfo = false;

    Gyroscope gyro;

    bool ison;
    public GameObject _ShaiDaFo;
    public Transform _Pos;

    void Start()
    {
    }

    public void Init()
    {

        gyinfo = SystemInfo.supportsGyroscope; //判断设备是否支持陀螺仪
        gyro = Input.gyro; //获取陀螺仪

        gyro.enabled = true;
        // The 0.1 s delay lets a few Update calls apply the attitude before _ShaiDaFo copies this
        // rotation.
        Invoke("ObjON", 0.1f);
    }

    public void ObjON()
    {
        draw = true;
        _ShaiDaFo.SetActive(true);
            _ShaiDaFo.transform.position = _Pos.position;
        _ShaiDaFo.transform.rotation = transform.rotation;
    }

    public void ObjOFF()
    {
        _ShaiDaFo.SetActive(false);
    }

    void Update()
    {
        if (gyinfo)
        {
            Vector3 angles = gyro.attitude.eulerAngles;
            // Negating x and y, then rotating 90 degrees about world X, maps the device attitude
            // onto this transform.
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
        GUILayout.Label("-------------" + Application.persistentDataPath);
    } 
}
