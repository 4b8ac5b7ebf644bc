/*
 * Holds the central game state and the run's score, coins and best score, and wires the menu, end
 * panel, track and ball together. The game moves from Menu through InGame to EndMenu. clickedSpace
 * starts a run, playerDead ends it, and continueGame resumes it once per run after a rewarded ad.
 * A second clickedSpace on the end panel shows an interstitial and resets the track. Coins are
 * persisted in PlayerPrefs, but during a run they are counted in dynamicMoney and written back
 * only on death or purchase.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour {
    public static GameManager instance;
    public GameObject scoreText,endPanel,player,roadMaker,contButton,startPanel,skinspanel,moneyText;
    private GameObject activeRoad;
	public int score;
	int best;
	public int scoreIndexer;
	int continueCounter;
	public bool isGameActive;
	public GameState gameState;
    /// <summary>
    /// Reads and writes PlayerPrefs on every access and defaults to 0, so it persists between
    /// sessions.
    /// </summary>
    public int Money
    {
        get
        {
            return PlayerPrefs.GetInt("Money", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Money",value);
        }
    }
	bool enableCont;
    /// <summary>
    /// Running coin count shown on screen during a run; committed to Money in playerDead.
    /// </summary>
    public int dynamicMoney;

    public void purchaseSkin(int price)
    {
        Money -= price;
        dynamicMoney = Money;
        moneyText.GetComponent<TextMeshProUGUI>().SetText(dynamicMoney.ToString());
    }

    public void setBallSkin(int id)
    {
        player.GetComponent<MeshRenderer>().material = SkinManager.instance.skins[id].mat;
        skinspanel.SetActive(false);
    }

	void Start () {
		gameState = GameState.Menu;
		activeRoad = GameObject.Find ("Spline");
		// instance is assigned in Start, so scripts that read it must start after this one.
		instance = this;
        dynamicMoney = Money;
        moneyText.GetComponent<TextMeshProUGUI>().SetText(dynamicMoney.ToString());
    }

    /// <summary>
    /// Each call with a positive score adds one coin. Speed tiers are checked from highest to
    /// lowest with strict comparisons. Example: 35 gives 0.1 and 111 gives 0.5, while 30 or less
    /// leaves speedFactor unchanged.
    /// </summary>
    public void setScore (int sc) {
		score = sc;
		scoreText.GetComponent<TextMeshProUGUI> ().SetText (score.ToString());
        if (sc > 0)
        {
            dynamicMoney++;
            moneyText.GetComponent<TextMeshProUGUI>().SetText(dynamicMoney.ToString());
        }

        if (score > 110)
        {
            SphereScript.instance.speedFactor = 0.5f;
            return;
        }
        if (score > 90)
        {
            SphereScript.instance.speedFactor = 0.4f;
            return;
        }
        if (score > 70)
        {
            SphereScript.instance.speedFactor = 0.3f;
            return;
        }
        if (score > 50)
        {
            SphereScript.instance.speedFactor = 0.2f;
            return;
        }
        if (score > 30)
        {
            SphereScript.instance.speedFactor = 0.1f;
            return;
        }
	}

	public void playerDead()
	{
		// Commits the coins earned this run before any other end-of-run work.
		Money = dynamicMoney;
		gameState = GameState.EndMenu;
		isGameActive = false;
		player.GetComponent<Rigidbody> ().isKinematic = true;
		best = PlayerPrefs.GetInt ("bestNew");
		if (score > best) {
			best = score;
			PlayerPrefs.SetInt ("bestNew", best);
		}
		endPanel.SetActive (true);
		// A continue is offered only when a rewarded ad is ready and none has been used this run;
		// resetGame sets continueCounter back to 0.
		if (AdManager.current.isIncentivizedAvailable () && continueCounter < 1) {
			enableCont = true;
			contButton.SetActive (true);
		}

		GameObject.Find ("Canvas/endpanel/best").GetComponent<TextMeshProUGUI> ().SetText(best.ToString());
		GameObject.Find ("Canvas/endpanel/score").GetComponent<TextMeshProUGUI> ().SetText(score.ToString());
	}

    public void resetGame()
    {
        gameState = GameState.Menu;
        startPanel.SetActive(true);
        scoreIndexer = 0;
        continueCounter = 0;
        MySplineControl.instance.reset();
        SphereScript.instance.spline = activeRoad;        
        score = 0;
        // setScore(0) adds no coin and leaves speedFactor as it was, so the next line zeroes it
        // explicitly.
        setScore(score);
        SphereScript.instance.speedFactor = 0f;
	}

	public void continueGame()
	{
        gameState = GameState.InGame;
        continueCounter++;
        SphereScript.instance.moveLastPos();
        endPanel.SetActive(false);
		SphereScript.instance.goAlive (false);
	}

	public void clickedContinue()
	{
		// enableCont stops repeated taps from requesting more than one ad per end panel.
		if (!enableCont)
			return;
		enableCont = false;
		AdManager.current.ShowIncentivizedAdForContinue ();
	}

	public void clickedSpace()
	{
		if (gameState == GameState.Menu || gameState == GameState.InGame) {
			if (!isGameActive) {
				gameState = GameState.InGame;
				player.GetComponent<Rigidbody> ().isKinematic = false;
				isGameActive = true;
				SphereScript.instance.goAlive (false);
				startPanel.SetActive (false);
				
    		}
		
		}
		// The earlier branch was already checked, so resetting to Menu here does not start a new
		// run in the same call.
		if (gameState == GameState.EndMenu) {
            AdManager.current.showAd();
            resetGame ();
			endPanel.SetActive (false);
            SphereScript.instance.goAlive(true);
        }
	}

    public void clickedCustomize()
    {
        skinspanel.SetActive(true);
    }
}
