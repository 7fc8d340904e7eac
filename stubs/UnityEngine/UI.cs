// Stand-in for the Unity engine (not Unity's code): UI widgets, events, the Social API and the
// networking base class that the scripts use. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string value = "";

        /// <summary>
        /// Null is kept as "", as Unity's Text does.
        /// </summary>
        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }
    }

    /// <summary>
    /// A click (the start's `click`) invokes onClick only while interactable.
    /// </summary>
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class Slider : Component
    {
        public float value;
        public float maxValue = 1;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string id, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Hands each call to the active platform; with none active, sign-in fails and the rest
    /// does nothing.
    /// </summary>
    public static class Social
    {
        public static ISocialPlatform Active;

        class NoUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }
        }

        public static ILocalUser localUser
        {
            get { return Active != null ? Active.localUser : new NoUser(); }
        }

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            if (Active != null) Active.ReportProgress(id, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI()
        {
            if (Active != null) Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            if (Active != null) Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
    }

    public class NetworkReader
    {
    }

    /// <summary>
    /// No network state is synced here; nothing calls these.
    /// </summary>
    public class NetworkBehaviour : MonoBehaviour
    {
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }
}
