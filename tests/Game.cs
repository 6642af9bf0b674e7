using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A clean world with the example's scenes, booted on the given saved prefs; the example's host runs it.
/// The main ads list is a local file; http_proxy points the fixed back-screen address at AdServer.
/// </summary>
public sealed class Game : IDisposable
{
	public static readonly string Folder = Directory.CreateTempSubdirectory("rcracing").FullName;
	public readonly Host Host = new Host();
	public readonly StringWriter Log = new StringWriter();
	readonly TextWriter _console = Console.Out;

	static Game()
	{
		// The image that every main-list slot names. As a file URI it is read from disk at once.
		File.WriteAllBytes(Path.Combine(Folder, "ad.png"), new byte[] { 137, 80, 78, 71 });
		string img = new Uri(Path.Combine(Folder, "ad.png")).AbsoluteUri;
		// The slots are out of slot order, and one is for the game's own package, so sorting and
		// that exclusion both get tested.
		File.WriteAllText(Path.Combine(Folder, "main.json"), "{\"slots\":[" + string.Join(",",
			Slot("2a", "two"), Slot("1a", "one"), Slot("1b", "com.example.rcracing"), Slot("3a", "three"), Slot("1c", "four")) + "]}");
		// Port 0 picks a free port. http_proxy then routes every HTTP download to AdServer.
		var proxy = new TcpListener(IPAddress.Loopback, 0);
		proxy.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
		Task.Run(() => AdServer(proxy));

		string Slot(string id, string app) =>
			"{\"slotid\":\"" + id + "\",\"adurl\":\"https://play.google.com/store/apps/details?id=" + app + "\",\"imgurl\":\"" + img + "\"}";
	}

	// The fixed back-screen address, served on this machine: a list of four slots and their images.
	static async Task AdServer(TcpListener listener)
	{
		while (true)
		{
			using var client = await listener.AcceptTcpClientAsync();
			var stream = client.GetStream();
			// Through a proxy the request line holds the full URL. Headers are left unread.
			var request = new StreamReader(stream).ReadLine() ?? "";
			string body = request.Contains("/ad/31.json")
				? "{\"slots\":[" + string.Join(",", Enumerable.Range(1, 4).Select(i =>
					"{\"slotid\":\"" + i + "\",\"adurl\":\"https://play.google.com/store/apps/details?id=back" + i + "\",\"imgurl\":\"http://ads.example/img/" + i + ".png\"}")) + "]}"
				: "PNG";
			var bytes = Encoding.UTF8.GetBytes(body);
			await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n"));
			await stream.WriteAsync(bytes);
		}
	}

	public Game(string prefs = "", string jsonUrl = null)
	{
		Console.SetOut(Log);
		Engine.Clear();
		// These statics outlive a world, so each Game resets them before booting.
		LoadingScript.LevelName = "Garage";
		GameTools.Paused = false;
		PlayerPrefs.FilePath = Path.Combine(Folder, "prefs.txt");
		// Spaces become line breaks, giving one key=value per line.
		File.WriteAllText(PlayerPrefs.FilePath, prefs.Replace(' ', '\n'));
		Scenes.Register(jsonUrl ?? Path.Combine(Folder, "main.json"));
		Engine.LoadScene("Boot");
	}

	public Game Run(params string[] lines)
	{
		foreach (var line in lines) Host.Run(line);
		return this;
	}

	/// <summary>From the boot to the given level's race, its intro skipped and the countdown over.</summary>
	public Game Race(int level)
	{
		return Run("wait 4", "click " + level, "click Start", "wait 3.5", "touch 640 600", "untouch", "wait 3.1");
	}

	/// <summary>Gives a download on this machine a moment of real time.</summary>
	public void Sleep() { System.Threading.Thread.Sleep(20); }

	public static GameObject Find(string name, int index = 0) { return Host.Find(name, index); }
	public static bool Shows(string name) { return Find(name) != null; }
	public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

	public void Dispose()
	{
		Console.SetOut(_console);
		// Engine and Console are process-wide, which is why the assembly bans parallel tests.
		Engine.Clear();
	}
}
