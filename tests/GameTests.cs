/*
 * Drives the whole ball game through its scene with xunit, one fresh app start per test. The saved
 * values sit in a temp file that PlayerPrefs reads. A local ad server stub answers all HttpClient
 * traffic. Helpers tap, roll, steer, click canvas buttons, and capture console lines that the
 * stubbed services print. Tests run one at a time because they share that file, the static
 * singletons, the Input axes and Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Dreamteck.Splines;
using Heyzap;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the app afresh through the scene, with the saved values it names; the sample ad is served.
public class GameTests
{
	/// <summary>
	/// Start rewrites this file before every scene load, so no saved value carries over unless a
	/// test passes it on.
	/// </summary>
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "ballgame-tests-prefs.txt");

	/// <summary>
	/// Runs once before the first test. It points PlayerPrefs at the temp file and routes
	/// HttpClient through port 18087, where a background AdServer thread serves the sample folder.
	/// It then waits half a second before any test runs.
	/// </summary>
	static GameTests()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:18087");
		new Thread(() => AdServer.Main(new[] { "18087", Path.Combine(AppContext.BaseDirectory, "../../../../stubs/AdServer/sample") })) { IsBackground = true }.Start();
		Thread.Sleep(500);
	}

	/// <summary>
	/// Saved values are newline-separated key=value lines, such as "Money=2\nbestNew=3", and the
	/// empty default means nothing is saved. The camera argument picks the camera variant. Running
	/// 0.1s lets startup finish before GameManager.instance is read.
	/// </summary>
	static GameManager Start(string saved = "", string camera = "DungeonCamera")
	{
		File.WriteAllText(prefs, saved);
		Scene.Load(camera);
		Engine.Run(0.1f);
		return GameManager.instance;
	}

	// Taps and rolls on the middle of the road (no banking drift) for the given time.
	static GameManager Roll(GameManager game, float seconds)
	{
		// With zero drift the ball stays on the middle of the road, so timed runs do not fall off
		// by themselves.
		SphereScript.instance.drift = 0;
		// In the Menu state this tap starts the run.
		game.clickedSpace();
		Engine.Run(seconds);
		return game;
	}

	static void SteerOffTheRoad()
	{
		// A sideways push of 10 held for 0.2s carries the ball off the road, which ends the run.
		Input.axes["Mouse X"] = 10;
		Engine.Run(0.2f);
		// The axis is reset, or every later frame would keep steering.
		Input.axes["Mouse X"] = 0;
	}

	/// <summary>
	/// Paths are relative to Canvas, and onClick is invoked directly rather than through pointer
	/// events.
	/// </summary>
	static void Click(string path) => GameObject.Find("Canvas/" + path).GetComponent<Button>().onClick.Invoke();
	static string Text(GameObject g) => g.GetComponent<TMP_Text>().text;

	static string Output(Action action)
	{
		// Console.Out is swapped and then restored in finally, so a throwing action still leaves
		// the console intact.
		var console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	[Fact]
	public void LoadingBuildsTheRoadNumbersTheWallsAndShowsTheMenu()
	{
		var game = Start("Money=7");
		Assert.Equal(GameState.Menu, game.gameState);
		Assert.True(game.startPanel.activeSelf);
		Assert.Equal("7", Text(game.moneyText));
		// The built road has 800 points and 450 walls numbered 1 to 450, with only the first ten
		// shown. The open count goes from none to 1.
		Assert.Equal(800, GameObject.Find("Spline").GetComponent<SplineComputer>().GetPoints(SplineComputer.Space.World).Length);
		var walls = MySplineControl.instance.wallQuads;
		Assert.Equal(Enumerable.Range(1, 450).Select(n => n.ToString()), walls.Select(w => Text(w.GetComponent<ScoreWallScript>().text)));
		Assert.Equal(Enumerable.Range(0, 450).Select(i => i < 10), walls.Select(w => w.activeSelf));
		Assert.True(AdManager.current.isIncentivizedAvailable());
		Assert.Equal(1, PlayerPrefs.GetInt("gameOpenCount"));
		Assert.NotNull(GameObject.Find("Scripts"));
		Assert.Equal(OneSignal.OSInFocusDisplayOption.Notification, OneSignal.inFocusDisplayType);
	}

	[Fact]
	public void TapStartsTheRun()
	{
		var game = Roll(Start(), 0.5f);
		Assert.Equal(GameState.InGame, game.gameState);
		Assert.False(game.startPanel.activeSelf);
		Assert.False(game.player.GetComponent<Rigidbody>().isKinematic);
		Assert.True(game.player.transform.position.x > 1);
	}

	[Fact]
	public void PassingWallsScoresCoinsAndShowsTheNextWalls()
	{
		var game = Roll(Start("Money=5"), 20);
		Assert.True(game.score > 10);
		Assert.Equal(game.score.ToString(), Text(game.scoreText));
		// Money equals the starting 5 plus the score, so each passed wall adds one coin.
		Assert.Equal((5 + game.score).ToString(), Text(game.moneyText));
		// Index 19 is wall 20, which only shows once the score passes 10 and the next batch of ten
		// opens.
		Assert.True(MySplineControl.instance.wallQuads[19].activeSelf);
	}

	[Fact]
	public void LeavingTheRoadEndsTheRunAndSavesCoinsAndBest()
	{
		var game = Roll(Start("Money=2\nbestNew=3"), 8);
		SteerOffTheRoad();
		int score = game.score;
		var stopped = game.player.transform.position;
		Engine.Run(1);
		Assert.True(score > 3);
		// The position is unchanged after one more second, so the ball stopped when the run ended.
		// The old best of 3 is replaced because the score exceeds it.
		Assert.Equal(stopped, game.player.transform.position);
		Assert.Equal(score, PlayerPrefs.GetInt("bestNew"));
		Assert.Equal(2 + score, PlayerPrefs.GetInt("Money"));
		Assert.Equal(score.ToString(), Text(GameObject.Find("Canvas/endpanel/best")));
		Assert.Equal(score.ToString(), Text(GameObject.Find("Canvas/endpanel/score")));
		Assert.True(game.contButton.activeInHierarchy);
	}

	[Fact]
	public void ContinueButtonCountsDownAndHides()
	{
		var game = Roll(Start(), 1);
		SteerOffTheRoad();
		var count = GameObject.Find("Canvas/endpanel/continue/count");
		// The countdown starts at 5. At 5.8s it reads 0 and the button is still shown, and 0.8s
		// later the button is gone.
		Assert.Equal("5", Text(count));
		Engine.Run(0.5f);
		Assert.True(game.contButton.transform.localScale.x < 1.4f);
		Engine.Run(5.3f);
		Assert.Equal("0", Text(count));
		Assert.True(game.contButton.activeSelf);
		Engine.Run(0.8f);
		Assert.False(game.contButton.activeSelf);
	}

	[Fact]
	public void ContinueAfterTheRewardedAdPutsTheBallAtTheLastWallOnce()
	{
		var game = Roll(Start(), 8);
		SteerOffTheRoad();
		// Score n means walls 1 to n were passed, so index n-1 is the last wall passed.
		var wall = MySplineControl.instance.wallQuads[game.score - 1].transform.position;
		Assert.Contains("rewarded ad", Output(() => Click("endpanel/continue")));
		Engine.Run(0.1f);
		Assert.Equal(GameState.InGame, game.gameState);
		Assert.False(game.endPanel.activeSelf);
		var back = game.player.transform.position;
		Assert.True(Vector3.Distance(wall, back) < 1);
		Roll(game, 0.5f);
		Assert.NotEqual(back, game.player.transform.position);
		SteerOffTheRoad();
		// A second fall in the same run offers no continue, and calling clickedContinue directly
		// leaves the game in EndMenu.
		Assert.False(game.contButton.activeInHierarchy);
		game.clickedContinue();
		Assert.Equal(GameState.EndMenu, game.gameState);
	}

	[Fact]
	public void ClosingTheRewardedAdEarlyGivesNoContinueButTheNextRunOffersItAgain()
	{
		var game = Roll(Start(), 1);
		SteerOffTheRoad();
		// The stub's static flag is cleared in finally so later tests see normal ad closes.
		HZIncentivizedAd.closedEarly = true;
		try { Click("endpanel/continue"); }
		finally { HZIncentivizedAd.closedEarly = false; }
		Engine.Run(0.1f);
		Assert.Equal(GameState.EndMenu, game.gameState);
		game.clickedSpace();
		Roll(game, 1);
		SteerOffTheRoad();
		// A new run offers continue again after the ad was closed early.
		Assert.True(game.contButton.activeInHierarchy);
	}

	[Fact]
	public void TapAfterARunMakesANewRoadAndGoesBackToTheMenu()
	{
		var game = Roll(Start(), 15);
		var spline = GameObject.Find("Spline").GetComponent<SplineComputer>();
		var road = spline.GetPoints(SplineComputer.Space.World);
		SteerOffTheRoad();
		// Only about 15 seconds have passed since start, under the 30-second interstitial wait, so
		// this tap shows no ad.
		Assert.DoesNotContain("interstitial", Output(game.clickedSpace));
		Engine.Run(0.1f);
		Assert.Equal(GameState.Menu, game.gameState);
		Assert.Equal("0", Text(game.scoreText));
		Assert.Equal(0, SphereScript.instance.speedFactor);
		Assert.True(game.startPanel.activeSelf);
		Assert.False(game.endPanel.activeSelf);
		// The ball goes back to the first point of the road captured before the reset, while the
		// rest of the road is rebuilt differently.
		Assert.Equal(road[0].position, game.player.transform.position);
		Assert.NotEqual(road.Select(p => p.position), spline.GetPoints(SplineComputer.Space.World).Select(p => p.position));
		Assert.Equal(Enumerable.Range(0, 450).Select(i => i < 10), MySplineControl.instance.wallQuads.Select(w => w.activeSelf));
	}

	[Fact]
	public void RateUsPopupOnTheThirdOpenAndYesOpensTheStore()
	{
		// The saved count of 2 becomes 3 on this load.
		var game = Roll(Start("gameOpenCount=2"), 1);
		SteerOffTheRoad();
		game.clickedSpace();
		Assert.True(RateUs.instance.iosPopUp.activeInHierarchy);
		Assert.Equal("Like this game?", RateUs.instance.iosTitle.text);
		Assert.Contains("[browser] opens https://", Output(() => Click("ratepanel/ios/yes")));
		Assert.False(RateUs.instance.RateUsPanel.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("isRate"));
	}

	[Fact]
	public void RateUsAsksFromTheThirdOpenOnceARunUntilAnswered()
	{
		Start("gameOpenCount=1");
		// At open 2 no popup shows. At open 3, "later" closes the popup and a second GameOver in
		// the same run stays silent.
		RateUs.instance.GameOver();
		Assert.False(RateUs.instance.RateUsPanel.activeSelf);
		Start("gameOpenCount=2");
		RateUs.instance.GameOver();
		Click("ratepanel/ios/later");
		RateUs.instance.GameOver();
		Assert.False(RateUs.instance.RateUsPanel.activeSelf);
		// Restarting from the current file keeps the saved values and raises the count again, so
		// the popup returns. After "no" is answered, the next start shows nothing.
		Start(File.ReadAllText(prefs));
		RateUs.instance.GameOver();
		Click("ratepanel/ios/no");
		Start(File.ReadAllText(prefs));
		RateUs.instance.GameOver();
		Assert.False(RateUs.instance.RateUsPanel.activeSelf);
	}

	[Fact]
	public void SkinsAreBoughtAndPutOnTheBall()
	{
		var game = Start("Money=250");
		Click("startpanel/customize");
		Assert.True(game.skinspanel.activeSelf);
		Click("skinspanel/buy2");
		// 250 minus the 200 price of skin 2 leaves 50.
		Assert.Equal("50", Text(game.moneyText));
		Assert.Equal(50, PlayerPrefs.GetInt("Money"));
		Click("skinspanel/skin2");
		Assert.Same(SkinManager.instance.skins[2].mat, game.player.GetComponent<MeshRenderer>().material);
		Assert.False(game.skinspanel.activeSelf);
	}

	[Fact]
	public void HouseAdShowsBannerAndIconThatOpenItsPage()
	{
		Start();
		var house = AdvertisementManager.instance;
		Assert.True(house.parent.activeSelf);
		// The expected height 600*90/728 ≈ 74.18 is a 728 by 90 shape scaled to a 600 width.
		Assert.Equal(600 * 90 / 728f, house.image.GetComponent<RectTransform>().sizeDelta.y, 2);
		Assert.Equal("Play Sample Game", house.iconText.text);
		Assert.Contains("opens https://games.example.com/sample-game", Output(() => Click("iconpanel/frame/icon")));
		Assert.Contains("opens https://games.example.com/sample-game", Output(() => Click("adpanel/banner")));
		Assert.False(house.parent.activeSelf);
		Click("startpanel/ad");
		Click("adpanel/close");
		Assert.False(house.parent.activeSelf);
	}

	[Fact]
	public void TestAdsButtonOpensTheMediationTestSuite()
	{
		Start();
		Assert.Contains("mediation test suite", Output(() => Click("startpanel/testads")));
	}

	[Fact]
	public void AnotherAppIdentifierQuits()
	{
		File.WriteAllText(prefs, "");
		Scene.Load();
		// The identifier changes after the load but before the first frame, so the startup check
		// sees it and quits, and the Scripts object is removed.
		Application.identifier = "com.example.copy";
		Engine.Run(0.1f);
		Assert.True(Engine.quit);
		Assert.Null(GameObject.Find("Scripts"));
	}

	[Theory]
	[InlineData("DungeonCamera", 0, 6, -10)]
	[InlineData("FollowCamera", -10, 6, 0)]
	[InlineData("LookAtCamera", -50, 26, -15)]
	[InlineData("MouseAimCamera", -10, 6, 0)]
	public void CamerasFollowTheBall(string camera, float x, float y, float z)
	{
		var ball = Start(camera: camera).player.transform;
		var view = GameObject.Find("Camera").transform;
		// FollowCamera's ball is turned 90 degrees, so its offset (-10,6,0) is taken in the turned
		// frame. MouseAimCamera gets 0.36s of mouse input. Ten seconds lets each camera settle.
		ball.position = new Vector3(50, -20, 5);
		if (camera == "FollowCamera")
			ball.Rotate(0, 90, 0);
		Input.axes["Mouse X"] = camera == "MouseAimCamera" ? 1 : 0;
		Engine.Run(0.36f);
		Input.axes["Mouse X"] = 0;
		Engine.Run(10);
		var offset = view.position - ball.position;
		Assert.True(Vector3.Distance(offset, new Vector3(x, y, z)) < 0.1f, offset.ToString());
		// The camera's yaw must face the ball. For (0,6,-10), atan2(0,10) gives 0°, and for
		// (-10,6,0), atan2(10,0) gives 90°.
		Assert.Equal(MathF.Atan2(-offset.x, -offset.z) * 180 / MathF.PI, view.eulerAngles.y, 1);
	}

	[Fact]
	public void ScoreStepsTheSpeedUpPast30To110()
	{
		var game = Start();
		// Scores up to 30 give no speed-up, and each 20-point band from 31 adds 0.1: 31 to 50 give
		// 0.1, 51 gives 0.2, 71 gives 0.3, 91 to 110 give 0.4, and 111 gives 0.5.
		foreach (var (score, speed) in new[] { (30, 0), (31, 0.1f), (50, 0.1f), (51, 0.2f), (71, 0.3f), (91, 0.4f), (110, 0.4f), (111, 0.5f) })
		{
			game.setScore(score);
			Assert.Equal(speed, SphereScript.instance.speedFactor);
		}
	}

	[Fact]
	public void InterstitialWaitsThirtySecondsFromStartAndFromTheLastAd()
	{
		Start();
		var ads = AdManager.current;
		Engine.Run(29.8f);
		// At 29.8s the ad is refused and at 30.0s it shows. Asking again right away is refused,
		// and a rewarded ad restarts the same 30-second wait.
		Assert.DoesNotContain("interstitial", Output(ads.showAd));
		Engine.Run(0.2f);
		Assert.Contains("interstitial", Output(ads.showAd));
		Assert.DoesNotContain("interstitial", Output(ads.showAd));
		Engine.Run(30);
		ads.showIncentivizedAd();
		Assert.DoesNotContain("interstitial", Output(ads.showAd));
	}

	[Fact]
	public void BannerFitsItsBoxByWidthOrByHeight()
	{
		Start();
		var house = AdvertisementManager.instance;
		var box = house.image.GetComponent<RectTransform>();
		// In a 600 by 300 box, an 800 by 200 texture (4:1) fits by width to 600 by 150, and a
		// square fits by height to 300 by 300.
		foreach (var (width, height, fitted) in new[] { (800, 200, new Vector2(600, 150)), (100, 100, new Vector2(300, 300)) })
		{
			box.sizeDelta = new Vector2(600, 300);
			house.ShowAd(new Texture2D(width, height), "https://games.example.com/");
			Assert.Equal(fitted, box.sizeDelta);
		}
	}

	[Fact]
	public void RoadPiecesFillEveryPointEachGoingDown()
	{
		Start();
		var spline = GameObject.Find("Spline").GetComponent<SplineComputer>();
		var built = spline.GetPoints(SplineComputer.Space.World);
		MySplineControl.instance.reset();
		foreach (var points in new[] { built, spline.GetPoints(SplineComputer.Space.World) })
			for (int i = 3; i < points.Length; i++)
				Assert.Equal(points[i - 1].position.y - 2, points[i].position.y, 2);
	}

	[Fact]
	public void WallsAppearTenAtATimeUpToTheLast()
	{
		var ball = Start().player.transform;
		var walls = MySplineControl.instance.wallQuads;
		for (int shown = 10; shown < 450; shown += 10)
		{
			Assert.Equal(shown, walls.Count(w => w.activeSelf));
			// Putting the ball on the last shown wall (index shown-1) reveals the next ten within
			// 0.02s. The final step at index 449 shows all 450.
			ball.position = walls[shown - 1].transform.position;
			Engine.Run(0.02f);
		}
		ball.position = walls[449].transform.position;
		Engine.Run(0.1f);
		Assert.Equal(450, walls.Count(w => w.activeSelf));
	}
}
