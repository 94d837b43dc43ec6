/*
 * Runs the score server as a separate process and plays the game against it through http_proxy: in
 * editor mode, on the scores screen and as a web player. The fixture starts the server once for
 * the whole class and waits for its startup line. Tests then wait for the lines it logs, while
 * each test keeps its own prefs path.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;

// The score server stand-in, started on a free loopback port and pointed at through http_proxy.
public class ScoreServer : IDisposable {
	public string Proxy = "http://127.0.0.1:" + Player.FreePort();
	Process process;
	StringBuilder log = new StringBuilder();

	public ScoreServer() {
		process = Player.Start("ScoreServer.dll", new[] {"--urls", Proxy});
		// Output arrives on another thread, so log is locked for every append and read.
		process.OutputDataReceived += (sender, e) => { lock (log) log.AppendLine(e.Data); };
		process.BeginOutputReadLine();
		Wait("Now listening");
	}

	public string Wait(string text) {
		// Polls every 100 ms for up to 200 tries, about 20 seconds, and returns the first logged
		// line holding the text.
		for (int i = 0; i < 200; i++, Thread.Sleep(100)) {
			lock (log) if (log.ToString().Contains(text)) return log.ToString().Split('\n').First(l => l.Contains(text));
		}
		throw new TimeoutException(text);
	}

	public void Dispose() => process.Kill();
}

public class ScoreServerTests : IClassFixture<ScoreServer> {
	ScoreServer server;
	string prefs = Player.TempPrefs();

	public ScoreServerTests(ScoreServer server) { this.server = server; }

	[Fact]
	public void The_editor_keeps_scores_on_the_server_and_says_when_it_cannot() {
		string output = Player.Run("wait 1\nscreen\n" + Player.Solve(0, 0) + "type Cid\nkey return\nscreen\nwait 0.5\nscreen\n", prefs, server.Proxy, "--editor");
		Assert.Contains("label: TOP SCORES:\n", output);
		Assert.Contains("label: sending scores\n", output);
		Assert.Contains("label: scores sent\n", output);
		// A second run loads Cid back from the server, and this list separates its fields without
		// tabs.
		Assert.Contains("\nCid - cube 3x3x3 blank; Moves: 2; Time: 00:00:02.", Player.Run("wait 1\nscreen\n", prefs, server.Proxy, "--editor"));
		// With no proxy, requests reach a port nothing listens on, so sending fails.
		Assert.Contains("label: scores sending error\n", Player.Run(Player.Solve(0, 0) + "key return\nwait 0.5\nscreen\n", prefs, null, "--editor"));
	}

	[Fact]
	public void The_scores_screen_shows_the_hall_of_fame_and_sends_a_name_with_its_hash() {
		Assert.Contains("label: HALL OF FAME\n", Player.Run("wait 1\nscreen\nclick enter name\ntype Dee\nkey return\nwait 0.5\n", prefs, server.Proxy, "scores"));
		// Takes the text after the first colon and splits it into fields without URL decoding, so
		// moves holds the literal text moves: 26.
		var fields = server.Wait("score: playername=Dee").Split(": ", 2)[1].Trim().Split('&').Select(f => f.Split('=', 2)).ToDictionary(f => f[0], f => f[1]);
		Assert.Equal("moves: 26", fields["moves"]);
		// The hash is the lowercase hex MD5 of the name, mode, moves and time fields joined in
		// that order, followed by a fixed suffix.
		Assert.Equal(Convert.ToHexStringLower(MD5.HashData(Encoding.ASCII.GetBytes(fields["playername"] + fields["gamemode"] + fields["moves"] + fields["solvingtime"] + "YOUR_SECRET_KEY"))), fields["hash"]);
	}

	[Fact]
	public void A_web_player_from_another_address_builds_no_cube_and_lets_nothing_be_played() {
		// The web player address points at the score server's host; with it, no cube or button
		// line appears, even after SCRAMBLE and a touch.
		string output = Player.Run("wait 1\nscreen\nclick SCRAMBLE\ntouch -1 0 1.48\nscene\n", prefs, server.Proxy, "--webplayer", server.Proxy + "/Unity/Cube/WebPlayer.unity3d");
		Assert.Empty(Player.Lines(output, "cube"));
		Assert.Empty(Player.Lines(output, "button"));
	}
}
