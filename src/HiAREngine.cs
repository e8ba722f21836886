/*
 * Takes each new webcam frame, pins its pixels and passes them to a native SLAM tracker and a
 * native image recognizer, then reports the results to SlamAndRecoManager. Start opens the camera
 * and loads the recognizer model. SetSlamState creates or destroys the native SLAM handle. The
 * public SlamIsStart and RecoIsStart flags, set by other scripts, decide which processors run in
 * Update. Each processor keeps a loss timer that grows with Time.deltaTime on failed frames and
 * raises an error callback once it passes lostTimeLimit. The sequential-layout structs are passed
 * to the native plugin by reference, so their field order and sizes must stay as they are.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using HiAR;

public enum GYROSCOPESTATE{
	GyroScopeState_ON=0,       
	GyroScopeState_OFF=1
}; 

public enum SPECIES
{
    ShaiDaFo,
    ActComp,
    NULL
};

public enum SLAMISON
{
    SLAM_ON,
    SLAM_OFF
};

public enum Eye
{
    LeftEye = 0,
    RightEye = 1
};

/// <summary>
/// These numbers go to the native side as image.format. Frames from GetPixels32 have four bytes per
/// pixel and are tagged RGBA_UNITY, which takes the implicit value 7.
/// </summary>
public enum HiarSlamImageFormat
{
    HIAR_SLAM_IMAGE_FORMAT_GRAY = 0,      /**< GRAY image, one channel */
    HIAR_SLAM_IMAGE_FORMAT_NV21 = 1,      /**< android format  */
    HIAR_SLAM_IMAGE_FORMAT_BGR = 2,      /**< BRG image, three channels */
    HIAR_SLAM_IMAGE_FORMAT_BGRA = 3,     /**< BGRA image, four channels */
    HIAR_SLAM_IMAGE_FORMAT_RGB = 4,      /**< RGB image, three channels */
    HIAR_SLAM_IMAGE_FORMAT_RGBA = 5,     /**< RGBA image, four channels */
    HIAR_SLAM_IMAGE_FORMAT_RGB_UNITY = 6,   /**< RGB image in Unity, three channels */
    HIAR_SLAM_IMAGE_FORMAT_RGBA_UNITY,   /**< RGBA image in Unity, four channels */
    HIAR_SLAM_IMAGE_FORMAT_BGR_UNITY,    /**< BGR image in Unity, three channels */
    HIAR_SLAM_IMAGE_FORMAT_BGRA_UNITY,   /**< BGRA image in Unity, four channels */
};

/// <summary>
/// Only SUCCESSFUL counts as found in ProcessSlam. Every other state, including the negative
/// WAIT_FOR_INIT, takes the lost path and advances the loss timer.
/// </summary>
public enum HiarSlamState
{
    HIAR_SLAM_STATE_WAIT_FOR_INIT = -1,    /**< engine is starting initialization, result is meaningless! */
    HIAR_SLAM_STATE_WAIT_FOR_RECOG_IMAGE = 0,     /**< msg wfi, the engine is waiting for an input image for recognition */
    HIAR_SLAM_STATE_START = 1,                    /**< engine is starting with slam, result is meaningless! */
    HIAR_SLAM_STATE_SUCCESSFUL = 2,               /**< tracking is successful */
    HIAR_SLAM_STATE_LOST = 3,                     /**< tracking is failed */
};

[StructLayout(LayoutKind.Sequential)]
public struct HiarSlamVersion
{
    public uint major;               /**< major version */
    public uint minor;               /**< minor version */
    public uint patch;               /**< patch version */
    public uint build;              /**< build version */
};

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct HiarSlamPose
{
    public HiarSlamState state;              /**< slam state */
    /// <summary>
    /// Marshalled as a fixed block of 16 four-byte floats. ProcessSlam allocates exactly 16 before
    /// each native call.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 4, ArraySubType = UnmanagedType.R4)]
    public float[] poseArray_CV;              /**< pose data, right handed coordinate system*/
};

/// <summary>
/// Runs the SLAM and the painting recognizer on each camera frame and reports to SlamAndRecoManager.
/// </summary>
public class HiAREngine : MonoBehaviour
{
    /// <summary>
    /// The same planes feed the GL projection conversion and every HiARCamera.initCamera call, so
    /// the projection and the cameras agree.
    /// </summary>
    private const float NearClipPlane = 0.1f;
    private const float FarClipPlane = 1000f;
    /// <summary>
    /// A recognition whose score is below this is treated as a miss. For example, a score of 0.49
    /// advances tangkaIsLostCurrentTime.
    /// </summary>
    private const float MinConfidence = 0.5f;

    /// <summary>
    /// Static, so any script can read the tracking status. It is cleared when SLAM is switched off.
    /// </summary>
    public static bool HasSlamFound = false;
    public static HiarSlamState LastSlamState = HiarSlamState.HIAR_SLAM_STATE_WAIT_FOR_INIT;
    public static bool ContentFlipH = false;
    public static bool ContentFlipV = false;

