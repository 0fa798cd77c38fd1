// Part of the stand-in for Unity's engine library (UnityEngine.dll): Unity's networking
// (Network, NetworkView, NetworkPlayer, NetworkMessageInfo, BitStream, MasterServer, HostData,
// Ping and their enums), as the game calls them. The traffic is real: loopback TCP between the
// processes (StandIn/NetTransport.cs), and the master server is the one in stubs/Services
// (StandIn/MasterClient.cs).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

// The tests' peer program (tests/NetPeer) makes the network players it hands on to a match.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("NetPeer")]

namespace UnityEngine
{
	public enum RPCMode
	{
		Server,
		Others,
		All,
	}

	public enum NetworkConnectionError
	{
		NoError,
		InvalidPassword,
		ConnectionFailed,
		TooManyConnectedPlayers,
		AlreadyConnectedToAnotherServer,
		CreateSocketOrThreadFailure,
		EmptyConnectTarget,
		InternalDirectConnectFailed,
	}

	public enum NetworkDisconnection
	{
		LostConnection,
		Disconnected,
	}

	public enum ConnectionTesterStatus
	{
		Error,
		Undetermined,
		PrivateIPNoNATPunchthrough,
		PrivateIPHasNATPunchThrough,
		PublicIPIsConnectable,
		PublicIPPortBlocked,
		PublicIPNoServerStarted,
	}

	/// <summary>A peer of the game: the server is 0, clients are numbered as they join.</summary>
	public struct NetworkPlayer
	{
		// The number plus one, so that a NetworkPlayer nobody set (default) is no peer at all.
		private readonly int code;
		private readonly int peerPort;

		internal NetworkPlayer(int index, int port)
		{
			code = index + 1;
			peerPort = port;
		}

		internal int index { get { return code - 1; } }

		public string ipAddress { get { return "127.0.0.1"; } }
		public string externalIP { get { return "127.0.0.1"; } }
		public int port { get { return peerPort; } }

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b)
		{
			return a.code == b.code;
		}

		public static bool operator !=(NetworkPlayer a, NetworkPlayer b)
		{
			return a.code != b.code;
		}

		public override bool Equals(object other)
		{
			return other is NetworkPlayer p && p.code == code;
		}

		public override int GetHashCode()
		{
			return code;
		}

