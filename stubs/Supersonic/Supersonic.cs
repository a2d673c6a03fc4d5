// Stand-in for the Supersonic rewarded-video SDK: no network; a video is always there and is watched to the end.
using System;
using UnityEngine;

public class Supersonic
{
    public static readonly Supersonic Agent = new Supersonic();
    public bool Started, Paused, Available;

    public void start() { Started = true; }
    public void onPause() { Paused = true; }
    public void onResume() { Paused = false; }
    public bool isRewardedVideoAvailable() { return Available; }

    public void initRewardedVideo(string appKey, string userId)
    {
        if (string.IsNullOrEmpty(appKey)) { SupersonicEvents.InitFail(new SupersonicError(505, "init failed: no app key")); return; }
        // Events fire synchronously inside this call and a video is available at once, whereas the
        // real SDK raises them later from its network callbacks.
        SupersonicEvents.InitSuccess();
        if (Available) return;
        Available = true;
        SupersonicEvents.AvailabilityChanged(true);
    }

    public void showRewardedVideo()
    {
        if (!Available) return;
        Engine.Report("ads: rewarded video shown");
        // The whole watched-to-end sequence fires at once, whereas with the real SDK a viewer may
        // close the video early and get no reward.
        SupersonicEvents.WatchedToEnd(new SupersonicPlacement("DefaultRewardedVideo"));
    }
}

public static class SupersonicEvents
{
    public static event Action onRewardedVideoInitSuccessEvent, onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent,
        onVideoStartEvent, onVideoEndEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;

    internal static void InitSuccess() { onRewardedVideoInitSuccessEvent?.Invoke(); }
    internal static void InitFail(SupersonicError error) { onRewardedVideoInitFailEvent?.Invoke(error); }
    internal static void AvailabilityChanged(bool available) { onVideoAvailabilityChangedEvent?.Invoke(available); }

    // opened, video start, video end, rewarded, closed: a video watched to the end
    internal static void WatchedToEnd(SupersonicPlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onVideoStartEvent?.Invoke();
        onVideoEndEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public class SupersonicPlacement
{
    readonly string name;
    public SupersonicPlacement(string placementName) { name = placementName; }
    public string getPlacementName() { return name; }
}

public class SupersonicError
{
    readonly int code;
    readonly string description;
    public SupersonicError(int code, string description) { this.code = code; this.description = description; }
    public int getCode() { return code; }
    public string getDescription() { return description; }
}
