// Part of the stand-in for Unity's engine library (UnityEngine.dll): the transport under Unity's
// networking (Network, NetworkView). Each process is one peer; peers talk over loopback TCP with
// length-prefixed binary frames. Socket threads only read frames into a queue; everything the game
// sees (network messages, RPCs, state updates) happens on the frame loop, at the start of a frame.
//
// Frame: int32 length of the rest, one byte kind, then the kind's fields (BinaryWriter encoding):
//   Hello(password) client->server; Welcome(number, clientPort, serverPort) and Refuse(error)
//   server->client; Rpc(viewID, method, mode, target, sender, senderPort, time, args);
//   State(viewID, sender, senderPort, time, ints); Bye. The server relays what is not for it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.StandIn
{
	/// <summary>
	/// Carries Unity's networking between processes on one machine over loopback TCP, where Unity
	/// uses UDP. Socket threads only read length-prefixed frames into a queue. Pump runs on the
	/// frame loop and turns each frame into a network message, an RPC or a state update; the server
	/// relays whatever is not meant for it. A client counts as connected only once the server's
	/// Welcome arrives. Until then it is Connecting, and if five seconds pass with no answer it
	/// gets OnFailedToConnect.
	/// </summary>
	internal static class NetTransport
	{
		private enum Role { None, Connecting, Client, Server }

		private const byte HELLO = 1, WELCOME = 2, REFUSE = 3, RPC = 4, STATE = 5, BYE = 6;
		private const byte TO_SERVER = 0, TO_OTHERS = 1, TO_ALL = 2, TO_PLAYER = 3;
		private const byte ARG_INT = 1, ARG_FLOAT = 2, ARG_STRING = 3, ARG_BOOL = 4, ARG_VECTOR3 = 5, ARG_PLAYER = 6;
		/// <summary>Seconds of game time between two state updates of a view.</summary>
		private const float STATE_INTERVAL = 0.1f;

		/// <summary>The other end of one TCP connection.</summary>
		private sealed class Peer
		{
			public TcpClient tcp;
			public NetworkStream stream;
			public int number = -1;
			public int port;
			public bool welcomed;
			public volatile bool closed;
			public TcpListener acceptedBy;
		}

		/// <summary>What a socket thread hands to the frame loop.</summary>
		private sealed class Incoming
		{
			public Peer peer;
			public byte[] frame;        // a frame, or null when the connection ended
			public bool accepted;       // a new client reached the listener
			public bool connectFailed;  // our connection attempt failed
			public Action action;       // work another socket thread left for the frame loop
		}

		private static readonly ConcurrentQueue<Incoming> inbox = new ConcurrentQueue<Incoming>();
		private static readonly List<KeyValuePair<string, object[]>> queuedMessages = new List<KeyValuePair<string, object[]>>();
		private static readonly DateTime epoch = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private static Role role;
		private static TcpListener listener;
		private static int listenPort;
		private static int capacity;
		private static int nextNumber;
		private static readonly List<Peer> clients = new List<Peer>();
		private static Peer server;
		private static int myNumber;
		private static int myPort;
		private static float lastStateTime = float.NegativeInfinity;
		private static DateTime connectStarted;
		/// <summary>Seconds a connection attempt may wait for the server's answer.</summary>
		private const double CONNECT_TIMEOUT = 5;

		static NetTransport()
		{
			Engine.FrameStarting += Pump;
		}

		/// <summary>Makes sure the frame loop pumps the network.</summary>
		internal static void Hook()
		{
		}

		#region State the game reads
		internal static NetworkPlayer Player
		{
			get
			{
				if (role == Role.Client) return new NetworkPlayer(myNumber, myPort);
				return new NetworkPlayer(0, role == Role.Server ? listenPort : 0);
			}
		}

		internal static bool IsServer { get { return role == Role.Server; } }
		internal static bool IsClient { get { return role == Role.Client; } }
		internal static int MaxConnections { get { return capacity; } }
		internal static int ListenPort { get { return listenPort; } }

		/// <summary>Seconds on this machine's clock, which every peer shares.</summary>
		internal static double Now { get { return (DateTime.UtcNow - epoch).TotalSeconds; } }

		internal static NetworkPlayer[] Connections()
		{
			List<NetworkPlayer> players = new List<NetworkPlayer>();
			if (role == Role.Server)
			{
				foreach (Peer p in clients)
					if (p.welcomed && !p.closed) players.Add(new NetworkPlayer(p.number, p.port));
			}
			else if (role == Role.Client)
			{
				players.Add(new NetworkPlayer(0, server.port));
			}
			return players.ToArray();
		}

		internal static bool Owns(NetworkView view)
		{
			return view.owner == Player;
		}
		#endregion

		#region Starting and ending connections
		internal static NetworkConnectionError InitializeServer(int connections, int port)
		{
			if (role != Role.None) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			// The listener binds to loopback only, so only processes on this machine can join.
			// Unity's server takes connections on any of the machine's addresses.
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			// Unity's networking leaves no closed connection waiting on the port: a server can listen
			// there again at once (elsewhere than Windows this still refuses a second listener).
			if (!OperatingSystem.IsWindows()) l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			try
			{
				l.Start();
			}
			catch (SocketException)
			{
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			listener = l;
			listenPort = ((IPEndPoint)l.LocalEndpoint).Port;
			capacity = connections;
			nextNumber = 1;
			clients.Clear();
			role = Role.Server;
			Thread accepting = new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "network listener" };
			accepting.Start();
			Queue("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		/// <summary>Every peer is on this machine: the connection goes to 127.0.0.1:port whatever
		/// address the list names.</summary>
		internal static NetworkConnectionError Connect(string[] addresses, int port, string password)
		{
			if (role != Role.None) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			if (addresses == null || addresses.Length == 0) return NetworkConnectionError.EmptyConnectTarget;
			Peer peer = new Peer { number = 0, port = port };
			server = peer;
			role = Role.Connecting;
			connectStarted = DateTime.UtcNow;
			Task.Run(() =>
			{
				TcpClient tcp = new TcpClient();
				try
				{
					if (!tcp.ConnectAsync(IPAddress.Loopback, port).Wait(5000)) throw new SocketException();
					if (peer.closed)
					{
						tcp.Close();
						return;
					}
					peer.tcp = tcp;
					peer.stream = tcp.GetStream();
					Write(peer, Frame(HELLO, w => w.Write(password)));
				}
				catch (Exception)
				{
					tcp.Close();
					inbox.Enqueue(new Incoming { peer = peer, connectFailed = true });
					return;
				}
				ReadLoop(peer);
			});
			return NetworkConnectionError.NoError;
		}

		/// <summary>Ends the connection or the server; the other side learns it, this side gets no message.</summary>
		internal static void Disconnect()
		{
			if (role == Role.Server)
			{
				foreach (Peer p in clients.ToArray())
				{
					if (p.welcomed) Write(p, Frame(BYE, null));
					Close(p);
				}
				clients.Clear();
				listener.Stop();
				listener = null;
				MasterClient.HostStopped();
			}
			else if (server != null)
			{
				if (server.welcomed) Write(server, Frame(BYE, null));
				Close(server);
			}
			server = null;
			role = Role.None;
		}

		/// <summary>Closes everything without telling anyone, as a fresh start of the player.</summary>
		internal static void Reset()
		{
			foreach (Peer p in clients) Close(p);
			clients.Clear();
			if (server != null) Close(server);
			server = null;
			listener?.Stop();
			listener = null;
			role = Role.None;
			capacity = 0;
			queuedMessages.Clear();
			while (inbox.TryDequeue(out _)) { }
			lastStateTime = float.NegativeInfinity;
			testResult = null;
			testTask = null;
			MasterClient.Reset();
		}

		private static void Close(Peer peer)
		{
			peer.closed = true;
			try
			{
				peer.tcp?.Client.Shutdown(SocketShutdown.Send);
			}
			catch (Exception)
			{
				peer.tcp?.Close();
			}
		}
		#endregion

		#region Socket threads
		private static void AcceptLoop(TcpListener l)
		{
			while (true)
			{
				TcpClient tcp;
				try
				{
					tcp = l.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				Peer peer = new Peer { tcp = tcp, stream = tcp.GetStream(), acceptedBy = l, port = ((IPEndPoint)tcp.Client.RemoteEndPoint).Port };
				inbox.Enqueue(new Incoming { peer = peer, accepted = true });
				Thread reading = new Thread(() => ReadLoop(peer)) { IsBackground = true, Name = "network peer" };
				reading.Start();
			}
		}

		private static void ReadLoop(Peer peer)
		{
			try
			{
				byte[] header = new byte[4];
				while (ReadExactly(peer.stream, header))
				{
					int length = BitConverter.ToInt32(header, 0);
					if (length <= 0 || length > 16 * 1024 * 1024) break;
					byte[] frame = new byte[length];
					if (!ReadExactly(peer.stream, frame)) break;
					inbox.Enqueue(new Incoming { peer = peer, frame = frame });
				}
			}
			catch (Exception)
			{
			}
			inbox.Enqueue(new Incoming { peer = peer });
			peer.tcp.Close();
		}

		private static bool ReadExactly(Stream stream, byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n <= 0) return false;
				read += n;
			}
			return true;
		}

		private static byte[] Frame(byte kind, Action<BinaryWriter> body)
		{
			MemoryStream buffer = new MemoryStream();
			BinaryWriter w = new BinaryWriter(buffer, Encoding.UTF8);
			w.Write(0);
			w.Write(kind);
			body?.Invoke(w);
			w.Flush();
			byte[] frame = buffer.ToArray();
			BitConverter.GetBytes(frame.Length - 4).CopyTo(frame, 0);
			return frame;
		}

		private static void Write(Peer peer, byte[] frame)
		{
			if (peer.closed || peer.stream == null) return;
			try
			{
				lock (peer) peer.stream.Write(frame, 0, frame.Length);
			}
			catch (Exception)
			{
				// The reading thread sees the end of the connection and reports it.
			}
		}
		#endregion

		#region The frame loop's part
		/// <summary>Runs at the start of each frame: the messages queued by calls of the last frame, then
		/// what arrived, in order; then the state updates.</summary>
		private static void Pump()
		{
			KeyValuePair<string, object[]>[] queued = queuedMessages.ToArray();
			queuedMessages.Clear();
			foreach (KeyValuePair<string, object[]> m in queued) Broadcast(m.Key, m.Value);

			int count = inbox.Count;
			for (int i = 0; i < count && inbox.TryDequeue(out Incoming item); i++) Handle(item);

			if (role == Role.Connecting && (DateTime.UtcNow - connectStarted).TotalSeconds > CONNECT_TIMEOUT)
			{
				// Something that is no game server took the connection and never answered.
				server.closed = true;
				server.tcp?.Close();
				server = null;
				role = Role.None;
				Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			}

			SendStates();
			MasterClient.Pump();
		}

		/// <summary>A network message for every script of every live object, on the next frame.</summary>
		internal static void Queue(string message, params object[] args)
		{
			queuedMessages.Add(new KeyValuePair<string, object[]>(message, args));
		}

		private static void Broadcast(string message, params object[] args)
		{
			foreach (GameObject go in Engine.Objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Send(mb, message, args);
			}
		}

		/// <summary>Runs the work on the frame loop, at the start of the next frame.</summary>
		internal static void Post(Action action)
		{
			inbox.Enqueue(new Incoming { action = action });
		}

		private static void Handle(Incoming item)
		{
			if (item.action != null)
			{
				item.action();
				return;
			}
			Peer peer = item.peer;
			if (item.accepted)
			{
				if (role == Role.Server && peer.acceptedBy == listener) clients.Add(peer);
				else Close(peer);
				return;
			}
			if (peer.closed) return;
			if (item.connectFailed)
			{
				peer.closed = true;
				if (server == peer)
				{
					server = null;
					role = Role.None;
					Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
				}
				return;
			}
			if (item.frame == null)
			{
				Ended(peer, NetworkDisconnection.LostConnection);
				return;
			}
			BinaryReader r = new BinaryReader(new MemoryStream(item.frame), Encoding.UTF8);
			byte kind = r.ReadByte();
			try
			{
				if (role == Role.Server) HandleOnServer(peer, kind, r, item.frame);
				else HandleOnClient(peer, kind, r);
			}
			catch (EndOfStreamException)
			{
				Debug.Log("Network: a malformed message from player " + peer.number + " was dropped");
			}
		}

		/// <summary>A connection ended: by a Bye (Disconnected) or by its end (LostConnection).</summary>
		private static void Ended(Peer peer, NetworkDisconnection how)
		{
			Close(peer);
			if (role == Role.Server && clients.Remove(peer))
			{
				if (peer.welcomed) Broadcast("OnPlayerDisconnected", new NetworkPlayer(peer.number, peer.port));
			}
			else if (peer == server)
			{
				bool wasConnected = role == Role.Client;
				server = null;
				role = Role.None;
				if (wasConnected) Broadcast("OnDisconnectedFromServer", how);
				else Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			}
		}

		private static void HandleOnServer(Peer peer, byte kind, BinaryReader r, byte[] frame)
		{
			switch (kind)
			{
			case HELLO:
				if (peer.welcomed) return;
				string password = r.ReadString();
				string expected = Network.incomingPassword ?? "";
				int connected = clients.FindAll(p => p.welcomed && !p.closed).Count;
				NetworkConnectionError refusal = NetworkConnectionError.NoError;
				if (expected != "" && password != expected) refusal = NetworkConnectionError.InvalidPassword;
				else if (connected >= capacity) refusal = NetworkConnectionError.TooManyConnectedPlayers;
				if (refusal != NetworkConnectionError.NoError)
				{
					Write(peer, Frame(REFUSE, w => w.Write((int)refusal)));
					clients.Remove(peer);
					Close(peer);
					return;
				}
				peer.number = nextNumber++;
				peer.welcomed = true;
				Write(peer, Frame(WELCOME, w =>
				{
					w.Write(peer.number);
					w.Write(peer.port);
					w.Write(listenPort);
				}));
				Broadcast("OnPlayerConnected", new NetworkPlayer(peer.number, peer.port));
				break;
			case RPC:
				if (!peer.welcomed) return;
				RpcCall call = ReadRpc(r);
				// The sender is the client the call came from, whatever the client wrote.
				call.sender = new NetworkPlayer(peer.number, peer.port);
				switch (call.mode)
				{
				case TO_ALL:
				case TO_OTHERS:
					// Relayed first, so that what the server sends while running it reaches the others after it.
					foreach (Peer p in clients.ToArray())
						if (p != peer && p.welcomed) Send(p, call);
					Invoke(call);
					break;
				case TO_SERVER:
					Invoke(call);
					break;
				case TO_PLAYER:
					if (call.target == 0) Invoke(call);
					else
					{
						Peer to = clients.Find(p => p.welcomed && p.number == call.target);
						if (to != null) Send(to, call);
					}
					break;
				}
				break;
			case STATE:
				if (!peer.welcomed) return;
				ReceiveState(r);
				foreach (Peer p in clients.ToArray())
					if (p != peer && p.welcomed) Write(p, Prefixed(frame));
				break;
			case BYE:
				Ended(peer, NetworkDisconnection.Disconnected);
				break;
			}
		}

		private static void HandleOnClient(Peer peer, byte kind, BinaryReader r)
		{
			if (peer != server) return;
			switch (kind)
			{
			case WELCOME:
				myNumber = r.ReadInt32();
				myPort = r.ReadInt32();
				peer.port = r.ReadInt32();
				peer.welcomed = true;
				role = Role.Client;
				Broadcast("OnConnectedToServer");
				break;
			case REFUSE:
				NetworkConnectionError error = (NetworkConnectionError)r.ReadInt32();
				Close(peer);
				server = null;
				role = Role.None;
				Broadcast("OnFailedToConnect", error);
				break;
			case RPC:
				if (role == Role.Client) Invoke(ReadRpc(r));
				break;
			case STATE:
				if (role == Role.Client) ReceiveState(r);
				break;
			case BYE:
				Ended(peer, NetworkDisconnection.Disconnected);
				break;
			}
		}

		/// <summary>The frame with its length in front again, to relay as it came.</summary>
		private static byte[] Prefixed(byte[] frame)
		{
			byte[] whole = new byte[frame.Length + 4];
			BitConverter.GetBytes(frame.Length).CopyTo(whole, 0);
			frame.CopyTo(whole, 4);
			return whole;
		}
		#endregion

		#region RPCs
		private sealed class RpcCall
		{
			public string viewID;
			public string method;
			public byte mode;
			public int target;
			public NetworkPlayer sender;
			public double time;
			public object[] args;
		}

		internal static void SendRpc(NetworkView view, string name, RPCMode mode, NetworkPlayer? target, object[] args)
		{
			args = (object[])(args ?? new object[0]).Clone();
			for (int i = 0; i < args.Length; i++)
			{
				// A string the game left null (a room without a password) goes as an empty one.
				if (args[i] == null) args[i] = "";
				object a = args[i];
				// Only these types can be sent. Unity's RPCs can also carry a Quaternion or a
				// NetworkViewID; here those stop the whole call with a log line.
				if (!(a is int || a is float || a is string || a is bool || a is Vector3 || a is NetworkPlayer || a is Enum))
				{
					Debug.Log("Network: RPC " + name + " not sent: arguments of type " + (a == null ? "null" : a.GetType().Name) + " cannot be sent");
					return;
				}
			}
			RpcCall call = new RpcCall
			{
				viewID = view.viewID,
				method = name,
				sender = Player,
				time = Now,
				args = args,
			};
			if (target.HasValue)
			{
				call.mode = TO_PLAYER;
				call.target = target.Value.index;
				if (target.Value == Player) Invoke(call, view);
				else if (role == Role.Server)
				{
					Peer to = clients.Find(p => p.welcomed && p.number == call.target);
					if (to != null) Send(to, call);
				}
				else if (role == Role.Client) Send(server, call);
				return;
			}
			call.mode = mode == RPCMode.All ? TO_ALL : mode == RPCMode.Others ? TO_OTHERS : TO_SERVER;
			if (mode == RPCMode.All) Invoke(call, view);
			if (role == Role.Client) Send(server, call);
			else if (role == Role.Server && mode != RPCMode.Server)
				foreach (Peer p in clients.ToArray())
					if (p.welcomed) Send(p, call);
		}

		private static void Send(Peer peer, RpcCall call)
		{
			if (call.viewID == null)
			{
				Debug.Log("Network: RPC " + call.method + " not sent: its NetworkView has no view id");
				return;
			}
			Write(peer, Frame(RPC, w =>
			{
				w.Write(call.viewID);
				w.Write(call.method);
				w.Write(call.mode);
				w.Write(call.target);
				w.Write(call.sender.index);
				w.Write(call.sender.port);
				w.Write(call.time);
				w.Write(call.args.Length);
				foreach (object a in call.args) WriteArg(w, a);
			}));
		}

		private static RpcCall ReadRpc(BinaryReader r)
		{
			RpcCall call = new RpcCall
			{
				viewID = r.ReadString(),
				method = r.ReadString(),
				mode = r.ReadByte(),
				target = r.ReadInt32(),
			};
			int senderNumber = r.ReadInt32();
			call.sender = new NetworkPlayer(senderNumber, r.ReadInt32());
			call.time = r.ReadDouble();
			call.args = new object[r.ReadInt32()];
			for (int i = 0; i < call.args.Length; i++) call.args[i] = ReadArg(r);
			return call;
		}

		private static void WriteArg(BinaryWriter w, object a)
		{
			switch (a)
			{
			case int i: w.Write(ARG_INT); w.Write(i); break;
			case Enum e: w.Write(ARG_INT); w.Write(Convert.ToInt32(e)); break;
			case float f: w.Write(ARG_FLOAT); w.Write(f); break;
			case string s: w.Write(ARG_STRING); w.Write(s); break;
			case bool b: w.Write(ARG_BOOL); w.Write(b); break;
			case Vector3 v: w.Write(ARG_VECTOR3); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
			case NetworkPlayer p: w.Write(ARG_PLAYER); w.Write(p.index); w.Write(p.port); break;
			}
		}

		private static object ReadArg(BinaryReader r)
		{
			switch (r.ReadByte())
			{
			case ARG_INT: return r.ReadInt32();
			case ARG_FLOAT: return r.ReadSingle();
			case ARG_STRING: return r.ReadString();
			case ARG_BOOL: return r.ReadBoolean();
			case ARG_VECTOR3: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			case ARG_PLAYER: int number = r.ReadInt32(); return new NetworkPlayer(number, r.ReadInt32());
			default: throw new EndOfStreamException();
			}
		}

		/// <summary>Runs the call on the scripts of the view with its id here.</summary>
		private static void Invoke(RpcCall call, NetworkView view = null)
		{
			if (view == null)
			{
				view = FindView(call.viewID);
				if (view == null)
				{
					Debug.Log("Network: RPC " + call.method + " for view " + call.viewID + " dropped: no such view here");
					return;
				}
			}
			NetworkMessageInfo info = new NetworkMessageInfo(call.time, call.sender);
			bool found = false;
			foreach (Component c in view.gameObject.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo method = FindRpc(mb.GetType(), call.method, call.args.Length, out bool withInfo);
				if (method == null) continue;
				found = true;
				ParameterInfo[] parameters = method.GetParameters();
				object[] passed = new object[parameters.Length];
				try
				{
					for (int i = 0; i < call.args.Length; i++) passed[i] = Fit(call.args[i], parameters[i].ParameterType);
				}
				catch (Exception)
				{
					Debug.Log("Network: RPC " + call.method + " on " + view.name + " dropped: its arguments do not fit the method");
					continue;
				}
				if (withInfo) passed[passed.Length - 1] = info;
				try
				{
					method.Invoke(mb, passed);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException, mb);
				}
			}
			if (!found) Debug.Log("Network: RPC " + call.method + " has no [RPC] method on " + view.name);
		}

		private static object Fit(object value, Type type)
		{
			if (type.IsInstanceOfType(value)) return value;
			if (type.IsEnum) return Enum.ToObject(type, value);
			if (value is IConvertible && (type.IsPrimitive || type == typeof(string))) return Convert.ChangeType(value, type);
			throw new InvalidCastException();
		}

		private static readonly Dictionary<(Type, string, int), (MethodInfo, bool)> rpcMethods = new Dictionary<(Type, string, int), (MethodInfo, bool)>();

		/// <summary>The [RPC] method of that name taking that many arguments, or one more when the last is
		/// a NetworkMessageInfo; any visibility, in the class or a base class.</summary>
		private static MethodInfo FindRpc(Type type, string name, int argumentCount, out bool withInfo)
		{
			var key = (type, name, argumentCount);
			if (!rpcMethods.TryGetValue(key, out var found))
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found.Item1 == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || m.GetCustomAttribute<UnityEngine.RPC>() == null) continue;
						ParameterInfo[] p = m.GetParameters();
						if (p.Length == argumentCount)
						{
							found = (m, false);
							break;
						}
						if (p.Length == argumentCount + 1 && p[argumentCount].ParameterType == typeof(NetworkMessageInfo))
						{
							found = (m, true);
							break;
						}
					}
				}
				rpcMethods[key] = found;
			}
			withInfo = found.Item2;
			return found.Item1;
		}

		private static NetworkView FindView(string id)
		{
			if (id == null) return null;
			foreach (GameObject go in Engine.Objects)
			{
				if (go.destroyed) continue;
				foreach (Component c in go.components)
					if (c is NetworkView v && !v.destroyed && v.viewID == id) return v;
			}
			return null;
		}
		#endregion

		#region State updates (OnSerializeNetworkView)
		private static void SendStates()
		{
			bool anyoneElse = role == Role.Client || (role == Role.Server && clients.Exists(p => p.welcomed));
			if (!anyoneElse)
			{
				lastStateTime = float.NegativeInfinity;
				return;
			}
			if (Time.time < lastStateTime) lastStateTime = float.NegativeInfinity;
			// A view's state goes out at most once per 0.1 seconds of game time, whatever the game
			// sets. Unity paces these updates by Network.sendRate, which defaults to 15 a second.
			if (Time.time - lastStateTime < STATE_INTERVAL) return;
			lastStateTime = Time.time;

			foreach (GameObject go in Engine.Objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is NetworkView view) || view.destroyed || !view.enabled || view.viewID == null || !Owns(view)) continue;
					MonoBehaviour observed = Observed(view);
					if (observed == null) continue;
					List<int> values = new List<int>();
					double now = Now;
					Messages.Send(observed, "OnSerializeNetworkView", new BitStream(true, values), new NetworkMessageInfo(now, Player));
					byte[] frame = Frame(STATE, w =>
					{
						w.Write(view.viewID);
						w.Write(Player.index);
						w.Write(Player.port);
						w.Write(now);
						w.Write(values.Count);
						foreach (int v in values) w.Write(v);
					});
					if (role == Role.Client) Write(server, frame);
					else
						foreach (Peer p in clients.ToArray())
							if (p.welcomed) Write(p, frame);
				}
			}
		}

		private static void ReceiveState(BinaryReader r)
		{
			string id = r.ReadString();
			int senderNumber = r.ReadInt32();
			NetworkPlayer sender = new NetworkPlayer(senderNumber, r.ReadInt32());
			double time = r.ReadDouble();
			List<int> values = new List<int>();
			int count = r.ReadInt32();
			for (int i = 0; i < count; i++) values.Add(r.ReadInt32());
			NetworkView view = FindView(id);
			if (view == null || !view.enabled || Owns(view)) return;
			MonoBehaviour observed = Observed(view);
			if (observed != null)
				Messages.Send(observed, "OnSerializeNetworkView", new BitStream(false, values), new NetworkMessageInfo(time, sender));
		}

		private static MonoBehaviour Observed(NetworkView view)
		{
			if (view.observed != null && !view.observed.destroyed) return view.observed;
			foreach (Component c in view.gameObject.components)
				if (c is MonoBehaviour mb && !mb.destroyed && Messages.Find(mb.GetType(), "OnSerializeNetworkView", 2) != null)
					return mb;
			return null;
		}
		#endregion

		#region Connection test and ping
		private static ConnectionTesterStatus? testResult;
		private static Task<ConnectionTesterStatus> testTask;
		private static int testedPort = -1;

		/// <summary>Undetermined while a check runs (always on the first call), then the result: a server
		/// of this process that a connection reaches is PublicIPIsConnectable, one that none reaches is
		/// PublicIPPortBlocked, no server is PublicIPNoServerStarted.</summary>
		internal static ConnectionTesterStatus TestConnection()
		{
			// No NAT or outside check is made, and no connection tester service is contacted. The
			// test only tries a loopback connection to this process's own listen port. So a
			// running server always looks connectable unless the connection fails within two
			// seconds.
			int port = role == Role.Server ? listenPort : 0;
			if (port != testedPort || (testTask == null && testResult == null))
			{
				testedPort = port;
				testResult = null;
				testTask = Task.Run(() => Probe(port));
				return ConnectionTesterStatus.Undetermined;
			}
			if (testResult == null && testTask != null && testTask.IsCompleted)
			{
				testResult = testTask.Result;
				testTask = null;
			}
			return testResult ?? ConnectionTesterStatus.Undetermined;
		}

		private static ConnectionTesterStatus Probe(int port)
		{
			if (port == 0) return ConnectionTesterStatus.PublicIPNoServerStarted;
			using (TcpClient probe = new TcpClient())
			{
				try
				{
					return probe.ConnectAsync(IPAddress.Loopback, port).Wait(2000)
						? ConnectionTesterStatus.PublicIPIsConnectable
						: ConnectionTesterStatus.PublicIPPortBlocked;
				}
				catch (Exception)
				{
					return ConnectionTesterStatus.PublicIPPortBlocked;
				}
			}
		}

		/// <summary>The round trip of an echo to the address, in milliseconds rounded up; -1 where no
		/// reply comes within a second.</summary>
		internal static async Task<int> PingMilliseconds(string address)
		{
			try
			{
				using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
				{
					System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
					System.Net.NetworkInformation.PingReply reply = await ping.SendPingAsync(address, 1000);
					return reply.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)Math.Ceiling(watch.Elapsed.TotalMilliseconds) : -1;
				}
			}
			catch (Exception)
			{
				return -1;
			}
		}
		#endregion
	}
}
