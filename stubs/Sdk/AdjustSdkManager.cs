/*
 * Stand-in for the analytics SDK: it only logs the event name; nothing is sent anywhere.
 */
public static class AdjustSdkManager
{
    public static void CheckEvent(string eventName)
    {
        UnityEngine.Debug.Log("[analytics stand-in] event " + eventName);
    }
}
