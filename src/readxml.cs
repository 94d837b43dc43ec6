/// <summary>
/// Three behaviours share this file. readxml parses a sample XML string and a label file under the
/// game's data folder, and logs the results. scores fetches a high-score list on start, shows it in
/// a side panel and posts a new score. timeCounter has empty hooks. In scores, Update and OnGUI
/// hand off through the name_entering and name_entered flags: one starts the post and the other
/// closes the prompt.
/// </summary>
[System.Serializable]
public class readxml : UnityEngine.MonoBehaviour
{
	private UnityScript.Lang.Array GUI_Labels;
	public readxml()
	{
	}
	public virtual void Start()
	{
		GUI_Labels = new UnityScript.Lang.Array(new System.Object[]{"RESET", "SCRAMBLE", "cube size", " tweening", " mapping", "Time: ", "Moves: "});
		// The coroutine runs across frames, so Start returns before the label file has been read.
		StartCoroutine_Auto(parseLang());
		UnityEngine.Debug.Log(UnityEngine.Application.systemLanguage);
		UnityEngine.Vector3 v = UnityEngine.Vector3.up;
		// "F2" gives two decimals per component, so Vector3.up logs as V3(0.00, 1.00, 0.00).
		UnityEngine.Debug.Log("V3" + v.ToString("F2"));
	}

