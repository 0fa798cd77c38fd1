// Tests of the networking stand-in's transport (stubs/UnityEngine/Network.cs, StandIn/NetTransport.cs,
// StandIn/MasterClient.cs) and of the master-server stand-in (stubs/Services/MasterServer.cs), with
// real loopback TCP: this process is one peer, tests/NetPeer programs are the others, and the
// Services program is the master server.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class NetworkTransportTests : IDisposable
{
	private readonly NetworkView view;
	private readonly Recorder recorder;

	public NetworkTransportTests()
	{
		Engine.Reset();
		GameObject go = new GameObject("Net");
		view = go.AddComponent<NetworkView>();
		view.SetSceneViewID("test", 1);
		recorder = go.AddComponent<Recorder>();
	}

	public void Dispose()
	{
		Engine.Reset();
		Network.incomingPassword = "";
	}

	[Fact]
	public void RefusalsFullServerAndLostConnectionsReachBothSides()
	{
		int port = PeerProcess.FreePort();
		Network.incomingPassword = "secret";
		Assert.Equal(NetworkConnectionError.NoError, Network.InitializeServer(1, port));
		Assert.Empty(recorder.lines);
		Engine.Step();
		Assert.Equal(new[] { "OnServerInitialized" }, recorder.lines);

		using (PeerProcess a = new PeerProcess(), b = new PeerProcess())
		{
			a.Send("connect " + port + " wrong");
			a.Expect("OnFailedToConnect InvalidPassword");
			a.Send("connect " + port + " secret");
			a.Expect("OnConnectedToServer 1");
			Expect("OnPlayerConnected 1");
			b.Send("connect " + port + " secret");
			b.Expect("OnFailedToConnect TooManyConnectedPlayers");

			a.Send("exit");
			Expect("OnPlayerDisconnected 1");
			Assert.Empty(Network.connections);

			b.Send("connect " + port + " secret");
			b.Expect("OnConnectedToServer 2");
			Network.Disconnect();
			b.Expect("OnDisconnectedFromServer Disconnected");

			// This side as the client: the server's process ends.
			int port2 = PeerProcess.FreePort();
			b.Send("server " + port2 + " 4");
			b.Expect("OnServerInitialized");
			Assert.Equal(NetworkConnectionError.NoError, Network.Connect(new[] { "127.0.0.1" }, port2));
			Expect("OnConnectedToServer");
			Assert.True(Network.isClient);
			Assert.Equal("1", Network.player.ToString());
			b.Send("exit");
			Expect("OnDisconnectedFromServer LostConnection");
			Assert.False(Network.isClient);

			Network.Connect(new[] { "127.0.0.1" }, port2);
			Expect("OnFailedToConnect ConnectionFailed");
		}
	}

	[Fact]
	public void RpcsReachTheViewWithTheSameIdInOrderThroughTheServer()
	{
		int port = PeerProcess.FreePort();
		Network.InitializeServer(4, port);
		using (PeerProcess a = new PeerProcess(), b = new PeerProcess())
		{
			a.Send("connect " + port);
			a.Expect("OnConnectedToServer 1");
			b.Send("connect " + port);
			b.Expect("OnConnectedToServer 2");

			// A runs Notes on itself, which sends Note 1..40 to the others: this server and B.
			a.Send("rpc Notes 1 1 40");
			string[] fromA = Enumerable.Range(1, 40).Select(i => "Note " + i + " from 1").ToArray();
			Expect(fromA.Last());
			Assert.Equal(fromA, recorder.lines.Where(l => l.StartsWith("Note")).ToArray());
			b.Expect(fromA.Last());
			Assert.Equal(fromA, b.Lines.Where(l => l.StartsWith("Note")).ToArray());
			Assert.DoesNotContain(a.Lines, l => l.StartsWith("Note"));

			// A player target is relayed by the server; All runs here at once and reaches both.
			a.Send("rpc Note 2 77");
			b.Expect("Note 77 from 1");
			view.RPC("Note", RPCMode.All, 5);
			Assert.Equal("Note 5 from 0", recorder.lines.Last());
			a.Expect("Note 5 from 0");
			b.Expect("Note 5 from 0");
			Assert.DoesNotContain(a.Lines, l => l == "Note 77 from 1");
		}
	}

	[Fact]
	public void MasterServerListsAHostWithItsPlayersUntilItsProcessEnds()
	{
		int masterPort = PeerProcess.FreePort();
		string before = Environment.GetEnvironmentVariable("UNITY_MASTER");
		Environment.SetEnvironmentVariable("UNITY_MASTER", "127.0.0.1:" + masterPort);
		try
		{
			using (PeerProcess master = PeerProcess.Services("--web", PeerProcess.FreePort().ToString(), "--master", masterPort.ToString()))
			using (PeerProcess host = new PeerProcess())
			{
				master.Expect("master server: 127.0.0.1:" + masterPort);
				int port = PeerProcess.FreePort();
				host.Send("server " + port + " 8");
				host.Expect("OnServerInitialized");
				host.Send("register SOLVAZA2 S#Lobby hello");

				HostData lobby = WaitForHosts(list => list.Length == 1).Single();
				Assert.Equal("S#Lobby", lobby.gameName);
				Assert.Equal("hello", lobby.comment);
				Assert.Equal(new[] { "127.0.0.1" }, lobby.ip);
				Assert.Equal(port, lobby.port);
				Assert.Equal(1, lobby.connectedPlayers);
				Assert.False(lobby.passwordProtected);

				Network.Connect(lobby.ip, lobby.port);
				Expect("OnConnectedToServer");
				WaitForHosts(list => list.Length == 1 && list[0].connectedPlayers == 2);

				host.Send("exit");
				WaitForHosts(list => list.Length == 0);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_MASTER", before);
		}
	}

	/// <summary>Asks the master for the list until it satisfies the condition.</summary>
	private static HostData[] WaitForHosts(Func<HostData[], bool> condition)
	{
		HostData[] hosts = null;
		bool met = Engine.RunUntil(() =>
		{
			MasterServer.RequestHostList("SOLVAZA2");
			Engine.RunUntil(() => false, 0.2f);
			hosts = MasterServer.PollHostList();
			return condition(hosts);
		}, 15f);
		Assert.True(met, "master list: " + string.Join(", ", hosts.Select(h => h.gameName + " " + h.connectedPlayers)));
		return hosts;
	}

	private void Expect(string line)
	{
		Assert.True(Engine.RunUntil(() => recorder.lines.Contains(line), 10f),
			"expected '" + line + "' here; got: " + string.Join(" | ", recorder.lines));
	}

	/// <summary>Prints what the other peers' script prints (tests/NetPeer/Program.cs).</summary>
	public class Recorder : MonoBehaviour
	{
		public readonly List<string> lines = new List<string>();

		[RPC]
		private void Note(int n, NetworkMessageInfo info) { lines.Add("Note " + n + " from " + info.sender); }

		private void OnServerInitialized() { lines.Add("OnServerInitialized"); }
		private void OnConnectedToServer() { lines.Add("OnConnectedToServer"); }
		private void OnFailedToConnect(NetworkConnectionError e) { lines.Add("OnFailedToConnect " + e); }
		private void OnPlayerConnected(NetworkPlayer p) { lines.Add("OnPlayerConnected " + p); }
		private void OnPlayerDisconnected(NetworkPlayer p) { lines.Add("OnPlayerDisconnected " + p); }
		private void OnDisconnectedFromServer(NetworkDisconnection d) { lines.Add("OnDisconnectedFromServer " + d); }
	}
}
