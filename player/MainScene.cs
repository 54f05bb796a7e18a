// The host's part: the Main scene, built in code as the editor had laid it out.
using System.Collections.Generic;
using DigIt;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Build creates every object of the Main scene and connects the components through their fields;
/// the private builders each make one part under a given parent and return the component that the
/// caller still has to hand on to UIManager or GameManager.
/// </summary>
public static class MainScene
{
	// The project's layers (LayerMask.NameToLayer); soil is 8, the code's mask 256
	public static readonly Dictionary<string, int> Layers = new Dictionary<string, int> {
		{ "soil", 8 }, { "ball", 9 }, { "basket", 10 }, { "basket_ball", 11 }, { "obstacle", 12 }, { "air", 13 }, { "hidden", 14 }
	};

	// The UI layer (builtin)
	const int UILayer = 5;

	/// <summary>
	/// Runs its steps in dependency order: the camera and world objects, then the Game Manager and
	/// its audio, then the canvas and the views, and last the UIManager and GameManager fields that
	/// point into views built just before.
	/// </summary>
	public static void Build()
	{
		// The camera first: CameraScript, GradientSprite and SafeZone look it up in Awake
		GameObject cameraObject = Make("Main Camera", null, typeof(Camera));
		cameraObject.tag = "MainCamera";
		// With no rotation set, the camera looks along +z from z = -10, so the level's z = 0 plane
		// sits 10 units ahead, well inside the 100-unit far plane.
		cameraObject.transform.position = new Vector3(20f, 0f, -10f);
		Camera camera = cameraObject.GetComponent<Camera>();
		// Unity's fieldOfView is the vertical angle in degrees, so the visible width also depends
		// on the screen's aspect.
		camera.fieldOfView = 40f;
		camera.farClipPlane = 100f;
		CameraScript cameraScript = cameraObject.AddComponent<CameraScript>();

		// The background quad behind everything, coloured by the theme
		GameObject gradient = Make("Gradient", cameraObject.transform, typeof(MeshFilter), typeof(MeshRenderer));
		// The gradient gets a material of its own rather than one shared with another renderer, so
		// colouring it touches nothing else.
		gradient.GetComponent<MeshRenderer>().material = new Material();
		gradient.AddComponent<GradientSprite>();

		Make("Directional Light", null, typeof(Light)).transform.eulerAngles = new Vector3(50f, -30f, 0f);

		// GameLevel holds three empty groups, Obstacles, Soil and Balls, in that child order; only
		// the root is handed on, as gm.gameLevel.
		GameObject gameLevel = Make("GameLevel", null);
		Make("Obstacles", gameLevel.transform);
		Make("Soil", gameLevel.transform);
		Make("Balls", gameLevel.transform);

		SolutionScript arrow = SolutionArrow();
		GameObject marker = Make("Marker", null);
		// At x = -1000 the marker is far outside the view around the camera at x = 20, so it stays
		// unseen until it is moved.
		marker.transform.position = new Vector3(-1000f, 0f, 0f);
		// The Animator gets no controller here.
		Animator tutHand = Make("TutHand", null, typeof(Animator)).GetComponent<Animator>();

		// The Game Manager with the app's services
		GameObject gmObject = Make("Game Manager", null);
		// The language is set (LocalizationManager.Start) before the game syncs its texts (GameManager.Start)
		gmObject.AddComponent<LocalizationManager>();
		GameManager gm = gmObject.AddComponent<GameManager>();
		// PrefabManager, OptimizeFPS and BuildSettings share the Game Manager object with
		// GameManager, so components there can reach one another with GetComponent on that object.
		gmObject.AddComponent<PrefabManager>();
		gmObject.AddComponent<OptimizeFPS>();
		BuildSettings build = gmObject.AddComponent<BuildSettings>();
		build.version = Player.AppVersion;
		build.buildNumber = "1";
		build.identifier = "com.example.dig";
		// Joins the version, a space and the build number in parentheses; it must agree with
		// version and buildNumber set above.
		build.versionWithBuildNumber = Player.AppVersion + " (1)";
		gmObject.AddComponent<RSNotificationManager>();
		gmObject.AddComponent<AnalyticsManager>();

		// This one music source is also passed to BuildLevelCompleteView and BuildSettingsView, so
		// all three refer to the same AudioSource and volume or snapshot changes affect one
		// player.
		AudioSource music = Make("Music", gmObject.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		// Each source gets a blank clip, so nothing audible plays but a clip reference is present.
		music.clip = new AudioClip();
		AudioSource sandLoop = Make("SandLoop", gmObject.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		sandLoop.clip = new AudioClip();

		gm.solutionArrow = arrow;
		gm.gameLevel = gameLevel;
		gm.marker = marker;
		gm.tutHand = tutHand;
		gm.musicSource = music;
		gm.sandLoopSource = sandLoop;
		// The frame material and the 1 by 1 sand texture are blank placeholders for GameManager to
		// work with.
		gm.frameMaterial = new Material();
		gm.sandTexture = new Texture2D(1, 1);
		// Both lists start empty, not null.
		gm.playbackFrames = new List<SolutionPlaybackFrame>();
		gm.dragList = new List<DragPos>();

		// The UI Manager: the canvas with every view
		RectTransform canvas = UI("UI Manager", gmObject.transform, typeof(Canvas));
		// All view coordinates below are in this 1080 by 1920 space with its centre at (0, 0): for
		// example a close button at (440, 860), 120 square, spans x 380 to 500 and y 800 to 920,
		// leaving 40 units to the right edge at 540 and to the top edge at 960.
		canvas.sizeDelta = new Vector2(1080f, 1920f);
		canvas.gameObject.layer = UILayer;
		Canvas canvasComponent = canvas.GetComponent<Canvas>();
		// A scale factor of 1 makes one canvas unit one pixel.
		canvasComponent.scaleFactor = 1f;
		cameraScript.canvas = canvasComponent;
		UIManager ui = canvas.gameObject.AddComponent<UIManager>();
		ui.canvasTransform = canvas;
		// The reward container covers the whole canvas and is the canvas's first child, so it
		// draws under every view built after it.
		ui.rewardContainer = Stretch(UI("Rewards", canvas));

		// The views are created in this order as siblings under the canvas, and Unity UI draws
		// later siblings over earlier ones: the main view is lowest and the admin settings
		// topmost.
		MainView mainView = BuildMainView(canvas, gm, ui);
		GameView gameView = BuildGameView(canvas, gm, ui);
		StageView stageView = BuildStageView(canvas, ui);
		LevelCompleteView levelComplete = BuildLevelCompleteView(canvas, ui, music);
		SettingsView settings = BuildSettingsView(canvas, music);
		BuildShopView(canvas);
		BuildNoAdsPopup(canvas);
		BuildPopupView(canvas);
		BuildAlertView(canvas);
		BuildGDPRView(canvas);
		BuildEditorView(canvas, gm);
		BuildAdminSettingsView(canvas);

		ui.gameView = gameView;
		ui.mainMenu = mainView;
		ui.stageView = stageView;
		ui.levelCompleteView = levelComplete;
		// Must follow BuildGameView, which stores the restart button and adds its Animator; the
		// Animator is looked up through the button rather than kept from the builder.
		gm.restartButtonAnim = gameView.restartButton.GetComponent<Animator>();
	}

	// The hint arrow: a line with start and end marks; its dots and points are copied from prefabs
	static SolutionScript SolutionArrow()
	{
		GameObject arrowObject = Make("Solution Arrow", null);
		// The line, the two end marks and the four prefab Transforms are all stored on
		// SolutionScript, and the prefabs live outside the scene as templates.
		SolutionScript arrow = arrowObject.AddComponent<SolutionScript>();
		GameObject line = Make("Line", arrowObject.transform, typeof(LineRenderer));
		line.GetComponent<LineRenderer>().material = new Material();
		arrow.line = line.GetComponent<LineRenderer>();
		arrow.startTRN = Make("Start", arrowObject.transform, typeof(MeshRenderer)).transform;
		arrow.endTRN = Make("End", arrowObject.transform, typeof(MeshRenderer)).transform;
		// Each part is a separate prefab with its own mesh components, so copies of a dot or a
		// line point can be made independently.
		arrow.startPrefab = ArrowPart("ArrowStart");
		arrow.endPrefab = ArrowPart("ArrowEnd");
		arrow.dotPrefab = ArrowPart("ArrowDot");
		arrow.linePointPrefab = ArrowPart("LinePoint");
		return arrow;
	}

	static Transform ArrowPart(string name)
	{
		// Returns the prefab's Transform because SolutionScript keeps its templates as Transforms.
		return EngineHost.Prefab(() => Make(name, null, typeof(MeshFilter), typeof(MeshRenderer))).transform;
	}

	// The main menu over the menu level: the logos and the Play and Stage buttons follow their
	// level pieces (MainView.buttons[i] is the heavy button at obstacle index i)
	static MainView BuildMainView(RectTransform canvas, GameManager gm, UIManager ui)
	{
		// MainView.Update reads its active Transforms in order: 6 and 10 must be the "Text"s of
		// the Play and Stage buttons
		RectTransform root = View("MainView", canvas);                                // 0
		MainView view = root.gameObject.AddComponent<MainView>();
		RectTransform container = Container(root, view);                               // 1
		RectTransform logos = Stretch(UI("Logos", container));                         // 2
		// Both logos are created at the canvas centre with fixed sizes, 420 by 200 for the first
		// word and 260 by 200 for the second.
		view.logo_dig = Graphic("LogoDig", logos, 0f, 0f, 420f, 200f).gameObject;      // 3
		view.logo_it = Graphic("LogoIt", logos, 0f, 0f, 260f, 200f).gameObject;        // 4
		// Passing a label text makes the button's own "Text" child, which gives index 6 right
		// after the button's 5.
		Button play = Button("PlayButton", container, gm.PlayButtonTapped, "Play");     // 5, 6
		Place(play.transform, 0f, 0f, 400f, 200f);
		play.image.color = new Color(0.95f, 0.35f, 0.3f);
		// No label text is passed, so the button adds no "Text" child and the next index, 8, goes
		// to the icon.
		Button settings = Button("SettingsButton", container, view.SettingsButtonTapped); // 7
		Place(settings.transform, 0f, 0f, 120f, 120f);
		Graphic("Icon", settings.transform, 0f, 0f, 80f, 80f);                        // 8
		// Created without a label text; the "Text" below is added by hand so that it lands at
		// index 10.
		Button stage = Button("StageButton", container, view.StageButtonTapped);        // 9
		Place(stage.transform, 0f, 0f, 400f, 200f);
		stage.image.color = new Color(0.3f, 0.6f, 0.95f);
		Label("Text", stage.transform, "Stages");                                      // 10
		Button shop = Button("ShopButton", container, view.ShopButtonTapped, "Shop");   // hidden by MainView.Update
		Place(shop.transform, 0f, 0f, 200f, 120f);
		// List order follows the index order that pairs each button with its heavy button: Play
		// first, Stage second.
		view.buttons = new List<Button> { play, stage };
		return view;
	}

	// The game view: back, stage, settings, restart, hint (with the solutions count) and skip
	// buttons, the level plate
	static GameView BuildGameView(RectTransform canvas, GameManager gm, UIManager ui)
	{
		RectTransform root = View("GameView", canvas);
		GameView view = root.gameObject.AddComponent<GameView>();
		RectTransform container = Container(root, view);
		// SafeZone sits on the container, so every control of the game view is inside the area it
		// adjusts.
		container.gameObject.AddComponent<SafeZone>();
		view.skipColor = new Color(1f, 0.8f, 0.2f);
		view.solutionColor = new Color(0.3f, 0.8f, 0.4f);

		RectTransform top = UI("TopBar", container);
		// Anchored across the full top edge with its pivot at the top, the bar is 160 high and as
		// wide as the canvas.
		top.anchorMin = new Vector2(0f, 1f);
		top.anchorMax = new Vector2(1f, 1f);
		top.pivot = new Vector2(0.5f, 1f);
		top.sizeDelta = new Vector2(0f, 160f);
		top.anchoredPosition = Vector2.zero;

		Button back = Button("BackButton", top, view.BackButtonTapped);
		// Buttons are spaced 140 apart along the bar (-440, -300, -160); being 120 wide, this
		// leaves 20-unit gaps, and the shop button sits at the centre.
		Place(back.transform, -440f, -80f, 120f, 120f);
		Button stage = Button("StageButton", top, view.StageButtonTapped);
		Place(stage.transform, -300f, -80f, 120f, 120f);
		Button settings = Button("SettingsButton", top, view.SettingsButtonTapped);
		Place(settings.transform, -160f, -80f, 120f, 120f);
		Button shop = Button("ShopButton", top, view.ShopButtonTapped, "Shop");
		Place(shop.transform, 0f, -80f, 160f, 120f);

		Button restart = Button("RestartButton", top, gm.RestartButtonTapped);
		Place(restart.transform, 300f, -80f, 120f, 120f);
		// This Animator is the one that Build later gives to GameManager as restartButtonAnim.
		restart.gameObject.AddComponent<Animator>();
		view.restartButton = restart;

		// The lambda reads GameManager.instance when tapped, not the gm passed in, so the handler
		// goes to whichever instance is current then.
		Button hint = Button("HintButton", top, () => GameManager.instance.HintButtonTapped());
		Place(hint.transform, 440f, -80f, 120f, 120f);
		view.solutionButton = hint;
		view.hintImage = Graphic("HintIcon", hint.transform, 0f, 0f, 80f, 80f);
		// Starts with empty text and sits inside the hint button, so it moves and hides with it.
		ui.solutionsLabel = Label("Solutions", hint.transform, "");

		ui.levelLabel = Label("LevelLabel", container);
		ui.infoLabel = Label("InfoLabel", container);
		ui.failedLabel = Label("FailedLabel", container);
		// The level button shares the stage button's handler and starts inactive.
		ui.levelButton = Button("LevelButton", container, view.StageButtonTapped);
		ui.levelButton.gameObject.SetActive(false);

		// The skip button slides in from above the top edge (y 70 hidden, -35 shown)
		RectTransform skip = UI("Skip", container, typeof(Animator));
		skip.anchorMin = new Vector2(0.5f, 1f);
		skip.anchorMax = new Vector2(0.5f, 1f);
		skip.sizeDelta = new Vector2(300f, 100f);
		skip.anchoredPosition = new Vector2(0f, 70f);
		SkipButton skipButton = skip.gameObject.AddComponent<SkipButton>();
		// SkipButton moves the outer rect while the tap area below is stretched over it, so the
		// whole 300 by 100 area takes taps.
		skipButton.trn = skip;
		skipButton.anim = skip.GetComponent<Animator>();
		Button skipTap = Button("SkipButton", skip, view.SkipButtonTapped);
		RectTransform skipRect = Stretch((RectTransform)skipTap.transform);
		skipButton.buttonTRN = skipRect;
		skipButton.label = Label("Text", skipRect, "Skip?");
		skipButton.tipImage = Graphic("Tip", skipRect, 0f, -60f, 60f, 40f);
		view.skipButton = skipButton;

		// The level plate fades in with the level's name and difficulty
		RectTransform plate = UI("LevelPlate", container, typeof(CanvasGroup));
		plate.anchorMin = new Vector2(0.5f, 1f);
		plate.anchorMax = new Vector2(0.5f, 1f);
		plate.sizeDelta = new Vector2(600f, 120f);
		plate.anchoredPosition = new Vector2(0f, -3f);
		LevelPlateScript plateScript = plate.gameObject.AddComponent<LevelPlateScript>();
		plateScript.levelLabel = Label("Text", plate);
		plateScript.difficultyImage = Graphic("Difficulty", plate, 250f, 0f, 80f, 80f);
		// Three difficulty sprites, indexed 0 to 2; a difficulty outside this range has no sprite.
		plateScript.sprites = new Sprite[] { Sprite("difficulty0"), Sprite("difficulty1"), Sprite("difficulty2") };
		view.levelPlate = plateScript;

		HideUI hideUI = container.gameObject.AddComponent<HideUI>();
		// HideUI is given exactly these three images and one label; controls left out of the
		// arrays are not part of it.
		hideUI.images = new Image[] { restart.image, hint.image, view.hintImage };
		hideUI.labels = new Text[] { ui.solutionsLabel };
		return view;
	}

	// The stage view: a vertical scroll (the layout) holding the row of stage cards (StagePicker2)
	static StageView BuildStageView(RectTransform canvas, UIManager ui)
	{
		RectTransform root = View("StageView", canvas);
		StageView view = root.gameObject.AddComponent<StageView>();
		RectTransform container = Container(root, view);
		// The fade is stretched over the whole view and is black at 50% opacity; being the
		// container's first child, it draws behind the stage cards.
		Graphic("Fade", container, 0f, 0f, 0f, 0f, true).color = new Color(0f, 0f, 0f, 0.5f);

		RectTransform viewport = Stretch(UI("Viewport", container));
		// Content is anchored to the viewport's top, full width and 1700 high, and the 200-unit
		// top padding pushes the laid-out row down from that edge.
		RectTransform content = UI("Content", viewport, typeof(VerticalLayoutGroup));
		content.anchorMin = new Vector2(0f, 1f);
		content.anchorMax = new Vector2(1f, 1f);
		content.pivot = new Vector2(0.5f, 1f);
		content.sizeDelta = new Vector2(0f, 1700f);
		content.anchoredPosition = Vector2.zero;
		VerticalLayoutGroup layout = content.GetComponent<VerticalLayoutGroup>();
		layout.padding.top = 200;
		view.layout = layout;

		// The row: its width is set by Init for the cards, it moves left and right
		RectTransform row = UI("StagePicker", content);
		// The row is anchored and pivoted at its top-left corner, so widening it for more cards
		// extends it to the right only.
		row.anchorMin = new Vector2(0f, 1f);
		row.anchorMax = new Vector2(0f, 1f);
		row.pivot = new Vector2(0f, 1f);
		row.sizeDelta = new Vector2(1080f, 1500f);
		row.anchoredPosition = new Vector2(0f, -200f);
		StagePicker2 picker = row.gameObject.AddComponent<StagePicker2>();
		picker.rTRN = row;
		// The stage template is built inside the row and deactivated, so the original never shows
		// among the copies.
		picker.prefab = StageTemplate(row, ui);
		view.stagePicker = picker;

		Button left = Button("LeftButton", container, picker.LeftButtonTapped);
		// At x = ±480, a 100-wide arrow spans 430 to 530 on each side, 10 units inside the canvas
		// edge at 540.
		Place(left.transform, -480f, 0f, 100f, 160f);
		Button right = Button("RightButton", container, picker.RightButtonTapped);
		Place(right.transform, 480f, 0f, 100f, 160f);
		Button close = Button("CloseButton", container, view.HomeButtonTapped);
		Place(close.transform, 440f, 860f, 120f, 120f);
		// The picker keeps the left, right and close buttons.
		picker.leftButton = left;
		picker.rightButton = right;
		picker.closeButton = close;
		return view;
	}

	// One stage card (copied by StagePicker2.Init for each stage), with its level-cell template
	static GameObject StageTemplate(RectTransform row, UIManager ui)
	{
		RectTransform card = UI("Stage", row);
		// Cards are anchored and pivoted at their left-middle point, so a card's anchored x is
		// where its left edge sits in the row.
		card.anchorMin = new Vector2(0f, 0.5f);
		card.anchorMax = new Vector2(0f, 0.5f);
		card.pivot = new Vector2(0f, 0.5f);
		card.sizeDelta = new Vector2(900f, 1500f);
		card.anchoredPosition = Vector2.zero;
		StageScript stage = card.gameObject.AddComponent<StageScript>();
		stage.rTRN = card;

		// The background is stretched over the card; the position arguments are ignored.
		stage.background = Graphic("Background", card, 0f, 0f, 0f, 0f, true);
		stage.illustration = Graphic("Illustration", card, 450f, 500f, 800f, 400f);
		stage.stageTitle = Label("Title", card);
		Place(stage.stageTitle.transform, 450f, 680f, 800f, 100f);
		stage.stageBody = Label("Body", card);
		Place(stage.stageBody.transform, 450f, 400f, 800f, 200f);

		RectTransform grid = UI("LevelGrid", card);
		Place(grid, 450f, -200f, 800f, 900f);
		stage.levelGrid = grid.gameObject;
		// The level cell template goes under the grid, so copies made from it share the grid as
		// parent.
		stage.levelCellPrefab = CellTemplate(grid);

		// The lock and the coming-soon box share the illustration's centre (450, 500), so they
		// draw over it.
		stage.lockImage = Graphic("Lock", card, 450f, 500f, 200f, 200f);
		RectTransform comingSoon = UI("ComingSoon", card, typeof(Image));
		Place(comingSoon, 450f, 500f, 600f, 120f);
		stage.comingSoon = comingSoon.gameObject;
		stage.ComingSoonLabel = Label("Label", comingSoon, "Coming Soon");

		Button notify = Button("NotifyButton", card, stage.NotifyButtonTapped, "Notify me");
		Place(notify.transform, 450f, 250f, 400f, 120f);
		stage.notifyButton = notify.gameObject;
		Button next = Button("NextLevelButton", card, ui.NextLevelTapped, "Next Level");
		Place(next.transform, 450f, -700f, 400f, 140f);
		stage.nextLevelButton = next.gameObject;

		// The stage purchase labels
		RectTransform buy = UI("Container", card);
		Place(buy, 450f, 0f, 800f, 200f);
		stage.container = buy;
		stage.titleLabel = Label("TitleLabel", buy);
		stage.stageLabel = Label("StageLabel", buy);
		stage.starLabel = Label("StarLabel", buy);

		// Stars burst around the card when it unlocks
		RectTransform party = Stretch(UI("Party", card));
		StarParty starParty = party.gameObject.AddComponent<StarParty>();
		starParty.rectTRN = party;
		starParty.partyTRN = card;
		// Amount and speed are not set here, unlike the party prefabs in Assets, so StarParty's
		// field values as declared apply.
		starParty.particlePrefab = StarParticlePrefab();
		stage.party = starParty;

		// Deactivating the template keeps it hidden; its copies start inactive as well unless they
		// are turned on.
		card.gameObject.SetActive(false);
		return card.gameObject;
	}

	static Transform StarParticlePrefab()
	{
		return EngineHost.Prefab(() =>
		{
			RectTransform rt = UI("StarParticle", null);
			rt.sizeDelta = new Vector2(40f, 40f);
			StarParticle particle = rt.gameObject.AddComponent<StarParticle>();
			particle.rectTRN = rt;
			// The star is 40 square like the particle, and the tail a thin 10 by 60 strip through
			// the same centre.
			particle.star = Graphic("Star", rt, 0f, 0f, 40f, 40f).transform;
			particle.tail = Graphic("Tail", rt, 0f, 0f, 10f, 60f).transform;
			return rt.gameObject;
		}).transform;
	}

	// A level cell; StageScript names its copies "level <id>". Its click is bound to the cell
	// itself, so each copy calls its own handler
	static GameObject CellTemplate(RectTransform grid)
	{
		// Created with no handler, so the listener added next is the only one.
		Button button = Button("LevelCell", grid, null);
		Place(button.transform, 0f, 0f, 140f, 140f);
		LevelCellScript cell = button.gameObject.AddComponent<LevelCellScript>();
		button.onClick.AddListener(cell.LevelCellButtonTapped);
		cell.buttonImage = button.image;
		cell.levelLabel = Label("Text", button.transform);
		cell.statusImage = Graphic("Status", button.transform, 0f, -40f, 50f, 50f);
		// At 160 square over a 140 cell, the current-level image reaches 10 units past each edge.
		cell.currentImage = Graphic("Current", button.transform, 0f, 0f, 160f, 160f);
		cell.lockSprite = Sprite("lock");
		cell.playSprite = Sprite("play");
		cell.checkSprite = Sprite("check");
		cell.starSprite = Sprite("star");
		cell.normalColor = Color.white;
		// Each cell state has its own colour; the cell picks one of these, and the status sprites
		// below, for each state.
		cell.solvedColor = new Color(0.4f, 0.8f, 0.4f);
		cell.skippedColor = new Color(1f, 0.85f, 0.4f);
		cell.lockedColor = new Color(0.6f, 0.6f, 0.6f);
		cell.currentColor = new Color(1f, 0.6f, 0.2f);
		button.gameObject.SetActive(false);
		return button.gameObject;
	}

	// The level-complete view. LevelCompleteView.Update reads its active Transforms in order: 4 is
	// the title "Text", 8 the continue button's "Text"
	static LevelCompleteView BuildLevelCompleteView(RectTransform canvas, UIManager ui, AudioSource music)
	{
		RectTransform root = View("LevelCompleteView", canvas);                         // 0
		LevelCompleteView view = root.gameObject.AddComponent<LevelCompleteView>();
		RectTransform container = Container(root, view);                                // 1
		view.fade = Graphic("Fade", container, 0f, 0f, 0f, 0f, true);                   // 2
		view.topImage = Graphic("TopImage", container, 0f, 700f, 800f, 300f);          // 3
		// The title must keep the name "Text" and stay fourth in order, as the index comment above
		// requires.
		Text title = Label("Text", container, "Well done!");                            // 4
		Place(title.transform, 0f, 600f, 800f, 150f);
		Button home = Button("HomeButton", container, view.HomeButtonTapped);           // 5
		Place(home.transform, -300f, -600f, 140f, 140f);
		// The icon takes index 6, between the home button and the continue button.
		Graphic("Icon", home.transform, 0f, 0f, 80f, 80f);                             // 6
		Button next = Button("ContinueButton", container, ui.NextLevelTapped, "Continue"); // 7, 8
		Place(next.transform, 0f, -600f, 400f, 160f);
		view.continueButton = next;

		RectTransform stageObject = UI("StageObject", container);
		Place(stageObject, 0f, 100f, 800f, 600f);
		view.stageObject = stageObject.gameObject;
		view.stageImage = Graphic("StageImage", stageObject, 0f, 0f, 700f, 400f);
		view.stageTitle = Label("StageTitle", stageObject);
		view.stageText = Label("StageText", stageObject);

		// The rating stars and the feedback button
		RectTransform rating = UI("LevelRating", container);
		Place(rating, 0f, -300f, 800f, 200f);
		LevelRatingRequest request = rating.gameObject.AddComponent<LevelRatingRequest>();
		request.image0 = Sprite("star_off");
		request.image1 = Sprite("star_on");
		// Each lambda captures request and passes a fixed star count from 1 to 5.
		request.star1 = Button("Star1", rating, () => request.DidTapStarButton(1));
		request.star2 = Button("Star2", rating, () => request.DidTapStarButton(2));
		request.star3 = Button("Star3", rating, () => request.DidTapStarButton(3));
		request.star4 = Button("Star4", rating, () => request.DidTapStarButton(4));
		request.star5 = Button("Star5", rating, () => request.DidTapStarButton(5));
		// The feedback button is not stored; only its handler ties it to the request.
		Button("FeedbackButton", rating, request.DidTapFeedbackButton, "Feedback");
		view.levelRatingRequest = request;

		// The particles and both sounds hang from the root, not the container, so they stay active
		// when the container is hidden.
		view.levelParty = Make("LevelParty", root, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		view.audioSource = Make("WinSound", root, typeof(AudioSource)).GetComponent<AudioSource>();
		view.audioSource.clip = new AudioClip();
		view.confettiSource = Make("ConfettiSound", root, typeof(AudioSource)).GetComponent<AudioSource>();
		view.confettiSource.clip = new AudioClip();
		// The music source shared with Build and the settings view.
		view.musicSource = music;
		return view;
	}

	// The settings: sound, music and vibration toggles, restore, admin and GDPR buttons, version
	// and user id
	static SettingsView BuildSettingsView(RectTransform canvas, AudioSource music)
	{
		RectTransform root = View("SettingsView", canvas);
		SettingsView view = root.gameObject.AddComponent<SettingsView>();
		RectTransform container = Container(root, view);
		view.fade = Graphic("Fade", container, 0f, 0f, 0f, 0f, true);
		Text title = Label("Settings Title", container, "Settings");
		Place(title.transform, 0f, 700f, 800f, 120f);

		// Out arguments write the icon and label straight into the view's fields; the toggles sit
		// at y 400, 250, 100 and -50, 150 apart, so 120-high rows leave 30-unit gaps.
		Button sound = Toggle("SoundButton", container, view.SoundButtonTapped, 400f, out view.soundIcon, out view.soundLabel);
		Button musicButton = Toggle("MusicButton", container, view.MusicButtonTapped, 250f, out view.musicIcon, out view.musicLabel);
		Button vibrate = Toggle("VibrateButton", container, view.VibrateButtonTapped, 100f, out view.vibrateIcon, out view.vibrateLabel);
		// ShopView.instance is read at tap time, so restoring goes through whichever shop view is
		// current then.
		Button restore = Toggle("RestoreButton", container, () => ShopView.instance.RestoreButtonTapped(), -50f, out view.restoreIcon, out view.restoreLabel);
		// Set after Toggle because Toggle makes its label with no text.
		view.restoreLabel.text = "Restore purchases";

		Button admin = Button("AdminButton", container, view.AdminButtonTapped, "Admin");
		Place(admin.transform, -200f, -250f, 300f, 120f);
		view.adminButton = admin.gameObject;
		Button gdpr = Button("GDPRButton", container, view.GDPRButtonTapped, "Privacy");
		Place(gdpr.transform, 200f, -250f, 300f, 120f);
		view.gdprButton = gdpr.gameObject;

		view.versionLabel = Label("VersionLabel", container);
		Place(view.versionLabel.transform, 0f, -450f, 600f, 80f);
		// TriggerCohortMenu is added to the version label's object.
		view.versionLabel.gameObject.AddComponent<TriggerCohortMenu>();
		view.IDLabel = Label("IDLabel", container);
		Place(view.IDLabel.transform, 0f, -530f, 600f, 80f);

		// Closing goes home: the main-view state is the one that hides the settings
		Button home = Button("HomeButton", container, view.HomeButtonTapped);
		Place(home.transform, 440f, 860f, 120f, 120f);

		view.soundOnSprite = Sprite("sound_on");
		view.soundOffSprite = Sprite("sound_off");
		view.musicOnSprite = Sprite("music_on");
		view.musicOffSprite = Sprite("music_off");
		view.vibrateOnSprite = Sprite("vibrate_on");
		view.vibrateOffSprite = Sprite("vibrate_off");
		// Each snapshot is a blank one told apart only by its name.
		view.allOnSnapshot = Snapshot("AllOn");
		view.allOffSnapshot = Snapshot("AllOff");
		view.soundOffSnapshot = Snapshot("SoundOff");
		view.musicOffSnapshot = Snapshot("MusicOff");
		view.musicSource = music;
		return view;
	}

	/// <summary>
	/// The icon sits at x = -220 inside the 600-wide row, near its left end, with the label in the
	/// middle.
	/// </summary>
	static Button Toggle(string name, RectTransform parent, UnityEngine.Events.UnityAction onClick, float y, out Image icon, out Text label)
	{
		Button button = Button(name, parent, onClick);
		Place(button.transform, 0f, y, 600f, 120f);
		icon = Graphic("Icon", button.transform, -220f, 0f, 80f, 80f);
		label = Label("Label", button.transform);
		return button;
	}

	// The shop: four solution packs and no-ads, filled from the database
	static void BuildShopView(RectTransform canvas)
	{
		RectTransform root = View("ShopView", canvas);
		ShopView view = root.gameObject.AddComponent<ShopView>();
		RectTransform container = Container(root, view);
		view.fade = Graphic("Fade", container, 0f, 0f, 0f, 0f, true);
		Place(Label("Title", container, "Shop").transform, 0f, 700f, 800f, 120f);
		// Pack rows sit at y 400 down to -200, 150 apart; 130-high rows leave 20-unit gaps, and
		// the no-ads row comes last.
		view.iapButton1 = IAP("Pack1Button", container, 400f);
		view.iapButton2 = IAP("Pack2Button", container, 250f);
		view.iapButton3 = IAP("Pack3Button", container, 100f);
		view.iapButton4 = IAP("Pack4Button", container, -50f);
		view.noAdsButton = IAP("NoAdsButton", container, -200f);
		// The restore, skip and close buttons are not stored; only their handlers tie them to the
		// view.
		Place(Button("RestoreButton", container, view.RestoreButtonTapped, "Restore").transform, 0f, -400f, 400f, 120f);
		Place(Button("SkipLevelButton", container, view.SkipLevelTapped, "Skip level").transform, 0f, -550f, 400f, 120f);
		Place(Button("CloseButton", container, view.CloseButtonTapped).transform, 440f, 860f, 120f, 120f);
	}

	static IAPButton IAP(string name, RectTransform parent, float y)
	{
		// The button is made with no handler and then bound to the IAPButton on the same object,
		// so each row calls its own component.
		Button button = Button(name, parent, null);
		Place(button.transform, 0f, y, 700f, 130f);
		IAPButton iap = button.gameObject.AddComponent<IAPButton>();
		button.onClick.AddListener(iap.IAPButtonTapped);
		iap.amountlabel = Label("Amount", button.transform);
		iap.pricelabel = Label("Price", button.transform);
		// The spinner sits at the row's right side (x 250) and starts hidden.
		iap.spinner = Graphic("Spinner", button.transform, 250f, 0f, 80f, 80f).gameObject;
		iap.spinner.SetActive(false);
		return iap;
	}

	// The no-ads offer after several interstitials
	static void BuildNoAdsPopup(RectTransform canvas)
	{
		RectTransform root = View("NoAdsPopup", canvas);
		NoAdsPopup view = root.gameObject.AddComponent<NoAdsPopup>();
		RectTransform container = Container(root, view);
		view.fade = Graphic("Fade", container, 0f, 0f, 0f, 0f, true);
		Place(Label("Title", container, "Tired of ads?").transform, 0f, 400f, 800f, 120f);
		view.noAdsButton = IAP("NoAdsButton", container, 150f);
		Place(Button("RestoreButton", container, view.RestoreButtonTapped, "Restore").transform, 0f, -50f, 400f, 120f);
		Place(Button("SkipLevelButton", container, view.SkipLevelTapped, "Skip level").transform, 0f, -200f, 400f, 120f);
		// The close button sits at (400, 500), the popup's upper right.
		Place(Button("CloseButton", container, view.CloseButtonTapped).transform, 400f, 500f, 120f, 120f);
	}

	// The popup with an illustration: OK alone, or accept and cancel
	static void BuildPopupView(RectTransform canvas)
	{
		RectTransform root = View("PopupView", canvas);
		PopupView view = root.gameObject.AddComponent<PopupView>();
		RectTransform container = Container(root, view);
		view.fade = Graphic("Fade", container, 0f, 0f, 0f, 0f, true);
		view.illustrationImage = Graphic("Illustration", container, 0f, 350f, 600f, 400f);
		view.title = Label("Title", container);
		Place(view.title.transform, 0f, 100f, 800f, 120f);
		view.body = Label("Body", container);
		Place(view.body.transform, 0f, -50f, 800f, 200f);
		// The OK button spans x -200 to 200 and the accept button 20 to 380, so the two layouts
		// overlap; accept calls the same handler as OK.
		view.okButton = Button("OKButton", container, view.OKButtonTapped);
		Place(view.okButton.transform, 0f, -300f, 400f, 140f);
		view.okButtonText = Label("Text", view.okButton.transform);
		view.acceptButton = Button("AcceptButton", container, view.OKButtonTapped);
		Place(view.acceptButton.transform, 200f, -300f, 360f, 140f);
		view.acceptButtonLabel = Label("Text", view.acceptButton.transform);
		// The decline button is stored as declineButton though its object is named "CancelButton",
		// and it calls the cancel handler.
		view.declineButton = Button("CancelButton", container, view.CancelButtonTapped);
		Place(view.declineButton.transform, -200f, -300f, 360f, 140f);
		view.declineButtonLabel = Label("Text", view.declineButton.transform);
	}

	// The server's alert: OK and, when a cancel text is given, cancel
	static void BuildAlertView(RectTransform canvas)
	{
		RectTransform root = View("AlertView", canvas);
		AlertView view = root.gameObject.AddComponent<AlertView>();
		RectTransform container = Container(root, view);
		view.fade = Graphic("Fade", container, 0f, 0f, 0f, 0f, true);
		view.title = Label("Title", container);
		Place(view.title.transform, 0f, 200f, 800f, 120f);
		view.body = Label("Body", container);
		Place(view.body.transform, 0f, 0f, 800f, 200f);
		view.okButton = Button("OKButton", container, view.OKButtonTapped);
		// OK is placed on the right and cancel on the left, each 360 wide and 40 units from the
		// centre.
		Place(view.okButton.transform, 200f, -250f, 360f, 140f);
		view.okButtonLabel = Label("Text", view.okButton.transform, "OK");
		view.cancelButton = Button("CancelButton", container, view.CancelButtonTapped);
		Place(view.cancelButton.transform, -200f, -250f, 360f, 140f);
		view.cancelButtonLabel = Label("Text", view.cancelButton.transform, "Cancel");
	}

	// The consent view in EU regions: OK, the terms, and decline once the terms were opened
	static void BuildGDPRView(RectTransform canvas)
	{
		RectTransform root = View("GDPRView", canvas);
		GDPRView view = root.gameObject.AddComponent<GDPRView>();
		RectTransform container = Container(root, view);
		view.fade = Graphic("Fade", container, 0f, 0f, 0f, 0f, true);
		Place(Label("Title", container, "Privacy").transform, 0f, 300f, 800f, 120f);
		Place(Label("Body", container, "We use your data to show ads and improve the game. Please accept our terms.").transform, 0f, 100f, 800f, 300f);
		Button tos = Button("TOSButton", container, view.TOSButtonTapped, "Terms of Service");
		Place(tos.transform, 0f, -100f, 500f, 100f);
		Button ok = Button("OKButton", container, view.OKButtonTapped);
		Place(ok.transform, 0f, -300f, 400f, 140f);
		// Only this label gets a localization key; the other GDPR texts stay in English.
		Localized(Label("Text", ok.transform), "OK", "OK");
		Button decline = Button("DeclineButton", container, view.DeclineButtonTapped, "Decline");
		Place(decline.transform, 0f, -450f, 400f, 120f);
		// The decline button is stored as a GameObject, so the view switches it on and off as a
		// whole.
		view.declineButton = decline.gameObject;
	}

	// The level editor's overlay (in the editor): safe zones, the banner's place, recording
	static void BuildEditorView(RectTransform canvas, GameManager gm)
	{
		RectTransform root = View("EditorView", canvas);
		EditorViewScript view = root.gameObject.AddComponent<EditorViewScript>();
		RectTransform container = Container(root, view);
		// With their centres at y ±945, the 30-high bars cover the top and bottom 30 units of the
		// 1920-high canvas (930 to 960).
		view.safeZoneTop = Graphic("SafeZoneTop", container, 0f, 945f, 1080f, 30f).gameObject;
		view.safeZoneBottom = Graphic("SafeZoneBottom", container, 0f, -945f, 1080f, 30f).gameObject;
		view.bannerAd = Graphic("BannerAd", container, 0f, -900f, 1080f, 120f).gameObject;
		// Both recording buttons call GameManager directly, not the editor view.
		Place(Button("RecordButton", container, gm.BeginRecordSolution, "Record").transform, -300f, -750f, 300f, 120f);
		Place(Button("EndRecordButton", container, gm.EndRecordSolution, "End recording").transform, 100f, -750f, 400f, 120f);
	}

	// The admin's overrides (theme, ball, UI); its defaults leave the game as a player sees it
	static void BuildAdminSettingsView(RectTransform canvas)
	{
		RectTransform root = View("AdminSettingsView", canvas);
		AdminSettingsView view = root.gameObject.AddComponent<AdminSettingsView>();
		RectTransform container = Container(root, view);
		view.fade = Graphic("Fade", container, 0f, 0f, 0f, 0f, true);
		Place(Label("Title", container, "Admin").transform, 0f, 700f, 800f, 120f);
		// The texture list holds one blank 1 by 1 texture.
		view.sandTextures = new Texture2D[] { new Texture2D(1, 1) };
		view.topColor = new Color(0.5f, 0.8f, 1f);
		view.bottomColor = new Color(0.9f, 0.95f, 1f);
		view.frameColor = new Color(0.3f, 0.2f, 0.1f);
		view.sandColor = new Color(0.85f, 0.65f, 0.4f);
		view.ballColor = Color.white;
		// Closing calls view.Hide directly rather than a tapped handler.
		Place(Button("CloseButton", container, view.Hide).transform, 440f, 860f, 120f, 120f);
	}

	// A full-screen view under the canvas
	static RectTransform View(string name, RectTransform canvas)
	{
		// Only the view's root is set to the UI layer here.
		RectTransform rt = Stretch(UI(name, canvas));
		rt.gameObject.layer = UILayer;
		return rt;
	}

	// The view's container, which ViewScript shows and hides
	static RectTransform Container(RectTransform root, ViewScript view)
	{
		RectTransform container = Stretch(UI("Container", root));
		// Stores the container on the view, which is how ViewScript finds what to show and hide.
		view.container = container.gameObject;
		return container;
	}

	static RectTransform Stretch(RectTransform rt)
	{
		// Full anchors with zero size delta and position make the rect cover its parent exactly;
		// it returns the same rect so calls can be chained.
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.sizeDelta = Vector2.zero;
		rt.anchoredPosition = Vector2.zero;
		return rt;
	}

	// Size and position from the parent's centre
	static void Place(Transform t, float x, float y, float width, float height)
	{
		// The cast throws InvalidCastException if t is not a RectTransform, so this suits UI
		// objects only.
		RectTransform rt = (RectTransform)t;
		rt.sizeDelta = new Vector2(width, height);
		rt.anchoredPosition = new Vector2(x, y);
	}

	// An Image, placed, or stretched over its parent
	static Image Graphic(string name, Transform parent, float x, float y, float width, float height, bool stretch = false)
	{
		RectTransform rt = UI(name, parent, typeof(Image));
		// When stretched, x, y, width and height are ignored, which is why callers pass zeros.
		if (stretch)
			Stretch(rt);
		else
			Place(rt, x, y, width, height);
		return rt.GetComponent<Image>();
	}

	static Text Localized(Text label, string key, string defaultEnglish)
	{
		// The key is kept for later lookup, and the English text is shown at once, so the label is
		// never blank before localization runs.
		LocalizedText localized = label.gameObject.AddComponent<LocalizedText>();
		localized.key = key;
		localized.defaultEnglish = defaultEnglish;
		label.text = defaultEnglish;
		return label;
	}

	// Blank art, named so that a test can tell which one is shown
	static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	static AudioMixerSnapshot Snapshot(string name)
	{
		// A blank mixer snapshot, told apart only by its name.
		return new AudioMixerSnapshot { name = name };
	}
}
