// This class manages all levels, gets touch input and forwards it to the current level, sets up scene objects etc.

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using ClipperLib;
using System.Data;
using SimpleJSON;
using UnityEngine.Networking;
	

namespace DigIt
{
	/// <summary>
	/// Central MonoBehaviour for play. It builds each level from LevelData into levelObjects, turns
	/// touches into Clipper cuts of the soil Poly meshes, records and replays solutions, and
	/// handles ad state, time tracking and level progression through localDB. Other objects reach
	/// it through the static instance set in Awake.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		// public
		
		public static GameManager instance;	// singleton pattern

		public SolutionScript solutionArrow;
		public GameObject gameLevel;		// composed of all levels to set up
		[HideInInspector] public Animator restartButtonAnim;

		[HideInInspector] public LevelData levelData;			// current level data
		[HideInInspector] public Solution solution;				// level solution
		[HideInInspector] public PlayerData playerData;						// player data

		[HideInInspector] public Theme theme;
		[HideInInspector] public LocalDB localDB;

		[HideInInspector] public bool isRecordingSolution;
		[HideInInspector] public bool isUploading;
		[HideInInspector] public bool isPlayingSolution = false;
		[HideInInspector] public bool isShowingSolution;
		
		public GameObject marker;
		public Animator tutHand;

		// private 

		private Touch fakeTouch;
		/// <summary>
		/// Factor between world units and the integer Clipper coordinates used by every cutter
		/// path. With 100, a world point (12.345, 3.2) becomes about (1234, 320), so cuts resolve
		/// to roughly 0.01 units.
		/// </summary>
		private float scale = 100f;
		/// <summary>
		/// Time.time of the last SyncAllData call. It stays -1 until Start runs, and
		/// OnApplicationPause checks that before resyncing.
		/// </summary>
		private float lastSync = -1f;
		/// <summary>
		/// Screen position where the current swipe began. HandleTouch tests touches still within 10
		/// pixels of it against UI elements.
		/// </summary>
		private Vector2 fromTouchPos = new Vector2(0f,0f);

		/// <summary>
		/// Every scene object created for the current level, including Poly pieces split off by
		/// cuts and effect objects. CleanupLevel destroys each one, so anything spawned for a level
		/// must be added here to disappear on restart.
		/// </summary>
		private List<GameObject> levelObjects;
		private int totalBalls;		// nr of baskets
		private int ballsLeft;		// remaining nr of baskets, level is complete when zero reached.
		private Vector3 oldTilt;


		// evaluating double tap
		private int tapCount = 0;

		// drag
		ObstacleScript dragObject;
		Vector3 startDragPos;
		Vector3 originalDragPos;
		
		[HideInInspector] public bool refreshLevelEditor;
		[HideInInspector] public bool refreshLevelEditor2;

		// scene setup
		[HideInInspector] public GameObject obstaclesParent;
		private GameObject soilParent;
		private GameObject ballsParent;

		/// <summary>
		/// SetupLevel resets this to 0 when playerData.level_id differs from lastLevel_id, and
		/// RestartButtonTapped increments it.
		/// </summary>
		[HideInInspector] public int restarts;
		private int lastLevel_id = 0;

		/// <summary>
		/// Counted up on Began and down, never below 0, on Ended or Canceled. Recording and
		/// playback pause physics on the first finger and switch sections when the count returns to
		/// 0.
		/// </summary>
		private int touchingFingers = 0;

		// solution recording

		int solutionSectionIndex = 0;
		/// <summary>
		/// solutionPlaybackIndex is the next frame of the current section that FixedUpdate replays.
		/// solutionDragIndex is the next recorded drag point that HandleTouch expects the finger to
		/// reach.
		/// </summary>
		int solutionPlaybackIndex = 0;
		int solutionDragIndex = 0;
		/// <summary>
		/// These two are not separate lists: they point at the lists of the current
		/// SolutionSection, so adding to them while recording fills that section inside solution.
		/// </summary>
		public List<SolutionPlaybackFrame> playbackFrames;
		public List<DragPos> dragList;

		// audio
		public AudioSource sandLoopSource;
		public AudioSource musicSource;

		// stats
		private float levelStartTime;
		/// <summary>
		/// Time.time of the last finger release or level start; the gap since then is what
		/// AddTimeSpent receives.
		/// </summary>
		private float lastActiveTime;
		private float timeSpent;
		
		[HideInInspector] public ThemePack themePack;

		public Material frameMaterial;
		
		int mainMenuLevelID;
		/// <summary>
		/// Count of shown interstitials after which the no-ads popup appears. Awake reads it from
		/// app config (default 5), and it doubles each time the popup shows, so the threshold goes
		/// 5, 10, 20. A value of 0 or less disables the popup.
		/// </summary>
		int nextPoputAfterShownAds = 5;

		[HideInInspector] public bool physicsPaused;

		private float appStartTime;
		private int shownAds;
		private int playTaps;
		
		public Texture2D sandTexture;
		public Color sandColor;
		public Color backgroundColor1;
		public Color backgroundColor2;
		public Color frameColor;

		/// <summary>
		/// ShowBannerAd moves hidden to loading, BannerWillShow moves loading to showing, and
		/// HideBannerAd or HideBannerInASec move showing back to hidden.
		/// </summary>
		[HideInInspector] public BannerAdState bannerAdState;


		[HideInInspector] public string server_url;

		/// <summary>
		/// Last cohort sent to the server. StartLevel posts update_user_cohort.php only when the
		/// current cohort differs from it.
		/// </summary>
		private string cohort;

		[HideInInspector] public bool isShowingRV;
		
		/// <summary>
		/// Only the first instance initialises: it picks the server URL by build type, opens the
		/// local database and reads the popup frequency. InitLocalDB must run before
		/// GetAppConfigInt, because localDB is created there. A later GameManager skips all of this
		/// and leaves instance pointing at the first.
		/// </summary>
		void Awake(){
			if (GameManager.instance == null)
			{
				GameManager.instance = this;
			
				if(Debug.isDebugBuild){
					server_url = GameGlobals.server_url_development;
				}else{
					server_url = GameGlobals.server_url_release;
				}
				
				UIManager.StateDidChange(GameState.loading);			

				// settle rigidbody numbers
				Application.targetFrameRate = 60;
				
				// setup user data and config data
				playerData = new PlayerData();
				
				levelData = null; // no level set until user taps one
				

				// enable parallel touch
				Input.multiTouchEnabled = true;
				
				// open or create local database
				InitLocalDB();
				mainMenuLevelID = 1177;
				nextPoputAfterShownAds = localDB.GetAppConfigInt("no_ads_frequency",5);
			}
		}
		
		// Use this for initialization
		void Start () {
			
			// Runs after Awake, so localDB already exists. It loads the themes, starts a full sync
			// (which also stamps lastSync) and switches the UI to the main view.
			appStartTime = Time.time;

			LoadThemePack();
			
			// init structure for optimized touch handling
			fakeTouch.fingerId = 10;
			fakeTouch.position = Input.mousePosition;
			fakeTouch.phase = TouchPhase.Ended;

			
			SyncAllData();
			UIManager.StateDidChange(GameState.mainView);
			Debug.Log("cohort:"+cohort);

		}
		
		/// <summary>
		/// Signs in and asks localDB to sync each table, passing the version stored locally for
		/// that table. Localization is synced the same way through LocalizationManager.
		/// </summary>
		private void SyncAllData(){
			lastSync = Time.time;
			localDB.SignIn();
			localDB.SyncAppConfig();
			localDB.SyncLevels(localDB.GetVersion("levels"));
			localDB.SyncSolutions(localDB.GetVersion("solutions"));
			localDB.SyncStages(localDB.GetVersion("stages"));
			localDB.SyncProducts(localDB.GetVersion("products"));
			LocalizationManager.instance.SyncLocalization(localDB.GetVersion("localization"));
		}
		
		/// <summary>
		/// The user id comes from PlayerPrefs and is "0" when none was saved. The database name in
		/// use is stored under db_version.
		/// </summary>
		private void InitLocalDB(){
			string user_id = PlayerPrefs.GetString("user_id","0");
			localDB = new LocalDB(GameGlobals.local_db,user_id,server_url);
			if(localDB == null)
				Debug.Log ("localDB failed!!");
				
			PlayerPrefs.SetString("db_version",GameGlobals.local_db);
			
		}
		
		/// <summary>
		/// Only status 1 sets up A/B testing; every other status is ignored.
		/// </summary>
		public void DidSyncAppConfig(int status){
			
			if(status == 1){
				AnalyticsManager.instance.SetupABTesting();
			}
		}
		

		/// <summary>
		/// Only the first tap of the session, and only outside the editor, moves
		/// playerData.level_id forward to the next unsolved level. Later taps resume at the current
		/// level.
		/// </summary>
		public void PlayButtonTapped(){
			playTaps++;
			
			if(playTaps == 1 && !Application.isEditor){
				// fast forward to next unsolved level
				playerData.level_id = localDB.FindNextUnsolvedLevel(playerData.level_id, true);
				
			}
			
			UIManager.StateDidChange(GameState.gameView);
		}
		
		/// <summary>
		/// Indexes at or past the end fall back to the first theme; for example, index 7 with 5
		/// themes selects theme 0.
		/// </summary>
		public void SetTheme(int themeIndex){
			if(themeIndex < themePack.themeList.Count){
				theme = themePack.themeList[themeIndex];
			}else{
				theme = themePack.themeList[0];
			}
		}
		
		/// <summary>
		/// Rebuilds the scene only when lastLevel_id differs from mainMenuLevelID, cleaning up a
		/// level that is on screen first. SetupLevel sets lastLevel_id from playerData.level_id.
		/// Physics is resumed in either case.
		/// </summary>
		public void SetupMainMenu(){
		
			if(lastLevel_id != mainMenuLevelID){
				if(levelData != null)
					CleanupLevel();
				SetupLevel(mainMenuLevelID, localDB.GetLevelDataForID(mainMenuLevelID), -1);
			}
			ResumePhysics();
		}
		
