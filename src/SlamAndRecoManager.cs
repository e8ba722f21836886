/*
 * Switches between two AR scenes. The Tangka scene uses the recognizer plus the gyro; the
 * Tiaoqiamu scene uses SLAM. Both open methods reset everything first, then show the model and
 * scan tip and start their engines. HiAREngine calls the success and defeated callbacks on every
 * processed frame to show, move or hide the models. The error methods show a message once, and the
 * ErrorOf methods dismiss it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlamAndRecoManager : MonoBehaviour
{
    public GameObject Tiaoqiamu;
    public GameObject Tangka;
    public GameObject TheScanningTipOfTangka;
    public GameObject TheScanningTipOfTiaoqiamu;
    public GameObject TheErrorMessageOfTangka;
    public GameObject TheErrorMessageOfTiaoqiamu;
    public GyroController _Gyro;
    public HiAREngineMonoBehaviour _hiar;
    public Camera _tangkaCamera;
    public TKPageController _control;
    // Use this for initialization
    void Start()
    {

    }

    public void openTheTangkaScene()
    {
        // Resetting first clears anything left from the other scene. Recognition then starts at
        // once, while the gyro waits for its coroutine.
        resetScene();
        Debug.Log("sye+检测是否开启唐卡");
        Tangka.SetActive(true);
        Debug.Log("sye+显示模型唐卡");
        TheScanningTipOfTangka.SetActive(true);
        Debug.Log("sye+显示唐卡扫描线");
        // The gyro is enabled 0.2 s later, after resetScene has disabled it in this frame. A reset
        // within 0.2 s stops the coroutine, so the gyro stays off.
        StartCoroutine(startGyro());
        Debug.Log("sye+开启陀螺仪");
        _hiar.RecoIsStart = true;
        Debug.Log("sye+开启唐卡识别");
    }

    public void openTheTiaoqiamuScene()
    {

        Debug.Log("sye+进入跳恰木1");
        resetScene();
        Debug.Log("sye+检测是否开启跳恰木");
        Tiaoqiamu.SetActive(true);
        Debug.Log("sye+显示跳恰木模型");
        TheScanningTipOfTiaoqiamu.SetActive(true);
        Debug.Log("sye+显示跳恰木扫描线");
        // The handle is created now, but SlamIsStart is only set after 0.2 s, so no frame is
        // processed before then. A reset in between stops the coroutine and destroys the handle.
        _hiar.SetSlamState(true);
        StartCoroutine(startSlam());
        Debug.Log("sye+显示跳恰木Slam");
    }
    #region IEnumeratorFunc
    IEnumerator startGyro()
    {
        yield return new WaitForSeconds(0.2f);
        _Gyro.SetGyroEnable(true);
    }
    IEnumerator startSlam()
    {
        yield return new WaitForSeconds(0.2f);
        _hiar.SlamIsStart = true;
    }
    #endregion
    #region resetFunction
    /// <summary>
    /// Shared by both open methods and by the back button. It stops the delayed gyro and SLAM starts,
    /// turns off recognition, SLAM and the gyro, and hides every model, tip and error message.
    /// </summary>
    public void resetScene()
    {
        StopAllCoroutines();
        SlamAndRecoReset();
        Debug.Log("sye+状态");
        gyroReset();
        Debug.Log("sye+关闭陀螺仪");
        modelReset();
        Debug.Log("sye+模型重置");
        // Also clears HiAREngine.HasSlamFound.
        _hiar.SetSlamState(false);
    }
    void modelReset()
    {
        Tiaoqiamu.SetActive(false);
        Tangka.SetActive(false);
        TheScanningTipOfTangka.SetActive(false);
        TheScanningTipOfTiaoqiamu.SetActive(false);
        TheErrorMessageOfTangka.SetActive(false);
        TheErrorMessageOfTiaoqiamu.SetActive(false);
    }
    void SlamAndRecoReset()
    {
        _hiar.RecoIsStart = false;
        _hiar.SlamIsStart = false;
    }
    void gyroReset()
    {
        _Gyro.SetGyroEnable(false);
    }
    #endregion
    #region errorFunction
    public void ErrorMessageOfTangka()
    {
        // Makes the repeated per-frame calls after the time limit do nothing once the message is
        // visible.
        if (TheErrorMessageOfTangka.activeInHierarchy == true)
        {
            return;
        }

        Tangka.SetActive(false);
        TheScanningTipOfTangka.SetActive(true);
        TheErrorMessageOfTangka.SetActive(true);
    }

    public void ErrorOfTangka()
    {
        TheErrorMessageOfTangka.SetActive(false);
        // Zeroing the engine's timer means the message reappears only after another full
        // lostTimeLimit of misses.
        _hiar.tangkaIsLostCurrentTime = 0;
    }

    public void ErrorMessageOfTiaoqiamu()
    {
        if (TheErrorMessageOfTiaoqiamu.activeInHierarchy == true)
        {
            return;
        }
        Tiaoqiamu.SetActive(false);
        TheScanningTipOfTiaoqiamu.SetActive(true);
        TheErrorMessageOfTiaoqiamu.SetActive(true);
    }
    public void ErrorOfTiaoqiamu()
    {
        TheErrorMessageOfTiaoqiamu.SetActive(false);
        // isGyro lets TKPageController's tilt check open the scene again, but only while its
        // sceneCode is "32". SLAM is destroyed; SlamIsStart stays true, yet Update skips SLAM
        // while the handle is zero.
        _control.isGyro = true;
        Tiaoqiamu.SetActive(false);
        _hiar.SetSlamState(false);
    }
    #endregion
    #region recoCallback
    public void recoSuccessCallBack()
    {
        if (Tangka.activeInHierarchy == false)
            Tangka.SetActive(true);

        // The position follows the latest recognized rectangle on every successful frame.
        Tangka.transform.position = _hiar.convertShaidafo();
        TheScanningTipOfTangka.SetActive(false);
    }


    public void recoDefeatedCallBack()
    {
        // The model is moved far off to x = 10000 rather than deactivated, and the Tangka camera's
        // rotation is zeroed.
        Tangka.transform.position = new Vector3(10000, 0, 0);
        _tangkaCamera.transform.eulerAngles = Vector3.zero;
        if (TheScanningTipOfTangka.activeInHierarchy == false)
        {
            TheScanningTipOfTangka.SetActive(true);
        }
    }
    #region slamCallBack
    public void slamSuccessCallBack()
    {
        if (Tiaoqiamu.activeInHierarchy == false)
            Tiaoqiamu.SetActive(true);
    }

    public void slamDefeatedCallBack()
    {
        // Hidden on every lost frame and shown again on the next successful one.
        Tiaoqiamu.SetActive(false);
    }
    #endregion
    #endregion

}
