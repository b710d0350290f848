using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the host as a user does: its start options and its typed commands.
public static class Play
{
	public static readonly StringWriter Output = new StringWriter();

	public static void Start(params string[] args)
	{
		HostApp.Start(args);
	}

	public static void Do(params string[] lines)
	{
		foreach (var line in lines) HostApp.Execute(line, Output);
	}

	public static GameObject Find(string name)
	{
		return HostApp.Find(name);
	}

	public static T Get<T>(string name) where T : Component
	{
		return Find(name).GetComponent<T>();
	}

	public static string Text(string name)
	{
		return Get<Text>(name).text;
	}

	public static bool Scene(string name)
	{
		return EngineLoop.LoadedScenes.Contains(name);
	}

	// Runs frames until done or the game time is up.
	public static bool Until(Func<bool> done, float seconds = 10)
	{
		for (float t = 0; t < seconds && !done(); t += 1 / 60f) EngineLoop.Frame(1 / 60f);
		return done();
	}
}

// The score-server stand-in, in process on a free local port.
public sealed class ScoreServerFixture : IDisposable
{
	public readonly ScoreServer.Server Server;

	public ScoreServerFixture()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server = new ScoreServer.Server(port, Path.Combine(AppContext.BaseDirectory, "badwords.txt"));
		Server.Start();
	}

	public void Dispose()
	{
		Server.Stop();
	}
}
