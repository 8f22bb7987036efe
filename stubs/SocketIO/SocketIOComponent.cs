// Replacement for the engine's socket.io client package (SocketIOComponent, SocketIOEvent), handing
// on to the NuGet package SocketIOClient. Events arrive on other threads; they are queued and their
// handlers run in Update, on the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using SocketIOClient;
using UnityEngine;

namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name;
        public JSONObject data;
        public SocketIOEvent(string name, JSONObject data) { this.name = name; this.data = data; }
        public override string ToString() { return string.Format("[SocketIOEvent: name={0}, data={1}]", name, data); }
    }

    public class SocketIOComponent : MonoBehaviour
    {
        public string url = "ws://127.0.0.1:3000/socket.io/?EIO=4&transport=websocket";
        public bool autoConnect;

        readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
        readonly ConcurrentQueue<SocketIOEvent> events = new ConcurrentQueue<SocketIOEvent>();
        SocketIOClient.SocketIO client;

        public bool IsConnected { get { return client != null && client.Connected; } }

        public void OnEnable()
        {
            if (autoConnect) Connect();
        }

        void OnDestroy() { Close(); }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.ContainsKey(ev)) handlers[ev] = new List<Action<SocketIOEvent>>();
            handlers[ev].Add(callback);
        }

        public void Connect()
        {
            if (client != null) return;
            Uri address = new Uri(url);
            SocketIOClient.SocketIO c = new SocketIOClient.SocketIO(new Uri("http://" + address.Authority), new SocketIOOptions
            {
                Path = address.AbsolutePath.TrimEnd('/'),
                Transport = SocketIOClient.Common.TransportProtocol.WebSocket,
                Reconnection = false,
                ConnectionTimeout = TimeSpan.FromSeconds(10)
            });
            client = c;
            // Open is the only event queued for the connection's own state: no close or error
            // event is raised when the connection fails or drops, unlike the package, whose
            // handlers also hear close and error.
            c.OnConnected += (s, e) => Queue(c, "open", new JSONObject(JSONObject.Type.OBJECT));
            c.OnAny((name, ctx) =>
            {
                JSONObject data;
                try { data = new JSONObject(ctx.GetValue<JsonElement>(0)); }
                catch (Exception) { data = new JSONObject(JSONObject.Type.OBJECT); }
                Queue(c, name, data);
                return System.Threading.Tasks.Task.CompletedTask;
            });
            c.ConnectAsync().ContinueWith(t =>
            {
                if (t.IsFaulted || !c.Connected)
                {
                    Debug.LogError("SocketIO: could not connect to " + url + ": " + t.Exception?.InnerException?.Message);
                    if (client == c) client = null;
                    c.Dispose();
                }
            });
        }

        void Queue(SocketIOClient.SocketIO from, string name, JSONObject data)
        {
            if (from == client) events.Enqueue(new SocketIOEvent(name, data));
        }

        public void Close()
        {
            SocketIOClient.SocketIO c = client;
            client = null;
            if (c != null) c.DisconnectAsync().ContinueWith(t => c.Dispose());
        }

        public void Emit(string ev) { Send(ev, null); }
        public void Emit(string ev, JSONObject data) { Send(ev, data); }

        void Send(string ev, JSONObject data)
        {
            SocketIOClient.SocketIO c = client;
            if (c == null || !c.Connected) return;
            if (data == null) c.EmitAsync(ev);
            else c.EmitAsync(ev, new object[] { JsonDocument.Parse(data.ToString()).RootElement });
        }

        void Update()
        {
            while (events.TryDequeue(out SocketIOEvent e))
            {
                if (!handlers.TryGetValue(e.name, out List<Action<SocketIOEvent>> list)) continue;
                foreach (Action<SocketIOEvent> h in list.ToArray())
                {
                    try { h(e); }
                    catch (Exception ex) { Debug.LogError(ex.ToString()); }
                }
            }
        }
    }
}
