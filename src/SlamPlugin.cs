/*
 * Forwards each SLAM call to one of two native binding classes: NativePluginIM in an iPhone player
 * and NativePlugin on every other platform. Arguments and integer result codes pass through
 * unchanged. hiarSlamCreate writes a handle into slam by reference, and the frame, save and
 * destroy wrappers take that same IntPtr back. The platform is checked again on every call.
 */
using UnityEngine;
using System;

public static class SlamPlugin
{
    #region Create/Destroy
    /// <summary>
    /// ins and slam go by ref, so the native side can read the intrinsics and write the new handle
    /// into the caller's variable.
    /// </summary>
    public static int hiarSlamCreate(int initType, string filePath, int slamMode, ref hiarSlamCameraIntrinsics ins, ref IntPtr slam)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return NativePluginIM.hiarSlamCreate(initType, filePath,slamMode, ref ins, ref slam);
        }
        else
        {
            return NativePlugin.hiarSlamCreate(initType, filePath, slamMode, ref ins, ref slam);
        }
    }

    /// <summary>
    /// All three structs go by ref, so the native call can update any of them, including slamPos,
    /// in the caller's own variables.
    /// </summary>
    public static int hiarSlamProcessFrame(IntPtr slam, ref hiarSlamImage image,ref hiarSlamImuData imu,ref HiarSlamPose slamPos)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return NativePluginIM.hiarSlamProcessFrame(slam, ref image,ref imu,ref slamPos);
        }
        else
        {
            return NativePlugin.hiarSlamProcessFrame(slam, ref image,ref imu,ref slamPos);
        }
    }

    /// <summary>
    /// After this call the caller's handle should not be passed to the other wrappers again.
    /// </summary>
    public static int hiarSlamDestroy(IntPtr slam)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return NativePluginIM.hiarSlamDestroy(slam);

        }
        else
        {
            return NativePlugin.hiarSlamDestroy(slam);
        }
    }

    /// <summary>
    /// projectMatrixGL is the caller's array rather than a return value, so the caller allocates it
    /// before the call.
    /// </summary>
    public static int hiarSlamConvertCameraIntrinsicsToGL(float nearPlane, float farPlane, ref hiarSlamCameraIntrinsics intrinsics, float[] projectMatrixGL)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return NativePluginIM.hiarSlamConvertCameraIntrinsicsToGL(nearPlane, farPlane, ref intrinsics, projectMatrixGL);
        }
        else
        {
            return NativePlugin.hiarSlamConvertCameraIntrinsicsToGL(nearPlane, farPlane, ref intrinsics, projectMatrixGL);
        }
    }

    /// <summary>
    /// Both arrays are supplied by the caller and handed on as they are.
    /// </summary>
    public static int hiarSlamConvertCameraExtrinsicsToGL(float[] extrinsics, float[] posArray)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return NativePluginIM.hiarSlamConvertCameraExtrinsicsToGL(extrinsics, posArray);
        }
        else
        {
            return NativePlugin.hiarSlamConvertCameraExtrinsicsToGL(extrinsics, posArray);

        }
    }

    /// <summary>
    /// version is an out parameter, so it is assigned by whichever native call the platform
    /// selects.
    /// </summary>
    public static int hiarSlamGetVersion(out HiarSlamVersion version)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return NativePluginIM.hiarSlamGetVersion(out version);
        }
        else
        {
            return NativePlugin.hiarSlamGetVersion(out version);
        }
    }

    public static int hiarSlamSaveAreaDesc(IntPtr slam,string savePath)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return NativePluginIM.hiarSlamSaveAreaDesc(slam,savePath);
        }
        else
        {
            return NativePlugin.hiarSlamSaveAreaDesc(slam, savePath);
        }
    }

    /// <summary>
    /// index is forwarded unchanged, and the intrinsics come back through the out parameter.
    /// </summary>
    public static int hiarSlamGetSystemCameraIntrinsics(int index, out hiarSlamCameraIntrinsics intrinsics)
    {
        
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return NativePluginIM.hiarSlamGetSystemCameraIntrinsics(index, out intrinsics);
        }
        else
        {
            return NativePlugin.hiarSlamGetSystemCameraIntrinsics(index, out intrinsics);
        }
    }
    #endregion

}
