// The start: does what Unity's player does for the game: fills the scene table, loads build index 0 and runs frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = -1;
		float step = 1f / 30f;
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--frames": frames = int.Parse(value, CultureInfo.InvariantCulture); i++; break;
				case "--server": Environment.SetEnvironmentVariable("GAME_HOST_MAP", value); i++; break;
				case "--step": step = float.Parse(value, CultureInfo.InvariantCulture); i++; break;
				case "--location":	// the device's location turned on by its user, at LAT,LON (else it is off)
					string[] at = value.Split(',');
					Input.location.isEnabledByUser = true;
					Input.location.lastData = new LocationInfo { latitude = float.Parse(at[0], CultureInfo.InvariantCulture), longitude = float.Parse(at[1], CultureInfo.InvariantCulture) };
					i++; break;
				default:
					Console.Error.WriteLine("usage: Player [--frames N] [--server URL] [--step SECONDS] [--location LAT,LON]");
					return 2;
			}
		}

		string first = Prepare();
		if (first == null)
		{
			Console.Error.WriteLine("No data/ folder found above the working directory or the program.");
			return 1;
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene(first);

		// The player's taps: lines of the standard input, one a frame; a second after each, what the screen shows then.
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		new Thread(() => { string l; while ((l = Console.In.ReadLine()) != null) lines.Enqueue(l); }) { IsBackground = true }.Start();
		int lookAt = -1;

		Stopwatch clock = new Stopwatch();
		bool quit = false;
		for (int frame = 0; (frames < 0 || frame < frames) && !quit; frame++)
		{
			clock.Restart();
			string line;
			if (lookAt < 0 && lines.TryDequeue(out line))
			{
				string answer = Taps.Line(line);
				if (answer != null) Console.WriteLine("[player] " + answer);
				lookAt = frame + (int)(1f / step);
			}
			quit = FrameLoop.Run(1, step);
			if (frame == lookAt)
			{
				Console.WriteLine("[player] " + Taps.Look());
				lookAt = -1;
			}
			int rest = (int)(step * 1000f - clock.ElapsedMilliseconds);
			if (rest > 0) Thread.Sleep(rest);
		}

		Console.WriteLine("[player] " + (quit ? "the game quit" : "frames ran out") + " after " + Time.frameCount + " frames; scene: "
			+ UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		return 0;
	}

	// What Unity's player does before the first scene: the data folder, the device's answers, the scene table.
	// Returns the first scene, or null when no data/ folder is found.
	public static string Prepare()
	{
		string data = FindData(Directory.GetCurrentDirectory()) ?? FindData(AppContext.BaseDirectory);
		if (data == null)
			return null;
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);

		// What the device's Java plug-in answers: the permissions are granted, the device's ids and its screen (width, height).
		AndroidJavaObject.Answers["GetCheckPermissionsComplete"] = true;
		AndroidJavaObject.Answers["CheckNetworkStatus"] = true;
		AndroidJavaObject.Answers["GetDeviceUniqueID"] = AndroidJavaObject.Answers["GetAndroidID"] = "player-" + Environment.MachineName;
		AndroidJavaObject.Answers["GetADID"] = "";
		AndroidJavaObject.Answers["GetPushKey"] = "push-" + Environment.MachineName;
		AndroidJavaObject.Answers["GetResolution"] = (Screen.width << 16) | Screen.height;

		return Scenes.Fill();
	}

	// The repo's data/ folder: the first folder at or above start that holds Game.csproj and data/.
	static string FindData(string start)
	{
		for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "Game.csproj")) && Directory.Exists(Path.Combine(d.FullName, "data")))
				return Path.Combine(d.FullName, "data");
		return null;
	}
}
