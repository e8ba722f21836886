/*
 * On Android, Awake copies two bundled files from StreamingAssets into persistentDataPath, and
 * Start calls LoadingScene on the current Android activity. Each file is copied by its own
 * coroutine, and the two may finish in either order. Because of ExecuteInEditMode, Awake also runs
 * in the editor, where the platform check skips the copy.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[ExecuteInEditMode]
public class Initialize : MonoBehaviour {

    void Awake() {
        copyFileToPersistentDataPath();
    }

    /// <summary>
    /// 将文件拷贝到persistentData文件目录 
    /// </summary>
    public void copyFileToPersistentDataPath() {
        if (Application.platform == RuntimePlatform.Android) {
            StartCoroutine(copyFile_Android("HiARRecog.jpg"));
            StartCoroutine(copyFile_Android("HiARVoc.dat"));
        }
    }

    void Start()
    {

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                //调用android的
                jo.Call("LoadingScene");
            }
        }
    }

    
        IEnumerator copyFile_Android(  string  fileName ) {
        // Streaming Assets
        WWW w = new WWW(Application.streamingAssetsPath + "/" + fileName);
        // Resumes only after the read has finished, so w.error and w.bytes are ready below.
        yield return w;
        if (w.error == null) {
            FileInfo info = new FileInfo(Application.persistentDataPath + "/" + fileName);

            // An existing file is never overwritten, so later launches keep the first copy.
            if (!info.Exists) {
                FileStream filestream = info.OpenWrite();
                filestream.Write(w.bytes, 0, w.bytes.Length);
                filestream.Flush();
                filestream.Close();
                filestream.Dispose();
                Debug.Log("CopyTxt Success!\nPath: ======> " + (Application.persistentDataPath + fileName));
            }
        }
        else {
            Debug.Log("Error : ======> " + w.error);
        }

    }

   
}
