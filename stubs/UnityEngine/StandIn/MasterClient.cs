// Part of the stand-in for Unity's engine library (UnityEngine.dll): MasterServer's side of the
// talk with the master server, which here is the stand-in in stubs/Services. One TCP connection per
// process, at the setting UNITY_MASTER ("127.0.0.1:port", default 127.0.0.1:23466; it wins over
// the address the game sets, so no run reaches the fixed addresses in the code). Lines of
// tab-separated fields (\t, \n, \r and \ escaped with a backslash):
//   REGISTER gameType name comment port passwordProtected connectedPlayers playerLimit useNat
//   UPDATE connectedPlayers | UNREGISTER | LIST gameType
// answered (LIST only) by HOST name comment ip port connectedPlayers playerLimit passwordProtected
// useNat lines and END. The master drops a host's entry when its connection ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine.StandIn
{
	internal static class MasterClient
	{
		internal const int DEFAULT_PORT = 23466;

		private static readonly object gate = new object();
		private static TcpClient connection;
		private static StreamWriter writer;
		private static HostData[] hosts = new HostData[0];
		private static DateTime retryAfter = DateTime.MinValue;

		// The registration the game asked for, and what was last sent of it.
		private static bool registrationWanted;
		private static string regType, regName, regComment;
		private static bool registered;
		private static int sentPort, sentPlayers;
		private static DateTime lastUpdate;
		private static readonly List<string> pendingLists = new List<string>();

		static MasterClient()
		{
			NetTransport.Hook();
		}

		/// <summary>The master stand-in's port: from UNITY_MASTER, else the default.</summary>
		internal static int Port
		{
			get
			{
				string setting = Environment.GetEnvironmentVariable("UNITY_MASTER");
				if (string.IsNullOrEmpty(setting)) return DEFAULT_PORT;
				string portText = setting.Substring(setting.LastIndexOf(':') + 1);
				return int.TryParse(portText, out int port) ? port : DEFAULT_PORT;
			}
		}

		#region What MasterServer calls
		/// <summary>A host without a name (a single-player game's local server) is not listed.</summary>
		internal static void Register(string gameType, string gameName, string comment)
		{
			registrationWanted = !string.IsNullOrEmpty(gameName);
			regType = gameType ?? "";
			regName = gameName ?? "";
			regComment = comment ?? "";
			registered = false;
		}

		internal static void Unregister()
		{
			registrationWanted = false;
			if (registered) Send("UNREGISTER");
			registered = false;
		}

		/// <summary>The server stopped: its entry goes.</summary>
		internal static void HostStopped()
		{
			Unregister();
		}

		internal static void RequestList(string gameType)
		{
			if (!Send("LIST", gameType ?? "")) pendingLists.Add(gameType ?? "");
		}

		internal static HostData[] Poll()
		{
			lock (gate)
			{
				HostData[] copy = new HostData[hosts.Length];
				for (int i = 0; i < hosts.Length; i++)
				{
					HostData h = hosts[i];
					copy[i] = new HostData
					{
						gameName = h.gameName,
						comment = h.comment,
						ip = (string[])h.ip.Clone(),
						port = h.port,
						connectedPlayers = h.connectedPlayers,
						playerLimit = h.playerLimit,
						passwordProtected = h.passwordProtected,
						useNat = h.useNat,
					};
				}
				return copy;
			}
		}

		internal static void Clear()
		{
			lock (gate) hosts = new HostData[0];
		}

		internal static void Reset()
		{
			registrationWanted = false;
			registered = false;
			pendingLists.Clear();
			Clear();
			CloseConnection();
			retryAfter = DateTime.MinValue;
		}
		#endregion

		/// <summary>On each frame: (re)sends the registration while this process is a server, the player
		/// count when it changed (at most every updateRate seconds), and list requests that waited.</summary>
		internal static void Pump()
		{
			if (pendingLists.Count > 0 && DateTime.UtcNow >= retryAfter)
			{
				string[] waiting = pendingLists.ToArray();
				pendingLists.Clear();
				foreach (string gameType in waiting)
					if (!Send("LIST", gameType)) break;
			}
			if (!registrationWanted || !Network.isServer || DateTime.UtcNow < retryAfter) return;
			int port = NetTransport.ListenPort;
			int players = Network.connections.Length + (MasterServer.dedicatedServer ? 0 : 1);
			if (!registered || port != sentPort)
			{
				int limit = NetTransport.MaxConnections + (MasterServer.dedicatedServer ? 0 : 1);
				string passworded = string.IsNullOrEmpty(Network.incomingPassword) ? "0" : "1";
				if (Send("REGISTER", regType, regName, regComment, port.ToString(), passworded, players.ToString(), limit.ToString(), Network.useNat ? "1" : "0"))
				{
					registered = true;
					sentPort = port;
					sentPlayers = players;
					lastUpdate = DateTime.UtcNow;
				}
			}
			else if (players != sentPlayers && (DateTime.UtcNow - lastUpdate).TotalSeconds >= MasterServer.updateRate)
			{
				if (Send("UPDATE", players.ToString()))
				{
					sentPlayers = players;
					lastUpdate = DateTime.UtcNow;
				}
			}
		}

		#region Connection
		/// <summary>Sends one line, connecting first when needed; false when the master cannot be reached
		/// (the game then gets OnFailedToConnectToMasterServer on the next frame, and the next try waits a second).</summary>
		private static bool Send(params string[] fields)
		{
			if (connection == null)
			{
				if (DateTime.UtcNow < retryAfter) return false;
				TcpClient tcp = new TcpClient();
				try
				{
					if (!tcp.ConnectAsync(IPAddress.Loopback, Port).Wait(2000)) throw new SocketException();
				}
				catch (Exception)
				{
					tcp.Close();
					retryAfter = DateTime.UtcNow.AddSeconds(1);
					NetTransport.Queue("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed);
					return false;
				}
				connection = tcp;
				writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
				StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
				Thread reading = new Thread(() => ReadLoop(tcp, reader)) { IsBackground = true, Name = "master server" };
				reading.Start();
			}
			string[] escaped = new string[fields.Length];
			for (int i = 0; i < fields.Length; i++) escaped[i] = MasterLine.Escape(fields[i]);
			try
			{
				writer.WriteLine(string.Join("\t", escaped));
				return true;
			}
			catch (Exception)
			{
				CloseConnection();
				return false;
			}
		}

		private static void CloseConnection()
		{
			connection?.Close();
			connection = null;
			writer = null;
			registered = false;
		}

		private static void ReadLoop(TcpClient tcp, StreamReader reader)
		{
			List<HostData> incoming = new List<HostData>();
			try
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] f = MasterLine.Fields(line);
					if (f[0] == "HOST" && f.Length >= 9)
					{
						incoming.Add(new HostData
						{
							gameName = f[1],
							comment = f[2],
							ip = new[] { f[3] },
							port = int.Parse(f[4]),
							connectedPlayers = int.Parse(f[5]),
							playerLimit = int.Parse(f[6]),
							passwordProtected = f[7] == "1",
							useNat = f[8] == "1",
						});
					}
					else if (f[0] == "END")
					{
						lock (gate) hosts = incoming.ToArray();
						incoming = new List<HostData>();
					}
				}
			}
			catch (Exception)
			{
			}
			tcp.Close();
			// The frame loop reconnects (and registers again) on its next send.
			NetTransport.Post(() =>
			{
				if (connection == tcp) CloseConnection();
			});
		}
		#endregion
	}
}
