// Stand-in for the GoogleAnalyticsV3 component: no network; reports sessions to the host.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public bool InSession;
    public void StartSession() { InSession = true; Engine.Report("analytics: session started"); }
    public void StopSession() { InSession = false; Engine.Report("analytics: session stopped"); }
}
