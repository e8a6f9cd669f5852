using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using Mivilor;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// one run of the program in a new persistent data folder, built as example/ builds it,
// optionally with the vendor's servers stand-in on this machine
public sealed class App : IDisposable
{
	/// <summary>
	/// Each App has its own temporary folder, so runs never share databases, settings or logs.
	/// </summary>
	public readonly string sData = Directory.CreateTempSubdirectory("mivilor").FullName;
	public Host host;
	readonly IDisposable server;
	readonly StringWriter swOut = new StringWriter();
	readonly TextWriter twOut;
	readonly TextWriter twConsole = Console.Out;
	// the scripts' static state as a new process has it
	static readonly Dictionary<FieldInfo, object> dStatics = new Dictionary<FieldInfo, object>();

	static App()
	{
		foreach (Type type in typeof(MenuHandler).Assembly.GetTypes())
		{
			foreach (FieldInfo fi in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Constants and readonly fields are skipped because Start cannot set them again.
				// Arrays are cloned on both capture and restore, so element writes in one run
				// never reach the snapshot.
				if (!fi.IsLiteral && !fi.IsInitOnly)
				{
					object o = fi.GetValue(null);
					dStatics[fi] = o is Array ? ((Array)o).Clone() : o;
				}
			}
		}
	}

	[DllImport("libc")]
	static extern int setenv(string sName, string sValue, int iOverwrite);

	public App(bool bServer = false)
	{
		Environment.SetEnvironmentVariable("MIVILOR_DATA", sData);
		// the native plugin reads the process environment itself
		setenv("PLUGINTEST_LOG", Path.Combine(sData, "plugintest.log"), 1);
		// Cleared so that a server or screen set by an earlier App in this process does not carry
		// over.
		Environment.SetEnvironmentVariable("MIVILOR_SERVER", null);
		Environment.SetEnvironmentVariable("MIVILOR_SCREEN", null);
		if (bServer)
		{
			// Port 0 lets the system pick a free port. The listener is stopped at once so the
			// server can bind that port.
			TcpListener tl = new TcpListener(IPAddress.Loopback, 0);
			tl.Start();
			int iPort = ((IPEndPoint)tl.LocalEndpoint).Port;
			tl.Stop();
			Directory.CreateDirectory(Path.Combine(sData, "server", "latest"));
			File.WriteAllText(Path.Combine(sData, "server", "latest", "macos.txt"), "3.7.0 www.vendor.example/download");
			server = VendorServer.Server.Start(iPort, Path.Combine(sData, "server"));
			Environment.SetEnvironmentVariable("MIVILOR_SERVER", "http://127.0.0.1:" + iPort);
			// the first answer of a new server is slow: not in a test's game time
			new System.Net.Http.HttpClient().GetStringAsync("http://127.0.0.1:" + iPort + "/latest/macos.txt").Wait();
		}
		// Synchronized because the server writes to Console from its request threads while the
		// test thread also prints.
		twOut = TextWriter.Synchronized(swOut);
		Console.SetOut(twOut);
		Start();
	}

	// a new start of the program on the same data
	public void Start()
	{
		foreach (KeyValuePair<FieldInfo, object> kv in dStatics)
		{
			kv.Key.SetValue(null, kv.Value is Array ? ((Array)kv.Value).Clone() : kv.Value);
		}
		UnityEngine.Purchasing.StoreTestSwitch.bPaid = false;
		host = new Host();
	}

	public string Run(params string[] sCommands)
	{
		string sOut = "";
		foreach (string sCommand in sCommands)
		{
			sOut += host.Run(sCommand) + "\n";
		}
		return sOut;
	}

	// what the program printed (OpenURL, toasts, the native plugin's calls)
	public string Printed()
	{
		string sLog = Path.Combine(sData, "plugintest.log");
		return swOut + (File.Exists(sLog) ? File.ReadAllText(sLog) : "");
	}

	public string Log()
	{
		return File.ReadAllText(Path.Combine(sData, "Player.log"));
	}

	public T Get<T>() where T : Component
	{
		return host.scene.Get<T>();
	}

	// a started program on the screen behind the licence that a licensed user's tab click shows
	public static App Licensed(int iScreen, bool bServer = false)
	{
		App app = new App(bServer);
		app.Run("wait 1", "call settings SelectLanguage 2", "wait 1", "call MenuHandler select " + iScreen, "wait 1");
		return app;
	}

	public void Dispose()
	{
		Console.SetOut(twConsole);
		if (null != server)
		{
			server.Dispose();
		}
	}
}
