/*
 * Collects every log message while enabled and, when Log is true, shows them in a scrollable
 * on-screen label.
 */
using UnityEngine;


public class ErrorDisplay : MonoBehaviour
{
    public bool Log = false;
    private string m_logs;
    private Vector2 m_scroll;

    internal void OnEnable()
    {

        Application.logMessageReceived += HandleLog;
    }

    internal void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Only the message text is kept; the stack trace and log type are dropped.
        m_logs += logString + "\n";
    }

    internal void OnGUI()
    {
        if (!Log)
            return;
        m_scroll = GUILayout.BeginScrollView(m_scroll);
        GUILayout.Label(m_logs);
        GUILayout.EndScrollView();
    }
}