    /// <summary>
    /// When true, ProcessSlam still updates matPos but leaves the AR camera transforms untouched.
    /// </summary>
    public bool useSpliteScreen = false;
    public Matrix4x4 matPos;
    public bool SlamIsStart = false;
    public bool RecoIsStart = false;
    /// <summary>
    /// Public so that SlamAndRecoManager.ErrorOfTangka can zero it after the error message is
    /// dismissed.
    /// </summary>
    public float tangkaIsLostCurrentTime = 0;
    /// <summary>
    /// Seconds of continuous failure before an error callback. At 30 fps that is about 150 failed
    /// frames.
    /// </summary>
    public float lostTimeLimit = 5f;
    /// <summary>
    /// Depth in world units in front of the main camera at which a recognized object is placed.
    /// </summary>
    public float recoDistance = 3f;
    public SlamAndRecoManager _slamAndRecoManager;

    /// <summary>
    /// IntPtr.Zero means no tracker exists. SetSlamState and Update both check this before using
    /// the handle.
    /// </summary>
    private IntPtr slam = IntPtr.Zero;
    private float slamIsLostCurrentTime = 0;
    private bool recoIsBuilt = false;
    /// <summary>
    /// Starts as all zeros, so convertShaidafo called before any hit gives the viewport origin at
    /// recoDistance.
    /// </summary>
    private float[] recoRect = new float[5];
    private WebCamTexture webCam;
    /// <summary>
    /// Stays empty until SLAM is created, so pose updates loop over nothing before then.
    /// </summary>
    private HiARCamera[] arCameras = new HiARCamera[0];

    void Start()
    {
        // Update does nothing until this camera delivers its first frame.
        webCam = new WebCamTexture();
        webCam.Play();
        SetBuildReco(true);
    }

    void OnDestroy()
    {
        // Releases the native tracker when the component is destroyed.
        SetSlamState(false);
    }

    public void SetSlamState(bool ison)
    {
        // A repeated call with true is ignored while a handle exists, so the tracker is never
        // created twice.
        if (ison && slam == IntPtr.Zero)
        {
            hiarSlamCameraIntrinsics intrinsics;
            // The intrinsics of camera 0 feed both tracker creation and the projection matrix
            // below.
            SlamPlugin.hiarSlamGetSystemCameraIntrinsics(0, out intrinsics);
            // initType and slamMode come from PlayerPrefs, defaulting to 1 and 2. A non-zero
            // result is a failure.
            int result = SlamPlugin.hiarSlamCreate(PlayerPrefs.GetInt("initType", 1), Application.persistentDataPath, PlayerPrefs.GetInt("slamMode", 2), ref intrinsics, ref slam);
            if (result != 0)
            {
                Debug.LogError("hiarSlamCreate failed: " + result);
                slam = IntPtr.Zero;
                return;
            }
            // Clears lost time left over from an earlier session.
            slamIsLostCurrentTime = 0;
            float[] projectMatrixGL = new float[16];
            SlamPlugin.hiarSlamConvertCameraIntrinsicsToGL(NearClipPlane, FarClipPlane, ref intrinsics, projectMatrixGL);
            // The camera list is gathered only here. Cameras added later are not posed until SLAM
            // is created again.
            arCameras = FindObjectsOfType<HiARCamera>();
            foreach (HiARCamera arCamera in arCameras)
            {
                arCamera.initCamera(NearClipPlane, FarClipPlane, MathFunctions.MatrixFromFloatArray(projectMatrixGL), false);
            }
        }
        else if (!ison)
        {
            // Turning off without a handle is allowed; then only HasSlamFound is cleared.
            if (slam != IntPtr.Zero)
            {
                SlamPlugin.hiarSlamDestroy(slam);
                slam = IntPtr.Zero;
            }
            HasSlamFound = false;
        }
    }

    public void SetBuildReco(bool ison)
    {
        // The model loads once. Later calls with true do nothing while recoIsBuilt is set.
        if (ison && !recoIsBuilt)
        {
            NativePluginB.setNumThreadsForUnity(SystemInfo.processorCount);
            string path = Application.streamingAssetsPath + "/";
            // Only a zero return counts as success. Any other value leaves recoIsBuilt false, so
            // ProcessReco never runs.
            recoIsBuilt = NativePluginB.loadModelForUnity(path + "Recog.prototxt", path + "Recog.caffemodel", 0) == 0;
        }
        else if (!ison)
        {
            // No native call is made here. Clearing the flag only stops ProcessReco from being
            // reached.
            recoIsBuilt = false;
        }
    }

    /// <summary>
    /// The world point in front of the main camera at the centre of the last recognised rectangle.
    /// </summary>
    public Vector3 convertShaidafo()
    {
        // Uses the centre of the rectangle. For example, rect (0.2, 0.3, 0.4, 0.2) gives viewport
        // point (0.4, 0.4) at depth recoDistance.
        return Camera.main.ViewportToWorldPoint(new Vector3(recoRect[0] + recoRect[2] / 2, recoRect[1] + recoRect[3] / 2, recoDistance));
    }

