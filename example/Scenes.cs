// The scenes that the Unity project held, built in code: the objects, components and inspector values
// that the game's scripts use. Art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public const string BundleId = "com.example.rcracing";
	/// <summary>
	/// Layers of obstacles and car bodies. The AI masks below shift 1 by them: 1 &lt;&lt; 8 is 256
	/// for obstacles alone, and adding 1 &lt;&lt; 9 gives 768 for both.
	/// </summary>
	const int ObstacleLayer = 8, CarLayer = 9;

	/// <summary>
	/// Each scene name maps to its builder, which runs when the engine loads that scene. The race
	/// names are the ones Level gives the level buttons, and the boot builder keeps the JSON
	/// address in its closure.
	/// </summary>
	public static void Register(string jsonUrl)
	{
		Engine.RegisterScene("Boot", () => Boot(jsonUrl));
		Engine.RegisterScene("Garage", Garage);
		Engine.RegisterScene("Classic", () => Race(GameType.Classic));
		Engine.RegisterScene("Countdown", () => Race(GameType.TimeTrial));
		Engine.RegisterScene("Drift", () => Race(GameType.Drift));
		Engine.RegisterScene("Knockdown", () => Race(GameType.KnockDown));
	}

	/// <summary>
	/// Every object made here passes through this. The tag is set first, then the object is
	/// parented, and only then is it activated or left inactive, so a hidden panel starts hidden.
	/// </summary>
	static GameObject Go(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
	{
		var go = new GameObject(name) { tag = tag };
		// Parenting keeps the world position. Positions meant relative to the parent are therefore
		// set afterwards as localPosition, or the parent is moved after its children are added.
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
	{
		return Go(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Several buttons share one method, such as MenuButtonsClicks. During the call,
	/// UIButton.current is the clicked button.
	/// </summary>
	static UIButton Button(string name, GameObject parent, MonoBehaviour target, string method, bool active = true)
	{
		var button = Add<UIButton>(name, parent, active);
		button.Target = target;
		button.Method = method;
		return button;
	}

	static ImgButton Img(UIButton button)
	{
		// The two sprites are named after the button plus On and Off.
		return new ImgButton { AButton = button, On = new Sprite { name = button.name + "On" }, Off = new Sprite { name = button.name + "Off" } };
	}

	static AudioClip Clip(string name, float length = 1) { return new AudioClip { name = name, length = length }; }

	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	/// <summary>
	/// The layer goes on the object itself. The returned collider lets callers set its centre or
	/// reach its transform in one expression.
	/// </summary>
	static Collider Box(GameObject go, Vector3 size, int layer = 0)
	{
		go.layer = layer;
		var box = go.AddComponent<Collider>();
		box.size = size;
		return box;
	}

	// The boot scene: what runs first.
	static void Boot(string jsonUrl)
	{
		var manager = Add<GameManager>("GameManager");
		// Player car prefabs come in the order Buggy, Racer, Formula, with top speeds 40, 50 and
		// 60.
		manager.PlayerCars = new List<GameObject> { PlayerCar("Buggy", 40), PlayerCar("Racer", 50), PlayerCar("Formula", 60) };
		manager.PreCloseWindow = PreCloseWindow();
		manager.JsonUrl = jsonUrl;
		manager.BundleId = BundleId;
		manager.GameUrl = "https://play.google.com/store/apps/details?id=";
		Add<LoadingScript>("Loading");
		var music = Go("MainAudio");
		music.AddComponent<AudioSource>().clip = Clip("RaceMusic");
		music.AddComponent<MainAudio>();
	}

	static GameObject PreCloseWindow()
	{
		var window = Go("PreCloseWindow");
		var panel = Add<PrecloseActions>("Panel", window);
		// All three buttons send ButtonClick to the panel's PrecloseActions.
		foreach (var name in new[] { "Yes", "No", "Rate" }) Button(name, panel.gameObject, panel, "ButtonClick");
		// Banners 1 to 3 are the back-screen ones; the main menu's banner below takes id 0.
		for (int id = 1; id <= 3; id++)
		{
			var banner = Add<UITexture>("BackAd" + id, panel.gameObject).gameObject.AddComponent<IASBanner>();
			banner.IsBackscreen = true;
			banner.Id = id;
		}
		return Engine.MakePrefab(window);
	}

	/// <summary>
	/// Builds the hierarchy both car kinds share: a 1000 kg body with sound, the car script, a
	/// centre of mass, a Body child on the car layer with a 1.2 by 0.6 by 2.4 box, hidden brake
	/// lights and nitro, and four wheels.
	/// </summary>
	static GameObject CarBody<T>(string name, string tag, float topSpeed) where T : Car, new()
	{
		var root = Go(name, null, true, tag);
		root.AddComponent<Rigidbody>().mass = 1000;
		root.AddComponent<AudioSource>();
		var car = root.AddComponent<T>();
		car.TopSpeed = topSpeed;
		car.CenterOfMass = Go("CenterOfMass", root).transform;
		var body = Go("Body", root, true, tag);
		body.transform.localPosition = V(0, 0.3f, 0);
		Box(body, V(1.2f, 0.6f, 2.4f), CarLayer);
		car.Body = body.transform;
		car.BrakeLights = Go("BrakeLights", root, false);
		car.NitroParticle = Go("NitroParticle", root, false);
		car.wheels = new List<Wheel>();
		foreach (var w in new[] { "FL", "FR", "RL", "RR" })
		{
			var wheel = Go("Wheel" + w, root);
			// The name's second letter picks the side and its first letter the axle. RL sits at
			// (-0.7, 0.3, -0.9), and an F marks the wheel as a front one.
			wheel.transform.localPosition = V(w[1] == 'L' ? -0.7f : 0.7f, 0.3f, w[0] == 'F' ? 0.9f : -0.9f);
			// The mesh is a separate child of the root, not of the collider object.
			var mesh = Go("WheelMesh" + w, root).transform;
			car.wheels.Add(new Wheel { Name = w, ACollider = wheel.AddComponent<WheelCollider>(), WheelTransform = mesh, Type = w[0] == 'F' ? WheelType.Forward : WheelType.Rear });
		}
		return root;
	}

	static GameObject PlayerCar(string name, float topSpeed)
	{
		var root = CarBody<PlayerCar>(name, "Player", topSpeed);
		// The root moves after its children exist, so they move with it.
		root.transform.position = V(3, 0, 0);
		var car = root.GetComponent<PlayerCar>();
		car.IsPlayer = true;
		car.AiPointDistance = 5;
		car.Sounds = new SoundEffects { Start = Clip("EngineStart"), Main = Clip("Engine"), Hit = Clip("Hit", 0.5f), Drift = Clip("Skid", 0.5f) };
		// A child tagged SecondCam sits 1 up and 0.5 behind the root.
		Go("SecondCam", root, true, "SecondCam").transform.localPosition = V(0, 1, -0.5f);
		return Engine.MakePrefab(root);
	}

	static GameObject AiCar(string name, float topSpeed)
	{
		var root = CarBody<AICar>(name, "Ai", topSpeed);
		// AI cars are tagged Ai and steered by CarAI, whose sensor lengths and layer masks are set
		// here.
		var ai = root.AddComponent<CarAI>();
		ai.Distance = 4;
		ai.OriginDelta = V(0, 0.5f, 0);
		ai.StraightSideSensorsDelta = 0.5f;
		ai.SidewaySensorLength = 3;
		ai.ForwardSensorLength = 15;
		ai.ForwardSideSensorLength = 10;
		ai.AvoidSenstivity = 0.5f;
		ai.ObstacleLayerMask = 1 << ObstacleLayer;
		ai.ColliderAndObstacle = (1 << ObstacleLayer) | (1 << CarLayer);
		return Engine.MakePrefab(root);
	}

	// The menu: level select, settings, the garage and its cars.
	static void Garage()
	{
		var popup = Add<PopUp>("PopUp");
		popup.Title = Add<UILabel>("Title", popup.gameObject);
		popup.Message = Add<UILabel>("Message", popup.gameObject);
		Button("Okay", popup.gameObject, popup, "Okay");

		var menu = Add<MenuButtons>("Menu");
		var ui = Add<GarageUI>("GarageUI");
		ui.CamSpeed = 2;
		// The garage view starts hidden. It holds the car parameters, the lock, the colour buttons
		// and the back buttons.
		var view = Go("GarageView", ui.gameObject, false);
		ui.Parameters = Go("Parameters", view);
		ui.CarNameLabel = Add<UILabel>("CarName", ui.Parameters);
		ui.AccelerationSprite = Add<UI2DSprite>("Acceleration", ui.Parameters);
		ui.SpeedSprite = Add<UI2DSprite>("Speed", ui.Parameters);
		ui.HandlingSprite = Add<UI2DSprite>("Handling", ui.Parameters);
		ui.TheLock = Go("CarLock", view, false);
		ui.LockedCarMessage = Add<UILabel>("LockedCarMessage", ui.TheLock);
		ui.ColorsParent = Go("Colors", view);
		ui.Colors = new List<UIButton>();
		// Three hidden colour buttons, Color1 to Color3, all sending ColorButtons.
		for (int i = 1; i <= 3; i++) ui.Colors.Add(Button("Color" + i, ui.ColorsParent, ui, "ColorButtons", false));
		// Back here and Back in the settings both go to MenuButtonsClicks. Both panels start
		// hidden, so a lookup by name finds whichever one is active.
		ui.BackFromGarageView = Button("Back", view, menu, "MenuButtonsClicks").gameObject;
		ui.BackFromCarView = Button("BackFromCarView", view, ui, "ButtonClicks", false).gameObject;
		foreach (var name in new[] { "CarView", "Left", "Right" }) Button(name, view, ui, "ButtonClicks");
		Button("Start", view, menu, "MenuButtonsClicks");

		// The garage camera carries the MainCamera tag. A second camera with CamShake sits behind
		// it at (0, 2, -8).
		var cam = Go("GarageCam", null, true, "MainCamera");
		cam.AddComponent<Camera>();
		var shake = Add<CamShake>("BackgroundCam");
		shake.gameObject.AddComponent<Camera>();
		shake.transform.position = V(0, 2, -8);
		shake.Delta = 0.05f;
		shake.Speed = 2;
		ui.GarageCam = cam.transform;
		ui.DefPos = Go("DefPos").transform;
		// The camera starts at its default spot, (0, 2, -6). The car view position is closer, at
		// (0, 1.5, -3.5).
		ui.DefPos.position = cam.transform.position = V(0, 2, -6);
		ui.CarViewPos = Go("CarViewPos").transform;
		ui.CarViewPos.position = V(0, 1.5f, -3.5f);

		var garage = Add<Garage>("Garage");
		// The garage behaviour starts disabled. Its music loops and plays on awake, and the
		// turntable turns about the up axis at speed 20.
		garage.enabled = false;
		garage.RotationSpeed = 5;
		var music = garage.gameObject.AddComponent<AudioSource>();
		music.clip = Clip("GarageMusic");
		music.loop = music.playOnAwake = true;
		var turntable = garage.gameObject.AddComponent<LoopRotation>();
		turntable.RotationVector = Vector3.up;
		turntable.Speed = 20;
		// Three showroom cars, each given acceleration, top speed and handling values.
		garage.Cars = new List<ViewCar> { ViewCar(garage, "Racer", 0.7f, 0.5f, 0.6f), ViewCar(garage, "Formula", 0.9f, 0.6f, 0.8f), ViewCar(garage, "Buggy", 0.5f, 0.4f, 0.5f) };
		var showroom = Add<GarageView>("GarageViewCar", garage.gameObject);
		Box(showroom.gameObject, V(2, 1, 3));

		var levels = Go("LevelsUI", menu.gameObject);
		var background = Add<Scaler>("Background", levels);
		background.SType = Scaler.SelfType.Background;
		var glow = Add<GlowAnimation>("Glow", levels);
		glow.Glows = new List<GameObject> { Go("Glow1", glow.gameObject, false), Go("Glow2", glow.gameObject, false), Go("Glow3", glow.gameObject, false) };
		// Level buttons are named 1 to 4 and carry the scene name that Register uses for each
		// mode. Countdown is the time trial, and Knockdown sets a car target of 3.
		Level(menu, levels, 1, new Level { Type = GameType.Classic, LapMax = 1 }, "Classic");
		Level(menu, levels, 2, new Level { Type = GameType.TimeTrial, TimeMax = 30 }, "Countdown");
		Level(menu, levels, 3, new Level { Type = GameType.Drift, TimeMax = 20, DriftMax = 300 }, "Drift");
		Level(menu, levels, 4, new Level { Type = GameType.KnockDown, TimeMax = 60, CarMax = 3 }, "Knockdown");
		Button("Settings", levels, menu, "MenuButtonsClicks");
		// The settings panel starts hidden. Its music, sound and control buttons keep On and Off
		// sprites.
		var settings = Go("SettingsUI", menu.gameObject, false);
		menu.MusicButton = Img(Button("Music", settings, menu, "MenuButtonsClicks"));
		menu.SoundButton = Img(Button("Sound", settings, menu, "MenuButtonsClicks"));
		menu.ControlButton = Img(Button("Control", settings, menu, "MenuButtonsClicks"));
		Button("Back", settings, menu, "MenuButtonsClicks");
		menu.GarageView = view;
		menu.SettingsUI = settings;
		menu.LevelsUI = levels;

		Add<UITexture>("MainAd").gameObject.AddComponent<IASBanner>().Id = 0;
	}

	/// <summary>
	/// Showroom cars start hidden under the garage. Each has a red and a blue colour, with a
	/// texture named after the car and colour, such as RacerRed.
	/// </summary>
	static ViewCar ViewCar(Garage garage, string name, float acceleration, float topSpeed, float handling)
	{
		var car = Add<ViewCar>(name, garage.gameObject, false);
		car.Name = name;
		car.Acceleration = acceleration;
		car.TopSpeed = topSpeed;
		car.Handling = handling;
		car.BodyMaterial = new Material { name = name + "Body" };
		car.Colors = new List<CarColor>();
		foreach (var color in new[] { "Red", "Blue" })
			car.Colors.Add(new CarColor { Name = color, CarTexture = new Texture2D { name = name + color }, AColor = color == "Red" ? new Color(1, 0, 0, 1) : new Color(0, 0, 1, 1) });
		return car;
	}

	static void Level(MenuButtons menu, GameObject parent, int number, Level level, string scene)
	{
		var button = Button(number.ToString(), parent, menu, "LevelButtonsClick");
		// The button carries the level and its scene name in a LevelButton, with a Lock child
		// under it.
		var levelButton = button.gameObject.AddComponent<LevelButton>();
		levelButton.Level = level;
		levelButton.LevelName = scene;
		Add<Lock>("Lock", button.gameObject);
	}

	// One race scene a mode: camera, paths, gameplay UI, controls, the mode's manager and its triggers.
	static void Race(GameType type)
	{
		var cam = Go("Main Camera", null, true, "MainCamera");
		cam.AddComponent<Camera>();
		var follow = cam.AddComponent<SmoothFollow>();
		// Following and blur start disabled, and the camera runs a 5-second intro clip.
		follow.enabled = false;
		follow.distance = 1.81f;
		follow.height = 1;
		cam.AddComponent<BlurEffect>().enabled = false;
		cam.AddComponent<Animator>();
		cam.AddComponent<GameStartCamera>().Clip = new AnimationClip { name = "Intro", length = 5 };

		var paths = Add<PathScript>("Paths");
		paths.tag = "Paths";
		paths.Interfaces = new List<Spline>();
		// Four lanes of 20 points each. Lane x is -3 + 2 * lane, giving -3, -1, 1 and 3, and point
		// i sits at z = 10 * i, from 0 to 190; for example, lane 2's point 5 is at (1, 0, 50).
		for (int lane = 0; lane < 4; lane++)
		{
			var spline = Add<Spline>("Spline" + lane, paths.gameObject);
			spline.path = new List<Transform>();
			for (int i = 0; i < 20; i++)
			{
				var point = Go("Point" + i, spline.gameObject).transform;
				point.position = V(-3 + 2 * lane, 0, 10 * i);
				spline.path.Add(point);
			}
			paths.Interfaces.Add(spline);
		}
		paths.Interfaces[3].Delta = 7;   // the waypoints of the Classic race: a car in any lane passes within it
		// The ground is 40 by 400 with its centre 0.5 down, so its top is at y 0. The 2-wide
		// barrier at x -1 spans -2 to 0 and blocks lane 1 at z 100.
		Box(Go("Ground"), V(40, 1, 400)).center = V(0, -0.5f, 0);
		Box(Go("Barrier"), V(2, 2, 2), ObstacleLayer).transform.position = V(-1, 1, 100);

		var ui = Add<GameplayUI>("GameplayUI");
		// The pause window starts hidden, with resume, menu, restart and the three toggle buttons.
		var pause = Go("PauseWindow", ui.gameObject, false);
		Button("Resume", pause, ui, "ButtonClicks");
		Button("Menu", pause, ui, "ButtonClicks");
		Button("Restart", pause, ui, "ButtonClicks");
		ui.MusicButton = Img(Button("Music", pause, ui, "ButtonClicks"));
		ui.SoundButton = Img(Button("Sound", pause, ui, "ButtonClicks"));
		ui.ControlButton = Img(Button("Control", pause, ui, "ButtonClicks"));
		ui.PauseWindow = pause;
		var game = ui.GameUi = Go("GameUi", ui.gameObject);
		Button("Pause", game, ui, "ButtonClicks").gameObject.AddComponent<Scaler>().Execute = Scaler.Execution.OnStart;
		Button("Camera", game, ui, "ButtonClicks");
		ui.PlaceLabel = Add<UILabel>("PlaceLabel", game);
		ui.SpeedLabel = Add<UILabel>("SpeedLabel", game);
		// Drift and timer labels start hidden.
		ui.DriftLabel = Add<UILabel>("DriftLabel", game, false);
		ui.TimerLabel = Add<UILabel>("TimerLabel", game, false);
		Add<FPSDisplay>("FPS", game).FpsLabel = Add<UILabel>("FpsLabel", game);
		ui.BrakeSprite = Go("BrakeSprite", game, false);
		ui.ResetButton = Go("ResetButton", game, false);
		Button("Reset", ui.ResetButton, ui, "ButtonClicks");
		ui.WrongDirection = Go("WrongDirection", game, false);
		ui.NitroStateSprite = Add<UI2DSprite>("NitroState", game);
		ui.NitroSprite = Add<UI2DSprite>("NitroGlow", game, false);
		ui.SteerControl = Go("SteerControl", game);
		ui.TouchControl = Go("TouchControl", game);
		ui.Tutorial = Add<Tut>("Tutorial", game, false).gameObject;
		// The steering wheel sprite is 120 high and is dragged through the race camera.
		var wheel = Add<UI2DSprite>("Wheel", ui.SteerControl);
		wheel.height = 120;
		wheel.gameObject.AddComponent<MouseDrag>().Cam = cam.GetComponent<Camera>();
		Add<ArrowSteers>("Left", ui.SteerControl);
		Add<ArrowSteers>("Right", ui.SteerControl);
		// Both touch buttons are NitroSprite. Only Nitro has nitro set, so Brake keeps the
		// default.
		Add<NitroSprite>("Nitro", ui.SteerControl).nitro = true;
		Add<NitroSprite>("Brake", ui.SteerControl);
		// The win and game over windows start hidden. Both have Play Again and Menu buttons, so a
		// lookup by name gets the one in the window shown.
		var win = ui.WinWindow = Go("WinWindow", ui.gameObject, false);
		ui.First = Go("First", win, false);
		ui.Second = Go("Second", win, false);
		ui.Third = Go("Third", win, false);
		foreach (var name in new[] { "Play Again", "Menu", "Rate" }) Button(name, win, ui, "ButtonClicks");
		var over = ui.GameOverWindow = Go("GameOverWindow", ui.gameObject, false);
		foreach (var name in new[] { "Play Again", "Menu" }) Button(name, over, ui, "ButtonClicks");

		// An off-road strip tagged OffRoad, spanning x 15 to 25 and z 0 to 200.
		Box(Go("OffRoad", null, true, "OffRoad"), V(10, 2, 200)).transform.position = V(20, 0, 100);
		// The brake and boost zones share a 16 by 2 by 4 collider at the origin. Only the boost
		// zone's force is set, to 500.
		Add<ForceBrake>("BrakeZone").gameObject.AddComponent<Collider>().size = V(16, 2, 4);
		var boost = Add<ForceBrake>("BoostZone");
		boost.Force = 500;
		boost.gameObject.AddComponent<Collider>().size = V(16, 2, 4);

		// Three AI car prefabs, with top speeds 40, 45 and 50, are made in every mode, but only
		// Classic and Knockdown pass them to their managers.
		var aiCars = new List<GameObject> { AiCar("Blue", 40), AiCar("Green", 45), AiCar("Yellow", 50) };
		switch (type)
		{
			case GameType.Classic:
				var classic = Add<ClassicRaceManager>("RaceManager");
				classic.AiCars = aiCars;
				classic.PlacesLabel = ui.PlaceLabel;
				// The lap line is 16 wide at z 195, past the last path point at z 190. The time
				// trial end below sits at the same place.
				Box(Add<LapTrigger>("LapTrigger").gameObject, V(16, 2, 1)).transform.position = V(0, 0, 195);
				break;
			case GameType.TimeTrial:
				Add<TimeTrialManager>("RaceManager");
				Box(Go("TimeTrialEnd", null, true, "TimeTrialEnd"), V(16, 2, 1)).transform.position = V(0, 0, 195);
				break;
			case GameType.Drift:
				Add<DriftManager>("RaceManager");
				break;
			case GameType.KnockDown:
				var knockdown = Add<KnockdownManager>("RaceManager");
				knockdown.AiCars = aiCars;
				// The Knockdown manager gets a limit of 6 cars.
				knockdown.MaxcarsCount = 6;
				break;
		}
	}
}
