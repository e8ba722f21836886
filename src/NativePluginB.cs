/*
 * Declares static entry points into the native caffe_jni library. Every call goes straight to
 * native code through P/Invoke, with no managed logic in between.
 */
using System;
using System.Runtime.InteropServices;

public class NativePluginB
{
    //原生底层的方法
    [DllImport("caffe_jni")]
    public static extern float addFloat(float a, float b);

	[DllImport("caffe_jni")]
    public static extern int loadModelForUnity(string modelPath, string weightsPath, int type);

    [DllImport("caffe_jni")]
    public static extern void SetMeanWithMeanFileForUnity(string meanFile,int type);

    [DllImport("caffe_jni")]
    public static extern void predictImageForUnity(IntPtr imageBuffer, int width, int height, int k, int type,int[] sceneID);

    [DllImport("caffe_jni")]
    public static extern void getConfidenceScoreForUnity(IntPtr imageBuffer, int width, int height, int type,float [] rect);

    [DllImport("caffe_jni")]
    public static extern void setNumThreadsForUnity(int num_threads);
}
