// The start: loads the scene, then turns each typed line into a tap, a button or an input of the game,
// runs the frames and prints what the screen shows. Arguments: a camera script, the host's app identifier.
using System;
using System.Linq;
using Heyzap;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The first argument names the camera script; Scene.Load resolves it by type name and uses
// DungeonCamera when no type matches.
Scene.Load(args.Length > 0 ? args[0] : "DungeonCamera");
// Load sets its own app identifier, so the second argument only holds because it is applied after
// Load.
if (args.Length > 1)
	Application.identifier = args[1];
// At 0.02 seconds a frame this runs five frames, so the Start methods of the active scripts run
// before the first report.
Engine.Run(0.1f);
Show();
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
{
	string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (word.Length == 0)
		continue;
	try
	{
		// Words naming a button become its path under Canvas. For rate, -1, 0 and 1 pick no, later
		// and yes. A 2 indexes past the array and ends in the catch below, as a missing number
		// does.
		string button = word[0] switch
		{
			"continue" or "skipad" => "endpanel/continue",
			"customize" => "startpanel/customize",
			"testads" => "startpanel/testads",
			"ad" => "startpanel/ad",
			"buy" => "skinspanel/buy" + int.Parse(word[1]),
			"skin" => "skinspanel/skin" + int.Parse(word[1]),
			"rate" => "ratepanel/ios/" + new[] { "no", "later", "yes" }[int.Parse(word[1]) + 1],
			"clickad" => "adpanel/banner",
			"closead" => "adpanel/close",
			"icon" => "iconpanel/frame/icon",
			_ => null
		};
		// This is set on every command, so only the command that shows a rewarded ad decides
		// whether the ad is cut short.
		HZIncentivizedAd.closedEarly = word[0] == "skipad";
		if (word[0] == "tap")
			GameManager.instance.clickedSpace();
		else if (word[0] == "steer")
			Input.axes["Mouse X"] = float.Parse(word[1]);
		else if (word[0] == "wait")
			Engine.Run(float.Parse(word[1]));
		else if (button == null)
		{
			Console.WriteLine("commands: tap, continue, skipad, customize, buy N, skin N, rate -1|0|1, ad, clickad, closead, icon, testads, steer X, wait SECONDS");
			// Unknown words skip the frame run and the report.
			continue;
		}
		else if (GameObject.Find("Canvas/" + button) is GameObject shown)
			shown.GetComponent<Button>().onClick.Invoke();
		else
			Console.WriteLine(button + " is not on the screen");
	}
	catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
	{
		Console.WriteLine($"'{line}': a number is missing or out of range");
		continue;
	}
	Engine.Run(0.1f);
	Show();
}
if (Engine.quit)
	Console.WriteLine("the app quit");

static void Show()
{
	if (Engine.quit)
		return;
	var game = GameManager.instance;
	int walls = MySplineControl.instance.wallQuads.Count(w => w != null && w.activeSelf);
	Console.WriteLine($"state {game.gameState}, score {game.score}, coins {game.dynamicMoney}, best {PlayerPrefs.GetInt("bestNew")}, walls shown {walls}, ball {game.player.GetComponent<MeshRenderer>().material.name} at {game.player.transform.position}, camera {GameObject.Find("Camera").transform.position}");
	Console.WriteLine("on screen: " + string.Join(", ", Engine.objects.Where(g => g.activeInHierarchy && Path(g.transform).StartsWith("Canvas/")).Select(Describe)));
}

static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

static string Describe(GameObject g)
{
	string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TMP_Text>()?.text;
	var size = g.GetComponent<RectTransform>().sizeDelta;
	// Substring(7) drops the leading "Canvas/"; the size is printed only for objects whose Image
	// has a sprite.
	return Path(g.transform).Substring(7) + (text != null ? $" \"{text}\"" : "") + (g.GetComponent<Image>()?.sprite != null ? $" [{size.x:F0}x{size.y:F0}]" : "");
}
