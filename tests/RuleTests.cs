/*
 * Checks the edge cases behind the job tests: partial and malformed exhibit JSON, settings parsing
 * and defaults, the tilt window and its one-second hold, out-of-view points, camera depth timing,
 * error message repeats, lost-time reset, first-start copying per platform, and ciphertext length.
 * Tests restart the app with Museum.Start when one test needs several runs of the settings page or
 * a second platform.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Scenes
{
    [Fact]
    public void ExhibitJsonAppliesOnlyWhatItHolds()
    {
        OpenMuseum();
        TKPageController page = Get<TKPageController>("Canvas");
        // "true" for button 2 and "01" for AudioDisplay are not read as "1": Sound stays off and
        // hidden.
        Do("send Canvas messageForAndroid {\"title\":\"T\",\"buttonStatus\":{\"2\":\"true\",\"4\":\"1\"},\"AudioDisplay\":\"01\"}");
        // A message holding only subtitle leaves the title as it was; an empty message logs the
        // parse failure.
        Do("send Canvas messageForAndroid {\"subtitle\":\"S\"}", "send Canvas messageForAndroid");

        Assert.Equal("T", Get<Text>("Title").text);
        Assert.Equal("S", Get<Text>("Subtitle").text);
        Assert.Equal("sound_off", Get<Image>("Sound").sprite.name);
        Assert.Equal("like_on", Get<Image>("Like").sprite.name);
        Assert.False(Find("Sound").activeSelf);
        Assert.True(Find("Retweet").activeSelf);
        Assert.Contains("Json接收失败", logs);
        // Malformed JSON throws and leaves the earlier title in place.
        Assert.ThrowsAny<Exception>(() => page.messageForAndroid("{\"title\":\"X\","));
        Assert.Equal("T", Get<Text>("Title").text);
    }

    [Fact]
    public void ExhibitTextPanelOpensOnBClosesUnderATipAndReplacesOnA()
    {
        OpenMuseum();
        Assert.False(Find("TangKa").activeSelf);
        Do("key B");
        Assert.True(Find("TangKa").activeSelf);
        Get<Text>("Detail").transform.localPosition = Vector3.zero;
        Do("key A");
        // A moves the detail text to y -200.
        Assert.Equal(-200, Find("Detail").transform.localPosition.y);

        Find("TheScanningTipOfTiaoqiamu").SetActive(true);
        // Once any scan tip is showing, the text panel closes on the next frame.
        Do("wait 0.04");
        Assert.False(Find("TangKa").activeSelf);
    }

    [Fact]
    public void SettingsParseClampAndDefault()
    {
        Do("type InputSlamMode x1", "type InputInitType -1");
        Do("click Next");
        // Non-numeric and negative entries are both stored as 0.
        Assert.Equal(new[] { 0, 0 }, new[] { PlayerPrefs.GetInt("slamMode", -1), PlayerPrefs.GetInt("initType", -1) });

        Museum.Start();
        Do("pick SlamModeDropdown 1", "pick InitTypeDropdown 2", "click Next");
        Assert.Equal(new[] { 1, 2 }, new[] { PlayerPrefs.GetInt("slamMode", -1), PlayerPrefs.GetInt("initType", -1) });

        Museum.Start();
        // With nothing typed or picked, the defaults are 2 and 1.
        Do("click Next");
        Assert.Equal(new[] { 2, 1 }, new[] { PlayerPrefs.GetInt("slamMode", -1), PlayerPrefs.GetInt("initType", -1) });
    }

    [Fact]
    public void TiltOpensTheDanceOnlyInItsWindowAndAfterASecond()
    {
        OpenMuseum();
        Do("send Canvas messageForAndroid {\"sceneCode\":\"32\"}");
        // Tilts with x too low, x too high, or z positive never open the dance, however long they
        // are held.
        foreach (string tilt in new[] { "tilt 0.5 0 -0.5", "tilt 1.2 0 -0.5", "tilt 0.8 0 0.5" })
        {
            Do(tilt, "wait 1.2");
            Assert.True(Find("TheScanningTipOfTiaoqiamu").activeSelf);
        }
        // Leaving the window resets the hold: two 0.9 s holds do not add up to a second.
        Do("tilt 0.8 0 -0.5", "wait 0.9", "tilt 0 0 0", "tilt 0.8 0 -0.5", "wait 0.9");
        Assert.False(Find("Tiaoqiamu").activeSelf);
        Assert.False(Find("TheScanningTipOfTiaoqiamu").activeSelf);
        Do("wait 0.2");
        // 0.2 s more makes 1.1 s in the window, which opens the dance in SLAM rather than gyro
        // mode.
        Assert.True(Find("Tiaoqiamu").activeSelf);
        Assert.False(Get<TKPageController>("Canvas").isGyro);
    }

    [Fact]
    public void PointsBehindTheCameraAreNotInView()
    {
        TrackDance();
        Find("TheScanningTipOfTiaoqiamu").SetActive(false);
        Do("wait 0.1");
        Assert.False(Find("TheScanningTipOfTiaoqiamu").activeSelf);

        // A model behind the camera counts as out of view, so the scan tip returns.
        Find("Tiaoqiamu").transform.position = new Vector3(0, 0, -3);
        Do("wait 0.04");
        Assert.True(Find("TheScanningTipOfTiaoqiamu").activeSelf);
    }

    [Fact]
    public void CameraDepthWaitsBeforeHidingAndFindsOnce()
    {
        TrackDance();
        Do("camera frames/black.ppm", "wait 0.1");
        // After 0.1 s lost the depth is unchanged; it drops only once about 0.3 s have passed.
        Assert.Equal(2, Get<Camera>("ARCamera").depth);
        Do("wait 0.2");
        Assert.Equal(0, Get<Camera>("ARCamera").depth);

        Do("camera frames/room.ppm");
        Assert.Equal(2, Get<Camera>("ARCamera").depth);
        // Retracking restores depth 2 at once and does not log a second find.
        Assert.Single(logs, "find");
    }

    [Fact]
    public void ErrorMessagesAreNotShownTwice()
    {
        OpenMuseum();
        SlamAndRecoManager manager = Get<SlamAndRecoManager>("SlamAndRecoManager");
        manager.ErrorMessageOfTangka();
        manager.ErrorMessageOfTiaoqiamu();
        Find("Tangka").SetActive(true);
        Find("Tiaoqiamu").SetActive(true);
        manager.ErrorMessageOfTangka();
        manager.ErrorMessageOfTiaoqiamu();

        // Calling the error handlers while the models are shown leaves them showing.
        Assert.True(Find("Tangka").activeSelf && Find("Tiaoqiamu").activeSelf);
    }

    [Fact]
    public void SlamIsNotCreatedWithoutItsVocabulary()
    {
        // On Linux nothing is copied, so create finds no vocabulary, logs the failure and leaves
        // the near clip at 0.3.
        EngineHost.Platform = RuntimePlatform.LinuxPlayer;
        TrackDance();

        Assert.Contains(logs, l => l.StartsWith("hiarSlamCreate failed"));
        Assert.False(HiAREngine.HasSlamFound);
        Assert.Equal(0.3f, Get<Camera>("ARCamera").nearClipPlane);
    }

    [Fact]
    public void RecognisedPaintingResetsTheLostTime()
    {
        OpenMuseum();
        Do("send Canvas messageForAndroid {\"sceneCode\":\"31\"}", "camera frames/black.ppm", "wait 4");
        // Recognition between two 4 s losses resets the counter, so neither loss reaches the 5 s
        // error.
        Do("camera frames/painting.ppm", "camera frames/black.ppm", "wait 4");

        Assert.False(Find("TheErrorMessageOfTangka").activeSelf);
        // With recognition turned off, a painting frame no longer clears the scan tip.
        Get<HiAREngineMonoBehaviour>("HiARCamera").SetBuildReco(false);
        Do("camera frames/painting.ppm");
        Assert.True(Find("TheScanningTipOfTangka").activeSelf);
    }

    [Fact]
    public void FirstStartCopiesOnlyOnAndroidAndNeverOverACopy()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "HiARVoc.dat"), "old");
        OpenMuseum();
        // An existing vocabulary file is not overwritten, while the missing image is still copied.
        Assert.Equal("old", File.ReadAllText(Path.Combine(Application.persistentDataPath, "HiARVoc.dat")));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "HiARRecog.jpg")));

        EngineHost.PersistentDataPath = Path.Combine(EngineHost.PersistentDataPath, "linux");
        EngineHost.Platform = RuntimePlatform.LinuxPlayer;
        Museum.Start();
        OpenMuseum();
        // A fresh folder on Linux stays empty after start.
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath));
    }

    [Fact]
    public void CiphertextIsPaddedToWholeBlocks()
    {
        // 20 characters pad to 32 bytes, which base64 writes as 44 characters; an empty string
        // still yields one 16-byte block, 24 characters.
        Assert.Equal(44, fileText.AESEncrypt(new string('a', 20)).Length);
        Assert.Equal(24, fileText.AESEncrypt("").Length);
    }
}
