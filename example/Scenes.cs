/*
 * Builds each scene by name under one root that stays inactive until the end of Compose. A camera
 * tagged MainCamera at z -10 and a Fade object go into every scene, then Title, World or Stage
 * adds the rest, with Tutorial called from Stage. The helpers share the static root, so Trigger
 * and every object parented to it rely on Compose having set it first. Add also fixes an object's
 * starting active state, and the fixed coordinates below are the points Program steers the fish
 * between.
 */
using UnityEngine;
using UnityEngine.UI;

// The build's scenes, composed from the game's scripts as the engine would load them: each is
// built inactive, its fields set, then woken.
public static class Scenes {
	/// <summary>
	/// Index order matters: LoadLevel(0) loads the title, indices 1 to 30 are stages 1 to 30, 31 is
	/// the world map and 32 the tutorial.
	/// </summary>
	public static readonly string[] list = BuildList();

	static Transform root;

	static string[] BuildList() {
		string[] names = new string[33];
		names[0] = "title";
		for (int i = 1; i <= 30; i++) {
			names[i] = i.ToString();
		}
		names[31] = "world";
		names[32] = "tutorial";
		return names;
	}

	public static void Compose(string name) {
		root = new GameObject(name).transform;
		root.gameObject.SetActive(false);
		// Camera.main looks for this tag among active objects, so it finds the camera only once
		// the root is activated.
		GameObject camera = Make("Main Camera", root, 0, 0, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Make("Fade", root).AddComponent<Animator>().gameObject.AddComponent<FadeInOut>();
		if (name == "title") {
			Title();
		}
		else if (name == "world") {
			World(camera);
		}
		else {
			Stage(name, camera);
		}
		root.gameObject.SetActive(true);
	}

	static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// The active state is set before the component is added, so passing false makes a popup or
	/// group start hidden.
	/// </summary>
	static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new() {
		GameObject g = Make(name, parent);
		g.SetActive(active);
		return g.AddComponent<T>();
	}

	/// <summary>
	/// Always placed under root. Its Collider2D is what Program passes in the OnTriggerEnter2D
	/// messages.
	/// </summary>
	static T Trigger<T>(string name, float x, float y) where T : Component, new() {
		GameObject g = Make(name, root, x, y);
		g.AddComponent<Collider2D>();
		return g.AddComponent<T>();
	}

	static Image[] Images(string name, Transform parent, int count) {
		Image[] images = new Image[count];
		for (int i = 0; i < count; i++) {
			images[i] = Add<Image>(name + i, parent);
		}
		return images;
	}

	static void Title() {
		UITitleScript ui = Make("UI", root).AddComponent<UITitleScript>();
		ui.startText = Add<Text>("Start", ui.transform);
		ui.localNameText = Add<Text>("LocalName", ui.transform);
		ui.chinese = Add<CanvasGroup>("Chinese", ui.transform, false);
		ui.closePopup = Add<Image>("ClosePopup", ui.transform, false);
	}

	static void World(GameObject camera) {
		StageController map = camera.AddComponent<StageController>();
		map.lLimit = Make("LeftLimit", root, -4).transform;
		map.rLimit = Make("RightLimit", root, 62).transform;
		map.focus = Make("Focus", root).transform;
		map.nodeList = Make("Nodes", root).transform;
		// Nodes named 1 to 30, 2 units apart: node i sits at x = 2 * (i - 1), so node 30 sits at
		// 58, inside the limits at -4 and 62.
		for (int i = 1; i <= 30; i++) {
			NodeScript node = Add<Image>(i.ToString(), map.nodeList).gameObject.AddComponent<NodeScript>();
			node.transform.localPosition = new Vector3(2 * (i - 1), 0, 0);
			node.lockNode = new Sprite();
			node.unlockNode = new Sprite();
			node.label = Add<Text>("Label", node.transform);
			node.slot = Make("Slot", node.transform).transform;
			node.pearl = new Transform[] { Make("Pearl0", node.slot).transform, Make("Pearl1", node.slot).transform, Make("Pearl2", node.slot).transform };
		}
		// The popup starts hidden, and its three sub-popups are also hidden on their own.
		map.popup = Make("Popup", root);
		map.popup.SetActive(false);
		map.pearlLabel = Add<Text>("PearlLabel", map.popup.transform);
		map.morePopup = Add<Image>("MorePopup", map.popup.transform, false);
		map.unlockPopup = Add<Image>("UnlockPopup", map.popup.transform, false);
		map.reviewPopup = Add<Image>("ReviewPopup", map.popup.transform, false);

		GameObject canvas = Make("UI", root);
		canvas.AddComponent<Animator>();
		UIWorldScript ui = canvas.AddComponent<UIWorldScript>();
		ui.settingBtn = new Button[6];
		for (int i = 0; i < 6; i++) {
			ui.settingBtn[i] = Add<Button>("Setting" + i, canvas.transform);
			ui.settingBtn[i].interactable = false;
		}
		ui.pearl = Add<Text>("Pearls", canvas.transform);
		ui.closePopup = Add<Image>("ClosePopup", Make("ClosePanel", canvas.transform).transform);
		ui.closePopup.transform.parent.gameObject.SetActive(false);
		ui.closePopup.gameObject.SetActive(false);
		Theme2 theme = Add<Image>("Theme2", canvas.transform).gameObject.AddComponent<Theme2>();
		theme.lockImg = new Sprite();
		theme.unlockImg = new Sprite();
	}

	static void Stage(string name, GameObject camera) {
		camera.AddComponent<ForwardCameraScript>();
		Make("Navigation", root).AddComponent<PolyNav2D>();

		// The player fish starts at the origin. This same object is passed to Engine.Prefab and
		// set as the start point's fishPrefab.
		GameObject fish = Fish("Fish", root);
		fish.tag = "Player";
		FishControllerScript controller = fish.AddComponent<FishControllerScript>();
		controller.maxVelocity = 2;
		controller.maxTorque = 300;
		controller.particle = Add<ParticleSystem>("Bubbles", fish.transform);
		Engine.Prefab(fish);
		StartPointScript start = Make("StartPoint", root).AddComponent<StartPointScript>();
		start.fishPrefab = fish;

		GameObject hud = Make("HUD", root);
		hud.AddComponent<Animator>();
		UIGameScript ui = hud.AddComponent<UIGameScript>();
		ui.pauseButton = Add<Button>("Pause", hud.transform);
		ui.pearlPanel = Make("PearlPanel", hud.transform).transform;
		ui.pearlSlot = Images("Slot", ui.pearlPanel, 3);
		ui.stageNumber = Add<Text>("StageNumber", hud.transform);
		ui.stageNumber.text = "Stage";
		ui.pausePopup = Add<Image>("PausePopup", hud.transform, false);
		ui.overPopup = Add<Image>("OverPopup", hud.transform, false);
		ui.clearPopup = Add<Image>("ClearPopup", hud.transform, false);
		// Program counts the active ones of these three as the pearls won.
		ui.pearl = Images("Pearl", ui.clearPopup.transform, 3);
		foreach (Image slot in ui.pearlSlot) {
			slot.gameObject.SetActive(false);
		}

		// The tutorial places its own pearls and finish. Any other stage gets one pearl at (0, 4)
		// and the finish at (3, 8), both beyond Program's 1-unit overlap from the fish's start.
		if (name == "tutorial") {
			Tutorial(hud.transform);
		}
		else {
			Trigger<ItemScript>("Pearl", 0, 4);
			Trigger<FinishScript>("Finish", 3, 8);
		}
		// Only stage 1 has an enemy: a shark at (6, -6), given a two-point path from (-6, -6) to
		// (6, -6).
		if (name == "1") {
			GameObject enemy = Fish("Shark", root, 6, -6);
			enemy.tag = "Enemy";
			FishMoveScript mover = enemy.AddComponent<FishMoveScript>();
			mover.maxVelocity = 1;
			mover.maxTorque = 200;
			FishAIChaseScript chase = enemy.AddComponent<FishAIChaseScript>();
			chase.sensible = true;
			chase.returnable = true;
			chase.path = new Transform[] { Make("Patrol0", root, -6, -6).transform, Make("Patrol1", root, 6, -6).transform };
		}
	}

	// A fish's body: its head with the body and the tail behind it.
	static GameObject Fish(string name, Transform parent, float x = 0, float y = 0) {
		GameObject fish = Make(name, parent, x, y);
		Rigidbody2D body = fish.AddComponent<Rigidbody2D>();
		body.mass = 0.1f;
		// With the stub's Step, drag 2 divides the speed by 1 + 2 * dt each step when no force
		// acts.
		body.drag = 2;
		body.angularDrag = 5;
		fish.AddComponent<Collider2D>();
		fish.AddComponent<HingeJoint2D>();
		fish.AddComponent<Animator>();
		// Body and tail sit 0.4 and 0.8 units behind the head along its local -y.
		GameObject fishBody = Make("Fish_Body", fish.transform, 0, -0.4f);
		fishBody.AddComponent<Rigidbody2D>();
		fishBody.AddComponent<HingeJoint2D>();
		fishBody.AddComponent<Animator>();
		Add<Animator>("Fish_Tail", fish.transform).transform.localPosition = new Vector3(0, -0.8f, 0);
		return fish;
	}

	static void Tutorial(Transform hud) {
		// Program steers toward goal1 at (6, 8) during tutorial step 3.
		TutorialScript tutorial = Make("Tutorial", root).AddComponent<TutorialScript>();
		tutorial.goal1 = Make("Goal1", root, 6, 8).transform;
		tutorial.imgMoveL = Add<Image>("MoveL", hud);
		tutorial.imgMoveR = Add<Image>("MoveR", hud);
		tutorial.imgDir = Add<Image>("Direction", hud);
		tutorial.text = Add<Text>("Guide", hud);
		tutorial.dirSprite = new Sprite[] { new Sprite(), new Sprite(), new Sprite() };

		GameObject turtle = Make("Turtle", root, 8, 12);
		Rigidbody2D body = turtle.AddComponent<Rigidbody2D>();
		body.mass = 0.1f;
		body.drag = 2;
		turtle.AddComponent<Animator>();
		TurtleMoveScript mover = turtle.AddComponent<TurtleMoveScript>();
		mover.maxVelocity = 1.5f;
		mover.maxTorque = 180;
		TurtleAIGuideScript guide = turtle.AddComponent<TurtleAIGuideScript>();
		guide.loop = 1;
		// The three pearls lie exactly on Path0 to Path2, so the guide's path runs through them.
		guide.pearl = new Transform[] { Trigger<ItemScript>("Pearl0", 10, 14).transform, Trigger<ItemScript>("Pearl1", 14, 16).transform, Trigger<ItemScript>("Pearl2", 18, 14).transform };
		guide.path = new Transform[] { Make("Path0", root, 10, 14).transform, Make("Path1", root, 14, 16).transform, Make("Path2", root, 18, 14).transform, Make("Path3", root, 20, 11).transform };
		Trigger<FinishScript>("Finish", 22, 8);
	}
}
