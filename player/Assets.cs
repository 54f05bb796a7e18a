// The host's part: the assets that the scripts load through Resources (prefabs, the theme pack,
// illustrations), made in code; missing art is a blank placeholder.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Assets
{
	// Blank sound placeholders, made anew at each Register (the engine's reset drops them)
	static AudioClip[] sandClips, woodClips, wallClips, ballClips, bombClips;
	static AudioClip sandLoop, woodLoop, wallLoop;

	// Registers every asset the scripts load: PrefabManager's prefabs by name, "ThemePack" and
	// the popup illustrations "Illustrations/<name>"
	public static void Register()
	{
		sandClips = Clips("sand", 3);
		woodClips = Clips("wood", 3);
		wallClips = Clips("wall", 3);
		ballClips = Clips("ball", 3);
		bombClips = Clips("bomb", 2);
		sandLoop = Clip("sandLoop");
		woodLoop = Clip("woodLoop");
		wallLoop = Clip("wallLoop");

		EngineHost.AddResource("ThemePack", ThemePack());
		foreach (string name in new string[] { "EasterEgg", "WellDone" })
			EngineHost.AddResource("Illustrations/" + name, new Sprite { name = name });

		Add("Poly", Poly);
		Add("Ball", Ball);
		Add("Basket", Basket);
		Add("Splitter", Splitter);
		Add("Explosion", Explosion);
		Add("BombParty", () => Party("BombParty", 30, false));
		Add("GoalParty", () => Party("GoalParty", 20, true));
		Add("AirParticle", AirParticle);

		// One prefab per obstacle type, named as the enum value
		Add("Wall", Wall);
		Add("Box", Box);
		Add("IronBall", IronBall);
		Add("Board", Board);
		Add("Trapdoor", Trapdoor);
		Add("Peg", Peg);
		Add("CutHole", CutHole);
		Add("Bomb", Bomb);
		Add("Star", Star);
		Add("HeavyButton", HeavyButton);
		Add("Logo_dig", () => Logo<LogoDigScript>("Logo_dig", LogoDigOutline));
		Add("Logo_it", () => Logo<LogoItScript>("Logo_it", LogoItOutline));
		Add("SeeSaw", SeeSaw);
		Add("Turbine", Turbine);
		Add("Bumper", Bumper);
		Add("Cross", Cross);
		Add("StoneBox", StoneBox);
		Add("ArcWall", ArcWall);
	}

	static void Add(string path, Func<GameObject> build)
	{
		GameObject prefab = EngineHost.Prefab(build);
		prefab.name = path;
		EngineHost.AddResource(path, prefab);
	}

	static int Layer(string name) { return MainScene.Layers[name]; }

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	// Distinct clips: the scripts reroll until a clip differs from the last one played
	static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = Clip(name + (i + 1));
		return clips;
	}

	static Material Material(string name, Color color)
	{
		Material m = new Material { name = name };
		m.color = color;
		return m;
	}

	// A texture of one colour
	static Texture2D Texture(string name, int size, Color color)
	{
		Texture2D t = new Texture2D(size, size) { name = name };
		Color[] pixels = new Color[size * size];
		for (int i = 0; i < pixels.Length; i++)
			pixels[i] = color;
		t.SetPixels(pixels);
		t.Apply();
		return t;
	}

	// The themes, looked up by a stage's theme_index (0 is the fallback)
	static ThemePack ThemePack()
	{
		ThemePack pack = new ThemePack { name = "ThemePack", title = "Themes" };
		pack.themeList.Add(Theme(0, "Meadow", new Color(0.55f, 0.36f, 0.2f), new Color(0.69f, 0.87f, 1f), new Color(0.95f, 0.98f, 1f)));
		pack.themeList.Add(Theme(1, "Desert", new Color(0.93f, 0.76f, 0.45f), new Color(1f, 0.85f, 0.6f), new Color(1f, 0.95f, 0.85f)));
		pack.themeList.Add(Theme(2, "Snow", new Color(0.9f, 0.93f, 0.97f), new Color(0.75f, 0.85f, 0.95f), new Color(0.9f, 0.95f, 1f)));
		pack.themeList.Add(Theme(3, "Night", new Color(0.35f, 0.3f, 0.45f), new Color(0.15f, 0.15f, 0.35f), new Color(0.3f, 0.3f, 0.5f)));
		return pack;
	}

	static Theme Theme(int index, string title, Color sand, Color top, Color bottom)
	{
		Theme theme = new Theme();
		theme.index = index;
		theme.title = title;
		theme.texture = Texture(title + " sand", 64, sand);
		theme.illustration = new Sprite { name = title + " illustration" };
		theme.background = new Sprite { name = title + " background" };
		theme.sandColor = sand;
		theme.backgroundColor1 = top;
		theme.backgroundColor2 = bottom;
		theme.lightColor = new Color(0.8f + 0.2f * top.r, 0.8f + 0.2f * top.g, 0.8f + 0.2f * top.b);
		theme.frameColor = sand * 0.6f;
		theme.frameColor.a = 1f;
		return theme;
	}

	// Collider outlines in local space

	static Vector2[] Rectangle(float x0, float y0, float x1, float y1)
	{
		return new Vector2[] { new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x1, y1), new Vector2(x0, y1) };
	}

	static Vector2[] Box(float width, float height)
	{
		return Rectangle(-width / 2, -height / 2, width / 2, height / 2);
	}

	static Vector2[] Circle(float radius, int count = 16)
	{
		Vector2[] points = new Vector2[count];
		for (int i = 0; i < count; i++)
		{
			float a = 2f * Mathf.PI * i / count;
			points[i] = new Vector2(radius * Mathf.Cos(a), radius * Mathf.Sin(a));
		}
		return points;
	}

	static PolygonCollider2D Collider(GameObject go, Vector2[] points)
	{
		PolygonCollider2D collider = go.AddComponent<PolygonCollider2D>();
		collider.points = points;
		return collider;
	}

	static GameObject Mesh(string name, Transform parent)
	{
		return SceneKit.Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
	}

	static Rigidbody2D Body(GameObject go, float mass)
	{
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.mass = mass;
		return body;
	}

	// An obstacle's root, on the obstacle layer; loud obstacles get their hit sounds, moving ones
	// (with a body on the root) their rolling sound too
	static T Obstacle<T>(string name, string tag, bool loud, bool rolls) where T : ObstacleScript
	{
		GameObject go = SceneKit.Make(name, null);
		go.layer = Layer("obstacle");
		go.tag = tag;
		T script = go.AddComponent<T>();
		if (loud)
		{
			script.audioSource = go.AddComponent<AudioSource>();
			script.sandClips = sandClips;
			script.woodClips = woodClips;
			script.wallClips = wallClips;
			script.bombClips = bombClips;
		}
		if (rolls)
		{
			script.rollSource = go.AddComponent<AudioSource>();
			script.sandLoop = sandLoop;
			script.woodLoop = woodLoop;
			script.wallLoop = wallLoop;
		}
		return script;
	}

	// A soil piece: Poly makes its mesh and collider
	static GameObject Poly()
	{
		GameObject go = SceneKit.Make("Poly", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(PolygonCollider2D), typeof(Poly));
		go.layer = Layer("soil");
		go.tag = "soil";
		return go;
	}

	// A ball of radius 1: Rotate (turned toward the last contact) > Scale (squish) > Mesh; Shine
	// stays upright; an inactive Fuse for a ball whose fuse is lit
	static GameObject Ball()
	{
		GameObject go = SceneKit.Make("Ball", null);
		go.layer = Layer("ball");
		go.tag = "ball";
		Body(go, 1f);
		Collider(go, Circle(1f, 20));
		BallScript ball = go.AddComponent<BallScript>();
		ball.materials = new Material[] {
			Material("White", Color.white), Material("Red", new Color(0.93f, 0.2f, 0.2f)),
			Material("Blue", new Color(0.2f, 0.45f, 0.95f)), Material("Green", new Color(0.25f, 0.8f, 0.3f)),
			Material("Yellow", new Color(1f, 0.85f, 0.15f)), Material("Purple", new Color(0.6f, 0.3f, 0.85f))
		};
		ball.rotateObject = SceneKit.Make("Rotate", go.transform).transform;
		ball.scaleObject = SceneKit.Make("Scale", ball.rotateObject).transform;
		GameObject mesh = Mesh("Mesh", ball.scaleObject);
		mesh.layer = Layer("ball");
		mesh.transform.localScale = Vector3.one * 2f;
		ball.renderer = mesh.GetComponent<MeshRenderer>();
		GameObject shine = Mesh("Shine", go.transform);
		ball.shineObject = shine.transform;
		ball.shine = shine.GetComponent<MeshRenderer>();
		ball.rollSource = SceneKit.Make("RollSound", go.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		ball.audioSource = SceneKit.Make("HitSound", go.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		ball.sandClips = sandClips;
		ball.woodClips = woodClips;
		ball.wallClips = wallClips;
		ball.ballClips = ballClips;
		ball.sandLoop = sandLoop;
		ball.woodLoop = woodLoop;
		ball.wallLoop = wallLoop;
		ball.scale = 1f;

		GameObject fuse = Mesh("Fuse", go.transform);
		FuseScript fuseScript = fuse.AddComponent<FuseScript>();
		fuseScript.rend = fuse.GetComponent<MeshRenderer>();
		fuseScript.spark = SceneKit.Make("Spark", fuse.transform).transform;
		fuseScript.points = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			Transform p = SceneKit.Make("Point" + i, fuse.transform).transform;
			p.localPosition = new Vector3(0.3f * i, 1f + 0.4f * i, 0f);
			fuseScript.points[i] = p;
		}
		fuseScript.ball = ball;
		fuse.SetActive(false);
		return go;
	}

	// A cup the ball rests in at 0.67 above the basket's position: the cup collides with balls
	// (basket_ball); its Blocker (basket, which balls ignore) keeps other things out
	static GameObject Basket()
	{
		GameObject go = SceneKit.Make("Basket", null);
		go.layer = Layer("basket_ball");
		Collider(go, new Vector2[] {
			new Vector2(-1.35f, -0.6f), new Vector2(1.35f, -0.6f), new Vector2(1.35f, 1.2f), new Vector2(1.1f, 1.2f),
			new Vector2(1.1f, -0.35f), new Vector2(-1.1f, -0.35f), new Vector2(-1.1f, 1.2f), new Vector2(-1.35f, 1.2f)
		});
		BasketScript basket = go.AddComponent<BasketScript>();
		GameObject mesh = Mesh("Mesh", go.transform);
		basket.rend = mesh.GetComponent<MeshRenderer>();
		basket.rend.material = Material("Basket", Color.white);
		basket.audioSource = go.AddComponent<AudioSource>();
		GameObject blocker = SceneKit.Make("Blocker", go.transform);
		blocker.layer = Layer("basket");
		Collider(blocker, Rectangle(-1.1f, -0.35f, 1.1f, 1.2f));
		return go;
	}

	// Sand burst: SplitterScript uses its child Part as the first part and copies it for the rest
	static GameObject Splitter()
	{
		GameObject go = SceneKit.Make("Splitter", null);
		SplitterScript splitter = go.AddComponent<SplitterScript>();
		GameObject part = Mesh("Part", go.transform);
		part.tag = "sand";
		Body(part, 0.05f);
		Collider(part, Box(1f, 1f));
		SplitterPart script = part.AddComponent<SplitterPart>();
		script.renderer = part.GetComponent<MeshRenderer>();
		script.audioSource = part.AddComponent<AudioSource>();
		script.sandClips = sandClips;
		script.woodClips = woodClips;
		script.wallClips = wallClips;
		splitter.prefab = script;
		return go;
	}

	// UI flash that Explosion.Show moves onto the game view
	static GameObject Explosion()
	{
		RectTransform rt = SceneKit.UI("Explosion", null, typeof(Image));
		rt.gameObject.layer = LayerMask.NameToLayer("UI");
		rt.sizeDelta = new Vector2(400f, 400f);
		Explosion explosion = rt.gameObject.AddComponent<Explosion>();
		explosion.image = rt.GetComponent<Image>();
		return rt.gameObject;
	}

	// Stars bursting from the frame's edges, on the game view: GoalParty plays when it appears,
	// BombParty when GameManager calls Show
	static GameObject Party(string name, int amount, bool playOnEnable)
	{
		RectTransform rt = SceneKit.UI(name, null);
		rt.gameObject.layer = LayerMask.NameToLayer("UI");
		StarParty party = rt.gameObject.AddComponent<StarParty>();
		party.rectTRN = rt;
		party.partyTRN = SceneKit.UI("Frame", rt);
		party.partyTRN.sizeDelta = new Vector2(120f, 120f);
		party.amount = amount;
		party.maxSpeed = 1f;
		party.moveOnEnable = true;
		party.playOnEnable = playOnEnable;

		// The particle template, copied and activated by Show
		RectTransform particle = SceneKit.UI("Particle", rt);
		StarParticle star = particle.gameObject.AddComponent<StarParticle>();
		star.rectTRN = particle;
		star.star = SceneKit.UI("Star", particle, typeof(Image));
		star.tail = SceneKit.UI("Tail", particle, typeof(Image));
		particle.gameObject.SetActive(false);
		party.particlePrefab = particle;
		return rt.gameObject;
	}

	// A turbine's air: a small body on the air layer; it steers along soil and obstacles
	static GameObject AirParticle()
	{
		GameObject go = SceneKit.Make("AirParticle", null, typeof(TrailRenderer));
		go.layer = Layer("air");
		Body(go, 0.01f);
		Collider(go, Circle(0.25f, 8));
		AirParticleScript air = go.AddComponent<AirParticleScript>();
		air.trail = go.GetComponent<TrailRenderer>();
		air.trail.time = 0.2f;
		air.layer = (1 << Layer("soil")) | (1 << Layer("obstacle"));
		return go;
	}

	// Obstacles. SetupLevel scales most of them: a unit outline here becomes the level's size.

	// Static wall, scaled (length, 1, 1)
	static GameObject Wall()
	{
		GameObject go = Obstacle<ObstacleScript>("Wall", "wall", false, false).gameObject;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		Collider(go, Box(1f, 1f));
		return go;
	}

	// Wooden box scaled (L, H, 9): child 0 the back, 1 to 4 the frame's sides, 5 to 8 its corners
	static GameObject Box()
	{
		GameObject go = Obstacle<ObstacleScript>("Box", "wood", true, true).gameObject;
		Body(go, 1f);
		Collider(go, Box(1f, 1f));
		Mesh("Back", go.transform);
		string[] sides = { "Left", "Right", "Top", "Bottom" };
		Vector3[] sidePos = { new Vector3(-0.5f, 0f, 0f), new Vector3(0.5f, 0f, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(0f, -0.5f, 0f) };
		for (int i = 0; i < 4; i++)
			Mesh(sides[i], go.transform).transform.localPosition = sidePos[i];
		for (int i = 0; i < 4; i++)
			Mesh("Corner" + i, go.transform).transform.localPosition = new Vector3(i % 2 == 0 ? -0.5f : 0.5f, i < 2 ? 0.5f : -0.5f, 0f);
		return go;
	}

	// Iron ball scaled to its diameter: a circle of radius 0.5
	static GameObject IronBall()
	{
		GameObject go = Obstacle<ObstacleScript>("IronBall", "stone", true, true).gameObject;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		Body(go, 1.43f);
		Collider(go, Circle(0.5f));
		go.AddComponent<IronBallScript>();
		return go;
	}

	// Wooden board scaled (length, 1, 1), 1.2 thick as its cut-out
	static GameObject Board()
	{
		GameObject go = Obstacle<ObstacleScript>("Board", "wood", true, true).gameObject;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		Body(go, 1f);
		Collider(go, Box(1f, 1.2f));
		return go;
	}

	// The root sits on the hinge; the door (child 0, scaled (length, 1, 1)) reaches back from it
	static GameObject Trapdoor()
	{
		TrapDoorScript script = Obstacle<TrapDoorScript>("Trapdoor", "wood", false, false);
		script.door = Plank("Door", script.transform, Rectangle(-1f, -0.6f, 0f, 0.6f));
		return script.gameObject;
	}

	// The plank (child 0) turns about the pin at its anchor
	static GameObject SeeSaw()
	{
		SeeSawScript script = Obstacle<SeeSawScript>("SeeSaw", "wood", false, false);
		script.door = Plank("Saw", script.transform, Box(1f, 1.2f));
		return script.gameObject;
	}

	// Child 0 turns on its hinge and holds the two bars, across each other
	static GameObject Cross()
	{
		CrossScript script = Obstacle<CrossScript>("Cross", "wood", false, false);
		GameObject hub = SceneKit.Make("Hub", script.transform, typeof(HingeJoint2D));
		hub.layer = Layer("obstacle");
		Body(hub, 1f);
		for (int i = 0; i < 2; i++)
		{
			GameObject bar = Mesh("Bar" + (i + 1), hub.transform);
			bar.layer = Layer("obstacle");
			bar.tag = "wood";
			bar.transform.localEulerAngles = new Vector3(0f, 0f, 90f * i);
			Collider(bar, Box(1f, 1.2f));
		}
		script.door = hub;
		return script.gameObject;
	}

	// A wooden plank on a hinge, as the first child of parent
	static GameObject Plank(string name, Transform parent, Vector2[] outline)
	{
		GameObject plank = Mesh(name, parent);
		plank.layer = Layer("obstacle");
		plank.tag = "wood";
		plank.AddComponent<HingeJoint2D>();
		Body(plank, 1f);
		Collider(plank, outline);
		return plank;
	}

	// Static peg
	static GameObject Peg()
	{
		GameObject go = Obstacle<ObstacleScript>("Peg", "wall", false, false).gameObject;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		Collider(go, Circle(0.5f));
		return go;
	}

	// Only cuts the soil
	static GameObject CutHole()
	{
		return Obstacle<ObstacleScript>("CutHole", "Untagged", false, false).gameObject;
	}

	// Bomb scaled to its diameter (BombScript takes x-scale 5 as scale 1); its second material blinks
	static GameObject Bomb()
	{
		ObstacleScript script = Obstacle<ObstacleScript>("Bomb", "stone", true, true);
		GameObject go = script.gameObject;
		go.AddComponent<MeshFilter>();
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.materials = new Material[] { Material("Bomb", new Color(0.15f, 0.15f, 0.15f)), Material("BombLight", Color.red * 0.1f) };
		Body(go, 1.2f);
		Collider(go, Circle(0.5f));
		BombScript bomb = go.AddComponent<BombScript>();
		bomb.audioSource = script.audioSource;
		bomb.bombClips = bombClips;
		bomb.beepClip = Clip("beep");
		bomb.renderer = renderer;
		bomb.scale = 1f;
		return go;
	}

	// A star on the hidden layer: a ball passing through it hides it
	static GameObject Star()
	{
		GameObject go = Obstacle<ObstacleScript>("Star", "Untagged", false, false).gameObject;
		go.layer = Layer("hidden");
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		Collider(go, Circle(1f, 10));
		return go;
	}

	// A heavy capsule whose parts HeavyButtonScript sizes; MainView's button follows it
	static GameObject HeavyButton()
	{
		HeavyButtonScript script = Obstacle<HeavyButtonScript>("HeavyButton", "wall", true, true);
		GameObject go = script.gameObject;
		Body(go, 2f);
		script.leftCylinder = Mesh("LeftCylinder", go.transform);
		script.rightCylinder = Mesh("RightCylinder", go.transform);
		script.midCube = Mesh("MidCube", go.transform);
		foreach (GameObject part in new GameObject[] { script.leftCylinder, script.rightCylinder })
		{
			part.layer = Layer("obstacle");
			Collider(part, Circle(0.5f));
		}
		script.midCube.layer = Layer("obstacle");
		Collider(script.midCube, Box(1f, 1f));
		return go;
	}

	// Word outlines in world units around the logo's position, cut out of the soil as they are
	static readonly Vector2[] LogoDigOutline = {
		new Vector2(-7f, -1.5f), new Vector2(2f, -1.5f), new Vector2(2f, -4.5f), new Vector2(7f, -4.5f),
		new Vector2(7f, 2f), new Vector2(0.5f, 2f), new Vector2(0.5f, 4.5f), new Vector2(-1f, 4.5f),
		new Vector2(-1f, 2f), new Vector2(-2.5f, 2f), new Vector2(-2.5f, 4.5f), new Vector2(-3.8f, 4.5f),
		new Vector2(-3.8f, 2f), new Vector2(-7f, 2f)
	};

	static readonly Vector2[] LogoItOutline = {
		new Vector2(-4f, -1.5f), new Vector2(4f, -1.5f), new Vector2(4f, 2f), new Vector2(2f, 2f),
		new Vector2(2f, 4.5f), new Vector2(0.5f, 4.5f), new Vector2(0.5f, 2f), new Vector2(-2f, 2f),
		new Vector2(-2f, 4.5f), new Vector2(-4f, 4.5f)
	};

	// A logo of the menu: a body with its word's outline; MainView's logo follows it
	static GameObject Logo<T>(string name, Vector2[] outline) where T : ObstacleScript
	{
		GameObject go = Obstacle<T>(name, "wall", true, true).gameObject;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		Body(go, 3f);
		Collider(go, outline);
		return go;
	}

	// A fan blowing air particles along its up; its housing sits below the fan
	static GameObject Turbine()
	{
		GameObject go = Obstacle<ObstacleScript>("Turbine", "wall", false, false).gameObject;
		TurbineScript turbine = go.AddComponent<TurbineScript>();
		turbine.fan = Mesh("Fan", go.transform).transform;
		GameObject housing = Mesh("Housing", go.transform);
		housing.layer = Layer("obstacle");
		housing.tag = "wall";
		Collider(housing, Rectangle(-3f, -3.5f, 3f, -1.5f));
		return go;
	}

	// A kinematic base with a spring and the plate (BumperTrigger) that BumperScript raises
	static GameObject Bumper()
	{
		ObstacleScript script = Obstacle<ObstacleScript>("Bumper", "bumper", false, false);
		GameObject go = script.gameObject;
		Rigidbody2D body = Body(go, 1f);
		body.isKinematic = true;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		Collider(go, Rectangle(-3f, -0.5f, 3f, 0.5f));
		BumperScript bumper = go.AddComponent<BumperScript>();
		bumper.rb = body;
		bumper.audioSource = go.AddComponent<AudioSource>();
		bumper.spring = Mesh("Spring", go.transform).transform;
		GameObject plate = Mesh("Plate", go.transform);
		plate.layer = Layer("obstacle");
		plate.tag = "bumper";
		plate.transform.localPosition = Vector3.up;
		Collider(plate, Rectangle(-3f, -0.3f, 3f, 0.3f));
		plate.AddComponent<BumperTrigger>().bumper = bumper;
		bumper.bumper = plate.transform;
		return go;
	}

	// Stone box scaled (length, length, 9)
	static GameObject StoneBox()
	{
		GameObject go = Obstacle<ObstacleScript>("StoneBox", "stone", true, true).gameObject;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		Body(go, 1f);
		Collider(go, Box(1f, 1f));
		return go;
	}

	// ArcWallScript makes the mesh and the collider for the level's radius and angle
	static GameObject ArcWall()
	{
		GameObject go = Obstacle<ObstacleScript>("ArcWall", "arc", false, false).gameObject;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<PolygonCollider2D>();
		go.AddComponent<ArcWallScript>();
		return go;
	}
}
