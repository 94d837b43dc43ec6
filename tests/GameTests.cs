/*
 * Drives the game end to end: each test feeds a script of input commands through Player, which
 * runs the built program. It then checks the printed text, such as the cube and camera lines from
 * scene and the control lines from screen. Each test instance gets a fresh prefs path, so saved
 * games and scores carry over only between runs within one test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GameTests {
	string prefs = Player.TempPrefs();

	/// <summary>
	/// Squares every number with one decimal digit in the camera line, sums them and rounds the
	/// root, so a line reading (0.0, 0.0, -6.0) gives 6.
	/// </summary>
	static float Distance(string cameraLine) => (float) Math.Round(Math.Sqrt(Regex.Matches(cameraLine, @"-?\d+\.\d").Sum(m => Math.Pow(double.Parse(m.Value), 2))));

	[Fact]
	public void Start_builds_the_cube_and_the_camera_orbits_it_within_its_distances() {
		string output = Player.Run("wait 1\nscene\ndrag 2 1\nscene\nscroll -10\nscene\nscroll 10\nscene\n", prefs);
		string[] cameras = Player.Lines(output, "camera");
		Assert.Equal(27, Player.Scenes(output)[0].Split('\n').Count(l => Regex.IsMatch(l, @"^cube\d{3} \((-?[01]\.0, ){2}-?[01]\.0\)")));
		// A drag orbits at the starting distance of 6, while scrolling by -10 and then by 10 ends
		// at 15 and at 3, the bounds the test name refers to.
		Assert.Equal(new float[] {6, 6, 15, 3}, cameras.Select(Distance));
		Assert.NotEqual(cameras[0], cameras[1]);
	}

	[Fact]
	public void Readxml_logs_its_inline_sample() {
		Assert.Contains("3\nFoobar\n", Player.Run("wait 1\n", prefs, null, "readxml"));
	}

	[Fact]
	public void Labels_come_from_languages_xml_and_stay_default_without_it() {
		string data = Directory.CreateTempSubdirectory().FullName;
		string defaults = Player.Run("wait 1\nscreen\nscene\n", prefs, null, "--data", data);
		Assert.Contains("button: RESET\n", defaults);
		Assert.Equal(27, Player.Lines(defaults, "cube").Length);
		Directory.CreateDirectory(Path.Combine(data, "data"));
		// Writes 19 English labels, L0 to L18, in order, so each control below shows which index
		// feeds it.
		File.WriteAllText(Path.Combine(data, "data", "languages.xml"), "<languages><English>" + string.Concat(Enumerable.Range(0, 19).Select(i => "<label>L" + i + "</label>")) + "</English></languages>");
		string screen = Player.Run("wait 1\nscreen\n", prefs, null, "--data", data);
		foreach (string control in new[] {"button: L0", "button: L1", "label: L2", "toggle: [ ]L3", "choice: [L4] | L5 | L6", "label: L7", "label: L80", "label: L16", "button: L18"}) Assert.Contains(control + "\n", screen);
	}

	[Theory]
	[InlineData("-1 0 1.48", "cube012 (-1.0, 0.0, -1.0) (0.0, 270.0, 0.0)")]
	[InlineData("-0.84 -1.16 1.48", "cube002 (-1.0, -1.0, -1.0) (90.0, 0.0, 0.0)")]
	[InlineData("-1.16 -0.84 1.48", "cube002 (-1.0, -1.0, -1.0) (0.0, 270.0, 0.0)")]
	public void Clicking_a_sticker_turns_its_slice_over_the_nearest_edge(string point, string turned) {
		// Each point lies on the face at z 1.48; the last two mirror each other across the
		// sticker's diagonal and turn the same corner cube about different axes.
		string output = Player.Run("wait 1\ntouch " + point + "\nscene\nscreen\n", prefs);
		Assert.Contains(turned + " \n", output);
		Assert.Contains("label: Moves: 1\n", output);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void A_turn_and_its_opposite_give_back_the_cube_with_tweening_on_or_off(bool tweening) {
		// With tweening off each touch turns at once, so the second undoes the first by scene 2
		// and the third turns again, three moves. With tweening on, the second touch comes during
		// the first turn and counts no move, and the third undoes the first by scene 3, two moves.
		string output = Player.Run((tweening ? "click tweening\n" : "") + "wait 1\nscene\ntouch -1 0 1.48\nwait 0.3\nscene\ntouch 1 0 1.48\nwait 0.4\nscene\ntouch 1 0 1.48\nwait 0.7\nscene\nscreen\n", prefs);
		string[] scenes = Player.Scenes(output);
		Assert.Equal(!tweening, scenes[1].Contains("cube012 (-1.0, 0.0, -1.0)"));
		Assert.Contains("cube012 (-1.0, 0.0, " + (tweening ? "-1.0" : "1.0") + ")", scenes[2]);
		Assert.Equal(scenes[0], scenes[tweening ? 3 : 2]);
		Assert.Contains("label: Moves: " + (tweening ? 2 : 3) + "\n", output);
	}

	[Fact]
	public void Scramble_starts_the_timer_and_reset_builds_the_chosen_size() {
		string output = Player.Run("wait 1\nscene\nclick SCRAMBLE\nwait 1\nscene\nscreen\nclick 4\nclick RESET\nwait 1\nscene\n", prefs);
		string[] scenes = Player.Scenes(output);
		Assert.NotEqual(scenes[0], scenes[1]);
		Assert.Contains("label: Moves: 0\n", output);
		Assert.Matches(@"label: Time: 00:00:0[01]\.\d\n", output);
		Assert.Equal(64, scenes[2].Split('\n').Count(l => l.StartsWith("cube")));
	}

	[Theory]
	[InlineData("arrows", "arrowtex", "arrowtex")]
	[InlineData("picture", "38x38", "120x120")]
	[InlineData("blank", null, null)]
	public void Each_mapping_sets_the_stickers_main_texture(string mapping, string corner, string edge) {
		string output = Player.Run("wait 1\nclick arrows\nclick " + mapping + "\nscene\n", prefs);
		// The first seven tokens of a cube line are its name, position and rotation; the rest are
		// texture names: six for the corner cube000, two for the edge cube012, none with blank.
		Assert.Equal(Enumerable.Repeat(corner, corner == null ? 0 : 6), Player.Lines(output, "cube000 ")[0].Trim().Split(' ').Skip(7));
		Assert.Equal(Enumerable.Repeat(edge, edge == null ? 0 : 2), Player.Lines(output, "cube012 ")[0].Trim().Split(' ').Skip(7));
	}

	[Fact]
	public void A_solved_saved_game_keeps_its_score_and_scores_list_fastest_first() {
		// Ann waits 3 between saving and opening yet keeps a time near one second, while Bob waits
		// 2 before saving and so lists after Ann.
		string first = Player.Run(Player.Solve(0, 3) + "screen\ntype Ann\nkey return\n", prefs);
		Assert.Contains("label: CONGRATULATIONS! Enter your name:\nfield: \n", first);
		Player.Run(Player.Solve(2, 0) + "type Bob\nkey return\n", prefs);
		Assert.Matches(@"TOP SCORES:\n\nAnn -\t cube 3x3x3 blank;\t Moves: 2;\t Time: 00:00:01\.\d\nBob -", Player.Run("wait 1\nscreen\n", prefs));
		Assert.Contains("CONGRATULATIONS", Player.Output(Player.Start("player.dll", new[] {"--prefs", prefs}, null, "de_DE.UTF-8"), Player.Solve(0, 0) + "screen\n"));
	}
}
