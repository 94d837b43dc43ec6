/*
 * Runs the built program under dotnet with a prefs path, pipes in a script of commands and returns
 * everything it printed; the helpers then pull cube, camera and control lines out of that text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

// Runs the start program, as the README does, on the given lines of input.
static class Player {
	/// <summary>
	/// A turn and its reverse, with a save after beforeSave and an open after afterSave, so the
	/// reopened game is one move from the start.
	/// </summary>
	public static string Solve(float beforeSave, float afterSave) => "wait 0.5\ntouch -1 0 1.48\nwait " + beforeSave + "\nclick Save current game\nwait " + afterSave + "\nclick Open saved game\nwait 0.5\ntouch 1 0 1.48\n";

	public static string Run(string input, string prefs, string proxy = null, params string[] args) => Output(Start("player.dll", args.Concat(new[] {"--prefs", prefs}), proxy), input);

	public static string Output(Process p, string input) {
		p.StandardInput.Write(input);
		p.StandardInput.Close();
		// Standard error drains asynchronously while standard output is read, so neither full pipe
		// can stall the child; error text is appended after output.
		string error = p.StandardError.ReadToEndAsync().Result;
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return output + error;
	}

	public static Process Start(string dll, IEnumerable<string> args, string proxy = null, string lang = "en_US.UTF-8") {
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
		foreach (string a in args) info.ArgumentList.Add(a);
		info.Environment["LANG"] = lang;
		// Without a proxy, web requests go to a loopback port that FreePort has just released.
		info.Environment["http_proxy"] = proxy ?? "http://127.0.0.1:" + FreePort();
		return Process.Start(info);
	}

	public static int FreePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint) listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public static string TempPrefs() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

	public static string[] Lines(string output, string start) => output.Split('\n').Where(l => l.StartsWith(start)).ToArray();

	// The scenes that `scene` printed, each as its lines in order of name.
	public static string[] Scenes(string output) => output.Split("\ncamera").Select(s => string.Join("\n", s.Split('\n').Where(l => l.StartsWith("cube")).Order())).SkipLast(1).ToArray();
}
