/*
 * Declares the P/Invoke entry points of the native SLAM library twice with identical signatures.
 * NativePlugin binds them to a library loaded by name, and NativePluginIM to symbols inside the
 * executable. hiarSlamCreate produces a session handle, which the frame, save and destroy calls
 * then take. Each function returns an int.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Bindings to the HiARSlam native library, which on Android is loaded as libHiARSlam.so.
/// </summary>
public class NativePlugin
{
    /// <summary>
    /// slam is passed by reference so that the native side can write the new session handle into
    /// it. filePath is marshalled as an ANSI string, the DllImport default.
    /// </summary>
    [DllImport("HiARSlam")]
    public static extern int hiarSlamCreate(int initType, string filePath, int slamMode, ref hiarSlamCameraIntrinsics ins, ref IntPtr slam);

    [DllImport("HiARSlam")]
    public static extern int hiarSlamProcessFrame(IntPtr slam, ref hiarSlamImage image, ref hiarSlamImuData imu, ref HiarSlamPose slamPos);

    [DllImport("HiARSlam")]
    public static extern int hiarSlamDestroy(IntPtr slam);

    /// <summary>
    /// The float arrays are blittable, so they are pinned during the call and anything the native
    /// side writes into them is visible afterwards. The caller must allocate them at the length the
    /// library expects.
    /// </summary>
    [DllImport("HiARSlam")]
    public static extern int hiarSlamConvertCameraIntrinsicsToGL(float nearPlane, float farPlane, ref hiarSlamCameraIntrinsics intrinsics, float[] projectMatrixGL);

    [DllImport("HiARSlam")]
    public static extern int hiarSlamConvertCameraExtrinsicsToGL(float[] extrinsics, float[] posArray);

    [DllImport("HiARSlam")]
    public static extern int hiarSlamGetVersion(out HiarSlamVersion version);

    [DllImport("HiARSlam")]
    public static extern int hiarSlamSaveAreaDesc(IntPtr slam, string savePath);

    /// <summary>
    /// intrinsics is an out parameter, so the native side fills it and it needs no value
    /// beforehand.
    /// </summary>
    [DllImport("HiARSlam")]
    public static extern int hiarSlamGetSystemCameraIntrinsics(int index, out hiarSlamCameraIntrinsics intrinsics);
}

/// <summary>
/// The same bindings for iOS, where the library is linked statically into the player.
/// </summary>
public class NativePluginIM
{
    /// <summary>
    /// Each declaration here mirrors its NativePlugin counterpart; only the library name differs.
    /// </summary>
    [DllImport("__Internal")]
    public static extern int hiarSlamCreate(int initType, string filePath, int slamMode, ref hiarSlamCameraIntrinsics ins, ref IntPtr slam);

    [DllImport("__Internal")]
    public static extern int hiarSlamProcessFrame(IntPtr slam, ref hiarSlamImage image, ref hiarSlamImuData imu, ref HiarSlamPose slamPos);

    [DllImport("__Internal")]
    public static extern int hiarSlamDestroy(IntPtr slam);

    [DllImport("__Internal")]
    public static extern int hiarSlamConvertCameraIntrinsicsToGL(float nearPlane, float farPlane, ref hiarSlamCameraIntrinsics intrinsics, float[] projectMatrixGL);

    [DllImport("__Internal")]
    public static extern int hiarSlamConvertCameraExtrinsicsToGL(float[] extrinsics, float[] posArray);

    [DllImport("__Internal")]
    public static extern int hiarSlamGetVersion(out HiarSlamVersion version);

    [DllImport("__Internal")]
    public static extern int hiarSlamSaveAreaDesc(IntPtr slam, string savePath);

    [DllImport("__Internal")]
    public static extern int hiarSlamGetSystemCameraIntrinsics(int index, out hiarSlamCameraIntrinsics intrinsics);
}
