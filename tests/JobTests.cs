/*
 * Drives the museum app end to end through the scripted actions of Scenes, then checks scene
 * objects, player prefs, recorded activity calls and GUI labels. Each test builds on OpenMuseum or
 * TrackDance and feeds clicks, typed text, messages, gyro and tilt readings and camera frames
 * through Do. The last tests skip the scenes and call the SLAM and recognizer bindings directly,
 * pinning managed pixel buffers for the native side. Static state in EngineHost and HiAREngine
 * carries over between actions, and the Scenes constructor sets it afresh before each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using HiAR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of shared/jobs.md, through the scenes as the example builds them.</summary>
public class JobTests : Scenes
{
    [Fact]
    public void SettingsStoreTheTypedValuesAndOpenTheMuseum()
    {
        Do("type InputSlamMode 3", "type InputInitType 5", "click Next");

        Assert.Equal(3, PlayerPrefs.GetInt("slamMode", -1));
        // The init type is stored as 2 although 5 was typed, so out-of-range entries are brought
        // into range before saving.
        Assert.Equal(2, PlayerPrefs.GetInt("initType", -1));
        Assert.NotNull(GameObject.Find("Canvas"));
    }

    [Fact]
    public void ExhibitJsonFillsThePage()
    {
        using (HttpListener server = new HttpListener())
        {
            // The listener answers exactly one request with three bytes, which the page must fetch
            // as its picture through imgURL.
            server.Prefixes.Add("http://localhost:48213/");
            server.Start();
            ThreadPool.QueueUserWorkItem(_ => { HttpListenerContext c = server.GetContext(); c.Response.OutputStream.Write(new byte[] { 1, 2, 3 }); c.Response.Close(); });
            OpenMuseum();
            // The 0.1 s wait runs inside the using block so the download finishes while the
            // listener is still open.
            Do("send Canvas messageForAndroid {\"title\":\"T\",\"subtitle\":\"S\",\"detail\":\"D\",\"imgURL\":\"http://localhost:48213/p.jpg\",\"buttonStatus\":{\"2\":\"0\",\"4\":\"1\"},\"shareDisplay\":\"0\",\"textEnable\":\"1\",\"AudioDisplay\":\"0\"}", "wait 0.1");
        }

        Assert.Equal(new[] { "T", "S", "D" }, new[] { "Title", "Subtitle", "Detail" }.Select(n => Get<Text>(n).text));
        // The texture holding the served bytes shows the picture was downloaded rather than left
        // at a default.
        Assert.Equal(new byte[] { 1, 2, 3 }, ((Texture2D)Get<RawImage>("Picture").texture).bytes);
        Assert.Equal("like_on", Get<Image>("Like").sprite.name);
        Assert.Equal("sound_off", Get<Image>("Sound").sprite.name);
        // Sound is hidden by AudioDisplay "0", Retweet by shareDisplay "0", and the text panel is
        // shown by textEnable "1".
        Assert.False(Find("Sound").activeSelf);
        Assert.False(Find("Retweet").activeSelf);
        Assert.True(Find("TangKa").activeSelf);
    }

    [Fact]
    public void PageButtonsAnimateAndTellTheActivity()
    {
        OpenMuseum();
        Do("click Back");
        // Back alone reports code 1 to the Android activity before any scene is chosen.
        Assert.Equal("activity.message(1)", EngineHost.ActivityCalls.Last());
        Do("send Canvas messageForAndroid {\"sceneCode\":\"31\"}", "click Sound");
        Assert.Equal("sound_on", Get<Image>("Sound").sprite.name);
        // The waits let each press animation run out before the next click.
        Do("wait 0.2", "click Like", "wait 0.2", "click Retweet", "click Navigation", "click Back", "wait 0.3");

        Assert.Equal("sound_off", Get<Image>("Sound").sprite.name);
        Assert.Equal("like_on", Get<Image>("Like").sprite.name);
        // The first two recorded calls are skipped; the remaining codes must arrive in exactly
        // this order.
        Assert.Equal(new[] { "2", "4", "5", "6", "1" }.Select(c => "activity.message(" + c + ")"), EngineHost.ActivityCalls.Skip(2));
        // Back's scale returns to one once its press animation has played.
        Assert.Equal(Vector3.one, Find("Back").transform.localScale);
        Assert.False(Find("Tangka").activeSelf);
    }

    [Fact]
    public void PaintingIsPlacedWhereItIsRecognised()
    {
        OpenMuseum();
        // The quaternion (0.7071, 0, 0, 0.7071) is a 90° turn about x.
        Do("send Canvas messageForAndroid {\"sceneCode\":\"31\"}", "gyro 0.70710678 0 0 0.70710678");
        Assert.True(Find("Tangka").activeSelf && Find("TheScanningTipOfTangka").activeSelf);
        // The gyro stays off while only the scan tip is showing, and comes on once the painting is
        // recognised.
        Assert.False(Input.gyro.enabled);
        Do("wait 0.3", "camera frames/painting.ppm");

        Assert.True(Input.gyro.enabled);
        Vector3 place = Find("Tangka").transform.position;
        // The painting lands to the right of and above the camera, 3 units ahead.
        Assert.True(place.x > 0.5f && place.y > 0.3f && Math.Abs(place.z - 3) < 0.01f, place.ToString());
        Assert.False(Find("TheScanningTipOfTangka").activeSelf);

        Do("camera frames/black.ppm");
        // On a lost frame the painting is moved to x 10000, out of view, rather than being
        // deactivated.
        Assert.Equal(10000, Find("Tangka").transform.position.x);
        Assert.True(Find("TheScanningTipOfTangka").activeSelf);
        Do("wait 5.1");
        // After more than 5 s without recognition the error message appears.
        Assert.True(Find("TheErrorMessageOfTangka").activeSelf);
        Do("camera none", "click TheErrorMessageOfTangka");
        Assert.False(Find("TheErrorMessageOfTangka").activeSelf);
        // Dismissing the error message also resets the lost-time counter to 0.
        Assert.Equal(0, Get<HiAREngineMonoBehaviour>("HiARCamera").tangkaIsLostCurrentTime);
    }

    [Fact]
    public void DanceSceneTracksTexturedFrames()
    {
        TrackDance();
        Assert.True(Find("Tiaoqiamu").activeSelf);
        // The AR camera has depth 2 while tracking, and drops to 0 only after about 0.3 s of loss.
        Assert.Equal(2, Get<Camera>("ARCamera").depth);
        // The "find" log is written once per track, not once per frame.
        Assert.Single(logs, "find");

        Do("camera frames/black.ppm");
        Assert.False(Find("Tiaoqiamu").activeSelf);
        Do("wait 0.3");
        Assert.Equal(0, Get<Camera>("ARCamera").depth);
        Do("wait 5");
        Assert.True(Find("TheErrorMessageOfTiaoqiamu").activeSelf);
        Do("click TheErrorMessageOfTiaoqiamu");
        // Dismissing the dance error message hands the page back to gyro mode.
        Assert.True(Get<TKPageController>("Canvas").isGyro);
        Assert.Single(logs, "find");
    }

    [Fact]
    public void ModeControllerSwitchesBetweenTheModels()
    {
        OpenMuseum();
        // open1 followed by SetOBJ shows the painting with the gyro on; open2 with a textured
        // frame and SetSlamState then switches to the dance.
        Do("send MainCamera open1", "send MainCamera SetOBJ");
        Assert.True(Find("Tangka").activeSelf && Input.gyro.enabled);
        Do("send MainCamera open2", "camera frames/room.ppm", "send HiARCamera SetSlamState", "wait 0.1");
        Assert.True(Find("Tiaoqiamu").activeSelf && !Find("Tangka").activeSelf && !Input.gyro.enabled);
        Do("send MainCamera back");
        // back hides both models, clears the SLAM found flag and reports code 1.
        Assert.False(Find("Tiaoqiamu").activeSelf || Find("Tangka").activeSelf || HiAREngine.HasSlamFound);
        Assert.Equal("activity.message(1)", EngineHost.ActivityCalls.Last());
        Do("send MainCamera setShaiDaFo");
        Assert.True(Find("Tangka").activeSelf);
    }

    [Fact]
    public void GyroCamerasFollowTheAttitude()
    {
        OpenMuseum();
        // Before any attitude arrives the main camera draws a failure label; it is gone once the
        // gyro reports.
        Assert.Contains("启动失败", EngineHost.GuiLabels[Find("MainCamera")]);
        Do("gyro 0.70710678 0 0 0.70710678", "send SlamAndRecoManager openTheTangkaScene", "wait 0.3");
        Assert.True(Find("MainCamera").transform.forward.z > 0.9999f);
        Assert.False(EngineHost.GuiLabels.ContainsKey(Find("MainCamera")));
        Assert.Equal("camParent", Find("GeroCamera").transform.parent.name);
        // The last argument rounds both angles to one decimal place before comparing.
        Assert.Equal(270, Find("GeroCamera").transform.localRotation.eulerAngles.x, 1);

        Do("send TuoLuoYi Init", "wait 0.1");
        Assert.True(Find("TuoLuoYiModel").activeSelf);
        // Init places the model 2 units straight ahead.
        Assert.Equal(new Vector3(0, 0, 2), Find("TuoLuoYiModel").transform.position);
        Assert.Contains("-------------" + Application.persistentDataPath, EngineHost.GuiLabels[Find("TuoLuoYi")]);
        Do("send TuoLuoYi ObjOFF");
        Assert.False(Find("TuoLuoYiModel").activeSelf);
        Assert.Equal(new Vector3(0, 0, 1), Find("IphoneGyro").transform.forward);

        // After resetScene, an identity attitude still leaves the camera looking along +z.
        Do("send SlamAndRecoManager resetScene", "gyro 0 0 0 1", "wait 0.1");
        Assert.True(Find("MainCamera").transform.forward.z > 0.9999f);
    }

    [Fact]
    public void BundlesLoadUnderTheirParents()
    {
        OpenMuseum();

        Assert.Equal("Tangka", Find("ShaiDaFo_Ani_V01(Clone)").transform.parent.name);
        Assert.Equal(new Vector3(0, -0.5f, 0), Find("ShaiDaFo_Ani_V01(Clone)").transform.localPosition);
        Assert.Equal("Tiaoqiamu", Find("stagwithshadow(Clone)").transform.parent.name);
        // Scan lines are created under the dance tip first and the painting tip second.
        Assert.Equal(new[] { "TheScanningTipOfTiaoqiamu", "TheScanningTipOfTangka" }, EngineHost.SceneObjects.Where(o => o.name == "ScanningLine(Clone)").Select(o => o.transform.parent.name));
        // The last scan line created is anchored 100 units up.
        Assert.Equal(new Vector3(0, 100, 0), EngineHost.SceneObjects.Last(o => o.name == "ScanningLine(Clone)").GetComponent<RectTransform>().anchoredPosition3D);
    }

    [Fact]
    public void FirstStartCopiesTheSlamFiles()
    {
        OpenMuseum();

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "HiARRecog.jpg")));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "HiARVoc.dat")));
        // Copying the first-start files also tells the activity that loading has begun.
        Assert.Contains("activity.LoadingScene()", EngineHost.ActivityCalls);
    }

    [Fact]
    public void ModelFileIsWrittenEncrypted()
    {
        string copy = Path.Combine(Application.streamingAssetsPath, "Recog_bk.prototxt");
        // The copy is deleted first so the assertion checks a file written by this start, not one
        // left over.
        File.Delete(copy);
        OpenMuseum();

        string plain = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Recog.prototxt"));
        // TrimEnd drops trailing whitespace written after the ciphertext.
        Assert.Equal(fileText.AESEncrypt(plain), File.ReadAllText(copy).TrimEnd());
        // The plaintext keyword must not survive in the written copy.
        Assert.DoesNotContain("layer", File.ReadAllText(copy));
    }

    [Fact]
    public void LogConsoleKeepsEveryLogAndShowsItOnlyWhenOn()
    {
        OpenMuseum();
        // A message with no argument fails to parse; the console keeps that log but draws no label
        // while Log is off.
        Do("send Canvas messageForAndroid");
        Assert.False(EngineHost.GuiLabels.ContainsKey(Find("ErrorDisplay")));

        Get<ErrorDisplay>("ErrorDisplay").Log = true;
        Do("wait 0.1");
        // Once Log is on, the kept message is drawn in a single label.
        Assert.Contains("Json接收失败\n", EngineHost.GuiLabels[Find("ErrorDisplay")].Single());
    }

    [Fact]
    public void SlamHudStampsTheSaveAndFollowsTheState()
    {
        TrackDance();
        // The Save button's stamp stays first; the tracking state label is drawn after it.
        Do("gui Save", "wait 0.1");

        Assert.StartsWith("Savedate At ", EngineHost.GuiLabels[Find("Record")][0]);
        Assert.Equal("State : Tracking...", EngineHost.GuiLabels[Find("Record")].Last());
        Do("camera frames/black.ppm");
        Assert.Equal("State : Lost...", EngineHost.GuiLabels[Find("Record")].Last());
    }

    [Fact]
    public void PlaneTestPlacesThePlaneAndReportsTheNextIsNotDone()
    {
        OpenMuseum();
        Find("Plane").transform.position = Vector3.one;
        Do("gui NextPlane");

        Assert.Equal(Vector3.zero, Find("Plane").transform.position);
        // The plane is reset to the origin and the tip reports that the next plane is not done.
        Assert.Equal("未完成下一个平面 ", Get<Text>("PlaneTip").text);
    }

    [Fact]
    public void MeshIsScaledOnAWorkerThread()
    {
        OpenMuseum();
        Do("send Mesh tests");
        // Polls up to 500 times, sleeping 10 ms and stepping 0.04 s, until the first vertex leaves
        // x 1, giving the worker thread time to finish.
        for (int i = 0; i < 500 && Get<MeshFilter>("Mesh").mesh.vertices[0].x == 1; i++)
        {
            Thread.Sleep(10);
            Do("wait 0.04");
        }

        Assert.Equal(new Vector3(2, 1, 0), Get<MeshFilter>("Mesh").mesh.vertices[0]);
    }

    [Fact]
    public void BackKeyQuitsAndDownloadCallbacksLog()
    {
        OpenMuseum();
        Do("send HiARCamera DownLoadAssetsStart", "send HiARCamera DownLoadAssetsComplete");
        Assert.False(EngineHost.QuitRequested);
        Do("key Escape");

        Assert.True(EngineHost.QuitRequested);
        Assert.Equal(new[] { "start", "complete" }, logs.Where(l => l == "start" || l == "complete"));
    }

    [Fact]
    public void EyeCamerasAreSetUpFromTheSlam()
    {
        TrackDance();
        Camera eye = Get<Camera>("ARCamera");

        // The mask test isolates bit 30, so layer 30 must be excluded from the AR camera's
        // culling.
        Assert.Equal(new object[] { 0.1f, 1000f, CameraClearFlags.Nothing, 0 }, new object[] { eye.nearClipPlane, eye.farClipPlane, eye.clearFlags, eye.cullingMask & 0x40000000 });
        // m32 of -1 marks a perspective projection.
        Assert.Equal(-1, eye.projectionMatrix.m32);

        HiAREngineMonoBehaviour hiar = Get<HiAREngineMonoBehaviour>("HiARCamera");
        hiar.useSpliteScreen = true;
        // Re-initialising with split screen on makes the camera use the eye transform checked
        // below.
        eye.gameObject.GetComponent<HiARCamera>().initCamera(0.1f, 1000f, eye.projectionMatrix, false);
        // The attitude (0, 0.3827, 0, 0.9239) is a 45° turn about y.
        Do("gyro 0 0.3827 0 0.9239", "wait 0.1");
        Matrix4x4 left = new Matrix4x4();
        left.SetRow(0, new Vector4(0.99822f, -0.01961f, -0.05627f, 0.03429f));
        left.SetRow(1, new Vector4(0.01743f, 0.99813f, -0.03865f, 0.00986f));
        left.SetRow(2, new Vector4(0.05693f, 0.0376f, 0.9967f, 0.06346f));
        left.SetRow(3, new Vector4(0, 0, 0, 1.0f));
        // The eye's local position must equal the position of the inverse of this fixed matrix
        // times the SLAM pose matrix.
        Assert.Equal(MathFunctions.PositionFromMatrix((left * hiar.matPos).inverse), eye.transform.localPosition);

        bool culledInverted = false;
        // The probe records invertCulling at pre-render, so the flip applies while this camera
        // draws and is restored afterwards.
        eye.gameObject.AddComponent<RenderProbe>().rendered = () => culledInverted = GL.invertCulling;
        HiAREngine.ContentFlipH = true;
        Do("wait 0.04");
        Assert.True(culledInverted);
        Assert.False(GL.invertCulling);
    }

    [Fact]
    public void SlamCallsReachTheLibrary()
    {
        // An empty vocabulary file is enough for create to succeed.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "HiARVoc.dat"), "");
        hiarSlamCameraIntrinsics intrinsics;
        IntPtr slam = IntPtr.Zero;
        HiarSlamVersion version;
        Assert.Equal(0, SlamPlugin.hiarSlamGetSystemCameraIntrinsics(0, out intrinsics));
        Assert.Equal(640, intrinsics.width);
        Assert.Equal(0, SlamPlugin.hiarSlamCreate(1, Application.persistentDataPath, 2, ref intrinsics, ref slam));
        Assert.Equal(0, SlamPlugin.hiarSlamGetVersion(out version));
        Assert.Equal(1u, version.major);

        byte[] room = new byte[64 * 48 * 4];
        for (int i = 0; i < room.Length; i++)
            room[i] = (byte)(i / 4 % 2 * 200);
        // Two textured frames then a black one step the tracker through start, successful and
        // lost.
        HiarSlamPose[] poses = new[] { room, room, new byte[room.Length] }.Select(pixels => Track(slam, pixels)).ToArray();
        Assert.Equal(new[] { HiarSlamState.HIAR_SLAM_STATE_START, HiarSlamState.HIAR_SLAM_STATE_SUCCESSFUL, HiarSlamState.HIAR_SLAM_STATE_LOST }, poses.Select(p => p.state));
        // Entries 0, 5 and 6 of the successful pose round to 1, 0 and 1.
        Assert.Equal(new[] { 1f, 0f, 1f }, new[] { 0, 5, 6 }.Select(i => (float)Math.Round(poses[1].poseArray_CV[i], 3)));

        float[] projection = new float[16];
        SlamPlugin.hiarSlamConvertCameraIntrinsicsToGL(0.1f, 1000f, ref intrinsics, projection);
        Assert.Equal(new[] { 1.299f, 1.732f, -1f }, new[] { projection[0], projection[5], projection[11] }.Select(v => (float)Math.Round(v, 3)));
        float[] pose = new float[16], posArray = new float[16];
        // A pose holding translation (1, 2, 3) in its fourth column, row-major.
        pose[3] = 1; pose[7] = 2; pose[11] = 3; pose[15] = 1;
        SlamPlugin.hiarSlamConvertCameraExtrinsicsToGL(pose, posArray);
        // The converted matrix ends in (1, -2, -3, 1): y and z are negated and the translation
        // moves into the last row.
        Assert.Equal(new[] { 1f, -2f, -3f, 1f }, posArray.Skip(12));

        string desc = Path.Combine(Application.persistentDataPath, "area.txt");
        Assert.Equal(0, SlamPlugin.hiarSlamSaveAreaDesc(slam, desc));
        Assert.Contains("slamMode 2", File.ReadAllText(desc));
        Assert.Equal(0, SlamPlugin.hiarSlamDestroy(slam));
        // On iPhone the binding throws rather than calling into the library.
        EngineHost.Platform = RuntimePlatform.IPhonePlayer;
        Assert.ThrowsAny<Exception>(() => SlamPlugin.hiarSlamGetVersion(out version));
    }

    /// <summary>
    /// Runs one frame through the tracker, pinning the pixel array so its address stays fixed for
    /// the native call, and frees the pin afterwards.
    /// </summary>
    private static HiarSlamPose Track(IntPtr slam, byte[] pixels)
    {
        System.Runtime.InteropServices.GCHandle frame = System.Runtime.InteropServices.GCHandle.Alloc(pixels, System.Runtime.InteropServices.GCHandleType.Pinned);
        hiarSlamImage image = new hiarSlamImage { data = frame.AddrOfPinnedObject(), width = 64, height = 48, format = HiarSlamImageFormat.HIAR_SLAM_IMAGE_FORMAT_RGBA_UNITY };
        // Twelve zero readings plus an attitude of (90, 0, 0).
        hiarSlamImuData imu = new hiarSlamImuData(new float[12], new float[] { 90, 0, 0 });
        HiarSlamPose pose = new HiarSlamPose { poseArray_CV = new float[16] };
        SlamPlugin.hiarSlamProcessFrame(slam, ref image, ref imu, ref pose);
        frame.Free();
        return pose;
    }

    [Fact]
    public void RecognizerCallsReachTheLibrary()
    {
        string assets = Application.streamingAssetsPath + "/";
        byte[] pixels = new byte[100 * 100 * 4];
        // Paints a white block 10 wide (x 50 to 59) and 20 tall (y 10 to 29) on black; alpha stays
        // 0.
        for (int y = 10; y < 30; y++)
            for (int x = 50; x < 60; x++)
                pixels[(y * 100 + x) * 4] = pixels[(y * 100 + x) * 4 + 1] = pixels[(y * 100 + x) * 4 + 2] = 255;
        int[] sceneID = new int[1];
        float[] rect = new float[5];
        System.Runtime.InteropServices.GCHandle frame = System.Runtime.InteropServices.GCHandle.Alloc(pixels, System.Runtime.InteropServices.GCHandleType.Pinned);

        Assert.Equal(3f, NativePluginB.addFloat(1, 2));
        // A missing prototxt returns -1, and predicting afterwards leaves the scene id at -1.
        Assert.Equal(-1, NativePluginB.loadModelForUnity(assets + "missing.prototxt", assets + "Recog.caffemodel", 0));
        NativePluginB.predictImageForUnity(frame.AddrOfPinnedObject(), 100, 100, 1, 0, sceneID);
        Assert.Equal(-1, sceneID[0]);
        Assert.Equal(0, NativePluginB.loadModelForUnity(assets + "Recog.prototxt", assets + "Recog.caffemodel", 0));
        NativePluginB.setNumThreadsForUnity(2);
        NativePluginB.SetMeanWithMeanFileForUnity(assets + "mean.binaryproto", 0);
        NativePluginB.predictImageForUnity(frame.AddrOfPinnedObject(), 100, 100, 1, 0, sceneID);
        NativePluginB.getConfidenceScoreForUnity(frame.AddrOfPinnedObject(), 100, 100, 0, rect);
        frame.Free();

        Assert.Equal(1, sceneID[0]);
        // Matches the block's x 50, y 10, width 10 and height 20 as fractions of 100, followed by
        // a score of 1.
        Assert.Equal(new[] { 0.5f, 0.1f, 0.1f, 0.2f, 1f }, rect.Select(v => (float)Math.Round(v, 3)));
    }
}

/// <summary>
/// Calls rendered from OnPreRender, just before its camera draws, so a test can read render state
/// at that moment; rendered must be set before the camera draws.
/// </summary>
public class RenderProbe : MonoBehaviour
{
    public Action rendered;

    void OnPreRender()
    {
        rendered();
    }
}
