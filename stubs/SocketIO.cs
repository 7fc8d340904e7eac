// Stand-in for the Socket.IO client component (not its code): no game server stands behind
// it. Connect marks it connected with a new sid and raises "open" on its next Update, as the
// real component dispatches on the main thread; Close disconnects; Emit is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name;
        public JSONObject data;

        public SocketIOEvent(string name, JSONObject data)
        {
            this.name = name;
            this.data = data;
        }
    }

    public class SocketIOComponent : MonoBehaviour
    {
        public string sid;
        Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
        bool opening;

        public bool IsConnected { get; private set; }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.ContainsKey(ev))
            {
                handlers[ev] = new List<Action<SocketIOEvent>>();
            }
            handlers[ev].Add(callback);
        }

        public void Connect()
        {
            IsConnected = true;
            sid = Guid.NewGuid().ToString("N");
            opening = true;
            Debug.Log("Socket.IO: connected, sid " + sid);
        }

        public void Close()
        {
            IsConnected = false;
            Debug.Log("Socket.IO: closed");
        }

        public void Emit(string ev, JSONObject data)
        {
        }

        void Update()
        {
            if (opening && handlers.ContainsKey("open"))
            {
                opening = false;
                foreach (Action<SocketIOEvent> callback in handlers["open"])
                {
                    callback(new SocketIOEvent("open", null));
                }
            }
        }
    }
}
