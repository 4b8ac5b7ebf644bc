using UnityEngine;
using UnityEngine.UI;

public class RateUs : MonoBehaviour {
    public GameObject RateUsPanel, androidPopUp, iosPopUp;
    public Text androidTitle, androidBody, androidYes, androidNo, androidLater;
    public Text iosTitle, iosBody, iosYes, iosNo, iosLater;
    string androidUrl = "https://play.google.com/store/apps/details?id=com.norritix.twisty.road";
    string iosUrl = "";
    private int openCount, gameOverCount;
    public static RateUs instance;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }
	void Start () {
        gameOverCount = 0;
        openCount = PlayerPrefs.GetInt("gameOpenCount", 0);
        openCount++;
        PlayerPrefs.SetInt("gameOpenCount", openCount);
    }
	
    public void GameOver()
    {
        gameOverCount++;
        if (gameOverCount > 1)
            return;
        if (openCount > 2 && PlayerPrefs.GetInt("isRate", 0) == 0)
        {
#if UNITY_ANDROID
            androidTitle.text = "Like this game?";
            androidBody.text = "Please rate us to support future updates!";
            androidLater.text = "LATER";
            androidNo.text = "NO";
            androidYes.text = "YES";
            androidPopUp.SetActive(true);
#else
		    iosTitle.text = "Like this game?";
		    iosBody.text = "Please rate us to support future updates!";
		    iosLater.text = "LATER";
		    iosNo.text = "NO";
		    iosYes.text = "YES";
		    iosPopUp.SetActive(true);  
#endif
            RateUsPanel.SetActive(true);
        }
    }

    public void OnRatePopUpClose(int result)
    {
        RateUsPanel.SetActive(false);
        androidPopUp.SetActive(false);
        iosPopUp.SetActive(false);
        switch (result)
        {
            case -1:
                PlayerPrefs.SetInt("isRate", 1);
                break;
            case 0:
                break;
            case 1:
                PlayerPrefs.SetInt("isRate", 1);
#if UNITY_IOS
                if (!string.IsNullOrEmpty(iosUrl))
                {
                    Application.OpenURL(iosUrl);
                }
#else
                if (!string.IsNullOrEmpty(androidUrl))
                {
                    Application.OpenURL(androidUrl);
                }
#endif
                break;
            default:
                break;
        }
    }
}
