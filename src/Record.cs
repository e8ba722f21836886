/*
 * Draws an IMGUI debug overlay with a Save button that stamps the current time into info,
 * map-point and keyframe counters, and a line of text for the SLAM tracking state. Update copies
 * HiAREngine.LastSlamState into type every frame. OnGUI then maps that integer through the local
 * TrackingState enum to a message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Record : MonoBehaviour
{
    GUIStyle constfont;
    GUIStyle dynamicfont;
    GUIStyle statefont;
    string stateContext = null;
    string info;
    int type;
    /// <summary>
    /// The explicit values -1 to 3 are what the integer cast in OnGUI matches against, so they must
    /// stay as they are.
    /// </summary>
    enum TrackingState
    {
        HIAR_SLAM_STATE_SYSTEM_NOT_READY = -1,
        HIAR_SLAM_STATE_NO_IMAGE_YET = 0,
        HIAR_SLAM_STATE_NOT_INITIALIZED = 1,
        HIAR_SLAM_STATE_OK = 2,
        HIAR_SLAM_STATE_LOST = 3,
    };

    void Start()
    {
        constfont = new GUIStyle();
        dynamicfont = new GUIStyle();
        statefont = new GUIStyle();

        SetFontStyle(constfont, Color.red, 80);
        SetFontStyle(dynamicfont, Color.green, 80);
        SetFontStyle(statefont, Color.blue, 60);

        // new DateTime() is DateTime.MinValue. date is replaced on the first Save click.
        date = new DateTime();
    }

    private void SetFontStyle(GUIStyle gStyle, Color color, int size)
    {
        gStyle.fontSize = size;
        gStyle.normal.textColor = color;
    }

    float clearTimer;
    DateTime date;
    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 500, 60), info, statefont);

        // GUI.Button returns true only in the event pass where the click happens, so info changes
        // once per click.
        if (GUI.Button(new Rect(50, 50, 200, 200), "Save"))
        {
            date = DateTime.Now;
            Debug.Log(date.ToString());
            info = "Savedate At " + date.ToString();
        }

        GUI.Label(new Rect(0, 250, 200, 200), "MapPoints:", constfont);// 显示文本Label
        GUI.Label(new Rect(400, 250, 200, 200), nMp.ToString(), dynamicfont);


        GUI.Label(new Rect(0, 350, 200, 200), "KFrame:", constfont);// 显示文本Label
        GUI.Label(new Rect(400, 350, 200, 200), nKf.ToString(), dynamicfont);

        // For any value outside -1..3, the default branch keeps the previous message. Before any
        // match that message is null, and an empty label is drawn.
        switch ((TrackingState)type)
        {
            case TrackingState.HIAR_SLAM_STATE_SYSTEM_NOT_READY:
                stateContext = "State : System not ready!";
                break;
            case TrackingState.HIAR_SLAM_STATE_NO_IMAGE_YET:
                stateContext = "State : No image yet!";
                break;
            case TrackingState.HIAR_SLAM_STATE_NOT_INITIALIZED:
                stateContext = "State : Not initialized!";
                break;
            case TrackingState.HIAR_SLAM_STATE_OK:
                stateContext = "State : Tracking...";
                break;
            case TrackingState.HIAR_SLAM_STATE_LOST:
                stateContext = "State : Lost...";
                break;
            default:
                break;
        }
        GUI.Label(new Rect(0, 450, 200, 200), stateContext, statefont);// 显示文本Label
    }
    int nMp;
    int nKf;
    void Update()
    {
        type = (int)HiAREngine.LastSlamState;
    }
}
