// Stand-in for the Google Analytics plug-in (not its code): logs each event and screen.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string category, string action, string label, long value)
    {
        Debug.Log(string.Format("Analytics: event {0} / {1} / {2} / {3}", category, action, label, value));
    }

    public void LogScreen(string title)
    {
        Debug.Log("Analytics: screen " + title);
    }
}
