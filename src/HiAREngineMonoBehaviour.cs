using UnityEngine;
using UnityEngine.UI;
using HiAR;

/// <summary>
/// HiAR的引擎类
/// </summary>
public class HiAREngineMonoBehaviour : HiAREngine
{
    #region Private Properties

    #endregion

    #region MonoBehaviour

    #endregion

    #region Methods

    /// <summary>
    /// 退出应用回调函数
    /// </summary>
    void LateUpdate()
    {
        // On Android the back key arrives as KeyCode.Escape, so the hardware back button quits the
        // app.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// 下载内容开始回调
    /// </summary>
    void DownLoadAssetsStart() {
        Debug.Log("start");
    }

    /// <summary>
    /// 下载内容进度回调
    /// </summary>
    /// <param name="progress">下载进度</param>
    void DownLoadAssetsProgress(float progress) {
        Debug.Log(progress);
    }

    /// <summary>
    /// 下载内容完成回调
    /// </summary>
    void DownLoadAssetsComplete() {
        Debug.Log("complete");
    }

    #endregion
}
