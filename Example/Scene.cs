// The engine's part of the scene: builds the game's one scene with its components and Inspector values.
using System.Linq;
using Dreamteck.Splines;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	public const string AppIdentifier = "com.example.ballgame";

	public static void Load(string camera = "DungeonCamera")
	{
		// Clearing the engine first lets Load run again on a fresh scene; it also rereads
		// PlayerPrefs from its file.
		Engine.Reset();
		Application.identifier = AppIdentifier;
		var scripts = new GameObject("Scripts");
		// The Scripts object is active, so each AddComponent here runs that script's Awake at
		// once, before the fields below are filled in.
		var game = scripts.AddComponent<GameManager>();
		var ads = scripts.AddComponent<AdManager>();
		var rate = scripts.AddComponent<RateUs>();
		var house = scripts.AddComponent<AdvertisementManager>();
		var skins = scripts.AddComponent<SkinManager>();
		skins.skins = new[] { "white", "red", "gold" }.Select(n => new Skin { mat = new Material { name = n } }).ToArray();
		var security = scripts.AddComponent<SecurityManager>();
		security.scriptsGameObject = scripts;
		security.appIdentifier = AppIdentifier;

		var road = new GameObject("Spline");
		// The points are set before the ObjectController exists, so no wall copies are placed yet.
		// The road drops 2 in y for every 5 in x.
		road.AddComponent<SplineComputer>().SetPoints(new[] { new SplinePoint(new Vector3(0, 0, 0)), new SplinePoint(new Vector3(5, -2, 0)), new SplinePoint(new Vector3(10, -4, 0)) }, SplineComputer.Space.World);
		// The wall stays an inactive template; the controller switches on its copies as it spawns
		// them.
		var wall = Add("scorewall", road.transform, false);
		wall.AddComponent<ScoreWallScript>().text = Add<TextMeshPro>("number", wall.transform).gameObject;
		road.AddComponent<ObjectController>().objects = new[] { wall };
		var control = road.AddComponent<MySplineControl>();

		var ball = new GameObject("Ball");
		ball.AddComponent<Rigidbody>().isKinematic = true;
		ball.AddComponent<MeshRenderer>().material = skins.skins[0].mat;
		ball.AddComponent<SphereScript>().spline = road;
		control.sphere = ball;
		control.wall = wall;

		var view = new GameObject("Camera");
		view.transform.position = new Vector3(0, 6, -10);
		// The camera script is looked up by name in the game's assembly; an unknown name gives
		// null and falls back to DungeonCamera.
		var script = view.AddComponent(typeof(GameManager).Assembly.GetType(camera) ?? typeof(DungeonCamera));
		// Whatever script is chosen must have a public field named target, which receives the
		// ball.
		script.GetType().GetField("target").SetValue(script, ball);

		var canvas = new GameObject("Canvas").transform;
		game.player = ball;
		game.roadMaker = road;
		game.scoreText = Add<TextMeshProUGUI>("score", canvas).gameObject;
		game.moneyText = Add<TextMeshProUGUI>("coins", canvas).gameObject;
		game.startPanel = Add("startpanel", canvas);
		Button("customize", game.startPanel, game.clickedCustomize);
		Button("testads", game.startPanel, ads.TestHeyzap);
		Button("ad", game.startPanel, house.ShowAd);
		game.endPanel = Add("endpanel", canvas, false);
		Add<TextMeshProUGUI>("best", game.endPanel.transform);
		Add<TextMeshProUGUI>("score", game.endPanel.transform);
		game.contButton = Button("continue", game.endPanel, game.clickedContinue);
		// The continue button starts hidden even inside the end panel.
		game.contButton.SetActive(false);
		// The end panel is inactive, so ReviveButtonScript's Awake waits until the panel and the
		// button are both shown.
		game.contButton.AddComponent<ReviveButtonScript>().text = Add<TextMeshProUGUI>("count", game.contButton.transform).gameObject;
		game.skinspanel = Add("skinspanel", canvas, false);
		for (int i = 0; i < skins.skins.Length; i++)
		{
			// Copying i into id and price gives each lambda its own values: skin 0 costs 0, skin 1
			// costs 100 and skin 2 costs 200.
			int id = i, price = 100 * i;
			Button("buy" + i, game.skinspanel, () => game.purchaseSkin(price)).AddComponent<Text>().text = "buy for " + price;
			Button("skin" + i, game.skinspanel, () => game.setBallSkin(id)).AddComponent<Text>().text = skins.skins[i].mat.name;
		}

		rate.RateUsPanel = Add("ratepanel", canvas, false);
		rate.androidPopUp = Add("android", rate.RateUsPanel.transform, false);
		rate.iosPopUp = Add("ios", rate.RateUsPanel.transform, false);
		rate.iosTitle = Add<Text>("title", rate.iosPopUp.transform);
		rate.iosBody = Add<Text>("body", rate.iosPopUp.transform);
		// The values 1, -1 and 0 match the order no, later, yes, which Program's rate command
		// indexes with -1, 0 and 1.
		rate.iosYes = Button("yes", rate.iosPopUp, () => rate.OnRatePopUpClose(1)).AddComponent<Text>();
		rate.iosNo = Button("no", rate.iosPopUp, () => rate.OnRatePopUpClose(-1)).AddComponent<Text>();
		rate.iosLater = Button("later", rate.iosPopUp, () => rate.OnRatePopUpClose(0)).AddComponent<Text>();

		house.parent = Add("adpanel", canvas, false);
		house.image = Button("banner", house.parent, null).AddComponent<Image>();
		// This 600x300 size is what the console report prints for the banner once it has a sprite.
		house.image.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 300);
		Button("close", house.parent, house.CloseAd);
		var icons = Add("iconpanel", canvas, false);
		// The icon sits under a frame inside the hidden icon panel and is hidden itself.
		house.miniIcon = Button("icon", Add("frame", icons.transform), null).AddComponent<RawImage>();
		house.miniIcon.gameObject.SetActive(false);
		house.iconText = Add<Text>("icontext", icons.transform);
		house.iconText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Parenting happens before SetActive, so activeInHierarchy already follows the parent chain
	/// when components are added later.
	/// </summary>
	static GameObject Add(string name, Transform parent, bool active = true)
	{
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// The child is always created active, but it counts as active only when its parents are.
	/// </summary>
	static T Add<T>(string name, Transform parent) where T : Component, new() => Add(name, parent).AddComponent<T>();

	// A button wired in the Inspector to what it calls; the house ad wires its own.
	static GameObject Button(string name, GameObject parent, System.Action click)
	{
		var g = Add(name, parent.transform);
		var button = g.AddComponent<Button>();
		if (click != null)
			button.onClick.AddListener(click);
		return g;
	}
}
