/*
 * Receives JSON from the Android host through messageForAndroid and applies its fields to the UI.
 * Scene code "31" opens the Tangka scene at once, while "32" arms a tilt check. The button
 * handlers flip local state, animate with DOTween and send a numeric code to the current Android
 * activity's "message" method. Update watches the accelerometer while scene 32 is armed, and opens
 * the Tiaoqiamu scene after the tilt is held for intervalTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Holds the last received values as strings. Some JSON keys differ from the field names: imgURL
/// fills ImaUrl, and buttonStatus keys "2" and "4" fill Audio and Favor.
/// </summary>
public class JsonForData
{
    public string Audio = string.Empty;
    public string Favor = string.Empty;
    public string ImaUrl = string.Empty;
    public string title = string.Empty;
    public string detail = string.Empty;
    public string subtitle = string.Empty;
    public string sceneCode = string.Empty;
    public string shareDisplay = string.Empty;
    public string textEnable = string.Empty;
    public string AudioDisplay = string.Empty;
}

public class TKPageController : MonoBehaviour
{
    #region UI Image Component
    public Sprite s_ON;
    public Sprite s_OFF;
    public Image Sound;
    /// <summary>
    /// Sound starts on and Like off; a message containing buttonStatus overwrites both.
    /// </summary>
    private bool SoundIson = true;
    public Sprite l_ON;
    public Sprite l_OFF;
    public Image Like;
    private bool LikeIson = false;
    public RectTransform Navigation;
    public RectTransform Retweet;
    public RectTransform Back;
    #endregion

    JsonForData _Jdata = new JsonForData();
    public Vector3 scaleSize;
    public float scaleTime;
    public GameObject TipsForTiaoqiamu;
    public SlamAndRecoManager _SlamAndRecoManager;
    public UIController _uicontroller;
    public RawImage _urlPic;
    public Text _title;
    public Text _subtitle;
    public Text _detail;

    /// <summary>
    /// Seconds the tilt must be held before the Tiaoqiamu scene opens.
    /// </summary>
    float intervalTime = 1f;
    float currentTime;

    /// <summary>
    /// Arms the tilt check. It is set by a scene 32 message and by ErrorOfTiaoqiamu, and cleared
    /// when the scene opens.
    /// </summary>
    public bool isGyro;
    public GameObject shaidafoTip;
    public GameObject tiaoqiamuTip;

    void Start()
    {
    }

    /// <summary>
    /// A null argument only logs the failure, and nothing is changed.
    /// </summary>
    public void messageForAndroid(string jsons = null)
    {
        Debug.Log("unityJson=========================>" + jsons);
        if (jsons != null)
        {
            //Json数据解析
            // Malformed JSON throws here, before any value is applied.
            JsonData data = JsonMapper.ToObject(jsons);
            // A new object for each message means fields absent from this message go back to
            // empty. A missing sceneCode therefore stops the tilt check in Update.
            _Jdata = new JsonForData();



            if (data.ContainsKey("sceneCode"))
            {
                _Jdata.sceneCode = data["sceneCode"].ToString();
                // Other codes are stored but trigger nothing else here.
                if (_Jdata.sceneCode == "31")//唐卡
                {
                    _SlamAndRecoManager.openTheTangkaScene();
                }
                else if (_Jdata.sceneCode == "32")//跳恰木
                {
                    isGyro = true;//陀螺仪开关

                }
                Debug.Log("Json接收========>sceneCode:" + _Jdata.sceneCode);

            }
            else
            {
                Debug.Log("没有场景编号");
            }

            if (data.ContainsKey("imgURL"))
            {
                _Jdata.ImaUrl = data["imgURL"].ToString();
                // The image downloads in a coroutine, and the texture is replaced only when the
                // download succeeds.
                StartCoroutine(SetUrlPic(_Jdata.ImaUrl));
                Debug.Log("Json接收========>imgURL:" + _Jdata.ImaUrl);
            }
            else
            {
                Debug.Log("没有图片URL");
            }
            if (data.ContainsKey("buttonStatus"))
            {
                // For example, {"buttonStatus":{"2":"1","4":"0"}} turns sound on and like off.
                _Jdata.Audio = data["buttonStatus"]["2"].ToString();
                SoundIson = BooleanAttribute(_Jdata.Audio);
                // Sets the sprite at once, without the scale animation that button presses use.
                SetOBJState(SoundIson, Sound, s_ON, s_OFF);
                Debug.Log("Json接收========>Audio:" + _Jdata.Audio);
            }
            else
            {
                Debug.Log("没有声音状态");
            }
            if (data.ContainsKey("buttonStatus"))
            {
                _Jdata.Favor = data["buttonStatus"]["4"].ToString();
                LikeIson = BooleanAttribute(_Jdata.Favor);
                SetOBJState(LikeIson, Like, l_ON, l_OFF);
                Debug.Log("Json接收========>Favor:" + _Jdata.Favor);
            }
            else
            {
                Debug.Log("没有收藏状态");
            }
            if (data.ContainsKey("title"))
            {
                _Jdata.title = data["title"].ToString();
                _title.text = _Jdata.title;

                Debug.Log("Json接收========>title:" + _Jdata.title);
            }
            else
            {
                Debug.Log("没有标题");
            }
            if (data.ContainsKey("subtitle"))
            {
                _Jdata.subtitle = data["subtitle"].ToString();
                _subtitle.text = _Jdata.subtitle;

                Debug.Log("Json接收========>subtitle:" + _Jdata.subtitle);
            }
            else
            {
                Debug.Log("没有副标题");
            }
            if (data.ContainsKey("detail"))
            {
                _Jdata.detail = data["detail"].ToString();
                _detail.text = _Jdata.detail;

                Debug.Log("Json接收========>detail:" + _Jdata.detail);
            }
            else
            {
                Debug.Log("没有正文");
            }

            if (data.ContainsKey("shareDisplay"))
            {
                _Jdata.shareDisplay = data["shareDisplay"].ToString();
                // "1" shows the share button; any other value hides it.
                setShareDisplay(BooleanAttribute(_Jdata.shareDisplay));
                Debug.Log("Json接收========>shareDisplay:" + _Jdata.shareDisplay);
            }
            else
            {
                Debug.Log("分享按钮不设置");
            }

            if (data.ContainsKey("textEnable"))
            {
                _Jdata.textEnable = data["textEnable"].ToString();
                //设置唐卡M
                setTextEnable(BooleanAttribute(_Jdata.textEnable));
                Debug.Log("Json接收========>textEnable:" + _Jdata.textEnable);
            }
            else
            {
                Debug.Log("正文开关不设置");
            }

            if (data.ContainsKey("AudioDisplay"))
            {
                _Jdata.AudioDisplay = data["AudioDisplay"].ToString();
                setAudioDisplay(BooleanAttribute(_Jdata.AudioDisplay));
                Debug.Log("Json接收========>AudioDisplay:" + _Jdata.AudioDisplay);
            }
            else
            {
                Debug.Log("声音开关不设置");
            }


            Debug.Log("Json接收========>>" + jsons);
        }
        else
        {
            Debug.Log("Json接收失败");
        }
    }

    void setShareDisplay(bool ison)
    {
        Retweet.gameObject.SetActive(ison);
    }
    void setTextEnable(bool ison)
    {
        _uicontroller.SetTangKa(ison);
    }
    void setAudioDisplay(bool ison)
    {
        Sound.gameObject.SetActive(ison);
    }
    void Update()
    {
        //gyroscope检测
        if (isGyro == true && _Jdata.sceneCode == "32")
        {
            //0.835994< Input.acceleration.x >0.603923
            if ((Input.acceleration.x > 0.6f) && (Input.acceleration.x < 1.1f))
            {
                if (Input.acceleration.z < 0)
                {
                    currentTime += Time.deltaTime;
                    _SlamAndRecoManager.TheScanningTipOfTiaoqiamu.SetActive(false);
                    if (currentTime > intervalTime)
                    {
                        Debug.Log(" 准备进入");
                        // isGyro is cleared before the scene opens, so it opens once. The return
                        // skips the reset below.
                        isGyro = false;
                        currentTime = 0;
                        _SlamAndRecoManager.openTheTiaoqiamuScene();
                    }
                    return;
                }
            }
            // Any frame outside the tilt window restarts the timer and shows the scan tip again.
            currentTime = 0;
            _SlamAndRecoManager.TheScanningTipOfTiaoqiamu.SetActive(true);
        }

    }


    /// <summary>
    /// Only the exact string "1" is true; "true", " 1" and null all give false.
    /// </summary>
    bool BooleanAttribute(string _bool)
    {
        if (_bool == "1")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator SetUrlPic(string url)
    {
        WWW www = new WWW(url);

        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            _urlPic.texture = www.texture;
        }
    }

    /// <summary>
    /// Codes sent to the activity: 2 sound, 4 like, 6 navigation, 5 retweet and 1 back.
    /// </summary>
    public void SetSound()
    {
        SoundIson = !SoundIson;
        OBJState(SoundIson, Sound, s_ON, s_OFF);

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("message", "2");
    }

    public void SetLike()
    {
        LikeIson = !LikeIson;
        OBJState(LikeIson, Like, l_ON, l_OFF);

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("message", "4");
    }

    public void SetNavigation()
    {
        DoAnimator(Navigation);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("message", "6");
        Debug.Log("Navigation...");
    }
    public void SetRetweet()
    {
        DoAnimator(Retweet);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("message", "5");
        Debug.Log("Retweet...");
    }

    /// <summary>
    /// Clearing sceneCode stops the tilt check. resetScene then tears down both scenes before
    /// Android is told.
    /// </summary>
    public void SetBack()
    {
        DoAnimator(Back);
        _Jdata.sceneCode = string.Empty;
        _SlamAndRecoManager.resetScene();
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("message", "1");

        Debug.Log("Back...");
    }

    private void DoAnimator(RectTransform _target)
    {
        // Scales up to scaleSize, then back to one, taking twice scaleTime in total.
        _target.DOScale(scaleSize, scaleTime).OnComplete(() =>
        {
            _target.DOScale(Vector3.one, scaleTime);
        });
    }

    private bool OBJState(bool ison, Image img, Sprite on, Sprite off)
    {

        bool reBool = false;
        // The sprite is swapped only when the scale-up tween completes, at the midpoint of the
        // animation.
        img.GetComponent<RectTransform>().DOScale(scaleSize, scaleTime).OnComplete(() =>
        {
            if (ison)
            {
                img.sprite = on;
                reBool = true;
            }
            else
            {
                img.sprite = off;
                reBool = false;
            }
            img.GetComponent<RectTransform>().DOScale(Vector3.one, scaleTime);
        });

        return reBool;
    }
    private void SetOBJState(bool ison, Image img, Sprite on, Sprite off)
    {
        if (ison)
        {
            img.sprite = on;
        }
        else
        {
            img.sprite = off;
        }
        img.GetComponent<Image>().sprite = img.sprite;
    }

}
