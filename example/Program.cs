/*
 * Plays a whole session headless. The compose hook counts each scene load and resets the per-scene
 * tracking. The loop steps Engine.Frame at 1/60 s for at most 18000 frames (300 seconds) and skips
 * any frame that composed a scene. On the title the player presses Play, and on the world map it
 * logs the nodes and touches node 1. In any other scene Stage steers the fish by touches and sends
 * the trigger messages. Only reaching scene 2 gives exit code 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The start: plays the engine's part (60 frames a second, and the overlaps its physics would
// detect) and a player's, from the title through the tutorial and the world map to stage 2.
int loads = 0, acted = 0, seenPearls = 0;
string seenText = null;
bool cleared = false;
HashSet<Object> told = new HashSet<Object>();
Engine.scenes = Scenes.list;
// Runs on every load. Clearing told, seenPearls and cleared means each stage starts with no
// overlaps sent, a pearl count of 0 and the clear popup not yet handled.
Engine.compose = name => {
	Console.WriteLine("== scene " + name);
	loads++;
	told.Clear();
	seenPearls = 0;
	cleared = false;
	Scenes.Compose(name);
};
Application.LoadLevel(0);
Engine.Frame(0);
for (int frame = 0; frame < 60 * 300 && Application.loadedLevelName != "2"; frame++) {
	int load = loads;
	Engine.Frame(1 / 60f);
	// A changed count means this frame composed a new scene, so the player acts from the next
	// frame, where first is then true.
	if (load != loads) {
		continue;
	}
	string scene = Application.loadedLevelName;
	bool first = acted != loads;
	acted = loads;
	if (scene == "title" && first) {
		Console.WriteLine("player presses Play");
		Object.FindObjectOfType<UITitleScript>().Play();
	}
	else if (scene == "world" && first) {
		Console.WriteLine("nodes: " + string.Join(" ", Object.FindObjectsOfType<NodeScript>().Select(n => n.name + (n.isLock() ? ":locked" : ":open(" + n.GetPearl() + ")"))));
		Console.WriteLine("pearl total: " + Object.FindObjectOfType<UIWorldScript>().pearl.text);
		Console.WriteLine("player touches node 1");
		Object.FindObjectsOfType<NodeScript>().First(n => n.name == "1").Touch();
	}
	else if (scene != "title" && scene != "world") {
		Stage(scene, first);
	}
}
Console.WriteLine("== scene " + Application.loadedLevelName + ": the session is over");
return Application.loadedLevelName == "2" ? 0 : 1;

void Stage(string scene, bool first) {
	UIGameScript ui = Object.FindObjectOfType<UIGameScript>();
	FishControllerScript fish = Object.FindObjectOfType<FishControllerScript>();
	TutorialScript tutorial = Object.FindObjectOfType<TutorialScript>();
	if (first) {
		Console.WriteLine(ui.stageNumber.gameObject.activeSelf ? "HUD label: " + ui.stageNumber.text : "HUD label hidden");
	}
	if (tutorial != null && tutorial.text.text != seenText) {
		seenText = tutorial.text.text;
		Console.WriteLine("tutorial text: " + (seenText == "" ? "(cleared)" : seenText));
	}
	if (ui.GetPearlCount() != seenPearls) {
		seenPearls = ui.GetPearlCount();
		Console.WriteLine("HUD pearls: " + seenPearls);
	}
	if (ui.clearPopup.gameObject.activeSelf) {
		if (!cleared) {
			cleared = true;
			Console.WriteLine("clear popup, pearls: " + ui.pearl.Count(p => p.gameObject.activeSelf) + "/3");
			if (tutorial == null) {
				Console.WriteLine("saved: openStage " + CryptoPlayerPrefs.GetInt("openStage", 0) + ", pearls of stage " + scene + " " + CryptoPlayerPrefs.GetInt("pearl" + scene, 0));
			}
			Console.WriteLine("player presses Next");
			ui.Next();
		}
		return;
	}

	// Steers by touching the side it has to turn to.
	Vector3? target = null;
	ItemScript pearl = Object.FindObjectOfType<ItemScript>();
	if (tutorial != null && tutorial.step < 3) {
		Touch(tutorial.step == 1 ? -1 : tutorial.step == 2 ? 1 : 0);
	}
	else {
		// Targets in order: goal1 at tutorial step 3, then any pearl left, then the turtle while
		// the step is below 5, then the finish.
		target = tutorial != null && tutorial.step == 3 ? tutorial.goal1.position
			: pearl != null ? pearl.transform.position
			: tutorial != null && tutorial.step < 5 ? Object.FindObjectOfType<TurtleAIGuideScript>().transform.position
			: Object.FindObjectOfType<FinishScript>().transform.position;
		Vector3 to = target.Value - fish.transform.position;
		// Bearing to the target less the fish's z angle and 90, so a fish at angle 0 counts as
		// facing +y.
		float turn = Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg - fish.transform.eulerAngles.z - 90;
		// Wraps into -180..180. The +540 comes after % because C# % keeps the sign of the left
		// side; for example 270 gives (270 + 540) % 360 - 180 = -90.
		turn = ((turn % 360) + 540) % 360 - 180;
		Touch(turn > 0 ? -1 : 1);
	}

	// The overlaps the engine's physics would detect.
	foreach (Component other in Object.FindObjectsOfType<ItemScript>().Cast<Component>().Concat(Object.FindObjectsOfType<FinishScript>())) {
		// told.Add is false for an object already told this scene, so each overlap is sent once,
		// to both sides.
		if ((other.transform.position - fish.transform.position).magnitude < 1 && told.Add(other)) {
			other.gameObject.SendMessage("OnTriggerEnter2D", fish.GetComponent<Collider2D>());
			fish.gameObject.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
		}
	}
}

// Side 0 clears the touches. -1 or 1 holds one moving touch 100 pixels in from the left or right
// edge.
void Touch(int side) {
	if (side == 0) {
		Input.SetTouches();
	}
	else {
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(side < 0 ? 100 : Screen.width - 100, 300) });
	}
}