	public virtual System.Collections.IEnumerator parseLang()
	{
		XMLNode labelsDoc = null;
		XMLParser parser = new XMLParser();
		XMLNode node = parser.Parse("<example><value type=\"String\">Foobar</value><value type=\"Int\">3</value></example>");
		XMLNodeList values = node.GetNodeList("example>0>value");
		System.String val = node.GetValue("example>0>value>1>_text");
		UnityEngine.Debug.Log(val);
		UnityEngine.Debug.Log(node.GetValue("example>0>value>0>_text"));
		UnityEngine.Debug.Log(values[0]);
		UnityEngine.Debug.Log(values[1]);
		System.String labelsPath = "file://" + UnityEngine.Application.dataPath + "/data/guiLabels.xml";
		UnityEngine.WWW www = new UnityEngine.WWW(labelsPath);
		// Yielding the WWW suspends the coroutine until the read finishes or fails.
		yield return www;
		// On a failed read, labelsDoc stays null and no labels are parsed.
		if (www.error != null)
		{
			UnityEngine.Debug.Log("error");
		}
		else
		{
			labelsDoc = parser.Parse(www.text);
			XMLNodeList glabels = labelsDoc.GetNodeList("lang>0>glabel");
			UnityEngine.Debug.Log(glabels);
			UnityEngine.Debug.Log("abc1" + labelsDoc.GetValue("lang>0>glabel>0>_text"));
			// Each glabel item is cast to XMLNode and its _text value is logged in list order.
			System.Collections.IEnumerator labels = glabels.GetEnumerator();
			while (labels.MoveNext())
			{
				XMLNode n = (XMLNode) labels.Current;
				UnityEngine.Debug.Log(n.GetValue("_text"));
			}
			UnityEngine.Debug.Log(www.text);
		}
	}

}
[System.Serializable]
public class scores : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUISkin skin1;
	private System.String secretKey;
	private System.String addScoreUrl;
	private System.String highscoreUrl;
	private System.Boolean show_scores;
	private System.String scores_info;
	private System.String nameString;
	private System.Boolean name_entering;
	private System.Boolean name_entered;
	private System.Single solvingtime;
	private System.Int32 moves;
	private System.String gamemode;
	/// <summary>
	/// These defaults are the values posted unless something changes them: 105.4 seconds and 25
	/// moves.
	/// </summary>
	public scores()
	{
		secretKey = "YOUR_SECRET_KEY";
		addScoreUrl = "http://scores.example/Unity/Cube/addscores.php?";
		highscoreUrl = "http://scores.example/Unity/Cube/getscores.php";
		show_scores = true;
		scores_info = System.String.Empty;
		nameString = "my_name";
		solvingtime = 105.4f;
		moves = 25;
		gamemode = "kostka 3X3X3/obrazek";
	}

	public virtual System.Collections.IEnumerator postScore(System.Object pname, System.Object gmode, System.Object moves1, System.Object stime)
	{
		// The hash covers the four values and secretKey, joined with no separator in query order;
		// only the hash, not the key, goes into the URL.
		System.String hash = md5functions.Md5Sum(System.String.Concat(pname, gmode, moves1, stime, secretKey));
		System.String highscore_url = addScoreUrl + "playername=";
		// The casts need string arguments, so Update passes moves and time already formatted as
		// text.
		highscore_url += UnityEngine.WWW.EscapeURL((System.String) pname);
		highscore_url += "&gamemode=";
		highscore_url += UnityEngine.WWW.EscapeURL((System.String) gmode);
		highscore_url += "&moves=";
		highscore_url += UnityEngine.WWW.EscapeURL((System.String) moves1);
		highscore_url += "&solvingtime=";
		highscore_url += UnityEngine.WWW.EscapeURL((System.String) stime);
		highscore_url += "&hash=";
		highscore_url += hash;
		UnityEngine.WWW hs_post = new UnityEngine.WWW(highscore_url);
		yield return hs_post;
		UnityEngine.Debug.Log(hs_post.text);
		if (!System.String.IsNullOrEmpty(hs_post.error))
		{
			UnityEngine.MonoBehaviour.print("There was an error posting the high score: " + hs_post.error);
		}
	}

	public virtual System.Collections.IEnumerator getScores()
	{
		scores_info = "Loading Scores";
		UnityEngine.WWW hs_get = new UnityEngine.WWW(highscoreUrl);
		yield return hs_get;
		// On failure, scores_info keeps "Loading Scores" and the panel goes on showing it.
		if (System.String.IsNullOrEmpty(hs_get.error))
		{
			scores_info = "HALL OF FAME\n\n" + hs_get.text;
		}
		else
		{
			UnityEngine.MonoBehaviour.print("There was an error getting the high score: " + hs_get.error);
		}
	}

	public virtual void Start()
	{
		StartCoroutine_Auto(getScores());
	}
	public virtual void OnGUI()
	{
		UnityEngine.GUI.skin = skin1;
		// The left panel takes 16% of the screen width and the scores box takes the other 84%.
		UnityEngine.GUI.Label(new UnityEngine.Rect(0, 0, 0.16f * UnityEngine.Screen.width, UnityEngine.Screen.height), " ", "window");
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(10, 10, 150, 20), "enter name"))
		{
			name_entering = true;
			// Each click lowers solvingtime by one and raises moves by one, for example 105.4 and
			// 25 become 104.4 and 26.
			solvingtime -= 1;
			moves++;
		}
		UnityEngine.GUI.Label(new UnityEngine.Rect(0.16f * UnityEngine.Screen.width, 0, 0.84f * UnityEngine.Screen.width, UnityEngine.Screen.height), scores_info, "box3");
		if (name_entering)
		{
			// Subtracting half the box width centres it on 58% of the screen width, which is the
			// middle of the scores box (0.16 + 0.84 / 2). On a 1000-pixel screen it spans x 380 to
			// 780.
			UnityEngine.GUI.Label(new UnityEngine.Rect(0.58f * UnityEngine.Screen.width - 200, 0.5f * UnityEngine.Screen.height - 40, 400, 80), "Congratulations! Enter your name", "box4");
			nameString = UnityEngine.GUI.TextField(new UnityEngine.Rect(0.58f * UnityEngine.Screen.width - 60, 0.5f * UnityEngine.Screen.height, 120, 20), nameString);
			// Update sets name_entered. Clearing both flags here hides the prompt, and Update
			// stops posting on Return.
			if (name_entered)
			{
				UnityEngine.Debug.Log(nameString + moves.ToString());
				name_entering = false;
				name_entered = false;
			}
		}
	}
	public virtual void Update()
	{
		// GetKeyUp is true only in the frame of release, so one Return press starts one postScore.
		if (name_entering && UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Return))
		{
			UnityEngine.Debug.Log("enter key was released");
			name_entered = true;
			// Values are sent as labelled text, such as "moves: 25" and "time: 105.4".
			StartCoroutine_Auto(postScore(nameString, gamemode, "moves: " + moves.ToString(), "time: " + solvingtime.ToString()));
		}
	}

}
[System.Serializable]
public class timeCounter : UnityEngine.MonoBehaviour
{
	public timeCounter()
	{
	}
	public virtual void Start()
	{
	}
	public virtual void Update()
	{
	}

}
