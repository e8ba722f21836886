/*
 * Base for every test, giving each run a fresh temporary data folder, the Android platform and an
 * unflipped display before Museum.Start. Do replays scripted actions one by one, Find and Get look
 * up scene objects by name, and logs collects Unity log messages until Dispose unhooks it and
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the app afresh, as the example does, with an empty persistent data folder.</summary>
public abstract class Scenes : IDisposable
{
    protected readonly List<string> logs = new List<string>();
    /// <summary>
    /// A new GUID folder per test keeps copied files from leaking between tests.
    /// </summary>
    private readonly string persistentDataPath = Path.Combine(Path.GetTempPath(), "museum-tests", Guid.NewGuid().ToString());

    protected Scenes()
    {
        EngineHost.PersistentDataPath = persistentDataPath;
        EngineHost.Platform = RuntimePlatform.Android;
        HiAREngine.ContentFlipH = false;
        Museum.Start();
        // Subscribing after Start means logs written during startup are not kept.
        Application.logMessageReceived += Keep;
    }

    private void Keep(string text, string stackTrace, LogType type)
    {
        logs.Add(text);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Keep;
        Directory.Delete(persistentDataPath, true);
    }

    protected static void Do(params string[] actions)
    {
        foreach (string action in actions)
            Museum.Do(action);
    }

    protected static GameObject Find(string name)
    {
        // First throws when no object has that name, failing the test at the lookup.
        return EngineHost.SceneObjects.First(o => o.name == name);
    }

    protected static T Get<T>(string name) where T : class
    {
        return Find(name).GetComponent<T>();
    }

    protected static void OpenMuseum()
    {
        Do("click Next", "wait 0.1");
    }

    /// <summary>The dance scene opened and tracking a textured frame, with the main camera looking ahead.</summary>
    protected static void TrackDance()
    {
        OpenMuseum();
        // Holding the tilt 1.1 s opens the dance, and the textured frame then starts tracking.
        Do("send Canvas messageForAndroid {\"sceneCode\":\"32\"}", "gyro 0.70710678 0 0 0.70710678", "tilt 0.8 0 -0.5", "wait 1.1", "tilt 0 0 0", "wait 0.3", "camera frames/room.ppm", "wait 0.1");
    }
}