		public override string ToString()
		{
			return index.ToString();
		}
	}

	/// <summary>What a received RPC or state update says about its sending. One the game makes itself
	/// (new NetworkMessageInfo(), for its own direct call of an RPC method) is the server's.</summary>
	public struct NetworkMessageInfo
	{
		private readonly double sentAt;
		private readonly NetworkPlayer from;

		internal NetworkMessageInfo(double timestamp, NetworkPlayer sender)
		{
			sentAt = timestamp;
			from = sender;
		}

		/// <summary>The sender's Network.time when it sent.</summary>
		public double timestamp { get { return sentAt; } }

		/// <summary>The peer that sent it, as the server saw the connection it came on; no peer at all
		/// (an info the game made) is the server.</summary>
		public NetworkPlayer sender { get { return from == default(NetworkPlayer) ? new NetworkPlayer(0, 0) : from; } }
	}

	/// <summary>The state an OnSerializeNetworkView writes on the owner and reads on the others.</summary>
	public sealed class BitStream
	{
		private readonly bool writing;
		internal readonly List<int> values;
		private int readPosition;

		internal BitStream(bool writing, List<int> values)
		{
			this.writing = writing;
			this.values = values;
		}

		public bool isWriting { get { return writing; } }

		public void Serialize(ref int value)
		{
			if (writing) values.Add(value);
			else if (readPosition < values.Count) value = values[readPosition++];
		}
	}

	/// <summary>A host the master server lists.</summary>
	public sealed class HostData
	{
		public string gameName;
		public string comment;
		public string[] ip;
		public int port;
		public int connectedPlayers;
		public int playerLimit;
		public bool passwordProtected;
		public bool useNat;
	}

	/// <summary>The address of the master stand-in: the setting UNITY_MASTER (127.0.0.1:port, default
	/// 127.0.0.1:23466) wins over ipAddress and port, which the game sets and reads back.</summary>
	public static class MasterServer
	{
		public static string ipAddress { get; set; } = "127.0.0.1";
		public static int port { get; set; } = 23466;
		/// <summary>Seconds between updates of a registered host's player count.</summary>
		public static int updateRate { get; set; } = 60;
		public static bool dedicatedServer { get; set; }

		public static void RegisterHost(string gameType, string gameName, string comment)
		{
			MasterClient.Register(gameType, gameName, comment);
		}

		public static void UnregisterHost()
		{
			MasterClient.Unregister();
		}

		public static void RequestHostList(string gameType)
		{
			MasterClient.RequestList(gameType);
		}

		/// <summary>A fresh copy of the last list received; empty, never null.</summary>
		public static HostData[] PollHostList()
		{
			return MasterClient.Poll();
		}

		public static void ClearHostList()
		{
			MasterClient.Clear();
		}
	}

	public static class Network
	{
		public static string incomingPassword { get; set; } = "";
		public static bool useNat { get; set; }
		public static string natFacilitatorIP { get; set; } = "127.0.0.1";
		public static int natFacilitatorPort { get; set; } = 50005;
		public static string connectionTesterIP { get; set; } = "127.0.0.1";
		public static int connectionTesterPort { get; set; } = 10735;

		public static NetworkPlayer player { get { return NetTransport.Player; } }
		public static bool isServer { get { return NetTransport.IsServer; } }
		public static bool isClient { get { return NetTransport.IsClient; } }
		public static NetworkPlayer[] connections { get { return NetTransport.Connections(); } }
		public static int maxConnections { get { return NetTransport.MaxConnections; } }
		/// <summary>Seconds since this process started, on the wall clock.</summary>
		public static double time { get { return NetTransport.Now; } }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort)
		{
			return NetTransport.InitializeServer(connections, listenPort);
		}

		public static NetworkConnectionError Connect(string[] IPs, int remotePort)
		{
			return NetTransport.Connect(IPs, remotePort, "");
		}

		public static NetworkConnectionError Connect(string[] IPs, int remotePort, string password)
		{
			return NetTransport.Connect(IPs, remotePort, password ?? "");
		}

		public static void Disconnect()
		{
			NetTransport.Disconnect();
		}

		public static ConnectionTesterStatus TestConnection()
		{
			return NetTransport.TestConnection();
		}

		public static ConnectionTesterStatus TestConnectionNAT()
		{
			return NetTransport.TestConnection();
		}

		/// <summary>No peer here has a public address: every process is on 127.0.0.1.</summary>
		public static bool HavePublicAddress()
		{
			return false;
		}
	}

	/// <summary>Carries RPCs to the views with the same id in the other processes, and the observed
	/// script's state a few times a second.</summary>
	public sealed class NetworkView : Behaviour
	{
		/// <summary>The id the same object has in every process; scene builders set it.</summary>
		internal string viewID;
		/// <summary>The peer that owns the view: the server, unless the view was handed to a client.</summary>
		internal NetworkPlayer owner = new NetworkPlayer(0, 0);
		/// <summary>The script whose OnSerializeNetworkView carries the view's state; by default the
		/// first script of the object that has that method.</summary>
		internal MonoBehaviour observed;

		public bool isMine { get { return NetTransport.Owns(this); } }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			NetTransport.SendRpc(this, name, mode, null, args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			NetTransport.SendRpc(this, name, RPCMode.Server, target, args);
		}

		/// <summary>Gives the view the id "sceneName:number", the same in every process.</summary>
		internal void SetSceneViewID(string sceneName, int number)
		{
			viewID = sceneName + ":" + number;
		}

		/// <summary>Hands the view to a peer (the server, player 0, owns scene views).</summary>
		internal void SetOwner(NetworkPlayer newOwner)
		{
			owner = newOwner;
		}
	}

	/// <summary>A ping to a peer: the echo goes out at once; it is done when the reply comes or a
	/// second has passed without one.</summary>
	public sealed class Ping
	{
		private readonly System.Threading.Tasks.Task<int> measured;

		public Ping(string address)
		{
			measured = NetTransport.PingMilliseconds(address);
		}

		public bool isDone { get { return measured.IsCompleted; } }
		public int time { get { return isDone ? measured.Result : -1; } }
	}
}
