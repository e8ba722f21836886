using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Explicit values must match the HiAR library's numbering; reordering members changes their
/// meaning.
/// </summary>
public enum GYROSCOPESTATE{
	GyroScopeState_ON=0,       
	GyroScopeState_OFF=1
}; 

public enum Eye
{
    LeftEye = 0,
    RightEye = 1
};

public enum HiarSlamImageFormat
{
    HIAR_SLAM_IMAGE_FORMAT_GRAY = 0,      /**< GRAY image, one channel */
    HIAR_SLAM_IMAGE_FORMAT_NV21 = 1,      /**< android format  */
    HIAR_SLAM_IMAGE_FORMAT_BGR = 2,      /**< BRG image, three channels */
    HIAR_SLAM_IMAGE_FORMAT_BGRA = 3,     /**< BGRA image, four channels */
    HIAR_SLAM_IMAGE_FORMAT_RGB = 4,      /**< RGB image, three channels */
    HIAR_SLAM_IMAGE_FORMAT_RGBA = 5,     /**< RGBA image, four channels */
    HIAR_SLAM_IMAGE_FORMAT_RGB_UNITY = 6,   /**< RGB image in Unity, three channels */
    /// <summary>
    /// Unnumbered members continue from 6, so these are 7, 8 and 9.
    /// </summary>
    HIAR_SLAM_IMAGE_FORMAT_RGBA_UNITY,   /**< RGBA image in Unity, four channels */
    HIAR_SLAM_IMAGE_FORMAT_BGR_UNITY,    /**< BGR image in Unity, three channels */
    HIAR_SLAM_IMAGE_FORMAT_BGRA_UNITY,   /**< BGRA image in Unity, four channels */
};

public enum HiarSlamState
{
    /// <summary>
    /// Only HIAR_SLAM_STATE_SUCCESSFUL carries a usable pose.
    /// </summary>
    HIAR_SLAM_STATE_WAIT_FOR_INIT = -1,    /**< engine is starting initialization, result is meaningless! */
    HIAR_SLAM_STATE_WAIT_FOR_RECOG_IMAGE = 0,     /**< msg wfi, the engine is waiting for an input image for recognition */
    HIAR_SLAM_STATE_START = 1,                    /**< engine is starting with slam, result is meaningless! */
    HIAR_SLAM_STATE_SUCCESSFUL = 2,               /**< tracking is successful */
    HIAR_SLAM_STATE_LOST = 3,                     /**< tracking is failed */
};

/// <summary>
/// Sequential layout of four uints gives 16 bytes in native order.
/// </summary>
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
    /// Marshalled by value as exactly 16 floats (4×4). The array must have length 16.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 4, ArraySubType = UnmanagedType.R4)]
    public float[] poseArray_CV;              /**< pose data, right handed coordinate system*/
};
