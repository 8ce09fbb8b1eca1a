// Stand-in for the Unity engine's legacy networking: copies of the game in one process act as peers; a server
// per port, addresses of this machine only, every message passing through the receiving copy's inbox in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public struct NetworkPlayer
	{
		internal int m_Index;
		public NetworkPlayer(int index) { m_Index = index; }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) => a.m_Index == b.m_Index;
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) => a.m_Index != b.m_Index;
		public override bool Equals(object o) => o is NetworkPlayer p && p == this;
		public override int GetHashCode() => m_Index;
		public override string ToString() => m_Index.ToString();
	}

	public class NetworkView : Behaviour
	{
		public int viewID;
		public NetworkPlayer owner;
		public int group;
		public bool isMine => m_GameObject.m_Engine != null && owner.m_Index == m_GameObject.m_Engine.m_Net.m_Id;

		public void RPC(string name, RPCMode mode, params object[] args) => NetState.Send(this, name, args, mode, null);
		public void RPC(string name, NetworkPlayer target, params object[] args) => NetState.Send(this, name, args, null, target);
	}

	internal class NetState
	{
		internal static readonly Dictionary<int, Engine> s_Servers = new Dictionary<int, Engine>();

		internal NetworkPeerType m_Type;
		internal int m_Id, m_Max, m_Port, m_NextId, m_NextView;
		internal Engine m_Server;
		internal readonly List<Engine> m_Clients = new List<Engine>();
		internal readonly List<(int sender, int group, Action act)> m_Buffer = new List<(int, int, Action)>();
		internal readonly Queue<Action> m_Inbox = new Queue<Action>();
		internal readonly HashSet<int> m_Disabled = new HashSet<int>();
		internal bool m_QueueRunning = true;
		internal int m_LevelPrefix;
		internal readonly Dictionary<Engine, (float sum, int count)> m_Pings = new Dictionary<Engine, (float, int)>();
		internal readonly HashSet<Engine> m_Pinging = new HashSet<Engine>();

		internal void Post(Action act) => m_Inbox.Enqueue(act);
		internal bool Connected => m_Type == NetworkPeerType.Server || m_Type == NetworkPeerType.Client;
		internal bool Sends(int group) => Connected && !m_Disabled.Contains(group);

		internal static void Event(Engine target, string name, params object[] args)
		{
			target.m_Net.Post(() =>
			{
				target.Print("network: " + name + (args.Length > 0 ? " " + args[0] : ""));
				target.Broadcast(name, args);
			});
		}

		internal List<Engine> Peers(Engine self) =>
			m_Type == NetworkPeerType.Server ? m_Clients.ToList()
			: m_Type == NetworkPeerType.Client ? new[] { m_Server }.Concat(m_Server.m_Net.m_Clients.Where(c => c != self)).ToList()
			: new List<Engine>();

		internal Engine ServerOf(Engine self) => m_Type == NetworkPeerType.Server ? self : m_Type == NetworkPeerType.Client ? m_Server : null;

		// Start of a copy's frame: the link completes, pings go out, and the waiting messages are delivered.
		internal void Deliver(Engine self)
		{
			if (m_Type == NetworkPeerType.Connecting)
			{
				Engine server = m_Server;
				if (server.Running && server.m_Net.m_Type == NetworkPeerType.Server)
				{
					m_Type = NetworkPeerType.Client;
					m_Id = server.m_Net.m_NextId++;
					server.m_Net.m_Clients.Add(self);
					Event(server, "OnPlayerConnected", new NetworkPlayer(m_Id));
					foreach (var buffered in server.m_Net.m_Buffer) Post(buffered.act);
					Event(self, "OnConnectedToServer");
				}
				else
				{
					Reset();
					Event(self, "OnFailedToConnect");
				}
			}
			// Ping is counted in game time, not wire delay as in Unity. A request waits in the
			// peer's inbox for its next frame, then the answer waits in this copy's inbox for its
			// own, and only one request per peer is out at a time.
			foreach (Engine peer in Peers(self).Where(p => m_Pinging.Add(p)))
			{
				float sent = self.m_Time;
				peer.m_Net.Post(() => Post(() =>
				{
					var (sum, count) = m_Pings.TryGetValue(peer, out var p) ? p : (0, 0);
					m_Pings[peer] = (sum + (self.m_Time - sent) * 1000, count + 1);
					m_Pinging.Remove(peer);
				}));
			}
			while (m_QueueRunning && m_Inbox.Count > 0)
			{
				Action act = m_Inbox.Dequeue();
				try { act(); }
				catch (Exception ex) { self.Print("Exception in a network message: " + ex.Message); }
			}
		}

		internal void Reset()
		{
			m_Type = NetworkPeerType.Disconnected;
			m_Id = 0;
			m_Server = null;
			m_Clients.Clear();
			m_Buffer.Clear();
			m_Inbox.Clear();
			m_Pings.Clear();
			m_Pinging.Clear();
		}

		internal static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.m_Children.SelectMany(c => Tree(c.gameObject)));

		internal static void Send(NetworkView view, string name, object[] args, RPCMode? mode, NetworkPlayer? target)
		{
			Engine self = view.m_GameObject.m_Engine;
			NetState net = self.m_Net;
			if (!net.Sends(view.group)) return;
			int id = view.viewID;
			Action act = () =>
			{
				List<NetworkView> views = Engine.Current.Components<NetworkView>().FindAll(v => v.viewID == id);
				if (views.Count == 0) Engine.Current.Print("warning: RPC " + name + " for view " + id + ", which this copy doesn't have");
				foreach (NetworkView v in views) v.gameObject.SendMessage(name, args);
			};
			List<Engine> to;
			bool here;
			if (target.HasValue)
			{
				here = target.Value.m_Index == net.m_Id;
				to = net.Peers(self).Where(p => p.m_Net.m_Id == target.Value.m_Index && !here).ToList();
			}
			else if (mode == RPCMode.Server)
			{
				here = net.m_Type == NetworkPeerType.Server;
				to = here ? new List<Engine>() : new List<Engine> { net.m_Server };
			}
			else
			{
				here = mode == RPCMode.All || mode == RPCMode.AllBuffered;
				to = net.Peers(self);
			}
			if (mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered) net.ServerOf(self).m_Net.m_Buffer.Add((net.m_Id, view.group, act));
			foreach (Engine peer in to) peer.m_Net.Post(act);
			if (here) view.gameObject.SendMessage(name, args);
		}

		internal static Object Spawn(Object prefab, Vector3 position, Quaternion rotation, int group, int owner, List<int> ids)
		{
			Object clone = Object.Instantiate(prefab, position, rotation);
			GameObject root = clone is Component c ? c.gameObject : (GameObject)clone;
			int i = 0;
			foreach (GameObject go in Tree(root))
			{
				go.m_NetOwner = owner;
				foreach (NetworkView view in go.m_Components.OfType<NetworkView>())
				{
					if (i == ids.Count) ids.Add(owner * 100000 + 1000 + ++Engine.Current.m_Net.m_NextView);
					view.viewID = ids[i++];
					view.owner = new NetworkPlayer(owner);
					view.group = group;
				}
			}
			return clone;
		}
	}

	public static class Network
	{
		static NetState Net => Engine.Current.m_Net;

		public static NetworkPeerType peerType => Net.m_Type;
		public static NetworkPlayer player => new NetworkPlayer(Net.m_Id);
		public static NetworkPlayer[] connections => Net.Peers(Engine.Current).Where(p => Net.m_Type == NetworkPeerType.Server || p == Net.m_Server)
			.Select(p => new NetworkPlayer(p.m_Net.m_Id)).ToArray();

		public static bool isMessageQueueRunning { get => Net.m_QueueRunning; set => Net.m_QueueRunning = value; }
		public static void SetSendingEnabled(int group, bool enabled)
		{
			if (enabled) Net.m_Disabled.Remove(group);
			else Net.m_Disabled.Add(group);
		}
		public static void SetLevelPrefix(int prefix) => Net.m_LevelPrefix = prefix;

		/// <summary>
		/// This returns nothing, while Unity returns a NetworkConnectionError. useNat is ignored,
		/// and a busy port only prints a line.
		/// </summary>
		public static void InitializeServer(int connections, int listenPort, bool useNat)
		{
			Engine e = Engine.Current;
			if (NetState.s_Servers.TryGetValue(listenPort, out Engine other) && other.Running && other.m_Net.m_Type == NetworkPeerType.Server)
			{
				e.Print("network: port " + listenPort + " is already served");
				return;
			}
			Net.Reset();
			Net.m_Type = NetworkPeerType.Server;
			Net.m_Max = connections;
			Net.m_Port = listenPort;
			Net.m_NextId = 1;
			NetState.s_Servers[listenPort] = e;
			e.Print("network: server on port " + listenPort);
		}

		// Reaches a server of this process when the address is this machine's and the port is served.
		public static void Connect(string IP, int remotePort)
		{
			Engine e = Engine.Current;
			bool local = IP == "localhost" || IP.StartsWith("127.");
			if (local && NetState.s_Servers.TryGetValue(remotePort, out Engine server) && server.Running
				&& server.m_Net.m_Type == NetworkPeerType.Server && server.m_Net.m_Clients.Count < server.m_Net.m_Max)
			{
				Net.m_Type = NetworkPeerType.Connecting;
				Net.m_Server = server;
				e.Print("network: connecting to " + IP + ":" + remotePort);
			}
			else
			{
				// The failure message carries the address text here, and carries nothing when the
				// link fails in Deliver; Unity passes a NetworkConnectionError. Connect also
				// returns nothing, unlike Unity's NetworkConnectionError result.
				NetState.Event(e, "OnFailedToConnect", IP + ":" + remotePort);
			}
		}

		public static void Disconnect()
		{
			Engine e = Engine.Current;
			NetState net = Net;
			if (net.m_Type == NetworkPeerType.Server)
			{
				foreach (Engine client in net.m_Clients.ToList())
				{
					client.m_Net.Reset();
					NetState.Event(client, "OnDisconnectedFromServer");
				}
				NetState.s_Servers.Remove(net.m_Port);
			}
			else if (net.m_Type == NetworkPeerType.Client)
			{
				net.m_Server.m_Net.m_Clients.Remove(e);
				net.m_Server.m_Net.m_Pinging.Remove(e);
				NetState.Event(net.m_Server, "OnPlayerDisconnected", player);
			}
			else return;
			net.Reset();
			// OnDisconnectedFromServer gets no argument here, where Unity passes a
			// NetworkDisconnection value.
			NetState.Event(e, "OnDisconnectedFromServer");
		}

		public static int GetAveragePing(NetworkPlayer player)
		{
			Engine peer = Net.Peers(Engine.Current).FirstOrDefault(p => p.m_Net.m_Id == player.m_Index);
			return peer != null && Net.m_Pings.TryGetValue(peer, out var p) ? (int)Math.Round(p.sum / p.count) : -1;
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			NetState net = Net;
			int owner = net.m_Id;
			var ids = new List<int>();
			Object clone = NetState.Spawn(prefab, position, rotation, group, owner, ids);
			if (net.Sends(group))
			{
				Action act = () => NetState.Spawn(prefab, position, rotation, group, owner, ids);
				foreach (Engine peer in net.Peers(Engine.Current)) peer.m_Net.Post(act);
				net.ServerOf(Engine.Current).m_Net.m_Buffer.Add((owner, group, act));
			}
			return clone;
		}

		public static void RemoveRPCs(NetworkPlayer player)
		{
			Net.ServerOf(Engine.Current)?.m_Net.m_Buffer.RemoveAll(b => b.sender == player.m_Index);
		}

		public static void RemoveRPCsInGroup(int group)
		{
			Net.ServerOf(Engine.Current)?.m_Net.m_Buffer.RemoveAll(b => b.group == group);
		}

		public static void DestroyPlayerObjects(NetworkPlayer player)
		{
			Action act = () =>
			{
				foreach (GameObject go in Engine.Current.LiveObjects().Where(o => o.m_NetOwner == player.m_Index && o.transform.parent == null))
					Object.Destroy(go);
			};
			act();
			foreach (Engine peer in Net.Peers(Engine.Current)) peer.m_Net.Post(act);
		}
	}
}
