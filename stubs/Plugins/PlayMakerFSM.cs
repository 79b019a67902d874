// Stand-in for PlayMaker's state machine component: there are no state machines here, the events
// sent to it are recorded and logged.
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    /// <summary>The events sent, oldest first.</summary>
    public List<string> sentEvents = new List<string>();

    public void SendEvent(string eventName)
    {
        sentEvents.Add(eventName);
        Debug.Log("PlayMakerFSM " + name + ": " + eventName);
    }
}
