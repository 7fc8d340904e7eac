// Stand-in for the Appodeal ads plug-in (not its code): no ad is fetched or drawn. A video
// type that was initialized reports loaded to its listener the first time isLoaded asks;
// show plays a video at once (Shown, Finished, Closed) on that type's listener, 128 the
// rewarded one and 2 the skippable one; interstitial and banner show/hide are logged.
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }

    public interface ISkippableVideoAdListener
    {
        void onSkippableVideoLoaded();
        void onSkippableVideoShown();
        void onSkippableVideoFinished();
        void onSkippableVideoClosed();
    }

    /// <summary>
    /// Type 128 is raised on the rewarded listener here, so nothing calls this one.
    /// </summary>
    public interface INonSkippableVideoAdListener
    {
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        const int REWARDED_VIDEO = 128;
        const int SKIPPABLE_VIDEO = 2;
        static int initialized;
        static HashSet<int> reported = new HashSet<int>();
        static IRewardedVideoAdListener rewarded;
        static ISkippableVideoAdListener skippable;

        public static void disableLocationPermissionCheck()
        {
        }

        public static void confirm(int type)
        {
        }

        public static void initialize(string app_key, int types)
        {
            initialized = types;
            reported.Clear();
            Debug.Log("Appodeal: initialized types " + types);
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewarded = listener;
        }

        public static void setSkippableVideoCallbacks(ISkippableVideoAdListener listener)
        {
            skippable = listener;
        }

        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener)
        {
        }

        public static bool isLoaded(int type)
        {
            bool loaded = (initialized & type) == type;
            if (loaded && reported.Add(type))
            {
                if (type == REWARDED_VIDEO && rewarded != null) rewarded.onRewardedVideoLoaded();
                if (type == SKIPPABLE_VIDEO && skippable != null) skippable.onSkippableVideoLoaded();
            }
            return loaded;
        }

        public static bool show(int type)
        {
            Debug.Log("Appodeal: show type " + type);
            if ((initialized & type) != type)
            {
                return false;
            }
            if (type == REWARDED_VIDEO && rewarded != null)
            {
                rewarded.onRewardedVideoShown();
                rewarded.onRewardedVideoFinished(1, "reward");
                rewarded.onRewardedVideoClosed();
            }
            if (type == SKIPPABLE_VIDEO && skippable != null)
            {
                skippable.onSkippableVideoShown();
                skippable.onSkippableVideoFinished();
                skippable.onSkippableVideoClosed();
            }
            return true;
        }

        public static void hide(int type)
        {
            Debug.Log("Appodeal: hide type " + type);
        }
    }
}
