// Stands in for Unity's master server: the list of running game hosts that servers register on and
// clients ask for, kept in memory. A TCP listener on 127.0.0.1 (default port 23466) speaking the
// engine stand-in's protocol (stubs/UnityEngine/StandIn/MasterClient.cs), one line per message,
// tab-separated fields with \t, \n, \r and \ escaped by a backslash:
//   REGISTER gameType name comment port passwordProtected connectedPlayers playerLimit useNat
//   UPDATE connectedPlayers | UNREGISTER | LIST gameType  ->  HOST ... lines, then END
// Each connection holds at most one host; the entry goes when its host unregisters or its
// connection ends (the host's process stopped).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

public static class MasterServerStandIn
{
	public const int DEFAULT_PORT = 23466;

	private sealed class Host
	{
		public string gameType, name, comment, ip;
		public int port, connectedPlayers, playerLimit;
		public bool passwordProtected, useNat;
	}

	private static readonly object gate = new object();
	private static readonly List<Host> hosts = new List<Host>();

	/// <summary>Listens on 127.0.0.1:port and prints the address; the task runs while the listener does.</summary>
	public static Task Start(int port)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("master server: 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		return Task.Run(() =>
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Thread serving = new Thread(() => Serve(client)) { IsBackground = true, Name = "master client" };
				serving.Start();
			}
		});
	}

	private static void Serve(TcpClient client)
	{
		Host own = null;
		string ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
		try
		{
			using (client)
			{
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.UTF8);
				StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" };
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] f = MasterLine.Fields(line);
					switch (f[0])
					{
					case "REGISTER":
						if (f.Length < 9) break;
						Host h = new Host
						{
							gameType = f[1],
							name = f[2],
							comment = f[3],
							ip = ip,
							port = ToInt(f[4]),
							passwordProtected = f[5] == "1",
							connectedPlayers = ToInt(f[6]),
							playerLimit = ToInt(f[7]),
							useNat = f[8] == "1",
						};
						lock (gate)
						{
							if (own != null) hosts.Remove(own);
							own = h;
							hosts.Add(h);
						}
						Console.WriteLine("master server: registered " + h.gameType + " \"" + h.name + "\" at " + h.ip + ":" + h.port
							+ " (" + h.connectedPlayers + "/" + h.playerLimit + " players" + (h.passwordProtected ? ", password" : "") + ")");
						break;
					case "UPDATE":
						if (own != null && f.Length >= 2)
						{
							lock (gate) own.connectedPlayers = ToInt(f[1]);
							Console.WriteLine("master server: \"" + own.name + "\" has " + own.connectedPlayers + " players");
						}
						break;
					case "UNREGISTER":
						Remove(ref own, "unregistered");
						break;
					case "LIST":
						string gameType = f.Length >= 2 ? f[1] : "";
						lock (gate)
						{
							foreach (Host x in hosts)
							{
								if (x.gameType != gameType) continue;
								writer.WriteLine(string.Join("\t", "HOST", MasterLine.Escape(x.name), MasterLine.Escape(x.comment), x.ip, x.port.ToString(),
									x.connectedPlayers.ToString(), x.playerLimit.ToString(), x.passwordProtected ? "1" : "0", x.useNat ? "1" : "0"));
							}
						}
						writer.WriteLine("END");
						writer.Flush();
						break;
					}
				}
			}
		}
		catch (Exception)
		{
			// The connection broke: the same as its end.
		}
		Remove(ref own, "gone");
	}

	private static void Remove(ref Host own, string how)
	{
		if (own == null) return;
		lock (gate) hosts.Remove(own);
		Console.WriteLine("master server: " + own.gameType + " \"" + own.name + "\" " + how);
		own = null;
	}

	private static int ToInt(string s)
	{
		int.TryParse(s, out int value);
		return value;
	}
}
