using UnityEngine;

// The test run's own entry: `Tests.dll close title|world` plays the close popup's Okay in a child
// process, since it ends the program.
public static class Program {
	public static void Main(string[] args) {
		Engine.scenes = Scenes.list;
		Engine.compose = Scenes.Compose;
		Application.LoadLevelAsync(args[1]);
		Engine.Frame(0);
		System.Console.WriteLine("shown");
		if (args[1] == "title") {
			Object.FindObjectOfType<UITitleScript>().ClosePopupOkay();
		}
		else {
			Object.FindObjectOfType<UIWorldScript>().ClosePopupOkay();
		}
		System.Console.WriteLine("still running");
	}
}
