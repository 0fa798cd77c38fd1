// Test helper: runs a program of the build (tests/NetPeer, stubs/Services or stubs/Player) as another
// process and collects what it prints; used by the web service, menu, lobby, selection and match tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine.StandIn;
using Xunit;

/// <summary>A program of the build (the NetPeer, Services or Player program) run with "dotnet", its
/// output lines collected; waiting for a line keeps this process's frames running.</summary>
internal sealed class PeerProcess : IDisposable
{
	private readonly Process process;
	private readonly List<string> lines = new List<string>();

	public PeerProcess() : this("tests/NetPeer", "NetPeer.dll")
	{
		Expect("ready");
	}

	public static PeerProcess Services(params string[] args)
	{
		return new PeerProcess("stubs/Services", "Services.dll", args);
	}

	public static PeerProcess Player(params string[] args)
	{
		return new PeerProcess("stubs/Player", "Player.dll", args);
	}

	private PeerProcess(string project, string dll, params string[] args)
	{
		string baseDir = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
		string framework = Path.GetFileName(baseDir);
		string configuration = Path.GetFileName(Path.GetDirectoryName(baseDir));
		string root = baseDir;
		while (!File.Exists(Path.Combine(root, "Game.sln"))) root = Path.GetDirectoryName(root);
		string path = Path.Combine(root, project, "bin", configuration, framework, dll);
		ProcessStartInfo start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		start.ArgumentList.Add(path);
		foreach (string a in args) start.ArgumentList.Add(a);
		process = Process.Start(start);
		process.OutputDataReceived += (sender, e) =>
		{
			if (e.Data != null)
				lock (lines) lines.Add(e.Data);
		};
		process.BeginOutputReadLine();
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public string[] Lines
	{
		get { lock (lines) return lines.ToArray(); }
	}

	public void Send(string command)
	{
		process.StandardInput.WriteLine(command);
		process.StandardInput.Flush();
	}

	public void Expect(string line)
	{
		Expect(l => l == line, "'" + line + "'");
	}

	/// <summary>Waits for the first printed line that matches, and returns it.</summary>
	public string Expect(Func<string, bool> match, string what)
	{
		string found = null;
		Assert.True(Engine.RunUntil(() => (found = Lines.FirstOrDefault(match)) != null, 10f),
			"expected " + what + " from the peer; it printed: " + string.Join(" | ", Lines));
		return found;
	}

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.WaitForExit();
		process.Dispose();
	}
}
