/*
 * Builds an n×n×n puzzle cube out of child boxes under this component's transform and runs the
 * whole game around it: settings, face textures, scrambling, layer turns, solve checks, scores and
 * saved games. Start reads query parameters in the web player and waits for parseData, which loads
 * the localized labels and the face picture. It then fetches scores and calls init, which prepares
 * the coordinate lists and materials before sceneSetup places the camera and Supercube builds the
 * boxes into six face lists. Each turn in selectRotate moves one layer's boxes under
 * rotationContainer, turns it 90 degrees and returns them; once the cube is scrambled, verify
 * decides whether Score starts. map reapplies the textures for the display mode whenever the boxes
 * or the mode change, and scores and saved games are kept as XML in PlayerPrefs or sent to a web
 * endpoint.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class nCube : MonoBehaviour {
	
	/// <summary>
	/// Indices 0 to 5 are the face materials, indexed like the pos argument of wall, and index 6 is
	/// the inner-face material; map recognises inner faces by comparing their colour with mats[6].
	/// </summary>
	public Material[] mats;
	/// <summary>
	/// Read at indices 0 to 7 in init as the _Illum texture of the eight self-illuminated edge
	/// materials on each face, so at least eight entries are needed.
	/// </summary>
	public Texture2D[] textures;
	Texture2D maintex;
	public Texture2D arrowtex;
	public Texture2D basetex;
	/// <summary>
	/// Per face, entries 0 to 7 are copies named L, R, D, UP, TL, TR, BR, BL that carry _Illum;
	/// entries 8 to 11 are TL to BL copies without it. cornerWall uses matPos+4 (8 to 11) as mat
	/// and matPos (4 to 7) as matOver.
	/// </summary>
	public List<List<Material>> edgeMats;
	/// <summary>
	/// Fraction of a cell that a sticker covers, used when cropping textures; for example 0.96 with
	/// a 600 px picture and n=3 gives a 192 px tile and a 4 px margin in divideTex.
	/// </summary>
	public float cubesize = 0.96f;
	public float rotTime = 0.5f;
	public GameObject basePlane;
	/// <summary>
	/// Current edge length in boxes; n1 holds the size chosen in the GUI, which only replaces n in
	/// Rebuild.
	/// </summary>
	public int n;
	public bool testmode = false;
	public scoreSave scoreSaving = scoreSave.webserver;
	
	/// <summary>
	/// rotationContainer carries a layer during a turn, while the two dummies hold its start and
	/// target orientations for Update to slerp between.
	/// </summary>
	GameObject rotationContainer,rotationDummy1,rotationDummy2;
	List<Vector3> corners;
	Texture2D[] cornerTexs;
	Texture2D cornerBasetex; 
	
	List<Vector3> edges;
	List<List<GameObject>> superArr;
	/// <summary>
	/// Half the side of a sticker quad in box units, fixed at 0.48 and not derived from cubesize.
	/// </summary>
	float s = 0.96f / 2;
	bool solved = false;
	bool scrambled = false;
	
	string err = "err ";
	bool show_scores = true;
	string scores_info = string.Empty;
	string timerstr;
	
	string nameString = string.Empty;
	/// <summary>
	/// Stage -1 means no dialog, 0 means name entry (Return in Update moves it to 1), 2 means sent
	/// and 3 means error; OnGUI uses it as the index into postScoreInfo.
	/// </summary>
	int postscoringStage=-1;
	bool name_entered = false;
	/// <summary>
	/// Appended to the submitted fields before hashing in Score.
	/// </summary>
	string secretKey = "mySecretKey";
	string addScoreUrl = "http://games.example/Unity/Cube/addscores.php?"; // be sure to add a ? to your url
	string highscoreUrl = "http://games.example/Unity/Cube/getscores.php";
	/// <summary>
	/// Keyed by the whole displayed score line, with the exact solve time in seconds as the value;
	/// it is created only in the PlayerPrefs branch of getScores.
	/// </summary>
	Dictionary<string,float> scoresList;
	public GameObject cam;
	public GUISkin skin1;
	
	int steps = 0;
	int n1; 
	public bool isTweening = false;
	public bool tweening;
	/// <summary>
	/// 0 is blank, 1 arrows and 2 picture; the value indexes mapModeOptions and selects the branch
	/// in map and verify.
	/// </summary>
	int mapMode = 0;
	string[] mapModeOptions = {"","",""};
	/// <summary>
	/// Labels for the size grid; a grid index plus 2 gives the size, so index 0 means 2.
	/// </summary>
	string[] cubeSizes = {"2","3","4","5","6","7","8","9","10"};
	
	/// <summary>
	/// Time the last tweened turn began; Update only drives the container within rotTime+0.5 s of
	/// this value.
	/// </summary>
	float tStart = -1;
	float tGameStart;
	float tGameSolved;
	
	bool isPirated = false;
	string logoFile = string.Empty;
	Dictionary<string,string> dict;
	/// <summary>
	/// Doubles as the default English text and as the keys of dict. parseData replaces values in
	/// order, so the label elements in the language file must follow this order.
	/// </summary>
	string[] GUIStrings = {
		"RESET",
		"SCRAMBLE",
		"cube size",
		" tweening",
		"blank",
		"arrows",
		"picture",
		"Time: ",
		"Moves: ",
		"Loading scores",
		"cube ",
		"TOP SCORES:",
		"CONGRATULATIONS! Enter your name:",
		"sending scores",
		"scores sent",
		"scores sending error",
		"No saved scores yet",
		"Open saved game",
		"Save current game"
	};
	/// <summary>
	/// Dialog texts indexed by postscoringStage.
	/// </summary>
	string[] postScoreInfo; 
	
	/// <summary>
	/// Runs as a coroutine so it can wait for the file loads and the score fetch before init builds
	/// the cube.
	/// </summary>
	public IEnumerator Start () {
		
		// Standalone builds keep scores in PlayerPrefs; the query parameters below can only select
		// it, never switch back.
		if (!Application.isWebPlayer && !Application.isEditor) scoreSaving = scoreSave.playerprefs;
	
		dict = new Dictionary<string,string>();
		
		n1 = n;
		rotationContainer = new GameObject();
		rotationContainer.name = "rotationContainer";
		rotationDummy1 = new GameObject();
		rotationDummy1.name = "rotationDummy1";
		rotationDummy2 = new GameObject();
		rotationDummy2.name = "rotationDummy2";
		
		// Each label first maps to itself, so lookups still work when no language file is found.
		foreach (string s in GUIStrings) dict[s] = s;
		
		//getting params
		if (Application.isWebPlayer) {
			
			// Compares the part before '?' case-insensitively with a fixed player location. On a
			// mismatch it sets isPirated and ends Start before init, after which init, Scramble
			// and OnGUI return at once.
			if (string.Compare(Application.absoluteURL.Split('?')[0], "http://games.example/Unity/Cube/WebPlayer.unity3d", true)!=0) {
				isPirated = true;
				yield break;
			}
			
			int i = Application.absoluteURL.IndexOf("?");
			if (i!=-1) {
				// Items without '=' are skipped, and a value is the text between the first and the
				// second '='.
				List<string> paramsList = new List<string>(Application.absoluteURL.Split('?')[1].Split('&'));
				Dictionary<string,string> paramDict = new Dictionary<string,string>();
				foreach (string paramItem in paramsList) {
					if (paramItem.IndexOf("=")!=-1) {
						paramDict.Add(paramItem.Split('=')[0],paramItem.Split('=')[1]);
					}
				}
				if (paramDict.ContainsKey("logo")) {
					logoFile = paramDict["logo"];
				}
				
				if (paramDict.ContainsKey("scores") && paramDict["scores"]=="local") {
					scoreSaving = scoreSave.playerprefs;
				}
				
				if (paramDict.ContainsKey("mode")) {
					testmode = (paramDict["mode"]=="test");
				}
				
				if (paramDict.ContainsKey("mapmode")) {
					// A failed TryParse leaves 0, and the clamp keeps 0 to 2; likewise size=abc
					// gives 0, clamped to 2, and size=12 gives 10.
					int.TryParse(paramDict["mapmode"],out mapMode);
					mapMode = Mathf.Clamp(mapMode,0,2);
				}
				
				if (paramDict.ContainsKey("size")) {
					int.TryParse(paramDict["size"],out n);
					n = Mathf.Clamp(n,2,10);
					n1 = n;
				}
				
			}
		}
		
		//loading base texture
		yield return StartCoroutine(parseData());
		
		postScoreInfo = new string[] {
			dict["CONGRATULATIONS! Enter your name:"],
			dict["sending scores"],
			dict["scores sent"],
			dict["scores sending error"]
		}; 
	
		mapModeOptions = new string[] {
			dict["blank"],
			dict["arrows"],
			dict["picture"]
		};
		
		//getting highscores
		//if not playerprefs use webserver
		yield return StartCoroutine(getScores());
		
		// Called last so the cube is built with the final n and textures.
		init();
	}
	
	/// <summary>
	/// Loads the language file, then data.xml for the picture file name, and finally starts the
	/// picture load without waiting for it.
	/// </summary>
	public IEnumerator parseData() {
	
		//look for language file in local data dir
		string imgfile = "";
		string adp = Application.dataPath;
		if (!Application.isWebPlayer && !Application.isEditor) adp = "file://"+adp;
		
		string tfdp = adp +"/data/languages.xml";
		if (Application.isEditor) tfdp = "file://G:/Unity/ncube/Assets/data/languages.xml";
		
		WWW www1 = new WWW (tfdp);
		
		yield return www1;
		
		XmlDocument languageDoc = new XmlDocument();
		languageDoc.XmlResolver = null;
		
		if (www1.error == null) {
			languageDoc.LoadXml(www1.text);
			
			string ls = Application.systemLanguage.ToString();
			// The element named after the system language enum; the indexer yields null when there
			// is none, so the default labels stay.
			XmlNode xmlStrings = languageDoc.GetElementsByTagName(ls)[0];
			if (xmlStrings!=null) {
				int i=0;
				// Only label children count, and the i-th one replaces the value for
				// GUIStrings[i].
				foreach (XmlNode xmlString in xmlStrings.ChildNodes) {
					if (xmlString.Name=="label") {
						Debug.Log(i.ToString()+"   "+xmlString.InnerText);
						dict[GUIStrings[i]] = xmlString.InnerText;
						i++;
					}
				}
			}
		} else {
			Debug.Log("www1.error");
			// use default text
		}
		
		string adp2 = adp +"/data/data.xml";
		if (Application.isEditor) adp2 = "file://G:/Unity/ncube/Assets/data/data.xml";
		
		WWW wwwx = new WWW (adp2);
		yield return wwwx;
		XmlDocument textureDoc = new XmlDocument();
		textureDoc.XmlResolver = null;
		
		if (wwwx.error == null) {
			textureDoc.LoadXml(wwwx.text);
			// The first image element names the picture; if data.xml fails to load, imgfile stays
			// empty.
			XmlNode imgNode = textureDoc.GetElementsByTagName("image")[0];
			imgfile = imgNode.InnerText;
		}
	
		// The logo parameter overrides the picture only when isInFolder confirms that it resolves
		// inside the data folder.
		if (logoFile!=string.Empty && isInFolder(adp+"/data/", logoFile)) {
			imgfile = logoFile;
		}
		
		// Placeholder with known dimensions, so divideTex can still run if the picture fails to
		// load.
		maintex = new Texture2D(600,600,TextureFormat.RGB24,false);
		
		string imgpath = adp+"/data/" + imgfile;
		if (Application.isEditor) imgpath = "file://G:/Unity/ncube/Assets/data/" + imgfile;
		// Not awaited, so Start continues at once; loadMaintex divides and maps the picture once
		// it arrives.
		StartCoroutine(loadMaintex(imgpath));
	}
	
	/// <summary>
	/// Resolves relativePath against folderUrl both as given and percent-decoded, and returns true
	/// only if both resolved absolute URIs begin with the folder's. For example, "../x.png"
	/// resolves to the parent folder and fails. The folder URL passed in ends with '/', so relative
	/// names resolve inside it.
	/// </summary>
	private bool isInFolder(string folderUrl, string relativePath) {
		System.Uri baseUri;
		if (!System.Uri.TryCreate(folderUrl, System.UriKind.Absolute, out baseUri)) return false;
		foreach (string candidate in new string[] {relativePath, System.Uri.UnescapeDataString(relativePath)}) {
			System.Uri target;
			if (!System.Uri.TryCreate(baseUri, candidate, out target)) return false;
			if (!target.AbsoluteUri.StartsWith(baseUri.AbsoluteUri, System.StringComparison.Ordinal)) return false;
		}
		return true;
	}
	
	public IEnumerator loadMaintex(string mainTexPath) {
		
		WWW wwwt = new WWW (mainTexPath);
		yield return wwwt;
		
		// On error maintex stays the placeholder, which is still divided and mapped.
		if (wwwt.error != null) {
			Debug.Log("error3");
		} else {
			maintex = wwwt.texture;
		}
		divideTex();
		map(mapMode);
	}
	
	/// <summary>
	/// Cuts the four corner stickers of the picture for picture mode. Each tile is the
	/// sticker-sized part of a corner cell, inset by the margin dx/dy. Texture y counts from the
	/// bottom, so index 0 is top-left, 1 top-right, 2 bottom-right and 3 bottom-left, matching the
	/// TL/TR/BR/BL order in map.
	/// </summary>
	public void divideTex() {
		cornerTexs = new Texture2D[4];

		// With a 600×600 picture and n=3: dw = 0.96·600/3 = 192 and dx = 0.5·0.04·600/3 = 4.
		float dw = cubesize*maintex.width/n;
		float dh = cubesize*maintex.height/n;
		
		float dx = 0.5f*(1-cubesize)*maintex.width/n;
		float dy = 0.5f*(1-cubesize)*maintex.height/n;
		
		cornerTexs[3] = new Texture2D((int)dw,(int)dh,TextureFormat.RGB24,false);
		Color[] pix = maintex.GetPixels((int)dx,(int)dy,(int)dw,(int)dh);
		cornerTexs[3].SetPixels(0,0,(int)dw,(int)dh,pix);
		cornerTexs[3].Apply();
			
		// Top-left tile: y = height − dy − dh, so with the numbers above 600 − 4 − 192 = 404.
		pix = maintex.GetPixels((int)dx,(int)(maintex.height-dy-dh),(int)dw,(int)dh);
		cornerTexs[0] = new Texture2D((int)dw,(int)dh,TextureFormat.RGB24,false);
		cornerTexs[0].SetPixels(0,0,(int)dw,(int)dh,pix);
		cornerTexs[0].Apply();

		pix = maintex.GetPixels((int)(maintex.width-dx-dw),(int)(maintex.height-dy-dh),(int)dw,(int)dh);
		cornerTexs[1] = new Texture2D((int)dw,(int)dh,TextureFormat.RGB24,false);
		cornerTexs[1].SetPixels(0,0,(int)dw,(int)dh,pix);
		cornerTexs[1].Apply();

		pix = maintex.GetPixels((int)(maintex.width-dx-dw),(int)dy,(int)dw,(int)dh);
		cornerTexs[2] = new Texture2D((int)dw,(int)dh,TextureFormat.RGB24,false);
		cornerTexs[2].SetPixels(0,0,(int)dw,(int)dh,pix);
		cornerTexs[2].Apply();
		
		map(mapMode);
	}
	
	/// <summary>
	/// Rebuilds the corner and edge coordinate lists, the cropped base texture and all per-face
	/// materials for the current n, then hands over to sceneSetup. The lists and edgeMats must
	/// exist before addWalls runs.
	/// </summary>
	public void init() {
		if (isPirated==true) return;
		steps = 0;
		
		tStart = Time.time;
		corners = new List<Vector3>();
		
		// The eight grid corners, each coordinate being 0 or n−1.
		for (int i = 0;i<2;i++) {
			for (int j= 0;j<2;j++) {
				for (int k=0;k<2;k++) {
					corners.Add(new Vector3(i*(n-1),j*(n-1),k*(n-1)));
				}
			}
		}
		
		edges= new List<Vector3>();
		
		// Each edge cell has one coordinate from 1 to n−2 and the other two at extremes, giving
		// 12·(n−2) entries: 12 for n=3 and none for n=2.
		for (int i = 1;i<n-1;i++) {
			for (int j= 0;j<2;j++) {
				for (int k=0;k<2;k++) {
					edges.Add(new Vector3(i,j*(n-1),k*(n-1)));
					edges.Add(new Vector3(j*(n-1),i,k*(n-1)));
					edges.Add(new Vector3(j*(n-1),k*(n-1),i));
				}
			}
		}
		
		// The centre of basetex, cropped to cubesize, is used unscaled on corner stickers, while
		// face materials tile basetex n×n.
		if (basetex) {
			Color[] pix = null;
			
			float dw = cubesize*basetex.width;
			float dh = cubesize*basetex.height;
			
			cornerBasetex = new Texture2D((int)dw,(int)dh,TextureFormat.RGB24,false);
			float dx = 0.5f*(1-cubesize)*basetex.width;
			float dy = 0.5f*(1-cubesize)*basetex.height;
			
			pix = basetex.GetPixels((int)dx,(int)dy,(int)dw,(int)dh);
			cornerBasetex.SetPixels(0,0,(int)dw,(int)dh,pix);
			cornerBasetex.Apply();
			
		}
		
		string[] names = {"L","R","D","UP","TL","TR","BR","BL"};
		edgeMats = new List<List<Material>>();
		//init main materials
		for (int i = 0;i<6;i++) {
			mats[i].SetTextureScale("_MainTex",new Vector2(1,1));
			mats[i].SetTexture("_BaseTex",basetex);
			mats[i].SetTextureScale("_BaseTex",new Vector2(n,n));
		}
		
		for (int i = 0;i<6;i++) {
			List<Material> l = new List<Material>();
			
			for (int j = 0;j<8;j++) {
				Material m = (Material) Material.Instantiate(mats[i]);
				// The Specular shader is swapped for the self-illuminated variant so the _Illum
				// texture takes effect.
				if (m.shader.name=="Specular") m.shader = Shader.Find("Self-Illumin/Specular");
				m.SetTexture("_Illum",textures[j]);
				m.name = names[j];
				if (j>3) {
					m.SetTexture("_BaseTex",cornerBasetex);
					m.SetTextureScale("_BaseTex",new Vector2(1,1));
				}
				l.Add(m);
			}
			// Four more corner copies that keep the source shader and have no _Illum; cornerWall
			// assigns them as the normal material of corner triangles.
			for (int j = 0;j<4;j++) {
				Material m = (Material) Material.Instantiate(mats[i]);
				m.name = names[j+4];
				m.SetTexture("_BaseTex",cornerBasetex);
				m.SetTextureScale("_BaseTex",new Vector2(1,1));
				l.Add(m);
			}
			edgeMats.Add(l);
		}
		sceneSetup();
	}
	
	/// <summary>
	/// Places the base plane 2n below the centre and the camera 2n away at a 45 degree angle; for
	/// n=3 the orbit distance is 6 with limits 3 to 15. It then builds the boxes.
	/// </summary>
	public void sceneSetup() {
		Vector3 bp = basePlane.transform.position;
		bp.y = -2*n;
		basePlane.transform.position = bp;
		
		cam.transform.position = Vector3.zero; 
		Quaternion q = cam.transform.rotation;
		q.eulerAngles = Vector3.zero;
		cam.transform.rotation = q;
		Vector3 vect = cam.transform.position;
		vect.z = -n*2;
		cam.transform.position = vect;
		cam.transform.RotateAround(Vector3.zero,Vector3.up,45);
		((Cameraorbit) cam.GetComponent(typeof(Cameraorbit))).distance = n*2;
		((Cameraorbit) cam.GetComponent(typeof(Cameraorbit))).distanceMin = n;
		((Cameraorbit) cam.GetComponent(typeof(Cameraorbit))).distanceMax = n*5;
		((Cameraorbit) cam.GetComponent(typeof(Cameraorbit))).Init();
		((Cameraorbit) cam.GetComponent(typeof(Cameraorbit))).enabled = true;
		Supercube();	
	}
	
	/// <summary>
	/// Creates n³ boxes in i, j, k order and adds each outer box to the lists of the faces it
	/// touches. Each face list therefore holds n·n boxes in loop order, and verify depends on that
	/// order; a corner box sits in three lists.
	/// </summary>
	public void Supercube() {
			//map all cubes to the sides of this cube
		
		superArr = new List<List<GameObject>>();
		for (int i=0;i<6;i++) {
			List<GameObject> surface = new List<GameObject>();
			superArr.Add(surface);
		}
		
		for (int i = 0;i<n;i++) {
			for (int j=0;j<n;j++) {
				for (int k=0;k<n;k++) {
					
					GameObject box = null;
					
					// Interior boxes have no walls but stay children, so turns and saved games
					// still include them.
					if (i!=0 && j!=0 && k!=0 && i!=n-1 && j!=n-1 && k!=n-1) {
						box = new GameObject();
					} else {
						box = new GameObject();
						// Walls are built while the box still sits at the origin, because wall and
						// cornerWall set world positions and rotate around Vector3.zero; the box
						// is moved afterwards and carries its walls with it.
						addWalls(box,i,j,k);
					}
					
					// Indices are joined without separators, which stays unique because n is at
					// most 10, so every index is a single digit; openGameFromPrefs finds boxes by
					// this name.
					box.name = "cube"+i+j+k;
					box.transform.parent = transform;
					// Centres the grid on the parent; for n=3, i=0 gives −1.5+0+0.5 = −1, and for
					// n=2 the positions are ±0.5.
					box.transform.localPosition =new Vector3((-n*0.5f)+i+0.5f,(-n*0.5f)+j+0.5f,(-n*0.5f)+k+0.5f);
					if (i==0) superArr[0].Add(box);
					if (i==n-1) superArr[1].Add(box);
					if (j==0) superArr[2].Add(box);
					if (j==n-1) superArr[3].Add(box);
					if (k==0) superArr[4].Add(box);
					if (k==n-1) superArr[5].Add(box);
					
				}
			}
		}
		map(mapMode);
		
	}
	
	/// <summary>
	/// While a tweened turn runs, the container is slerped from dummy1 to dummy2; t exceeds 1 after
	/// rotTime, and the extra 0.5 s keeps setting the end pose.
	/// </summary>
	public void Update() {
		if (Time.time - tStart<=rotTime+.5f) {
			rotationContainer.transform.rotation = Quaternion.Slerp(rotationDummy1.transform.rotation,rotationDummy2.transform.rotation,(Time.time - tStart)/rotTime);
		}
		// The timer only advances between a scramble and the solve.
		if (scrambled && !solved) timerstr = interval(Time.time - tGameStart);
		// Releasing Return during name entry lets the waiting Score coroutine continue.
		if (postscoringStage==0 && Input.GetKeyUp(KeyCode.Return)) postscoringStage = 1;
	}
	
	public void OnGUI() {
		if (isPirated) return;
		GUI.skin = skin1;
		GUI.Label(new Rect(0,0,0.16f*Screen.width,Screen.height)," ","window");
		if (GUI.Button(new Rect(10,10,150,20),dict["RESET"])) StartCoroutine(Rebuild());
		GUI.Label(new Rect(10,40,150,20),dict["cube size"]);
		// The size choice is stored in n1 and is only applied when RESET runs Rebuild.
		n1 = GUI.SelectionGrid(new Rect(10,60,150,40),n1-2,cubeSizes,5)+2;
		if (GUI.Button(new Rect(10,110,150,20),dict["SCRAMBLE"])) Scramble();
		tweening = GUI.Toggle(new Rect(10,140,150,20),tweening,dict[" tweening"]);
		// A new display mode is mapped at once without rebuilding.
		int newMapMode = GUI.Toolbar(new Rect(10,170,150,20),mapMode,mapModeOptions);
		if (newMapMode!=mapMode) {
			mapMode = newMapMode;
			map(mapMode);
		}
		GUI.Label(new Rect(10,200,150,20),dict["Time: "]+timerstr);
		GUI.Label(new Rect(10,220,150,20),dict["Moves: "]+steps);
		if (GUI.Button(new Rect(10,250,150,20),dict["Save current game"])) saveGameToPrefs();
		if (PlayerPrefs.HasKey("savedGame") && GUI.Button(new Rect(10,280,150,20),dict["Open saved game"])) StartCoroutine(openGameFromPrefs());
		if (show_scores) GUI.Label(new Rect(0.16f*Screen.width,0,0.84f*Screen.width,Screen.height),scores_info,"box3");
		if (postscoringStage>=0) GUI.Label(new Rect(0.58f*Screen.width-200,0.5f*Screen.height-40,400,80),postScoreInfo[postscoringStage],"box4");
		if (postscoringStage==0) nameString = GUI.TextField(new Rect(0.58f*Screen.width-60,0.5f*Screen.height,120,20),nameString);
	}

	/// <summary>
	/// Gives an outer box one quad on each of its six sides. A side on the cube surface becomes
	/// either two corner triangles, an interactive quad under edgeObject for the border rows, or a
	/// plain centre quad. Every other side gets an inner-coloured quad.
	/// </summary>
	public void addWalls(GameObject box,int i,int j,int k) {
		GameObject edgeObject = null;
		GameObject parentObject1 = null;
		GameObject parentObject2 = null;
		GameObject parentObject3 = null;
		
		// Corner boxes get three holder objects; each cornerWall call places its two triangles
		// under two of them.
		if (corners.Contains(new Vector3(i,j,k))) {
			parentObject1 = new GameObject();
			parentObject2 = new GameObject();
			parentObject3 = new GameObject();
			
			parentObject1.transform.parent = box.transform;
			parentObject2.transform.parent = box.transform;
			parentObject3.transform.parent = box.transform;
		}
		if (edges.Contains(new Vector3(i,j,k))) {
			edgeObject = new GameObject();
			edgeObject.name = "edge"+i+j+k;
			edgeObject.transform.parent = box.transform;
		}
		// pos 0 is +z, 1 is +x, 2 is −z, 3 is −x, 4 is −y and 5 is +y, following the rotations in
		// wall.
		if (k==n-1) {
			
			if ((new Vector2(i,j)==new Vector2(0,0) || new Vector2(i,j)==new Vector2(n-1,0) || new Vector2(i,j)==new Vector2(0,n-1) || new Vector2(i,j)==new Vector2(n-1,n-1))) cornerWall(0,new Vector2(i,j),parentObject1,parentObject2);
			else if (i==0 || i==n-1 || j==0 || j==n-1) wall(0,"outer",i,j,edgeObject,true);
			else wall(0,"outer",i,j,box,false);
		}
		else wall(0,"inner",i,j,box,false);
		
		// On this face, and on faces 2 and 5 below, one index is passed as n−1−index, which
		// mirrors the cell's column or row in the UVs.
		if (i==n-1) {
			
			if ((new Vector2(k,j)==new Vector2(0,0) || new Vector2(k,j)==new Vector2(n-1,0) || new Vector2(k,j)==new Vector2(0,n-1) || new Vector2(k,j)==new Vector2(n-1,n-1))) cornerWall(1,new Vector2(k,j),parentObject3,parentObject2);
			else if (k==0 || k==n-1 || j==0 || j==n-1) wall(1,"outer",n-1-k,j,edgeObject,true);
			else wall(1,"outer",n-1-k,j,box,false);
		}
		else wall(1,"inner",k,j,box,false);
		
		if (k==0) {
			
			if ((new Vector2(i,j)==new Vector2(0,0) || new Vector2(i,j)==new Vector2(n-1,0) || new Vector2(i,j)==new Vector2(0,n-1) || new Vector2(i,j)==new Vector2(n-1,n-1))) cornerWall(2,new Vector2(i,j),parentObject1,parentObject2);
			else if (i==0 || i==n-1 || j==0 || j==n-1) wall(2,"outer",n-1-i,j,edgeObject,true);
			else wall(2,"outer",n-1-i,j,box,false);
		}
		else wall(2,"inner",-i,j,box,false);
		
		if (i==0) {
			
			if ((new Vector2(k,j)==new Vector2(0,0) || new Vector2(k,j)==new Vector2(n-1,0) || new Vector2(k,j)==new Vector2(0,n-1) || new Vector2(k,j)==new Vector2(n-1,n-1))) cornerWall(3,new Vector2(k,j),parentObject3,parentObject2);
			else if (k==0 || k==n-1 || j==0 || j==n-1) wall(3,"outer",k,j,edgeObject,true);
			else wall(3,"outer",k,j,box,false);
		}
		else wall(3,"inner",k,j,box,false);
		
		if (j==0) {
			
			if ((new Vector2(k,i)==new Vector2(0,0) || new Vector2(k,i)==new Vector2(n-1,0) || new Vector2(k,i)==new Vector2(0,n-1) || new Vector2(k,i)==new Vector2(n-1,n-1))) cornerWall(4,new Vector2(i,k),parentObject1,parentObject3);
			else if (k==0 || k==n-1 || i==0 || i==n-1) wall(4,"outer",i,k,edgeObject,true);
			else wall(4,"outer",i,k,box,false);
		}
		else wall(4,"inner",k,i,box,false);
		
		if (j==n-1) {
			
			if ((new Vector2(k,i)==new Vector2(0,0) || new Vector2(k,i)==new Vector2(n-1,0) || new Vector2(k,i)==new Vector2(0,n-1) || new Vector2(k,i)==new Vector2(n-1,n-1))) cornerWall(5,new Vector2(i,k),parentObject1,parentObject3);
			else if (k==0 || k==n-1 || i==0 || i==n-1) wall(5,"outer",i,n-1-k,edgeObject,true);
			else wall(5,"outer",i,n-1-k,box,false);
		}
		else wall(5,"inner",k,i,box,false);
		
	}
	
	/// <summary>
	/// Builds the two triangles of a corner sticker, one under each holder. The first uses the
	/// vertices as given, and the second has them mirrored through the centre by mul = −1, which
	/// fills the other half of the square.
	/// </summary>
	public void cornerWall(int pos, Vector2 vect, GameObject parentObject1,GameObject parentObject2) {
		GameObject[] parentObjects = new GameObject[] {parentObject1,parentObject2};
		int mul = 1;
		
		foreach (GameObject po in parentObjects) {
			bool sX = false;
			bool sY = false;
			
			GameObject wall = new GameObject();
			
			// vect holds 0 or n−1 in each component, so a and b are 0 or 2s. For vect (0,0) the
			// pos-0 triangle is (s,s),(s,−s),(−s,−s); for (n−1,0) it becomes
			// (−s,s),(−s,−s),(s,−s), so the other diagonal is used.
			float a = 2*s*vect.x/(n-1);
			float b = 2*s*vect.y/(n-1);
			Mesh mesh = new Mesh();
			
			wall.transform.parent = po.transform;
			wall.AddComponent(typeof(MeshFilter));
			wall.AddComponent(typeof(MeshRenderer));
			
			((MeshFilter) wall.GetComponent(typeof(MeshFilter))).mesh = mesh;

			if (pos==0) {
				mesh.vertices = new Vector3[] {mul*new Vector3(s-a,s-b,0),mul*new Vector3(s-a,-s+b,0),mul*new Vector3(-s+a,-s+b,0)};
				Debug.Log("a1"+a);
				Debug.Log("b1"+b);
				mesh.uv =  new Vector2[] {mul*new Vector2(0,1-b/s),mul*new Vector2(0,0),mul*new Vector2(1-a/s,0)};
				
				Vector3 vect2 = wall.transform.localPosition;
				vect2.z = s;
				wall.transform.localPosition = vect2;
			}
				
			else if (pos==1) {
				mesh.vertices = new Vector3[] {mul*new Vector3(0,-s+b,-s+a),mul*new Vector3(0,-s+b,s-a),mul*new Vector3(0,s-b,s-a)};
				
				mesh.uv =  new Vector2[] {mul*new Vector2(-1+a/s,0),new Vector2(0,0),mul*new Vector2(0,1-b/s)};
				
				Vector3 vect2 = wall.transform.localPosition;
				vect2.x = s;
				wall.transform.localPosition = vect2;
				
				sX = true;
				
			}
			else if (pos==2) {
				mesh.vertices = new Vector3[] {mul*new Vector3(-s+a,-s+b,0),mul*new Vector3(s-a,-s+b,0),mul*new Vector3(s-a,s-b,0)};
			
				mesh.uv =  new Vector2[] {mul*new Vector2(-1+a/s,0),new Vector2(0,0),mul*new Vector2(0,1-b/s)};
				
				Vector3 vect2 = wall.transform.localPosition;
				vect2.z = -s;
				wall.transform.localPosition = vect2;
				sX = true;
				
			}
			else if (pos==3) {
				mesh.vertices = new Vector3[] {mul*new Vector3(0,s-b,s-a),mul*new Vector3(0,-s+b,s-a),mul*new Vector3(0,-s+b,-s+a)};
				
				mesh.uv =  new Vector2[] {mul*new Vector2(0,1-b/s),mul*new Vector2(0,0),mul*new Vector2(1-a/s,0)};
				
				Vector3 vect2 = wall.transform.localPosition;
				vect2.x = -s;
				wall.transform.localPosition = vect2;
			}
			else if (pos==4) {
				mesh.vertices = new Vector3[] {mul*new Vector3(s-a,0,s-b),mul*new Vector3(s-a,0,-s+b),mul*new Vector3(-s+a,0,-s+b)};
				
				mesh.uv =  new Vector2[] {mul*new Vector2(0,1-b/s),mul*new Vector2(0,0),mul*new Vector2(1-a/s,0)};
				
				Vector3 vect2 = wall.transform.localPosition;
				vect2.y = -s;
				wall.transform.localPosition = vect2;
			}
			else if (pos==5) {
				mesh.vertices = new Vector3[] {mul*new Vector3(-s+a,0,-s+b),mul*new Vector3(s-a,0,-s+b),mul*new Vector3(s-a,0,s-b)};
				
				mesh.uv =  new Vector2[] {mul*new Vector2(1-a/s,0),mul*new Vector2(0,0),mul*new Vector2(0,-1+b/s)};
				
				Vector3 vect2 = wall.transform.localPosition;
				vect2.y = s;
				wall.transform.localPosition = vect2;

				sY = true;
				
			}
			// matPos picks TL, TR, BR or BL (4 to 7) from the corner position, shifted by the
			// sX/sY flags of faces 1, 2 and 5.
			int matPos = 0;
			if (vect==new Vector2(0,n-1)) {
				
				matPos = 5;
				if (sX) matPos = 4;
				if (sY) matPos = 6;				
			}
			else if (vect==new Vector2(0,0)) {
				matPos = 6;
				if (sX) matPos = 7;
				if (sY) matPos = 5;
				 
			}
			else if (vect==new Vector2(n-1,0)) {
				matPos = 7;
				if (sX) matPos = 6;
				if (sY) matPos = 4;
			}
			else if (vect==new Vector2(n-1,n-1)) {
				matPos = 4;
				if (sX) matPos = 5;
				if (sY) matPos = 7;
			}
			
			// The winding is reversed when both components are equal, because the mirrored
			// diagonal changes the vertex order.
			if (vect.x==vect.y) {
					mesh.triangles = new int[] {0,2,1};
			} else {
				mesh.triangles = new int[] {0,1,2};
			}
			
			
			mesh.RecalculateNormals();
			wall.AddComponent(typeof(MeshCollider));
			wall.AddComponent(typeof(mouseInteract));
			((mouseInteract) wall.GetComponent(typeof(mouseInteract))).n = n;
		
			((mouseInteract) wall.GetComponent(typeof(mouseInteract))).mat = edgeMats[pos][matPos+4];
			wall.renderer.material = edgeMats[pos][matPos+4];
			
			((mouseInteract) wall.GetComponent(typeof(mouseInteract))).matOver = edgeMats[pos][matPos];
			// Switches to the mirrored second triangle for the next pass.
			mul*=-1;
			
			
		}
	}
	
	/// <summary>
	/// Adds one square quad of side 2s for the face cell (x1,y1), placed at z=s and rotated about
	/// the origin onto side pos; inner faces get mats[6].
	/// </summary>
	public void wall (int pos,string inner,int x1,int y1, GameObject parentObject, bool interactive) {
		Material mat = null;
		GameObject wall = new GameObject();
		
		Mesh mesh = new Mesh();
		
		wall.transform.parent = parentObject.transform;
		wall.AddComponent(typeof(MeshFilter));
		wall.AddComponent(typeof(MeshRenderer));
			
		((MeshFilter) wall.GetComponent(typeof(MeshFilter))).mesh = mesh;
		mesh.vertices = new Vector3[] {new Vector3(s,s,0), new Vector3(s,-s,0),new Vector3(-s,-s,0),new Vector3(-s,s,0)};
		
		// Maps the cell to a 1/n slice of the texture; for n=3 and cell (0,0), u runs from
		// (−0.5−0.48)/3 ≈ −0.327 to (−0.5+0.48)/3 ≈ −0.007 and v from about 0.007 to 0.327.
		mesh.uv =  new Vector2[] {new Vector2(-x1-0.5f-s,y1+0.5f+s)/n,new Vector2(-x1-0.5f-s,y1+0.5f-s)/n,new Vector2(-x1-0.5f+s,y1+0.5f-s)/n,new Vector2(-x1-0.5f+s,y1+0.5f+s)/n};
		
		mesh.triangles = new int[] {0,2,1,0,3,2}; 
		mesh.RecalculateNormals();
		
		Vector3 vect = wall.transform.position;
		vect.z = s;
		wall.transform.position = vect;
		if (pos == 0) {
			
		}
		else if (pos == 1) {
			wall.transform.RotateAround(Vector3.zero,Vector3.up,90);
		}
		else if (pos == 2) {
			wall.transform.RotateAround(Vector3.zero,Vector3.up,180);
		}
		else if (pos == 3) {
			wall.transform.RotateAround(Vector3.zero,Vector3.up,270);
		}
		else if (pos == 4) {
			wall.transform.RotateAround(Vector3.zero,Vector3.right,90);
		}
		else if (pos == 5) { 
			wall.transform.RotateAround(Vector3.zero,Vector3.right,270);
		}
		
		// Inner faces are told apart later in map only by this material's colour.
		if (inner=="inner") {
			wall.renderer.material =mats[6];
		} else {
			wall.renderer.material = mats[pos];
		
			if (x1 == 0) {
				mat = edgeMats[pos][1];
			}
			else if (x1 == n-1) {
				mat = edgeMats[pos][0];
			}
			// The row test runs after the column test, so an edge cell that matches both gets the
			// D or UP material; mat is only used as matOver on interactive quads.
			if (y1 == 0) {
				mat = edgeMats[pos][2];
			}
			else if (y1 == n-1) {
				mat = edgeMats[pos][3];
			}
			
		}
		
		if (interactive) {
			wall.AddComponent(typeof(MeshCollider));
			wall.AddComponent(typeof(mouseInteract));
			((mouseInteract) wall.GetComponent(typeof(mouseInteract))).n = n;
			((mouseInteract) wall.GetComponent(typeof(mouseInteract))).mat = mats[pos];
			((mouseInteract) wall.GetComponent(typeof(mouseInteract))).matOver = mat;
		}
	}
	
	/// <summary>
	/// Removes every box, applies a pending size change (re-cutting the picture for the new n), and
	/// builds again after a short pause.
	/// </summary>
	public IEnumerator Rebuild() {
		
		solved = false;
		scrambled = false;
		
		List<GameObject> toDestroy = new List<GameObject>();
		
		foreach (Transform child in transform) {
			toDestroy.Add(child.gameObject);
		}
		
		int tdl = toDestroy.Count;
		for (int i = 0;i<tdl;i++) {
			Destroy(toDestroy[i]);
		}
		
		// divideTex depends on n, so it must run after n is updated.
		if (n!=n1) {
			n = n1;
			divideTex();
		}
		
		((Cameraorbit) cam.GetComponent(typeof(Cameraorbit))).enabled = false;
		// Destroy takes effect later, so the pause lets the old boxes go before init creates new
		// ones with the same names.
		yield return new WaitForSeconds(0.1f);
		
		init();
	}
	
	/// <summary>
	/// Makes 8n random turns with smoothing off. Each selectRotate therefore completes within the
	/// StartCoroutine call, so the turns apply in order in the same frame.
	/// </summary>
	public void Scramble(){
		
		string vs = null;
		Vector3 rv = Vector3.zero;
		
		if (isPirated==true) return;
		for (int i = 0; i<8*n;i++) {
			// Random.value ∈ [0,1], so 6·value−0.5 rounded mostly gives 0 to 5, which selects an
			// axis and a direction.
			float r0 = Mathf.Round(6*Random.value-.5f);
			// The layer index; for n=3 and value 0.7, 2.1−0.5 = 1.6 rounds to 2.
			float r1 = Mathf.Round(n*Random.value-0.5f);
			
			switch ((int)r0) {
			case 0:
				vs = "x";
				rv = Vector3.right;
				break;
			case 1:
				vs = "x";
				rv = -Vector3.right;
				break;
			case 2:
				vs = "y";
				rv = Vector3.up;
				break;
			case 3:
				vs = "y";
				rv = -Vector3.up;
				break;
			case 4:
				vs = "z";
				rv = Vector3.forward;
				break;
			case 5:
				vs = "z";
				rv = -Vector3.forward;
				break;
				
			}
			Debug.Log("random"+r0+" "+r1);
			StartCoroutine(selectRotate(vs,rv,(int)r1,(int)r1,(int)r1,true));
			
		}
		
		// Set after the loop, so the scramble turns do not trigger solve checks unless testmode is
		// on; steps is reset because each turn counted one.
		scrambled = true;
		tGameStart = Time.time;
		steps = 0;
	}
	
	/// <summary>
	/// Turns the layer whose index along axisName equals the matching index argument by 90 degrees
	/// about −axis, then checks for a solve.
	/// </summary>
	public IEnumerator selectRotate(string axisName,Vector3 axis,int ixx,int iyy,int izz, bool noSmoothing) {
		
		solved = false;
		show_scores = false;
		
		// Every call counts as a move, including scramble turns, which Scramble resets afterwards.
		steps++;
		
		List<Transform> rotationArr = new List<Transform>();
		
		foreach (Transform box in transform) {
		
			switch (axisName) {
				case "x":
					
					// World position plus half of n−1 gives the layer index, so this assumes the
					// cube sits at the origin without rotation; for n=3 a box at x=−1 is in layer
					// 0.
					if (Mathf.Round(box.transform.position.x+0.5f*(n-1)) == ixx) {
						rotationArr.Add(box);
					}
					break;
					
				case "y":
					
					if (Mathf.Round(box.transform.position.y+0.5f*(n-1)) == iyy) {
						rotationArr.Add(box);
					}
					break;
					
				case "z":
					
					if (Mathf.Round(box.transform.position.z+0.5f*(n-1)) == izz) {
						rotationArr.Add(box);
					}
					break;
			}
		}
		
		int ral = rotationArr.Count;
		
		// Boxes keep their world transforms when reparented, so only the container's rotation
		// moves them.
		for (int i =0; i<ral;i++) {
			rotationArr[i].transform.parent = rotationContainer.transform;	
		}
		
		// The target always advances; without tweening the container and dummy1 jump to it at
		// once.
		rotationDummy2.transform.RotateAround(Vector3.zero,-axis,90);
		if (!tweening || noSmoothing) {
			rotationContainer.transform.RotateAround(Vector3.zero,-axis,90);
			rotationDummy1.transform.RotateAround(Vector3.zero,-axis,90);
		} else {
			
			// Update slerps from dummy1 to dummy2 while this coroutine waits slightly longer than
			// the tween, after which dummy1 catches up to the target.
			tStart= Time.time;
			yield return new WaitForSeconds(rotTime+0.1f);
			rotationDummy1.transform.RotateAround(Vector3.zero,-axis,90);
			isTweening = false;
		}
		
		for (int i =0; i<ral;i++) {
			rotationArr[i].transform.parent = transform;	
		}
		
		
		
		// Only checked after a scramble (or in testmode) and until solved; a solve starts Score.
		if ((!solved && scrambled) || testmode) {
			
			solved = verify();
			if(solved) StartCoroutine(Score());
			
		}
	}
	
	/// <summary>
	/// Sets textures by mode: 0 clears the main texture, 1 tiles the arrow n×n per quad, and 2
	/// spreads the picture over the face through the quad UVs while the corner triangles take their
	/// cornerTexs tiles.
	/// </summary>
	public void map(int mode) {
		
		Texture tex= null;
		Texture2D[] texs = new Texture2D[4];
	
		switch (mode) {
			
			case 0:
				break;
			case 1:
				tex = arrowtex;
				texs = new Texture2D[] {arrowtex,arrowtex,arrowtex,arrowtex};
				break;
			case 2:
				tex = maintex;
				texs = new Texture2D[] {cornerTexs[0],cornerTexs[1],cornerTexs[2],cornerTexs[3]};
				break;
		}
		Component[] children = GetComponentsInChildren(typeof(Transform));

		foreach (Transform containerObject in children) {
			if (containerObject.gameObject.renderer) {
				Material mat = containerObject.gameObject.renderer.material;
				// Comparing colour with mats[6] keeps inner faces untextured.
				if (mat.color!=mats[6].color) mat.SetTexture("_MainTex",tex); //everything but inner box
				mouseInteract ia = (mouseInteract) containerObject.gameObject.GetComponent(typeof(mouseInteract));
				if (ia) {
				
					// Corner triangles are recognised by the name of their hover material,
					// TL/TR/BR/BL, set in init.
					string select = ia.matOver.name;
					
					if (select == "BL") {
						ia.mat.SetTexture("_MainTex",texs[3]);
						ia.matOver.SetTexture("_MainTex",texs[3]);
						containerObject.gameObject.renderer.material.SetTexture("_MainTex",texs[3]);
						ia.matOver.SetTextureScale("_BaseTex",new Vector2(1,1));
					} else if (select == "TL") {
						ia.mat.SetTexture("_MainTex",texs[0]);
						ia.matOver.SetTexture("_MainTex",texs[0]);
						containerObject.gameObject.renderer.material.SetTexture("_MainTex",texs[0]);
						ia.matOver.SetTextureScale("_BaseTex",new Vector2(1,1));
					} else if (select == "TR") {
						ia.mat.SetTexture("_MainTex",texs[1]);
						ia.matOver.SetTexture("_MainTex",texs[1]);
						containerObject.gameObject.renderer.material.SetTexture("_MainTex",texs[1]);
						ia.matOver.SetTextureScale("_BaseTex",new Vector2(1,1));
					} else if (select == "BR") {
						ia.mat.SetTexture("_MainTex",texs[2]);
						ia.matOver.SetTexture("_MainTex",texs[2]);
						containerObject.gameObject.renderer.material.SetTexture("_MainTex",texs[2]);
						ia.matOver.SetTextureScale("_BaseTex",new Vector2(1,1));
					} else {
						// Interactive edge quads; their own and their hover material share the
						// face texture.
						ia.mat.SetTexture("_MainTex",tex);
						ia.matOver.SetTexture("_MainTex",tex);
						ia.matOver.SetTextureScale("_Illum",new Vector2(n,n));
						if (mode==1) {
							mat.SetTextureScale("_MainTex",new Vector2(n,n));
							ia.mat.SetTextureScale("_MainTex",new Vector2(n,n));
							ia.matOver.SetTextureScale("_MainTex",new Vector2(n,n));
						} else {
							mat.SetTextureScale("_MainTex",new Vector2(1,1));
							ia.mat.SetTextureScale("_MainTex",new Vector2(1,1));
							ia.matOver.SetTextureScale("_MainTex",new Vector2(1,1));
						}
					}
				
				} else {
					// Quads without the interactive component: face centres and inner faces.
					if (mode==1) mat.SetTextureScale("_MainTex",new Vector2(n,n));
					else mat.SetTextureScale("_MainTex",new Vector2(1,1));
				}
			}
				
			
				
		}
	}
	
	/// <summary>
	/// A face counts as whole when its n·n boxes still lie in one plane and, where it matters,
	/// share an orientation. It returns false at the first mismatch and true only if all six faces
	/// pass.
	/// </summary>
	public bool verify () {
		for (int j =0; j<6;j++) {
			bool xVerified = true;
			bool yVerified = true;
			bool zVerified = true;
			// Positions are doubled before rounding so the half-unit grid of even n becomes whole
			// numbers; for n=2, ±0.5 becomes ±1.
			int x1 = (int)Mathf.Round(2*superArr[j][0].transform.position.x);
			int y1 = (int)Mathf.Round(2*superArr[j][0].transform.position.y);
			int z1 = (int)Mathf.Round(2*superArr[j][0].transform.position.z);
			string qv1 = superArr[j][0].transform.rotation.eulerAngles.ToString();
			
			// Walking consecutive boxes, a face fails once no axis keeps a single value across
			// them.
			for (int k =1; k<n*n;k++) {
				int x2 = (int)Mathf.Round(2*superArr[j][k].transform.position.x);
				int y2 = (int)Mathf.Round(2*superArr[j][k].transform.position.y);
				int z2 = (int)Mathf.Round(2*superArr[j][k].transform.position.z);
				if (x1!=x2) xVerified = false;
				if (y1!=y2) yVerified = false;
				if (z1!=z2) zVerified = false;
				if (!xVerified && !yVerified && !zVerified) return false;
				
				bool isBorder = false;
				// Marks boxes in the first or last row or column of the face list; for n=3 only
				// k=4 is not a border.
				if (k<=n || k>=n*(n-1) || k%n == 0 || (k+1)%n == 0) isBorder = true;
				
				// Border boxes carry edge or corner stickers and are always compared; in the arrow
				// and picture modes the centre boxes are compared too. The Euler angles are
				// compared as strings, each against the one before.
				if (mapMode!=0 || isBorder) {
					string qv2 = superArr[j][k].transform.rotation.eulerAngles.ToString();
				
					if (qv1 != qv2) return false;
					qv1 = qv2;
				}
				
				// In picture mode, consecutive centre boxes must be one cell apart (2 in doubled
				// units) on any axis that changes.
				if (mapMode == 2 && !isBorder) {
					
					int check = 0;
					if (x1!=x2) {
						check = x2-x1;
						if (check != 2 && check != -2) return false;	
					}
					if (y1!=y2) {
						check = y2-y1;
						if (check != 2 && check != -2) return false;
					}
					if (z1!=z2) {
						check = z2-z1;
						if (check != 2 && check != -2) return false;
					}
				}
				
				x1 = x2;
				y1 = y2;
				z1 = z2;
			}
		}
		return true;
	}

	/// <summary>
	/// Formats seconds as hh:mm:ss.s; for example 3725.4 gives 1 hour, then 125.4 → 2 minutes and
	/// 5.4 s → "01:02:05.4".
	/// </summary>
	public string interval(float time1) {
		string s = null;
		float hours = Mathf.Floor(time1/3600);
		time1%=3600;
		float minutes = Mathf.Floor(time1/60);
		float seconds = time1%60;
		
		s = hours.ToString("#00")+":"+minutes.ToString("#00")+":"+seconds.ToString("#00.0");
		
		return s;
	}
	
	/// <summary>
	/// Fills the scores panel either from the web endpoint or from the PlayerPrefs XML; with
	/// scoreSave.none the loading text stays.
	/// </summary>
	public IEnumerator getScores() {
		scores_info = dict["Loading scores"];
		if (scoreSaving==scoreSave.webserver) {
			WWW hs_get = new WWW(highscoreUrl);
			yield return hs_get;
		
			// On a failed request the panel keeps showing the loading text.
			if (!string.IsNullOrEmpty(hs_get.error))	{
				print("There was an error getting the high score: " + hs_get.error);
				yield break;
			}
			scores_info = dict["TOP SCORES:"]+"\n\n"+hs_get.text;
			yield break;
		}
		
		if (scoreSaving==scoreSave.playerprefs) {
			// Created fresh here, and Score's PlayerPrefs branch writes into it.
			scoresList = new Dictionary<string,float>();
			if (PlayerPrefs.HasKey("scores")) {
				scores_info = dict["TOP SCORES:"]+"\n\n"+getScoresFromPrefs();
			} else {
				scores_info = dict["No saved scores yet"];
			}
		}
	}

	/// <summary>
	/// Runs after a solve. It freezes the solve time, waits for the name, then stores the result by
	/// scoreSaving, and in web mode shows the outcome until Return is released again.
	/// </summary>
	public IEnumerator Score() {
		
		postscoringStage = 0;
		
		tGameSolved = Time.time - tGameStart;
		while (postscoringStage==0) yield return null;
		
		// Reached once Update has moved the stage from 0 to 1.
		Debug.Log ("enter key was released");
		string n1s = n.ToString();
		
		string gamemode = dict["cube "]+n1s+"x"+n1s+"x"+n1s+" "+mapModeOptions[mapMode];
		if (nameString==string.Empty) nameString = "anonymous";
		string moves1 = dict["Moves: "]+steps;
		
		string stime = dict["Time: "]+timerstr;
		
		if (testmode) {
			postscoringStage = -1;
			yield break;
		}
		
		// Test mode and scoreSave.none close the dialog without storing anything.
		if (scoreSaving==scoreSave.none) {
			postscoringStage = -1;
			yield break;
		}
		
		if (scoreSaving==scoreSave.playerprefs) {
			
			// An identical line overwrites its earlier time instead of adding a row.
			scoresList[nameString+" -\t "+gamemode+";\t "+moves1+";\t "+stime+"\n"] = tGameSolved;
			
			saveScoresToPrefs();
			postscoringStage = -1;
			yield break;
		}
			
		
		// The server can only match this if it hashes the same field values in this order with the
		// same key, as lower-case hex.
		string hash = Md5Sum(nameString+gamemode+moves1+stime+tGameSolved.ToString("0.000")+secretKey).ToLower();
		
		Debug.Log(hash);
		
		WWWForm form = new WWWForm();
		form.AddField("playername",nameString);
		form.AddField("gamemode",gamemode);
		form.AddField("moves",moves1);
		form.AddField("solvingtime",stime);
		form.AddField("exactsolvingtime",tGameSolved.ToString("0.000"));
		form.AddField("hash",hash);
		
		WWW hs_post = new WWW(addScoreUrl,form);
		yield return hs_post;
		
		Debug.Log(hs_post.text);
		// The reply text must be exactly "done" to count as sent; anything else shows the error
		// stage.
		if (hs_post.text=="done") postscoringStage = 2;
		else postscoringStage = 3;
		
		while (!Input.GetKeyUp(KeyCode.Return)) yield return null;
		
		postscoringStage = -1;
	}

	/// <summary>
	/// Returns the MD5 of the ASCII bytes as 32 upper-case hex digits; characters outside ASCII are
	/// encoded as '?' before hashing.
	/// </summary>
	public static string Md5Sum(string input) {
		// Use input string to calculate MD5 hash
		MD5 md5 = System.Security.Cryptography.MD5.Create();

		byte[] inputBytes = ASCIIEncoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);

		// Convert the byte array to hexadecimal string
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Loads the saved games into scoresList, sorts the lines by time, fastest first, and joins the
	/// first ten; each line already ends with a newline.
	/// </summary>
	public string getScoresFromPrefs() {
		string s = null;
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		string xmlString = PlayerPrefs.GetString("scores");
		Debug.Log("xml\n "+xmlString);
		StringReader xmlReader = new StringReader(PlayerPrefs.GetString("scores"));
		xmlDoc.Load(xmlReader);
		XmlNodeList xmlGames = xmlDoc.GetElementsByTagName("game");
		
		foreach(XmlNode xmlGame in xmlGames) {
			// Each game element must have the text as its first child and the time as its second.
			scoresList[xmlGame.ChildNodes[0].InnerText] = float.Parse(xmlGame.ChildNodes[1].InnerText);
		}
		
		List<string> keys = new List<string>(scoresList.Keys);
		
		keys.Sort(
			delegate(string a, string b){
				float at = scoresList[a];
				float bt = scoresList[b];
				
				if (at<bt) return -1;
				if (at>bt) return 1;
				return 0;
			}
		);
		
		int kl = keys.Count;
		
		for (int i= 0;i<kl;i++) {
			if (i<10) s+=keys[i];
		}
		
		return s;
	}

	/// <summary>
	/// Writes the whole scoresList, including the entries loaded earlier, as one XML string under
	/// "scores".
	/// </summary>
	public void saveScoresToPrefs() {
		
		XmlDocument doc = new XmlDocument();
		XmlElement scores = null;
		XmlDeclaration decl = doc.CreateXmlDeclaration("1.0", null, null);
		doc.AppendChild(decl);
		
		scores = doc.CreateElement("scores");
		
		foreach (string key in scoresList.Keys) {
			XmlElement score = doc.CreateElement("game");
			
			XmlElement txt = doc.CreateElement("txt");
			txt.InnerText = key;
			XmlElement time = doc.CreateElement("time");
			time.InnerText = scoresList[key].ToString("0.000");
			
			score.AppendChild(txt);
			score.AppendChild(time);
			scores.AppendChild(score);
		}
		
		doc.AppendChild(scores);
		Debug.Log("xml\n "+doc.OuterXml);
		PlayerPrefs.SetString("scores",doc.OuterXml);
		PlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Records every box's name, world position and Euler angles, along with the size, mode,
	/// elapsed time and moves, under "savedGame".
	/// </summary>
	public void saveGameToPrefs() {
		
		XmlDocument doc = new XmlDocument();
		XmlElement data = null;
		XmlDeclaration decl = doc.CreateXmlDeclaration("1.0", null, null);
		doc.AppendChild(decl);
		
		data = doc.CreateElement("game");
		
		XmlElement scube = doc.CreateElement("supercube");
		foreach (Transform t in gameObject.transform) {
			XmlElement cube = doc.CreateElement("cube");
			// The parts are joined with '_'; openGameFromPrefs splits on '_' and strips the
			// parentheses from the vector texts.
			cube.InnerText = t.name+"_"+t.position+"_"+t.rotation.eulerAngles;
			scube.AppendChild(cube);
		}
		data.AppendChild(scube);
		
		XmlElement cubeSize = doc.CreateElement("cubesize");
		// The size stored is n1, the GUI selection.
		cubeSize.InnerText = n1.ToString();
		data.AppendChild(cubeSize);

		XmlElement cubeMode = doc.CreateElement("cubemode");
		cubeMode.InnerText = mapMode.ToString();
		data.AppendChild(cubeMode);
		
		XmlElement timeInterval = doc.CreateElement("timeInterval");
		// Elapsed time rather than a timestamp, so reopening can rebase tGameStart on the current
		// clock.
		timeInterval.InnerText = (Time.time-tGameStart).ToString();
		data.AppendChild(timeInterval);
		
		XmlElement moves = doc.CreateElement("steps");
		moves.InnerText = steps.ToString();
		data.AppendChild(moves);

		doc.AppendChild(data);
		
		if (PlayerPrefs.HasKey("game")) PlayerPrefs.DeleteKey("game");
		PlayerPrefs.SetString("savedGame",doc.OuterXml);
		PlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Restores a saved game, rebuilding first if the size differs, then re-places each box by name
	/// and resumes the timer and the move count.
	/// </summary>
	public IEnumerator openGameFromPrefs() {
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		string xmlString = PlayerPrefs.GetString("savedGame");
		Debug.Log("xml\n "+xmlString);
		StringReader xmlReader = new StringReader(PlayerPrefs.GetString("savedGame"));
		xmlDoc.Load(xmlReader);
		
		XmlNode xmlCubeSize = xmlDoc.GetElementsByTagName("cubesize")[0];
		int newcubesize = int.Parse(xmlCubeSize.InnerText);
		if (newcubesize!=n1) {
			n1 = newcubesize;
			StartCoroutine(Rebuild());
			// Rebuild waits 0.1 s before init, so this longer pause lets the new boxes exist
			// before they are looked up by name.
			yield return new WaitForSeconds(0.2f);
		}
		
		XmlNode xmlCubeMode = xmlDoc.GetElementsByTagName("cubemode")[0];
		mapMode = int.Parse(xmlCubeMode.InnerText);
		map(mapMode);
		
		
		XmlNode timeInterval = xmlDoc.GetElementsByTagName("timeInterval")[0];
		// Shifts the start time back so the timer continues from the saved elapsed time.
		tGameStart = Time.time-float.Parse(timeInterval.InnerText);
		
		XmlNode xmlSteps = xmlDoc.GetElementsByTagName("steps")[0];
		steps = int.Parse(xmlSteps.InnerText);
		
		XmlNode xmlCubes = xmlDoc.GetElementsByTagName("supercube")[0];
		foreach(XmlNode xmlCube in xmlCubes) {
			string[] cubeStrings = xmlCube.InnerText.Split('_');
			string cubeName = cubeStrings[0];
			
			string[] coordStrings = cubeStrings[1].Replace("(","").Replace(")","").Split(',');
			Vector3 cubePosition = new Vector3(float.Parse(coordStrings[0],CultureInfo.InvariantCulture),float.Parse(coordStrings[1],CultureInfo.InvariantCulture),float.Parse(coordStrings[2],CultureInfo.InvariantCulture));
			
			string[] rotStrings = cubeStrings[2].Replace("(","").Replace(")","").Split(',');
			Vector3 cubeAngles = new Vector3(float.Parse(rotStrings[0],CultureInfo.InvariantCulture),float.Parse(rotStrings[1],CultureInfo.InvariantCulture),float.Parse(rotStrings[2],CultureInfo.InvariantCulture));
			
			// Found by the cube+ijk name from Supercube, so the save must come from a cube of the
			// same size.
			Transform newcube = transform.Find(cubeName);
			newcube.transform.position = cubePosition;
			Quaternion cubeRotation = newcube.transform.rotation;
			cubeRotation.eulerAngles = cubeAngles;
			newcube.transform.rotation = cubeRotation;
		}
	
		solved = false;
		// Marks the cube scrambled so the timer runs and later turns are checked for a solve.
		scrambled = true;
	}
}