		/// <summary>
		/// Builds the whole scene for one level. It resolves the solution and theme, fills missing
		/// soil data, creates Poly soil tiles and rounded corners, then places balls, baskets and
		/// obstacles, each cutting its own clearance hole into the soil. Every created object goes
		/// into levelObjects, and callers run CleanupLevel first when a level is already on screen.
		/// A themeIndex below 0 takes the theme of the level's stage.
		/// </summary>
		private void SetupLevel(int level_id, LevelData levelDataIn, int themeIndex = -1){
		
			Debug.Log ("setupLevel:"+level_id);
			
			// restarts survives only calls for the same player level, so RestartLevel keeps
			// counting while switching levels starts again from 0.
			if(playerData.level_id != lastLevel_id){
				restarts = 0;
				lastLevel_id = playerData.level_id;
			}
			
			if(Application.isEditor){
				EditorViewScript.instance.Show();
			}else{
				EditorViewScript.instance.Hide();
			}
			levelData = levelDataIn;
			
			// check for a saved solution and recording is not activated
			if(!isRecordingSolution){
				// While recording, the fresh Solution from BeginRecordSolution must not be
				// replaced by the stored one. When no solution is stored, the previous solution
				// object stays in place.
				LocalDB.LevelSolution sol = localDB.GetLevelSolution(level_id);
				if(sol != null){
					solution = JsonUtility.FromJson<Solution>(sol.solution);
				}
			}
			
			// start time
			levelStartTime = lastActiveTime = Time.time;
			timeSpent = 0f;
			
			// level only supplies stage_id for the theme below. The fallback changes level_id, but
			// levelDataIn is still the data that gets built.
			LocalDB.Level level = localDB.GetLevelForID(level_id);
			// Unknown ids fall back to the first level.
			if(level == null){
				Debug.Log("problem, level not found:"+level_id);
				level_id = GameGlobals.first_level_id;
				level = localDB.GetLevelForID(level_id);
			}
			
			
			// lookup theme
			if(themeIndex < 0){
				// Stage ids of 0 or below are treated as stage 1, and the change is written into
				// the level object itself.
				if(level.stage_id <= 0)
					level.stage_id = 1;
				LocalDB.Stage stage = localDB.GetStageForID(level.stage_id);
				SetTheme(stage.theme_index);		
			}else{
				SetTheme(themeIndex);
			}
			
			// set up level while adding all objects to levelObjects list:
			
			// add filling to soil
			
			// if events are created by the level editor, there will not be soilItems yet
			if(levelDataIn.soilItems == null || levelDataIn.soilItems.Count == 0){
				// fill soil data structure
				levelDataIn.soilItems = new List<bool>();
				// soilItems is row-major, with index = column + row * soilColumns. Every row is
				// filled except the two with the highest row indexes; with 10 rows, for example,
				// rows 0 to 7 are soil.
				for(int i=0;i<GameGlobals.soilRows;i++){
					for(int j=0; j<GameGlobals.soilColumns;j++){
						levelDataIn.soilItems.Add(i < GameGlobals.soilRows-2 ? true : false);
					}
				}
			}
		
			sandTexture = theme.texture;
			sandColor = theme.sandColor;
			backgroundColor1 = theme.backgroundColor1;
			backgroundColor2 = theme.backgroundColor2;
			frameColor = theme.frameColor;
			
			// The admin override replaces the theme texture and colours. The light colour set at
			// the end still comes from the theme.
			if(AdminSettingsView.instance.overrideOn){
				sandTexture = AdminSettingsView.instance.GetSandTexture();
				backgroundColor1 = AdminSettingsView.instance.topColor;
				backgroundColor2 = AdminSettingsView.instance.bottomColor;
				frameColor = AdminSettingsView.instance.frameColor;
				sandColor = AdminSettingsView.instance.sandColor;
			}
			
			// soilParent also receives Poly pieces that cutHole creates later. obstaclesParent and
			// ballsParent receive the broadcasts for pause, recording and playback.
			obstaclesParent = GameObject.Find("GameLevel/Obstacles");
			
			soilParent = GameObject.Find("GameLevel/Soil");
			
			ballsParent = GameObject.Find("GameLevel/Balls");

			// Each soil grid cell is split into soilMultiple by soilMultiple Poly tiles, so these
			// are tile counts, not world sizes.
			float soilWidth = GameGlobals.soilColumns * GameGlobals.soilMultiple;
			float soilHeight = GameGlobals.soilRows * GameGlobals.soilMultiple;
			
			// Width over height, so tall portrait screens give small values; 1080 by 2340 gives
			// about 0.46.
			float aspect = Screen.width * 1f / Screen.height;

			levelObjects = new List<GameObject>();

			// setup level visuals
			// main container area
			for(int i=0;i<soilWidth;i++){
				for(int j=0; j<soilHeight; j++){
					// Integer division maps tile (i, j) back to its grid cell. With soilMultiple
					// 2, tile (3, 5) reads cell column 1, row 2.
					if(levelDataIn.soilItems[i/GameGlobals.soilMultiple + j/GameGlobals.soilMultiple * GameGlobals.soilColumns] == true){
						GameObject poly = Instantiate(PrefabManager.instance.getPrefab("Poly"), new Vector3(0,0,0), Quaternion.identity);
						poly.name = "Poly";
						Poly polyScript = poly.GetComponent<Poly>();
						polyScript.transform.SetParent(soilParent.transform);
						polyScript.CreateMeshAt(i,j);
						levelObjects.Add(polyScript.gameObject);
						
						// On screens with aspect 0.5 or less, each filled tile in the last two
						// tile rows gets a copy at row j + 2, extending the soil past the grid to
						// fill the taller view.
						if(j >= (int)(soilHeight) - 2 && aspect <= 0.5f){
							GameObject poly2 = Instantiate(PrefabManager.instance.getPrefab("Poly"), new Vector3(0,0,0), Quaternion.identity);
							poly2.name = "Poly";
							polyScript = poly2.GetComponent<Poly>();
							polyScript.transform.SetParent(soilParent.transform);
							polyScript.CreateMeshAt(i,j+2);
							levelObjects.Add(polyScript.gameObject);
						}
					}
				}
			}
			
			// create rounded corners
			float roundedCornerRadius = 1.25f;
			// Scans every 2 by 2 block of cells: a at (i, j), b at (i+1, j), c at (i, j+1), d at
			// (i+1, j+1). Where filled and empty cells meet at the shared grid corner ((i+1)*8,
			// (j+1)*8), one of four rounded cuts is applied. The centre sits 0.98 radius inside
			// the filled side, so the cut reaches 0.025 past the corner: -1.225 + 1.25.
			for(int i=0;i<GameGlobals.soilColumns-1; i++){
				for(int j=0; j<GameGlobals.soilRows-1; j++){
					bool a = levelDataIn.soilItems[i + j * GameGlobals.soilColumns];
					bool c = levelDataIn.soilItems[i + (j+1) * GameGlobals.soilColumns];
					bool b = levelDataIn.soilItems[i+1 + j * GameGlobals.soilColumns];
					bool d = levelDataIn.soilItems[i+1 + (j+1) * GameGlobals.soilColumns];

					// a is filled while b and c are empty.
					if(a == true && (c==false && b == false)){
						CutRoundedCorner(new Vector3((i+1)*8-0.98f*roundedCornerRadius,(j+1)*8-0.98f*roundedCornerRadius), roundedCornerRadius, 0);
					}
					
					// Only b is filled.
					if(a == false && c == false && b == true && d == false){
						CutRoundedCorner(new Vector3((i+1)*8+0.98f*roundedCornerRadius,(j+1)*8-0.98f*roundedCornerRadius), roundedCornerRadius, 90);
					}
					
					// d is filled while b and c are empty.
					if(c == false && b == false && d == true){
						CutRoundedCorner(new Vector3((i+1)*8+0.98f*roundedCornerRadius,(j+1)*8+0.98f*roundedCornerRadius), roundedCornerRadius, 180);
					}
					
					// Only c is filled.
					if(a == false && c == true  && b == false && d == false){
						CutRoundedCorner(new Vector3((i+1)*8-0.98f*roundedCornerRadius,(j+1)*8+0.98f*roundedCornerRadius), roundedCornerRadius, 270);
					}
				}
			}
			
			
			// balls
			totalBalls = ballsLeft = 0;
			// Objects of the main menu level sit 1 unit deeper in z. With aspect below 0.52 they
			// also shift up by 8, and balls by 8 * 1.4 = 11.2.
			float z = level_id == mainMenuLevelID ? 1.0f:0.0f;
			float mobileOffsetY = level_id == mainMenuLevelID && aspect<0.52f ? 8:0;
			
			for(int m=0;m<levelData.ballItems.Count;m++){
				BallItem b = levelData.ballItems[m];
				
				GameObject ballObj = Instantiate(PrefabManager.instance.getPrefab("Ball"));
				ballObj.name = "Ball";
				BallScript script = ballObj.GetComponent<BallScript>();
				ballObj.transform.SetParent(ballsParent.transform);
				script.transform.position = new Vector3(b.startPos.x, b.startPos.y+mobileOffsetY*1.4f,2+z);
				levelObjects.Add(script.gameObject);
				// Clears a radius 3 pocket around the ball's start so it is not buried in soil.
				CutRoundHoleAt(script.transform.position, 3f, false);
				
				script.Setup(b,m);
				
				// add basket
				GameObject baskObj = Instantiate(PrefabManager.instance.getPrefab("Basket"));
				baskObj.name = "Basket";
				baskObj.transform.SetParent(ballsParent.transform);
				baskObj.transform.position = new Vector3(b.basketPos.x, b.basketPos.y, 2+z);
				var basketObjScript = baskObj.GetComponent<BasketScript>();
				basketObjScript.Setup(b,m);

				// The basket takes its material from its ball, so each pair shares a look.
				basketObjScript.rend.material = script.GetBasketMaterial();
				
				levelObjects.Add(baskObj);
				// On the main menu level, a white basket below y 0 is moved to (35, 10) and no
				// basket hole is cut. Every other level cuts a radius 3.5 hole 0.85 above the
				// basket position.
				if(level_id == mainMenuLevelID){
					// outback corners of easter egg level need to be filled up
					if(b.basketPos.y < 0 && b.ballColor == BallColor.White){
						baskObj.transform.position = new Vector3(35f, 10, 2+z);
					}
				}else{
					// extra hole for basket
					CutRoundHoleAt(b.basketPos + new Vector2(0f, 0.85f), 3.5f, false);
				}
				// test if level has been completed successfully
				totalBalls++;
				// BallEnteredBasket only tests for zero right after a decrement, so completion
				// needs at least one ball item.
				ballsLeft++;
			}
			
			// obstacles

			float bBig = 0.1f;

			// Each prefab is found by the name of its obstacle type, placed at z 4 (plus the menu
			// offset), rotated by o.rotation degrees and set up with its list index. That index
			// later identifies the obstacle in playback frames. bBig is the clearance added on
			// each side of box holes, so a board of length 10 cuts a 10.2 by 1.4 hole.
			for(int n=0;n<levelData.obstacles.Count; n++){
				Obstacle o = levelData.obstacles[n];
				string objName = o.type.ToString();
				GameObject theObject = Instantiate(PrefabManager.instance.getPrefab(objName));
				if(theObject == null){
					Debug.Log("prefab not found:"+objName);
					break;
				}
				theObject.name = objName;
				theObject.transform.SetParent(obstaclesParent.transform);
				theObject.transform.position = new Vector3(o.pos.x, o.pos.y,4+z);
				theObject.transform.eulerAngles = new Vector3(0,0,o.rotation);
				ObstacleScript osc = theObject.GetComponent<ObstacleScript>();
				osc.Setup(o,n);
				levelObjects.Add(theObject);
				
				switch(o.type){
					
					case LevelData.ObstacleType.Wall:
					
						// set size and texture

						theObject.transform.localScale = new Vector3(o.length,1,1);
						// The texture repeats once per 16 units of wall length, so length 32 tiles
						// it twice.
						theObject.GetComponent<MeshRenderer>()
						.material.SetTextureScale("_MainTex", new Vector2(o.length / 16f, 1f));
						
					break;
					case LevelData.ObstacleType.Board:
						
						theObject.transform.localScale = new Vector3(o.length,1,1);
						
						// For a board of length 10 the texture scale is 10 * 0.25 / 10 = 0.25. The
						// random vertical offset makes boards look different from each other.
						CutBoxHoleAt(o.pos + new Vector2(0f,0f)*bBig, new Vector2(o.length + 2*bBig, 1.2f + 2*bBig), o.rotation, false);
						
						Material boardMat = theObject.GetComponent<MeshRenderer>().material;
						boardMat.SetTextureScale("_MainTex", new Vector2(o.length * 0.25f / 10f, 1f));
						boardMat.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value (1f)));
					break;
					case LevelData.ObstacleType.Box:
					
						float boxFrameWidth = 0.5f;
						float depth = 9f;
						
						// texture scale
						float tScale = 3f;	// real texture scale = 3f;
						float tScaleFactor = 10f;
								
						// Box sides are at least 1 unit. Mass follows the average side, so L 4 and
						// H 2 give 0.22 * 3 = 0.66.
						float L = Mathf.Max(o.length, 1f);
						float H = Mathf.Max(o.height, 1f);
						
						theObject.transform.localScale = new Vector3(L,H,depth);
						theObject.GetComponent<Rigidbody2D>().mass = 0.22f*(L+H)/2;
						CutBoxHoleAt(o.pos + new Vector2(0f,0f)*bBig, new Vector2(L + 2*bBig, H + 2*bBig), o.rotation, false);
						
						// tScaleFactor becomes 5 when the shorter side is under 5, otherwise it
						// stays 10, and tScale becomes 1.5 or 3. bt divides by the box's own
						// scale, so the frame children get a world size set by tScaleFactor, not
						// by the box. L 4 and H 2 give factor 5 and bt (1.25, 2.5, 1).
						if(H < L){
							if(H < 5){
								tScaleFactor = 5f;
							}
						}else{
							if(L < 5){
								tScaleFactor = 5f;
							}
						}
						
						tScale = tScale * tScaleFactor / 10f;
						Vector3 bt = new Vector3(tScaleFactor / L, tScaleFactor / H, 1);
						
						// back
						Transform t0 = theObject.transform.GetChild(0);
						// The back panel is inset by boxFrameWidth relative to the box on each
						// axis; for L 4 its x scale is 1 - 0.5/4 = 0.875.
						t0.localScale = new Vector3(1-boxFrameWidth/L, 1-boxFrameWidth/H, 1 - boxFrameWidth/depth);
						Material boxMat = t0.GetComponent<MeshRenderer>().material;
						
						boxMat.SetTextureScale("_MainTex", new Vector2(o.length * tScaleFactor * 3f / 400,o.height * tScaleFactor * 3f / 400));
						boxMat.SetTextureOffset("_MainTex", new Vector2(RSRandom.Value (1f), 0f));
						
						// frame
						// h
						theObject.transform.GetChild(1).localScale = new Vector3(bt.x, 1f, 1f);
						// Children 1 and 2 take bt.x as width. Children 3 and 4 stretch to 1 -
						// tScale/L of the box width with bt.y thickness. Children 5 to 8 use bt on
						// both axes.
						theObject.transform.GetChild(2).localScale = new Vector3(bt.x, 1f, 1f);
						theObject.transform.GetChild(3).localScale = new Vector3(1-tScale/L, bt.y, 1f);
						theObject.transform.GetChild(4).localScale = new Vector3(1-tScale/L, bt.y, 1f);

						// v
						
						theObject.transform.GetChild(5).localScale = new Vector3(bt.x,bt.y,1);
						theObject.transform.GetChild(6).localScale = new Vector3(bt.x,bt.y,1);
						theObject.transform.GetChild(7).localScale = new Vector3(bt.x,bt.y,1);
						theObject.transform.GetChild(8).localScale = new Vector3(bt.x,bt.y,1);

					break;
					
					case LevelData.ObstacleType.StoneBox:
		
						theObject.transform.localScale = new Vector3(	o.length,o.length,9);
						theObject.GetComponent<Rigidbody2D>().mass = 0.22f*o.length;
						
						// add cutout
						CutBoxHoleAt(o.pos + new Vector2(0f,0f)*bBig, new Vector2(o.length + 2f * bBig, o.length + 2f * bBig), o.rotation, false);
						// Mass ends at 0.22 * length squared, so length 3 gives 1.98.
						theObject.GetComponent<Rigidbody2D>().mass = 0.22f*o.length*o.length;
						
						// randomize texture offset
						theObject.GetComponent<MeshRenderer>().material.SetTextureOffset("_MainTex", new Vector2(RSRandom.Value (1f),0));
						
						
					break;
					
					case LevelData.ObstacleType.IronBall:
					
						// The radius is at least 0.5. The ball is scaled to its diameter, weighs
						// 1.43 per unit of radius and clears a hole 0.3 wider than itself. z is
						// fixed at 2, without the menu offset.
						float r = Mathf.Max(0.5f, o.ballRadius);
						theObject.transform.position = new Vector3(o.pos.x, o.pos.y,2);
						theObject.transform.localScale = Vector3.one * r * 2;
						theObject.GetComponent<Rigidbody2D>().mass = 1.43f * r;
						CutRoundHoleAt(o.pos, r + 0.3f);
										
					break;
					
					case LevelData.ObstacleType.Peg:
					
						theObject.transform.position = new Vector3(o.pos.x, o.pos.y,4);
										
					break;
					
					case LevelData.ObstacleType.Trapdoor:
	
						// define axis
						Vector3 axis = new Vector3(o.pos.x,o.pos.y,4);
						// The hinge axis is moved half a length along dir, to one end of the door.
						// The pin hole uses Mathf with degrees converted through Rad2Deg; for pos
						// (10, 5), length 6 and rotation 0 it lands at (13, 5).
						Vector3 dir = Vector3.right * RSMath.Cos(o.rotation) + Vector3.up * RSMath.Sin(o.rotation);
						axis += dir * o.length * 0.5f;
						CutBoxHoleAt(o.pos + new Vector2(0f,0f)*bBig, new Vector2(o.length + 2*bBig, 1.2f + 2*bBig), o.rotation, false);
						
						Vector2 pin = new Vector2(0.5f * o.length * Mathf.Cos(o.rotation / Mathf.Rad2Deg), 0.5f * o.length * Mathf.Sin(o.rotation / Mathf.Rad2Deg));
						CutRoundHoleAt(o.pos + pin, 0.85f);
						
						// The parent moves to the axis, and the stick sits at its origin with the
						// door's rotation. The hinge's connectedAnchor is the axis in world
						// coordinates.
						theObject.transform.position = axis;
						
						GameObject stick = theObject.transform.GetChild(0).gameObject;
						stick.transform.localScale = new Vector3(o.length,1f,1f);
						stick.transform.eulerAngles = new Vector3(0,0,o.rotation);
						stick.transform.localPosition = Vector3.zero;

						Material trapDoorMat = stick.GetComponent<MeshRenderer>().material;
						trapDoorMat.SetTextureScale("_MainTex", new Vector2(o.length * 0.25f / 10f, 1f));
						trapDoorMat.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value (1f)));
						
						HingeJoint2D hj = stick.GetComponent<HingeJoint2D>();
						hj.connectedAnchor = axis;

						levelObjects.Add(theObject);
										
					break;
					
					
					case LevelData.ObstacleType.SeeSaw:
					
						// define axis
						Vector3 axis2 = new Vector3(o.pos.x,o.pos.y,4);
						// h is how far the plank centre sits from the pivot; offset 0.5 pivots in
						// the middle. Length 8 with offset 0.75 gives h 2, so the plank moves -2
						// in local x and the hinge anchor lies 0.25 of the plank's local length to
						// the right.
						float h = o.length * (o.offset - 0.5f);
						Vector3 axisOffset = Vector3.right * h;
						theObject.transform.position = axis2;
						
						GameObject saw = theObject.transform.GetChild(0).gameObject;	
						saw.transform.localScale = new Vector3(o.length,1f,1f);
						saw.transform.eulerAngles = new Vector3(0,0,o.rotation);
						saw.transform.localPosition = -axisOffset;
						
						// The box hole follows the plank centre, which is pos minus h along the
						// plank's rotated right vector. The 0.85 round hole marks the pivot.
						Vector2 pin2 = -h * saw.transform.right;	
						CutBoxHoleAt(o.pos + pin2, new Vector2(o.length + 2*bBig, 1.2f + 2*bBig), o.rotation, false);
						CutRoundHoleAt(o.pos, 0.85f);

						Material sawMat = saw.GetComponent<MeshRenderer>().material;
						sawMat.SetTextureScale("_MainTex", new Vector2(o.length * 0.25f / 10f, 1f));
						sawMat.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value (1f)));
						
						HingeJoint2D sj = saw.GetComponent<HingeJoint2D>();
						sj.anchor = Vector2.right * (o.offset - 0.5f);
						sj.connectedAnchor = axis2;

						levelObjects.Add(theObject);

					break;
					
					
					case LevelData.ObstacleType.Cross:
						// define axis
						Vector3 pos = new Vector3(o.pos.x,o.pos.y,4);
						// Both bars hang under one rotating child. The second hole is the first
						// one turned by 90 degrees, giving a plus-shaped clearance with a round
						// hole at the hub.
						theObject.transform.position = pos;
						GameObject gPart = theObject.transform.GetChild(0).gameObject;
								
						gPart.transform.eulerAngles = new Vector3(0,0,o.rotation);
						
						GameObject gPart1 = gPart.transform.GetChild(0).gameObject;
						GameObject gPart2 = gPart.transform.GetChild(1).gameObject;

						gPart1.transform.localScale = new Vector3(o.length,1,1);
						gPart2.transform.localScale = new Vector3(o.length,1,1);

						CutBoxHoleAt(o.pos, new Vector2(o.length + 2*bBig, 1.2f + 2*bBig), o.rotation, false);
						CutBoxHoleAt(o.pos, new Vector2(o.length + 2*bBig, 1.2f + 2*bBig), o.rotation + 90, false);
						CutRoundHoleAt(o.pos, 0.85f);

						// set materials
						Material mat1 = gPart1.GetComponent<MeshRenderer>().material;
						mat1.SetTextureScale("_MainTex", new Vector2(o.length * 0.25f / 10f, 1f));
						mat1.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value (1f)));
						
						Material mat2 = gPart2.GetComponent<MeshRenderer>().material;
						mat2.SetTextureScale("_MainTex", new Vector2(o.length * 0.25f / 10f, 1f));
						mat2.SetTextureOffset("_MainTex", new Vector2(0f, RSRandom.Value (1f)));
						
						HingeJoint2D cj = gPart.GetComponent<HingeJoint2D>();
						cj.connectedAnchor = pos;
						
						levelObjects.Add(theObject);
					break;
					
					case LevelData.ObstacleType.Bumper:
						Vector3 bumperPos = new Vector3(o.pos.x,o.pos.y,4);
						theObject.transform.position = bumperPos;
						theObject.transform.eulerAngles = new Vector3(0,0,o.rotation);
						
						// cut box area maximum
						Vector2 bumperOffset = theObject.transform.up * 0.5f;
						// Clears a 6 by 2 box centred half a unit along the bumper's up direction,
						// with no extra margin.
						CutBoxHoleAt(o.pos + bumperOffset, new Vector2(6f + 0*bBig, 2f + 0*bBig), o.rotation, false);
					break;
					
					case LevelData.ObstacleType.Turbine:
						Vector3 pStart = new Vector3(o.pos.x,o.pos.y,4);
						theObject.transform.position = pStart;
						theObject.transform.eulerAngles = new Vector3(0,0,o.rotation);
						// Clears a circle of radius 3.6 around the turbine.
						CutRoundHoleAt(o.pos, 3.6f);
					break;
					
					case LevelData.ObstacleType.CutHole:
					
						// With cutHoleHeight on, the cut is a rounded rectangle: two rounded lines
						// along the long edges at plus and minus height/2, plus a box between
						// them, widened by twice the radius when the radius is positive. Otherwise
						// a single rounded line of the given length is cut along the rotation.
						if(GameGlobals.cutHoleHeight == true){
							Vector2 dir1 = new Vector2(RSMath.Cos(o.rotation), RSMath.Sin(o.rotation));
							Vector2 dir2 = new Vector2(RSMath.Cos(o.rotation + 90), RSMath.Sin(o.rotation + 90));
							Vector2 ddir2 = dir1 * o.length * 0.5f;
							Vector2 ddir3 = dir2 * o.height * 0.5f;
							CutRoundedLine(o.pos - ddir2 - ddir3, o.pos + ddir2 - ddir3, o.radius);
							CutRoundedLine(o.pos + ddir2 + ddir3, o.pos - ddir2 + ddir3, o.radius);
							CutBoxHoleAt(o.pos, new Vector2(o.length + Mathf.Max(0,o.radius * 2), o.height), o.rotation, false);
						}else{
							float rx = 0.5f * o.length * Mathf.Cos(o.rotation / Mathf.Rad2Deg);
							float ry = 0.5f * o.length * Mathf.Sin(o.rotation / Mathf.Rad2Deg);
							
							CutRoundedLine(o.pos + new Vector2(-rx,-ry), o.pos + new Vector2(rx,ry), o.radius);
						}
					break;
					
					case LevelData.ObstacleType.Bomb:
						// Uses the iron ball's pattern, but with 1.2 mass per unit of radius and a
						// clearance 0.6 wider than the bomb.
						float r2 = Mathf.Max(0.5f, o.ballRadius);
						theObject.transform.position = new Vector3(o.pos.x, o.pos.y,2);
						theObject.transform.localScale = Vector3.one * r2 * 2;
						theObject.GetComponent<Rigidbody2D>().mass = 1.2f * r2;
						CutRoundHoleAt(o.pos, r2 + 0.6f);
					break;
					
					case LevelData.ObstacleType.Star:
						// z -0.2 is smaller than the z of every other level object.
						theObject.transform.position = new Vector3(o.pos.x,o.pos.y,-0.2f);
					break;
					case LevelData.ObstacleType.HeavyButton:
						// bs rises above 1 only when the camera aspect is below 0.5625, so aspect
						// 0.45 gives 1.25 and enlarges the button and its hole. With length above
						// 0 the hole is a rounded line through the stored position. Otherwise the
						// position comes from MainView for the button's index.
						float bs = 0.5625f / Camera.main.aspect;
						if(bs < 1)
							bs = 1;
						Vector2 buttonPos = o.pos;
						if(o.length > 0){
							// set to custom pos
							float rx = 0.5f * o.length * Mathf.Cos(o.rotation / Mathf.Rad2Deg) * bs;
							float ry = 0.5f * o.length * Mathf.Sin(o.rotation / Mathf.Rad2Deg) * bs;
							buttonPos.y += mobileOffsetY;
							CutRoundedLine(buttonPos + new Vector2(-rx,-ry), buttonPos + new Vector2(rx,ry), o.radius * bs);
						}else{
							Debug.Log ("pos:"+buttonPos);
							// get button pos from MainView
							HeavyButtonScript heavy = theObject.GetComponent<HeavyButtonScript>();
							buttonPos = MainView.instance.GetButtonPos(heavy.index);
							CutRoundHoleAt(buttonPos, o.radius * bs);
						}
						 
						theObject.transform.position = new Vector3(buttonPos.x, buttonPos.y,2.9f);
						theObject.transform.localScale = new Vector3(bs,bs,1f);
					break;
					case LevelData.ObstacleType.Logo_dig:
					case LevelData.ObstacleType.Logo_it:
					
					// Logos use the same narrow-screen factor and scale about an anchor at x 20 on
					// their own row. pos (10, 30) with bs2 1.25 moves to (7.5, 30) before the menu
					// y offset. The cut uses the collider outline scaled by 1.01 * bs2 around that
					// point.
					float bs2 = 0.5625f / Camera.main.aspect;
					if(bs2 < 1)
						bs2 = 1;
					theObject.transform.localScale = new Vector3(bs2,bs2,1f);
					
						Vector2 anchorPoint = new Vector2(20f,o.pos.y);	// just to the right of the screen
						Vector2 offsetFromMiddle = o.pos - anchorPoint;
						Vector2 scaledOffset = anchorPoint + offsetFromMiddle * bs2;
						scaledOffset.y += mobileOffsetY;
						
						theObject.transform.position = new Vector3(scaledOffset.x, scaledOffset.y, 1.3f);
						
						PolygonCollider2D logoCollider = theObject.GetComponent<PolygonCollider2D>();

						CutPolygon(scaledOffset, logoCollider, 1.01f * bs2);
					break;
					
					case LevelData.ObstacleType.ArcWall:
						theObject.GetComponent<MeshRenderer>()
						.material.SetTextureScale("_MainTex", new Vector2(o.length / 16f, 1f));
						
						ArcWallScript arcScript = theObject.GetComponent<ArcWallScript>();
						// length is given in degrees and passed on as radians, so 90 becomes pi/2.
						arcScript.Setup(o.radius, o.length / 360 * Mathf.PI * 2);
						
					break;
				}
			}

			// Balls and baskets never collide physically with each other.
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("ball"), LayerMask.NameToLayer("basket"));

			GameObject.Find("Directional Light").GetComponent<Light>().color = theme.lightColor;
			
			Camera.main.backgroundColor = backgroundColor1;
			frameMaterial.SetColor("_Color",frameColor);
			GradientSprite.instance.UpdateGradient();
		}
		
	/// <summary>
	/// Returns early before the first SetupLevel, while levelObjects is still null. Otherwise it
	/// destroys every listed object, calling the Poly and ArcWall CleanUp hooks first, hides the
	/// marker and the tutorial hand, and stops playback. The physics pause state is left unchanged.
	/// </summary>
	public void CleanupLevel(){
		
		// clear scene
		if(levelObjects == null)
			return;
		

		foreach(GameObject go in levelObjects){
			if(go.GetComponent<Poly>() != null){
				go.GetComponent<Poly>().CleanUp();
			}
			if(go.GetComponent<ArcWallScript>() != null){
				go.GetComponent<ArcWallScript>().CleanUp();
			}
			Destroy(go);
		}

		// remove solution				
		marker.transform.position = new Vector3(-1000f,0,0);
		// x -1000 puts the marker far outside the level.
		tutHand.Play("Hidden");
		tutHand.SetBool("Pressed", false);

		levelObjects.Clear();

		isPlayingSolution = false;

		ShowSolution(false);
		
		solutionArrow.CleanUp(true);
		
		restartButtonAnim.Play("Idle");
	
	}
		
	/// <summary>
	/// Passing levelDataIn builds that data instead of the stored level. The editor view is shown
	/// when levelEditor is set or in the editor, which overrides the choice made in SetupLevel.
	/// </summary>
	public void SwitchToLevel(int level_id, LevelData levelDataIn = null, bool levelEditor = false){
		
		
		if(levelData != null)
		CleanupLevel();
		
		if(levelDataIn == null){
			levelData = localDB.GetLevelDataForID(level_id);
		}else{
			levelData = levelDataIn;
		}
		
		playerData.EnterNewLevel(level_id);
		SetupLevel(level_id, levelData, -1);
		
		UIManager.StateDidChange(GameState.gameView);
		
		if(levelEditor || Application.isEditor){
			EditorViewScript.instance.Show();
		}else{
			EditorViewScript.instance.Hide();
		}
		
		solutionArrow.CleanUp(true);
		
	}
	
	/// <summary>
	/// Only a hidden banner starts loading; the other states just log. A pending HideBannerInASec
	/// is stopped so it cannot hide the banner now being requested. Stopping by name works because
	/// that coroutine is always started by name.
	/// </summary>
	public void ShowBannerAd(){
		
		// banners can be disabled by app config
		bool disable = localDB.GetAppConfigInt("disable_banners", 0) == 1 ? true: false;
		// A config value of 1 disables banners; any other value, including the default 0, allows
		// them.
		if(disable)
			return;
			
		switch(bannerAdState){
			case BannerAdState.hidden:
				
				Debug.Log ("•••ShowBannerAd – ShowBanner()");
				
				StopCoroutine("HideBannerInASec");
				
				bannerAdState = BannerAdState.loading;
			
				OptimizeFPS.instance.AddToMiniLog("ShowBanner()");
				VoodooSauce.ShowBanner(BannerWillShow);
				
				break;
			case BannerAdState.loading:
				Debug.Log ("•••ShowBannerAd – already loading");
				break;
			case BannerAdState.showing:
				Debug.Log ("•••ShowBannerAd – already showing");
				break;
			case BannerAdState.shouldHide:
				Debug.Log ("•••ShowBannerAd – in state shouldHide, do nothing");
				break;
		}
	}
	
	// in this state, banner is ready to show - so let's wait for the moment the banner actually is fully loaded and show then.
	public void BannerWillShow(float height){
		// Callback invoked when the banner is about to be shown.
		OptimizeFPS.instance.AddToMiniLog("Banner Appears");
		
		Debug.Log ("•••callback: BannerWillShow");
		
		// if a hideAction of an earlier levelSwitch is still running - stop and restart
		if(bannerAdState == BannerAdState.shouldHide || (levelData != null && levelData.bannerAd == false)){
			// If a hide was requested, or the current level disallows banners, the delayed hide
			// restarts with a 2 second delay. A loading banner becomes showing here, which lets
			// HideBannerInASec's wait loop end.
			StopCoroutine("HideBannerInASec");
			StartCoroutine("HideBannerInASec",2f);
		}
		
		if(bannerAdState == BannerAdState.loading){
			bannerAdState = BannerAdState.showing;
		}
	}
	
	/// <summary>
	/// Waits duration seconds, then keeps waiting in 0.25 second steps while the banner is still
	/// loading. It hides the banner only if the state is then shouldHide or showing, and leaves a
	/// hidden banner alone.
	/// </summary>
	IEnumerator HideBannerInASec(float duration){
		
		Debug.Log ("•••HideBannerInASec:"+duration);
		
		yield return new WaitForSeconds(duration);
		
		while(bannerAdState == BannerAdState.loading){
			Debug.Log ("•••HideBannerInASec - banner is loading");
			yield return new WaitForSeconds(0.25f);
		}
		
		// hide banner - if other state wasnt meantime changed!
		if(bannerAdState == BannerAdState.shouldHide || bannerAdState == BannerAdState.showing){
			bannerAdState = BannerAdState.hidden;
			OptimizeFPS.instance.AddToMiniLog("HideBanner()");
			VoodooSauce.HideBanner();
			Debug.Log ("•••HideBannerInASec: HideBanner() now!");
		}
	}
	
	
	
	/// <summary>
	/// Only a showing banner is hidden and marked hidden. A loading banner is left for
	/// BannerWillShow to move to showing.
	/// </summary>
	public void HideBannerAd(){
		
		if(bannerAdState == BannerAdState.showing){
			Debug.Log ("•••HideBannerAd – hide");
			bannerAdState = BannerAdState.hidden;
			OptimizeFPS.instance.AddToMiniLog("HideBanner()");
			VoodooSauce.HideBanner();
			
		}else if(bannerAdState == BannerAdState.loading){
			Debug.Log ("•••HideBannerAd – it's loading, maybe not possible to hide yet");
		}else if(bannerAdState == BannerAdState.hidden){
			Debug.Log ("•••HideBannerAd – already hidden");
			
			// seems callback didnt come back - so perhaps the hidden flag is wrongly set?
			
			OptimizeFPS.instance.AddToMiniLog("HideBanner - please");
			VoodooSauce.HideBanner();
			
		}else if(bannerAdState == BannerAdState.shouldHide){
			Debug.Log ("•••HideBannerAd – already should hide");
		}
	}
	
	/// <summary>
	/// Loads the level and its stored solution from localDB, builds the scene, then applies the
	/// level's banner setting for players who have ads. Afterwards it compares the player cohort
	/// with the last one sent and posts it when it changed; a missing cohort is sent as "none".
	/// </summary>
	public void StartLevel(int level_id){
	
		if(levelData != null)
			CleanupLevel();
		
		levelData = localDB.GetLevelDataForID(level_id);
		LocalDB.LevelSolution sol = localDB.GetLevelSolution(level_id);
		if(sol != null){
			solution = JsonUtility.FromJson<Solution>(sol.solution);
		}
		
		playerData.EnterNewLevel(level_id);
		SetupLevel(level_id, levelData, -1);
		solutionArrow.CleanUp(true);
		
		AnalyticsManager.instance.LevelStart();
		
	
		// hide cross promo
		VoodooSauce.HideCrossPromo();
		
		// show/unshow banner
		if(instance.playerData.no_ads == false){
			if(levelData.bannerAd){
				ShowBannerAd();
			}else{
				HideBannerAd();
			}
		}
		
		// sync cohort when starting new level - you stay in that level if you are already in one
		string c = VoodooSauce.GetPlayerCohort();
		// cohort starts null, so on the first start a post happens only when a cohort is reported.
		if (c != cohort){
			
			WWWFormWithChecksum form = new WWWFormWithChecksum();
			form.AddField("user_id",localDB.user_id);	
			
			
			if(VoodooSauce.GetPlayerCohort() != null){
				form.AddField("cohort",VoodooSauce.GetPlayerCohort());
			}else{
				form.AddField("cohort","none");
			}
			
			RSPostServer.Post(server_url+"update_user_cohort.php",form, null, null);
			
			cohort = VoodooSauce.GetPlayerCohort();
		}
	}
	
	/// <summary>
	/// Rebuilds from the levelData already in memory instead of reloading it, so editor changes and
	/// filled soil data are kept. RestartLevelNow reloads from the database instead.
	/// </summary>
	public void RestartLevel(){
		
		if(levelData != null)
			CleanupLevel();
		
		SetupLevel(playerData.level_id, levelData, -1);
		
		// update restart button
		GameView.instance.RefreshSkipButton();
	}
	
	/// <summary>
	/// A themeIndex of 0 or more overrides the stage theme for this rebuild only.
	/// </summary>
	public void RestartLevelWithTheme(int themeIndex){
		if(levelData != null)
			CleanupLevel();
		
		Debug.Log ("restart level with theme index:"+themeIndex);
		SetupLevel(playerData.level_id, levelData, themeIndex);
		
		// update restart button
		GameView.instance.RefreshSkipButton();
				
	}
		

	
	/// <summary>
	/// The zero-distance circle cast acts as an overlap test with layer mask 256, which is layer 8
	/// only. Every hit is cut with a full circle, which GetCutterTouchPath builds when start and
	/// end are equal; radius 3 gives 2 * (8 + 3*3) = 34 points.
	/// </summary>
	private void CutRoundHoleAt(Vector3 pos, float radius, bool animated = false){
		pos.z = 0;
		RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, radius, Vector2.right,0f, 256);
		if(hits.Length > 0){
			foreach(RaycastHit2D hit in hits ){
				Poly p = hit.collider.gameObject.GetComponent<Poly>();
				cutHole(pos, p, GetCutterTouchPath(pos,pos,radius),animated, radius);
			}
		}
		
	}
	
	/// <summary>
	/// Same overlap pattern with a box rotated by angle degrees, cut with the four corners from
	/// GetCutterBoxPath.
	/// </summary>
	public void CutBoxHoleAt(Vector3 pos, Vector2 size, float angle, bool animated){
		pos.z = 0;
		RaycastHit2D[] hits = Physics2D.BoxCastAll(pos, size, angle, Vector2.right,0f, 256);
		if(hits.Length > 0){
			foreach(RaycastHit2D hit in hits ){
				Poly p = hit.collider.gameObject.GetComponent<Poly>();
				cutHole(pos, p, GetCutterBoxPath(pos,size,angle),animated, 0f);
			}
		}
	}
	
	/// <summary>
	/// Turns one touch into cuts. Nothing happens while physics is paused, unless a solution is
	/// being recorded or played. New touches over UI are ignored, and releases update
	/// touchingFingers and time tracking. Otherwise it cuts from the previous to the current finger
	/// position, or along the recorded path during playback.
	/// </summary>
	void HandleTouch(Touch touch){
		
		if(physicsPaused && !isPlayingSolution && !isRecordingSolution)
			return;
		
		// The UI check runs on Began and while the finger stays within 10 pixels of where the
		// swipe began. A touch that starts over UI does not cut until it moves farther than that.
		if(touch.phase == TouchPhase.Began || (fromTouchPos - touch.position).magnitude < 10){
			// only when new swipe
			if(touch.phase == TouchPhase.Began)
				fromTouchPos = touch.position;
				
			if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId)){
				tutHand.SetBool("Pressed",false);
				return;
			}
			
		}
		
		// Using minus the camera z as depth maps the screen point onto the plane z = 0 when the
		// camera looks along z.
		Vector3 mpos = touch.position;
		mpos.z = -Camera.main.transform.position.z;
		Vector3 wpos = Camera.main.ScreenToWorldPoint(mpos);

		// The segment starts at the previous frame's finger position, so fast swipes still cut a
		// continuous line.
		Vector3 spos = touch.position - touch.deltaPosition;
		spos.z = -Camera.main.transform.position.z;
		Vector2 wposStart = Camera.main.ScreenToWorldPoint(spos);
			
		
			
		// On a new touch the segment shrinks to a point, so the first contact cuts a round dot.
		// Physics pauses for the first finger only while recording or playing back.
		if(touch.phase == TouchPhase.Began){
			fromTouchPos = touch.position;
			wposStart = wpos;
			if(touchingFingers == 0 && isRecordingSolution){
				PausePhysics();
			}
			
			// solution playback should be paused too!
			if(touchingFingers == 0 && isPlayingSolution){
				PausePhysics();
			}
			
			touchingFingers++;
			
			// animate paper!
			UIManager.instance.gameView.levelPlate.Hide();
			
			if(UIManager.instance.gameView.skipButton.isShowing){
				GameView.instance.skipButton.Shrink();
			}
		}
		
		if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
			// The clamp keeps the count at zero or more if an end arrives without a matching
			// begin.
			touchingFingers--;
			if(touchingFingers < 0) 
				touchingFingers = 0;
			
			// track timespent on level
			float deltaTime = Time.time - lastActiveTime;
			// Idle gaps over 15 seconds count as 5 seconds, so a 40 second pause adds 5 and a 10
			// second one adds 10.
			if(deltaTime > 15){
				Debug.Log ("too long idle, cap time");
				localDB.AddTimeSpent(playerData.level_id,5f);
			}else{
				localDB.AddTimeSpent(playerData.level_id,deltaTime);
			}
			lastActiveTime = Time.time;
			
			tutHand.Play("Hidden");
			tutHand.SetBool("Pressed",false);
			
			// touch was let go by swiping
			if(touchingFingers == 0){
				
				// recording solution
				if(isRecordingSolution || isPlayingSolution){

					// Releasing the last finger while recording resumes physics and opens a new
					// SolutionSection, pointing dragList and playbackFrames at its lists. Each
					// section therefore holds the motion recorded after one release, followed by
					// the next swipe.
					if(isRecordingSolution){
						ResumePhysics();
						solutionSectionIndex++;
						solutionPlaybackIndex = 0;
						solutionDragIndex = 0;
						
						SolutionSection ss = new SolutionSection();
						dragList = ss.dragList;
						
						solutionArrow.lastDragIndex = -1;
						playbackFrames = ss.playbackFrames;
						solution.sectionList.Add(ss);
					}
								
				
				
					// playing solution
					if(isPlayingSolution && solutionDragIndex >= dragList.Count){
						
						// During playback, a release moves on only after every recorded drag point
						// of the section has been reached. The next section's drags and frames
						// then take over, and FixedUpdate replays its frames.
						solutionSectionIndex++;
						if(solutionSectionIndex < solution.sectionList.Count){
							solutionPlaybackIndex = 0;
							solutionDragIndex = 0;
							dragList = solution.sectionList[solutionSectionIndex].dragList;
							if(dragList == null || dragList.Count == 0){
								solutionArrow.CleanUp(true);
							}
							playbackFrames = solution.sectionList[solutionSectionIndex].playbackFrames;
							solutionArrow.lastDragIndex = -1;
							Debug.Log ("section index:"+solutionSectionIndex +" of "+solution.sectionList.Count);
							ShowSolution(false);
							solutionArrow.CleanUp(true);
						}else{
							Debug.Log ("solution playback done?");
							ShowSolution(false);
							solutionArrow.CleanUp(true);
						}
					
					}
				}	
				
			}
			return;
		}

		
		// A finger at rest has nothing new to cut; cutting happens for Began and Moved phases that
		// reach the code below.
		if(touch.phase == TouchPhase.Stationary){
			tutHand.SetBool("Pressed",false);
			return;
		}
		
		Vector2 lastPos = wpos;
		
		// recording solution
		if(isRecordingSolution){
			// Each moved position is added to the current section's drags.
			dragList.Add(new DragPos(wpos));
		}
		
		
		if(isPlayingSolution && dragList != null){
						
			if(dragList.Count > 0 && solutionDragIndex < dragList.Count){
				
				// look ahead until threshold reached
				float mismatch = 0;

				// Playback cuts along the recorded path, not the finger's. Starting at the next
				// expected point, it cuts segment after segment while the next point stays within
				// 3 units of the finger and within 3 of the first point used this frame. If the
				// first step is already too far off, the touch does nothing. At most 10000 steps
				// run per touch.
				wposStart = dragList[solutionDragIndex].ToVector2();
				
				for(int i=0;mismatch < 3 && solutionDragIndex < dragList.Count && i<10000;i++){
					Vector2 p = dragList[solutionDragIndex].ToVector2();
					Vector2 p2 = p;
					if(solutionDragIndex + 1 < dragList.Count){
						p2 = dragList[solutionDragIndex+1].ToVector2();
					}
					
					float misStart = (p - wposStart).magnitude;
					float misEnd = (p2 - lastPos).magnitude;
					mismatch = Mathf.Max(misStart, misEnd);
					
					if(mismatch < 3){
						if(solutionDragIndex < dragList.Count)
							solutionDragIndex++;
						bool somethingWasCut = CutRoundedLine(p, p2, GameGlobals.cutRadius, OptimizeFPS.instance.isHighEnd);
						tutHand.SetBool("Pressed", somethingWasCut);
					}else if(i == 0){
						// wait for now until pos is close enough
						return;
					}
				}
			}
		
		}else{

			// In normal play the tutorial hand follows the finger when enabled. The cut is a
			// capsule of GameGlobals.cutRadius, and sand is animated only on high-end devices.
			if(AdminSettingsView.instance.tutHand != AdminSettingsView.TutHand.disabled){
				tutHand.transform.position = lastPos;
				tutHand.Play(AdminSettingsView.instance.tutHand.ToString());	
			}

			bool somethingWasCut = CutRoundedLine(wposStart, lastPos, GameGlobals.cutRadius, OptimizeFPS.instance.isHighEnd);

			tutHand.SetBool("Pressed", somethingWasCut);
		}
	}
	
	private void ShowSolution(bool on){
		isShowingSolution = on;
	}
	
	// returns true, if cutting spawned sand
	bool CutRoundedLine(Vector2 fromPos, Vector2 toPos, float radius, bool animated = false){
		bool somethingWasCut = false;
		
		Vector2 line = toPos - fromPos;
		// One circle cast along the segment finds every soil collider the swipe touches, and all
		// of them are cut with the same capsule. The result, true if any cut spawned sand, drives
		// the tutorial hand's Pressed state.
		RaycastHit2D[] hits = Physics2D.CircleCastAll(fromPos, radius, line.normalized, line.magnitude, 256, 0f);
		
		if(hits.Length > 0){
			DateTime startTime1 = DateTime.Now;
			
			List<IntPoint> cutterPath = GetCutterTouchPath(toPos, fromPos, radius);
			foreach(RaycastHit2D hit in hits ){
				Poly p = hit.collider.gameObject.GetComponent<Poly>();
				if(cutHole(toPos, p, cutterPath, animated, radius)){
					somethingWasCut = true;
				}
			}
			
			TimeSpan diff1 = DateTime.Now.Subtract(startTime1);
		}
		
		return somethingWasCut;
		
		
	}
	
	/// <summary>
	/// Every soil collider overlapping the collider's bounding box is cut with that collider's
	/// outline placed at pos.
	/// </summary>
	private void CutPolygon(Vector2 pos, PolygonCollider2D collider, float scaleUp = 1f){
	
		RaycastHit2D[] hits = Physics2D.BoxCastAll( collider.bounds.center, collider.bounds.size, 0f, Vector2.zero, 0f, 256, 0f);
		if(hits.Length > 0){
			List<IntPoint> cutterPath = GetPathForCollider(pos, collider, scaleUp);
			
			foreach(RaycastHit2D hit in hits ){
				Poly p = hit.collider.gameObject.GetComponent<Poly>();
				cutHole(pos, p, cutterPath, false, 0);
			}
		}
	}
	
	
	    /// <summary>
	    /// Converts the collider's points into Clipper coordinates around pos, scaled by scaleUp.
	    /// Point (2, 1) at pos (7.5, 30) with scaleUp 1.01 becomes about (952, 3101).
	    /// </summary>
	    public List<IntPoint> GetPathForCollider(Vector2 pos, PolygonCollider2D collider, float scaleUp) {
        List<IntPoint> result = new List<IntPoint>(collider.points.Length);

        foreach (Vector2 vector in collider.points) {
			
			result.Add(new IntPoint(
					scale * (pos.x + scaleUp * vector.x),
					scale * (pos.y + scaleUp * vector.y)
				)
			);
        }

        return result;
    }
	
	/// <summary>
	/// Every touch of the frame goes through HandleTouch in order; mouse input is not read here.
	/// </summary>
	void Update(){
		
		int touchCount = Input.touchCount;
		for(int i=0;i<touchCount;i++){
			Touch touch = Input.GetTouch(i);
			HandleTouch(touch);
		}
		
	}
	
	
	/// <summary>
	/// Runs only in the game view. While recording with no finger down, each fixed step stores one
	/// frame of what obstacles and balls report through RecordChanges, and empty frames are
	/// dropped. During playback it replays one stored frame per step, then guides the next drag.
	/// </summary>
	void FixedUpdate(){
		
		if(UIManager.state != GameState.gameView)
			return;
		
		// record ball positions
		if(isRecordingSolution && touchingFingers == 0){
			
			// take snapshot of all moving objects
			SolutionPlaybackFrame frame = new SolutionPlaybackFrame();
			obstaclesParent.BroadcastMessage("RecordChanges", frame, SendMessageOptions.DontRequireReceiver);
			ballsParent.BroadcastMessage("RecordChanges", frame);
			if(frame.pList.Count > 0){
				playbackFrames.Add(frame);
			}
		}
		
		// update marker
		if(isRecordingSolution){
			// The marker follows the mouse while recording.
			Vector3 mpos2 = Input.mousePosition;
			mpos2.z = -Camera.main.transform.position.z;
			marker.transform.position = Camera.main.ScreenToWorldPoint(mpos2);
		}
		
		// playback action
		if(isPlayingSolution){
				
			if(solutionPlaybackIndex < playbackFrames.Count){
				
				// play each entry
				foreach(SolutionPlayback spFrame in playbackFrames[solutionPlaybackIndex].pList){
					
					// Default entries are broadcast, and each object applies its own recorded
					// state. The other actions look up their object in levelObjects by the index
					// it got at setup and trigger the event directly.
					switch(spFrame.action){
						case PlaybackAction.Default:
							obstaclesParent.BroadcastMessage("Playback", spFrame, SendMessageOptions.DontRequireReceiver);
							ballsParent.BroadcastMessage("Playback", spFrame);
							
						break;
						
						case PlaybackAction.Explode:
							// find bomb to explode and do that
							foreach(GameObject go in levelObjects){
								if(go.GetComponent<BombScript>() != null){
									ObstacleScript obs = go.GetComponent<ObstacleScript>();
									if(obs.index == spFrame.i){
										go.GetComponent<BombScript>().ExplodeNow();
										break;
									}
								}
							}
						break;
						
						
						case PlaybackAction.Bump:
							// find bumper to bump
							foreach(GameObject go in levelObjects){
								if(go.GetComponent<BumperScript>() != null){
									ObstacleScript obs = go.GetComponent<ObstacleScript>();
									if(obs.index == spFrame.i){
										go.GetComponent<BumperScript>().BumpNow();
										break;
									}
								}
							}
						break;
						
						case PlaybackAction.EnterBasket:
							// find ball that entered the basket
							foreach(GameObject go in levelObjects){
								if(go.GetComponent<BallScript>() != null){
									BallScript bs = go.GetComponent<BallScript>();
									if(bs.index == spFrame.i){
										go.GetComponent<BallScript>().CheckBallInBasket();
										break;
									}
								}
							}

						break;
					}
				}
				
				// One frame per fixed step gives the replay the same timing as the recording,
				// since both run in FixedUpdate.
				solutionPlaybackIndex++;
				
			}else{
				
				// end of playback - no more playbackframes left - but there will be more sections maybe
				if(solutionSectionIndex+1 == solution.sectionList.Count && dragList.Count == 0){
					// Playback ends only in the last section when it has no drags to trace.
					// Otherwise the arrow and tutorial hand point at solutionDragIndex and wait
					// for the player's swipe.
					Debug.Log ("solution playback done!");
					isPlayingSolution = false;
					ShowSolution(false);
					ResumePhysics();	
				}else{
					
					// update solution arrow
					solutionArrow.UpdateArrow1(dragList, solutionDragIndex);
					
					// update tut hand
					if(AdminSettingsView.instance.tutHand != AdminSettingsView.TutHand.disabled && Input.GetMouseButton(0)){
						// The hand is shown only while the mouse button is held.
						if(solutionDragIndex >= 0 && solutionDragIndex < dragList.Count){
							Vector2 driver1 = dragList[Mathf.Max(0,solutionDragIndex-1)].ToVector2();
							Vector2 driver2 = dragList[solutionDragIndex].ToVector2();
							tutHand.transform.position = dragList[solutionDragIndex].ToVector2();
							
							tutHand.Play(AdminSettingsView.instance.tutHand.ToString());	

						}
						
					}else{
						tutHand.Play("Hidden");
						tutHand.SetBool("Pressed",false);
					}
					
					ShowSolution(true);
					
				}
			}
		}
	}
	
	// returns a finger path:
	private List<IntPoint> GetCutterTouchPath(Vector2 toPos, Vector2 fromPos, float radius){
		
		// Builds a capsule: count = 8 + 3 * (whole part of radius) points per end. A half circle
		// around fromPos faces away from toPos, then one around toPos faces away from fromPos, and
		// joining them forms the straight sides. Radius 1.5 gives 11 points per end, 22 in all.
		int count = 8 + 3 * (int) radius;	// number of segments
		
		radius = radius * scale;
		
		float dir = Mathf.Atan2(toPos.y-fromPos.y,toPos.x-fromPos.x);
		
		List<IntPoint> path = new List<IntPoint>(count);

		for(int i=0;i<count;i++){
			float winkel = Mathf.PI * i / count + dir + (Mathf.PI/2);
			
			path.Add( new IntPoint(
					scale * fromPos.x + radius * Mathf.Cos(winkel),
					scale * fromPos.y + radius * Mathf.Sin(winkel)
				)
			);
		}
			
		for(int i=0;i<count;i++){
			float winkel =  Mathf.PI * i / count + dir + 1.5f * Mathf.PI;
			path.Add( new IntPoint(
					scale * toPos.x + radius * Mathf.Cos(winkel),
					scale * toPos.y + radius * Mathf.Sin(winkel)
				)
			);
		}
		
		return path;
	}

	/// <summary>
	/// Rotates the half-size corners by angle degrees and offsets them by pos in Clipper units. pos
	/// (0, 0), size (4, 2) and angle 0 give (200, 100), (-200, 100), (-200, -100) and (200, -100).
	/// </summary>
	private List<IntPoint> GetCutterBoxPath(Vector2 pos, Vector2 size, float angle){
		angle = angle * Mathf.PI / 180;
		List<IntPoint> path = new List<IntPoint>(4);
		path.Add( new IntPoint(scale * (pos.x + 0.5f * size.x * Mathf.Cos(angle) - 0.5f * size.y * Mathf.Sin(angle)),
					scale * (pos.y + 0.5f * size.x * Mathf.Sin(angle) + 0.5f * size.y * Mathf.Cos(angle)) ) );
					
		path.Add( new IntPoint(scale * (pos.x - 0.5f * size.x * Mathf.Cos(angle) - 0.5f * size.y * Mathf.Sin(angle)),
					scale * (pos.y - 0.5f * size.x * Mathf.Sin(angle) + 0.5f * size.y * Mathf.Cos(angle)) ) );

		path.Add( new IntPoint(scale * (pos.x - 0.5f * size.x * Mathf.Cos(angle) + 0.5f * size.y * Mathf.Sin(angle)),
					scale * (pos.y - 0.5f * size.x * Mathf.Sin(angle) - 0.5f * size.y * Mathf.Cos(angle)) ) );

		path.Add( new IntPoint(scale * (pos.x + 0.5f * size.x * Mathf.Cos(angle) + 0.5f * size.y * Mathf.Sin(angle)),
					scale * (pos.y + 0.5f * size.x * Mathf.Sin(angle) - 0.5f * size.y * Mathf.Cos(angle)) ) );
		
		return path;
	}


	/// <summary>
	/// Cuts the small piece between a quarter circle and its square corner. Ten points run along
	/// the arc from angle to just short of angle + 90 degrees, then the square's corner closes the
	/// shape. Only 0, 90, 180 and 270 add that corner point.
	/// </summary>
	void CutRoundedCorner(Vector2 pos, float radius, int angle){
		
		float angleSe = angle * Mathf.PI / 180;
		
		
		// range from 0 - 90 degrees (0, Mathf.PI/2, Mathf.PI, Mathf.PI/2 * 3)
		int count = 10;
				
		radius = radius * scale;
		
		RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, radius, Vector2.right,0f, 256);
		if(hits.Length > 0){
			foreach(RaycastHit2D hit in hits ){
				Poly p = hit.collider.gameObject.GetComponent<Poly>();
		
				List<IntPoint> path = new List<IntPoint>(count+1);
				
				// create arcs 
				for(int i=0;i<count;i++){
					float winkel = Mathf.PI/2 * i / count + angleSe;
					path.Add( new IntPoint( scale * pos.x + radius * Mathf.Cos(winkel), scale * pos.y + radius * Mathf.Sin(winkel)) );
				}
				
				// angle center
				if(angle == 0){
					path.Add(new IntPoint(scale * pos.x + radius, scale * pos.y + radius));
				}		
				if(angle == 90){
					path.Add(new IntPoint(scale * pos.x - radius, scale * pos.y + radius));
				}
				if(angle == 180){
					path.Add(new IntPoint(scale * pos.x - radius, scale * pos.y - radius));
				}
				if(angle == 270){
					path.Add(new IntPoint(scale * pos.x + radius, scale * pos.y - radius));
				}
				
				
				
				cutHole(pos, p, path, false, 0f);
			}
		}
	}

	// returns true if sand was spawned by the cut
	public bool cutHole(Vector2 cutPosition, Poly poly, List<IntPoint> cutterPath, bool animated, float radius){
		// Subtracts cutterPath from one Poly outline with Clipper. An empty result deactivates the
		// Poly, which stays in levelObjects. The first resulting outline replaces the Poly's mesh,
		// and each further outline becomes a new Poly under soilParent.
		bool retVal = false;
		// clipper solution
		Clipper c = new Clipper();
	

		// create polygon from mesh
		List<List<IntPoint>> subjectPolygon = new List<List<IntPoint>>(1);
		subjectPolygon.Add(poly.path);

		c.AddPaths(subjectPolygon, PolyType.ptSubject, true);

		List<List<IntPoint>> clipPolygon = new List<List<IntPoint>>(1);
		clipPolygon.Add(cutterPath);
		
		c.AddPaths(clipPolygon, PolyType.ptClip, true);
		
		// do the cut action that might generate multiple outline paths!
		List<List<IntPoint>> solution = new List<List<IntPoint>>();
		
		// The difference removes the cutter from the soil. SimplifyPolygons then splits
		// self-intersections into simple outlines.
		c.Execute(ClipType.ctDifference, solution, PolyFillType.pftEvenOdd , PolyFillType.pftEvenOdd);
		
		solution = Clipper.SimplifyPolygons(solution, PolyFillType.pftPositive);

		// check if a whole soil part was removed
		if(solution.Count == 0){
			poly.gameObject.SetActive(false);
			retVal = false;
			return retVal;
		}
		
		// oldArea ends as the removed area: the original area minus every remaining piece. 50
		// before, with pieces of 30 and 8 left, gives 12.
		float oldArea = poly.area;

		// regenerate mesh for polygon - the first will gen up to 50 new polygons
		int x=0;
		foreach(List<IntPoint> solPol in solution){
		
			if(x == 0){
				
				bool stillExists =	poly.UpdateMesh(solution[0]);
				oldArea -= poly.area;
				
				
				// hide, if nothing is left
				if(!stillExists){
					poly.gameObject.SetActive(false);
				}

			}else{
				// New pieces are registered in levelObjects so CleanupLevel destroys them.
				GameObject polyGo = Instantiate(PrefabManager.instance.getPrefab("Poly"), new Vector3(0,0,0), Quaternion.identity);
				polyGo.name = "Poly";
				polyGo.transform.SetParent(soilParent.transform);
				Poly newPoly = polyGo.GetComponent<Poly>();
				
				newPoly.UpdateMesh(solPol);
				levelObjects.Add(newPoly.gameObject);
				oldArea -= newPoly.area;
			}
			
			x++;
		}
		
		if(animated && AdminSettingsView.instance.gravelOn){
			// One sand unit per five units of removed area, rounded up, so 12 gives 3. Nothing
			// removed means no sand and a false result; gravelOn must also be set.
			int sandPixels = Mathf.CeilToInt(oldArea * 0.2f);
		
			if(sandPixels > 0){
				retVal = true;
				GameObject obj = Instantiate(PrefabManager.instance.getPrefab("Splitter"),cutPosition,Quaternion.identity);
				SplitterScript split = obj.GetComponent<SplitterScript>();
				split.Init(sandPixels, radius);
				
				sandLoopSource.transform.position = cutPosition;
				// Restarting the coroutine resets the fade, so each cut is heard at full volume
				// again.
				StopCoroutine("SandLoop");
				StartCoroutine("SandLoop");
								
			}
		}
		
		return retVal;
	}

	
	/// <summary>
	/// Fades sandLoopSource from 1 toward 0 over 0.5 seconds with an ease-out curve, one step per
	/// frame.
	/// </summary>
	IEnumerator SandLoop(){
		float elapsedTime = 0f;
		float duration = 0.5f;
		
		float startVolume = 1.0f;
		float endVolume = 0f;
				
		while(elapsedTime < duration){
			sandLoopSource.volume = RSLerp.EaseOutQuad(startVolume,endVolume,elapsedTime,duration);
			yield return new WaitForEndOfFrame();
			elapsedTime = Mathf.Min(duration,elapsedTime + Time.deltaTime);
		}
		
	}

	/// <summary>
	/// Star-shaped cutter: count = 12 + 2 * (whole part of outerRadius) points, alternating outer
	/// and inner radius and starting at the top. Outer 8 and inner 5.5 give 28 points, or 14
	/// spikes.
	/// </summary>
	private List<IntPoint> GetCutterExplosionPath(Vector2 fromPos, float outerRadius, float innerRadius){
		
		int count = 12 + 2 * (int) outerRadius;	// number of segments
		
		outerRadius = outerRadius * scale;
		innerRadius = innerRadius * scale;
		
		List<IntPoint> path = new List<IntPoint>(count);
		
		UnityEngine.Random.State bakState = UnityEngine.Random.state;
		UnityEngine.Random.InitState((int) fromPos.x);
		for(int i=0;i<count;i++){
			float winkel = (2*Mathf.PI * i / count) + (Mathf.PI/2);
			float rad = i%2 == 0 ? 1 : 1;
			
			path.Add( new IntPoint(
					scale * fromPos.x + rad * (i%2 == 0 ? outerRadius : innerRadius) * Mathf.Cos(winkel),
					scale * fromPos.y + rad * (i%2 == 0 ? outerRadius : innerRadius) * Mathf.Sin(winkel)
				)
			);
		}
		UnityEngine.Random.state = bakState;
		return path;
	}
	
	/// <summary>
	/// All soil touching the outer circle is cut with the star. Sand is animated on high-end
	/// devices with the mean radius, for example (5.5 + 8) / 2 = 6.75.
	/// </summary>
	private void CutExplosionHoleAt(Vector3 pos, float outerRadius, float innerRadius){
		pos.z = 0;
		RaycastHit2D[] hits = Physics2D.CircleCastAll(pos, outerRadius, Vector2.right,0f, 256);
		if(hits.Length > 0){
			foreach(RaycastHit2D hit in hits ){
				Poly p = hit.collider.gameObject.GetComponent<Poly>();
				cutHole(pos, p, GetCutterExplosionPath(pos,outerRadius,innerRadius), OptimizeFPS.instance.isHighEnd, (innerRadius + outerRadius) / 2);
			}
		}
	}
	
	/// <summary>
	/// Returns false while dragObject is set. Otherwise it blasts a star hole 8 * scale by 5.5 *
	/// scale at the ball and spawns the effects. Unlike the bomb version it broadcasts nothing and
	/// records no frame.
	/// </summary>
	public bool TriggerBallExplosion(BallScript ball){
		if(dragObject != null){
			return false;
		}
		
		Debug.Log ("trigger bomb explosion");
		
		CutExplosionHoleAt(ball.transform.position,8f * ball.scale, 5.5f * ball.scale);
		
		GameObject explodeObj = Instantiate(PrefabManager.instance.getPrefab("Explosion"),ball.transform.position, Quaternion.identity);
		explodeObj.GetComponent<Explosion>().Show(ball.scale);

		// stars
		GameObject starParty = Instantiate(PrefabManager.instance.getPrefab("BombParty"),ball.transform.position, Quaternion.identity);
		starParty.GetComponent<StarParty>().Show(ball.scale);
		levelObjects.Add(starParty);
		
		return true;
	}
	
	
	public bool TriggerBombExplosion(BombScript bomb){
		if(dragObject != null){
			return false;
		}
		
		Debug.Log ("trigger bomb explosion");
		
		CutExplosionHoleAt(bomb.transform.position,8f * bomb.scale, 5.5f * bomb.scale);
		
		// Every obstacle and ball gets the BombDidExplode message with the bomb.
		obstaclesParent.BroadcastMessage("BombDidExplode", bomb, SendMessageOptions.DontRequireReceiver);
		ballsParent.BroadcastMessage("BombDidExplode", bomb);
		
		GameObject explodeObj = Instantiate(PrefabManager.instance.getPrefab("Explosion"),bomb.transform.position, Quaternion.identity);
		explodeObj.GetComponent<Explosion>().Show(bomb.scale);

		// stars
		GameObject starParty = Instantiate(PrefabManager.instance.getPrefab("BombParty"),bomb.transform.position, Quaternion.identity);
		starParty.GetComponent<StarParty>().Show(bomb.scale);
		levelObjects.Add(starParty);
		
		// The explosion is stored as its own frame with the bomb's index, so playback triggers the
		// same bomb.
		if(isRecordingSolution){
			SolutionPlaybackFrame frame = new SolutionPlaybackFrame();
			frame.pList.Add(new SolutionPlayback(PlaybackItem.obstacle, bomb.GetComponent<ObstacleScript>().index, bomb.transform.position, bomb.transform.eulerAngles.z, PlaybackAction.Explode));
			playbackFrames.Add(frame);
		}
		
		return true;
	}
	
	/// <summary>
	/// Clears a 6 by 5 box three units along the bumper's up direction, with animated sand. While
	/// recording, it adds a Bump frame the same way bombs do.
	/// </summary>
	public bool TriggerBumper(BumperScript bumper){
		if(dragObject != null){
			return false;
		}
		Debug.Log ("trigger bump");
		
		Obstacle o = bumper.transform.GetComponent<ObstacleScript>().obstacle;
		
		// bumper hole cutout
		Vector2 bumperOffset = bumper.transform.up * 3f;
		
		CutBoxHoleAt(o.pos + bumperOffset, new Vector2(6f, 5f), o.rotation, true);
		
		if(isRecordingSolution){
			SolutionPlaybackFrame frame = new SolutionPlaybackFrame();
			frame.pList.Add(new SolutionPlayback(PlaybackItem.obstacle, bumper.GetComponent<ObstacleScript>().index, bumper.transform.position, bumper.transform.eulerAngles.z, PlaybackAction.Bump));
			playbackFrames.Add(frame);
		}
		
		return true;
	}
	
	/// <summary>
	/// Loads ThemePack from Resources; the absolute path only appears in log messages. SetTheme
	/// reads themePack, so a missing asset leaves it null.
	/// </summary>
	public void LoadThemePack(){
		
		string packPath = "ThemePack";
				
		string relPath = "Assets/Resources/"+packPath+".asset";
		Debug.Log ("Load ThemePack at relPath:"+relPath);
		string absPath = Application.dataPath.Substring(0,Application.dataPath.Length - "Assets".Length);
		absPath += relPath;
		Debug.Log ("absPath:"+absPath);
		themePack = Resources.Load<ThemePack>(packPath);
		
		if(themePack == null)
			Debug.Log ("could not load from resources: "+packPath);
		
		if(themePack == null)
			Debug.Log ("could not load:"+absPath);
		
	}
	
	
	/// <summary>
	/// In the game view, a correctly coloured ball counts down ballsLeft, spawns effects and, while
	/// recording, stores an EnterBasket frame. At zero, a recording is saved; in normal play, time
	/// is logged, the solve is stored and the next level is unlocked. In the main view only the
	/// menu level reacts.
	/// </summary>
	public void BallEnteredBasket(BallScript ball, BallItem basketItem, bool correctColor){

		if(UIManager.state == GameState.gameView){
			if(correctColor){
								
				// check if all balls collected in all baskets
				ballsLeft--;
				
				Debug.Log ("balls left:"+ballsLeft);

				// stars
				GameObject go = Instantiate(PrefabManager.instance.getPrefab("GoalParty"),ball.transform.position,Quaternion.identity);
				levelObjects.Add(go);
				
				// record goal in solution
				if(isRecordingSolution){
					SolutionPlaybackFrame frame = new SolutionPlaybackFrame();
					frame.pList.Add(new SolutionPlayback(PlaybackItem.ball, ball.index, ball.transform.position, ball.transform.eulerAngles.z, PlaybackAction.EnterBasket));
					playbackFrames.Add(frame);
				}
				
				if(ballsLeft == 0){
					Debug.Log ("level completed");
					if(isRecordingSolution){
						EndRecordSolution();
					}else{
						// level completed
						
						// stop watch
						float dt = Time.time - lastActiveTime;
						// The last stretch is added only when it is under 15 seconds. HandleTouch
						// instead caps longer gaps at 5.
						if(dt < 15){
							localDB.AddTimeSpent(playerData.level_id, dt);
						}
						
						// The result reaches the completion UI as firstSolve.
						bool firstSolve = localDB.DidSolveLevel(playerData.level_id);

						UIManager.instance.LevelCompleted(playerData.level_id, firstSolve);
						AnalyticsManager.instance.LevelCompleted();
						// unlock next level
						int nextLevelID = localDB.FindNextLevelIDInStage(playerData.level_id, true);
						// A value of 0 means no further level in the stage, so nothing is
						// unlocked.
						if(nextLevelID != 0){
								localDB.UnlockLevel(nextLevelID,true);
						}
					}
				}							
				
			}else{
				Debug.Log ("wrong ball in wrong basket");
				
				return;
			}
		}else if(UIManager.state == GameState.mainView){
			// did hit cube
			if(correctColor && levelData.level_id == mainMenuLevelID){
				GameObject go = Instantiate(PrefabManager.instance.getPrefab("GoalParty"),ball.transform.position,Quaternion.identity);
				levelObjects.Add(go);
				
				// The reward popup runs only when DidSolveLevel returns true for the menu level.
				if(localDB.DidSolveLevel(levelData.level_id)){
					StartCoroutine("ShowEasterEggReward");
				}
			}
			
		}
	}
	
	/// <summary>
	/// After 1.2 seconds it shows the popup. With the default reward of 3 and default texts, the
	/// second line reads "Your reward is 3 new solutions!". Confirming calls EasterEggReward.
	/// </summary>
	IEnumerator ShowEasterEggReward(){
		yield return new WaitForSeconds(1.2f);
		
		int reward = instance.localDB.GetAppConfigInt("easter_egg_reward",3);
		
		string title = LocalizationManager.GetLocalizedValue("Congrats","Congratulations");
		string body = LocalizationManager.GetLocalizedValue("menu_solved.body", "You found our easter egg!");
		string msg = LocalizationManager.GetLocalizedValue("menu_solved.reward", "Your reward is {0} new solutions!");
		string message = body + "\n" + string.Format(msg, reward);
		string ok = LocalizationManager.GetLocalizedValue("OK","OK");
		
		PopupView.instance.Setup(title,message,ok,null,EasterEggReward,null,"EasterEgg");
	}
	
	/// <summary>
	/// Reads the reward from config again, grants it and marks easter_egg_collected in PlayerPrefs.
	/// </summary>
	public void EasterEggReward(){
		instance.playerData.AddSolutions(instance.localDB.GetAppConfigInt("easter_egg_reward",3));
		PlayerPrefs.SetInt("easter_egg_collected",1);
		AnalyticsManager.instance.LogCustomEvent("SolvedMainMenu");
	}
	
	/// <summary>
	/// Only stage 1 levels alert the restart button.
	/// </summary>
	public void IronBallEnteredCup(){
		LocalDB.Level level = localDB.GetLevelForID(playerData.level_id);
		if(level.stage_id == 1){
			Debug.Log ("Animate Restart Button");
		
			restartButtonAnim.Play("Alert");
			
		}
	}
	
	/// <summary>
	/// &amp;&amp; binds tighter than ||, so force alerts on any level. Without it, only stage 1
	/// levels other than 1005 alert.
	/// </summary>
	public void BallIsLost(bool force = false){
		LocalDB.Level level = localDB.GetLevelForID(playerData.level_id);

		// exception for easter egg
		if(level.stage_id == 1 && level.id != 1005 || force){
		
			Debug.Log ("Animate Restart Button");
			
			restartButtonAnim.Play("Alert");
		}
	}
	
	/// <summary>
	/// If FindNextLevelIDInStage returns 0, the current level stays on screen. The interstitial
	/// start time is stored so InterstitialClosed can tell a shown ad from an immediate close.
	/// </summary>
	public void LevelUp(bool showAd){
		int nextLevelId = localDB.FindNextLevelIDInStage(playerData.level_id, true);
		Debug.Log ("LevelUp.nextLevel:"+nextLevelId);
		if(nextLevelId != 0){
			SwitchToLevel(nextLevelId);
		}
		
		// ad
		if(showAd && instance.playerData.no_ads == false && VoodooSauce.IsInterstitialAvailable()){
			Debug.Log ("•••VoodooSauce.ShowInterstitial()");
			startShowInterstitialTime = Time.unscaledTime;
			VoodooSauce.ShowInterstitial(InterstitialClosed, false);
		}
	}
	
	private float startShowInterstitialTime;
	
	/// <summary>
	/// Reports the skip, unlocks the next level in the stage and moves to it without an ad.
	/// </summary>
	public void SkipLevel(){
		// first report skip
		localDB.ReportLevelSkipped(playerData.level_id);
		
		int nextLevelId = localDB.FindNextLevelIDInStage(playerData.level_id, true);
		instance.localDB.UnlockLevel(nextLevelId,true);
		instance.LevelUp(false);
		UIManager.StateDidChange(GameState.gameView);
		
		AnalyticsManager.instance.LevelSkipped();
	}
	
	/// <summary>
	/// Reloads from the database through SwitchToLevel, unlike RestartLevel, which reuses
	/// levelData.
	/// </summary>
	public void RestartLevelNow(){
		SwitchToLevel(playerData.level_id);
		GameView.instance.RefreshSkipButton();
	}
	
	/// <summary>
	/// Stops playback so physics runs again, then either ends a recording (which saves it) or
	/// counts a restart in the database. It may show an interstitial and then reloads the level.
	/// </summary>
	public void RestartButtonTapped(){
		if(isPlayingSolution){
			isPlayingSolution = false;
			ResumePhysics();
		}
		
		if(isRecordingSolution){
			// end recording
			EndRecordSolution();	
		}else{
			localDB.DidRestartLevel(playerData.level_id);
		}
		
		AnalyticsManager.instance.LevelRestart(timeSpent);

			restarts++;	// make sure significant messages aren't shown too often
			
			if(instance.playerData.no_ads == false && VoodooSauce.IsInterstitialAvailable()){
				startShowInterstitialTime = Time.unscaledTime;
				VoodooSauce.ShowInterstitial(InterstitialClosed, false);
			}
			RestartLevelNow();
	}
	
	// called as soon as the ad is closed, the action after the ad might afterwards call the offerwall or some other screen. So revert to waiting if needed!
	public void InterstitialClosed(){
		
		// if the closed callback came later, the ad was actually shown
		float timeNow = Time.unscaledTime;
		// A close within 2 seconds of the request counts as not shown and does nothing. A shown ad
		// counts toward the no-ads popup; at the threshold the popup appears and the threshold
		// doubles, and otherwise RestartLevelNow reloads the level.
		float d = timeNow - startShowInterstitialTime;
		Debug.Log("•••InterstitialClosed after "+d+" secs");
		if(d > 2f){ 
			// ok ad was shown and has been closed
			shownAds++;
			AnalyticsManager.instance.didShowInterstitialAd();
			if(nextPoputAfterShownAds > 0 && shownAds >= nextPoputAfterShownAds && instance.playerData.no_ads == false){
				NoAdsPopup.instance.Show();
				shownAds++;
				// next time show popup only after twice as many ads shown
				nextPoputAfterShownAds = nextPoputAfterShownAds * 2;
			}else{
				RestartLevelNow();
			}
		}
	}
	
	
	/// <summary>
	/// Loads the stored solution and charges one unless it is free or already unlocked. It then
	/// restarts the level and starts playback at section 0 with physics paused, so FixedUpdate
	/// replays the first frames and waits for the player's swipe. Without a stored solution nothing
	/// happens.
	/// </summary>
	public void HintButtonTapped(bool free = false){
		Debug.Log ("Hint button tapped");
		
		LevelStats levelStats = localDB.GetLevelStats(playerData.level_id);
		LocalDB.LevelSolution sol = localDB.GetLevelSolution(playerData.level_id);
		// A level with no stored solution has no hint to play.
		if(sol == null){
			return;
		}
		
		solution = JsonUtility.FromJson<Solution>(sol.solution);


		if(AdminSettingsView.instance.solutionsOn){
			// feature enabled in admin settings!
			free = true;
		}
		
		// no solutions currently there
		if(playerData.solutions <= 0 && levelStats.solution_unlocked == 0 && free == false){
			
				// With no solutions left, it calls showVideo on the Android activity with this
				// object's name, then grants one solution and unlocks it for the level.
				AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity"); 
				activity.Call("showVideo", this.transform.name);
			
				playerData.AddSolutions(1);

				localDB.UnlockSolution(playerData.level_id);
				localDB.consumeSolution(1,playerData.solutions);
		}
				
		RestartLevel();
		
		
		isPlayingSolution = true;
		solutionSectionIndex = 0;
		solutionPlaybackIndex = 0;
		solutionDragIndex = 0;
		
		dragList = solution.sectionList[solutionSectionIndex].dragList;
		
		playbackFrames = solution.sectionList[solutionSectionIndex].playbackFrames;
			
		PausePhysics();
		
		// levelStats was read before the unlock above, so after the video branch this still
		// deducts one, and the +1 and -1 cancel. A solution that was already unlocked replays for
		// free.
		if(levelStats.solution_unlocked == 0 && free == false){
			playerData.AddSolutions(-1);
			localDB.UnlockSolution(playerData.level_id);
			localDB.consumeSolution(-1,playerData.solutions);
		}
		
		UIManager.instance.UpdateSolutions(playerData.solutions);
	}
	
	/// <summary>
	/// Resets playback state and creates a Solution with one empty section, which dragList and
	/// playbackFrames now fill. It then restarts in recording mode, so SetupLevel keeps this new
	/// solution.
	/// </summary>
	public void BeginRecordSolution(){
		
		isPlayingSolution = false;
		isShowingSolution = false;
		solution = new Solution();
		solutionSectionIndex = 0;
		solutionPlaybackIndex = 0;
		solutionDragIndex = 0;
		SolutionSection ss = new SolutionSection();
		dragList = ss.dragList;
		playbackFrames = ss.playbackFrames;
		solution.sectionList.Add(ss);
		isRecordingSolution = true;
		RestartLevel();
	}
	
	/// <summary>
	/// Serializes the recording to JSON and stores it with the current solutions version. The
	/// restart then loads the stored copy.
	/// </summary>
	public void EndRecordSolution(){
		isRecordingSolution = false;
	
		// remove marker
		marker.transform.position = new Vector3(-1000f,0,0);

		string solJson = JsonUtility.ToJson(solution);

		localDB.UpdateSolution(levelData.level_id, solJson, localDB.GetVersion("solutions"), 0);
		
		RestartLevel();
	}

    	/// <summary>
    	/// physicsPaused makes repeated calls do nothing. Obstacles and balls receive Pause, and
    	/// the solution is flagged as showing while paused.
    	/// </summary>
    	public void PausePhysics(){
		
			if(physicsPaused)
				return;
			
    		Debug.Log ("Pause Physics");
    		
    		ShowSolution(true);
    		obstaclesParent.BroadcastMessage("Pause", SendMessageOptions.DontRequireReceiver);
    		ballsParent.BroadcastMessage("Pause");
    		physicsPaused = true;
    		
    	}
    	
    	/// <summary>
    	/// Also starts the music when it is enabled and not already playing.
    	/// </summary>
    	public void ResumePhysics(){
		if(!physicsPaused)
			return;
		Debug.Log ("Resume Physics");
		
		if(musicSource.isPlaying == false && SettingsView.instance.musicOn)
			musicSource.Play();
		
		ShowSolution(false);
		
    		obstaclesParent.BroadcastMessage("Resume", SendMessageOptions.DontRequireReceiver);
    		ballsParent.BroadcastMessage("Resume");
    		physicsPaused = false;
    	}


	/// <summary>
	/// isUploading stays true until DidUploadLevel handles the reply.
	/// </summary>
	public void UploadLevel(LevelData levelData){
		isUploading = true;
		
		Debug.Log("UploadLevel");
		StartCoroutine(TakeScreenshot());
		
	}
	
	IEnumerator TakeScreenshot(){
		
		Debug.Log("TakeScreenshotA");
		
		// Waiting for the end of the frame lets rendering finish before ReadPixels copies the
		// screen.
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		
		Debug.Log("TakeScreenshotB");
		Texture2D tex = new Texture2D(Screen.width,Screen.height);
		tex.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0);
		tex.Apply();
				
		// Halves the resolution, so 1080 by 1920 becomes 540 by 960, before JPG encoding at
		// quality 99.
		TextureScale.Bilinear(tex,(int) (0.5f*width), (int) (0.5f*height));
		
		byte[] imageBytes = tex.EncodeToJPG(99);
		Destroy(tex);
		
		WWWForm form = new WWWForm();

		
		form.AddField("frameCount",Time.frameCount.ToString());
		form.AddField("user_id",localDB.user_id);
		form.AddBinaryData("screenshot", imageBytes, "level.jpg", "image/jpg");

		string levelDataStr = JsonUtility.ToJson(levelData);
		form.AddField("leveldata",levelDataStr);
		
		form.AddField("solution", JsonUtility.ToJson(solution));
		
		form.AddField("level_id",levelData.level_id);
		form.AddField("user_id",localDB.user_id);
		
		Debug.Log("TakeScreenshotC");
		// The form carries the screenshot, the current levelData and solution as JSON, and the
		// level id; DidUploadLevel receives the reply.
		RSPostServerNoChksum.Post(localDB.server_url + "upload_level.php", form, DidUploadLevel, null);
		
	}
	
	
	void DidUploadLevel(JSONNode json, UnityWebRequest www, WWWForm form){

		int error = json["error"].AsInt;
		
		Debug.Log ("Did upload level:"+json.ToString());
		
		// Error 0 means success, and the server's level_id replaces the local one. isUploading
		// clears either way.
		if(error == 0){
			levelData.level_id = json["level_id"].AsInt;
		}

		isUploading = false;
	}
	
	/// <summary>
	/// On resume (p false), it resyncs everything if more than 600 seconds have passed since the
	/// last sync. lastSync above -1 means Start has synced at least once.
	/// </summary>
	void OnApplicationPause(bool p){
		if(!p){
			float timeSinceSync = Time.time - lastSync;
			
			Debug.Log("OnApplicationPause:"+p  +" timeSinceSync:"+timeSinceSync);
			if(lastSync > -1f && timeSinceSync > 10*60){
				SyncAllData();
			}
		}
	}
	
}
}
