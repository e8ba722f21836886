/*
 * Defines the value types passed to the native SLAM calls: camera intrinsics, an image descriptor
 * and IMU readings. C# structs use sequential layout by default, so field order here is the order
 * the native side sees.
 */
using System;
using System.Runtime.InteropServices;

public struct hiarSlamCameraIntrinsics
{
    public int width;
    public int height;
    public float fx;
    public float fy;
    public float cx;
    public float cy;
    public float k1;
    public float k2;
    public float k3;
    public float p1;
    public float p2;

    public hiarSlamCameraIntrinsics(int width, int height, float fx, float fy, float cx, float cy, float k1, float k2, float k3, float p1, float p2)
    {
        this.width = width;
        this.height = height;
        this.fx = fx;
        this.fy = fy;
        this.cx = cx;
        this.cy = cy;
        this.k1 = k1;
        this.k2 = k2;
        this.k3 = k3;
        this.p1 = p1;
        this.p2 = p2;
    }
}

[StructLayout(LayoutKind.Sequential)]
public struct hiarSlamImage
{
    /// <summary>
    /// data is a raw pointer, so the pixel buffer must stay alive and fixed while the native call
    /// uses it.
    /// </summary>
    public IntPtr data;
    public int width;
    public int height;
    public HiarSlamImageFormat format;
}

public struct hiarSlamImuData
{
    /// <summary>
    /// The marshaller copies exactly 12 floats inline into the native struct, so the array should
    /// hold 12 values. pAngles likewise needs 3.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12, ArraySubType = UnmanagedType.R4)]
    public float[] pSensor;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.R4)]
    public float[] pAngles;

    public hiarSlamImuData(float[] pSensor, float[] pAngles)
    {
        this.pSensor = pSensor;
        this.pAngles = pAngles;
    }
}