    void Update()
    {
        // Frames without a new camera image are skipped entirely, so the loss timers only add the
        // deltaTime of frames that were processed.
        if (!webCam.didUpdateThisFrame)
            return;
        // Pinning stops the pixel array from moving while native code reads it through the raw
        // address. The finally block frees the pin even if a callback throws.
        GCHandle pixels = GCHandle.Alloc(webCam.GetPixels32(), GCHandleType.Pinned);
        try
        {
            // Both processors may run in the same frame on the same pinned buffer.
            if (SlamIsStart && slam != IntPtr.Zero)
            {
                ProcessSlam(pixels.AddrOfPinnedObject());
            }
            if (RecoIsStart && recoIsBuilt)
            {
                ProcessReco(pixels.AddrOfPinnedObject());
            }
        }
        finally
        {
            pixels.Free();
        }
    }

    private void ProcessSlam(IntPtr frame)
    {
        hiarSlamImage image = new hiarSlamImage();
        image.data = frame;
        image.width = webCam.width;
        image.height = webCam.height;
        image.format = HiarSlamImageFormat.HIAR_SLAM_IMAGE_FORMAT_RGBA_UNITY;
        // Only the first three of the 12 sensor slots are filled, with accelerometer values; the
        // rest stay zero. The gyro attitude goes separately as Euler angles in degrees.
        float[] sensor = new float[12];
        sensor[0] = Input.acceleration.x;
        sensor[1] = Input.acceleration.y;
        sensor[2] = Input.acceleration.z;
        Vector3 angles = Input.gyro.attitude.eulerAngles;
        hiarSlamImuData imu = new hiarSlamImuData(sensor, new float[] { angles.x, angles.y, angles.z });
        HiarSlamPose pose = new HiarSlamPose();
        pose.poseArray_CV = new float[16];
        // Fills pose.state and pose.poseArray_CV for this frame.
        SlamPlugin.hiarSlamProcessFrame(slam, ref image, ref imu, ref pose);

        LastSlamState = pose.state;
        HasSlamFound = pose.state == HiarSlamState.HIAR_SLAM_STATE_SUCCESSFUL;
        if (HasSlamFound)
        {
            slamIsLostCurrentTime = 0;
            float[] posArray = new float[16];
            // Turns the right-handed CV pose into a GL-style matrix, which is kept in matPos.
            SlamPlugin.hiarSlamConvertCameraExtrinsicsToGL(pose.poseArray_CV, posArray);
            matPos = MathFunctions.MatrixFromFloatArray(posArray);
            if (!useSpliteScreen)
            {
                // The inverse pose goes into each AR camera's local transform, so the cameras move
                // rather than the content.
                Matrix4x4 cameraPose = matPos.inverse;
                foreach (HiARCamera arCamera in arCameras)
                {
                    arCamera.transform.localPosition = MathFunctions.PositionFromMatrix(cameraPose);
                    arCamera.transform.localRotation = MathFunctions.QuaternionFromMatrix(cameraPose);
                }
            }
            _slamAndRecoManager.slamSuccessCallBack();
        }
        else
        {
            // Time adds up across consecutive lost frames. Once past the limit the error callback
            // fires on every lost frame, and ErrorMessageOfTiaoqiamu returns early while its
            // message is already shown.
            slamIsLostCurrentTime += Time.deltaTime;
            _slamAndRecoManager.slamDefeatedCallBack();
            if (slamIsLostCurrentTime > lostTimeLimit)
            {
                _slamAndRecoManager.ErrorMessageOfTiaoqiamu();
            }
        }
    }

    private void ProcessReco(IntPtr frame)
    {
        // One-element and five-element arrays receive the outputs of the two native calls.
        int[] sceneID = new int[1];
        float[] rect = new float[5];
        NativePluginB.predictImageForUnity(frame, webCam.width, webCam.height, 1, 0, sceneID);
        NativePluginB.getConfidenceScoreForUnity(frame, webCam.width, webCam.height, 0, rect);
        // Class 0 is the background; the rect holds x, y, width and height in viewport units, then the score.
        if (sceneID[0] > 0 && rect[4] >= MinConfidence)
        {
            // rect is allocated fresh on each call, so keeping the reference is enough.
            recoRect = rect;
            tangkaIsLostCurrentTime = 0;
            _slamAndRecoManager.recoSuccessCallBack();
        }
        else
        {
            tangkaIsLostCurrentTime += Time.deltaTime;
            _slamAndRecoManager.recoDefeatedCallBack();
            if (tangkaIsLostCurrentTime > lostTimeLimit)
            {
                _slamAndRecoManager.ErrorMessageOfTangka();
            }
        }
    }
}
