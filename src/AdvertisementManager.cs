using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdvertisementManager : MonoBehaviour {
    private Sprite sprite;
    public Image image;
    public GameObject parent;
    public static AdvertisementManager instance;
    public RawImage miniIcon;
    public Text iconText;
    [System.NonSerialized]
    public bool inView = false;
    private string url;
    private Texture2D adImage;
    [System.NonSerialized]
    public bool isShown = false;
    // Use this for initialization
    void Awake() {
        instance = this;
        inView = false;
        isShown = false;
    }

    IEnumerator Start()
    {
        string platform = "ios";
		#if UNITY_ANDROID
		platform = "android";
		
#else
        platform = "ios";
#endif
        WWW www = new WWW(System.Uri.EscapeUriString("http://ads.publisher.example/?game=114&platform=" + platform));
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            AdData adData;
            try
            {
                adData = JsonUtility.FromJson<AdData>(www.text);

            }
            catch (System.Exception)
            {
                yield break;
            }
            if (string.IsNullOrEmpty(adData.yayinDurum) || adData.yayinDurum.ToLower() == "false")
            {
                isShown = true;
                yield break;
            }            

            if (!string.IsNullOrEmpty(adData.banner))
            {
                WWW picture = new WWW(System.Uri.EscapeUriString("http://ads.publisher.example/upload/reklamlar/" + adData.banner));
                yield return picture;
                if (string.IsNullOrEmpty(picture.error) && picture.texture != null)
                {
                    adImage = picture.texture;
                }
            }
            else
            {
                isShown = true;
                yield break;
            }

            if (!string.IsNullOrEmpty(adData.url))
            {
                url = adData.url;
                if (GameManager.instance.gameState == GameState.EndMenu || GameManager.instance.gameState == GameState.Menu)
                    ShowAd(adImage, url);
            }
            else
            {
                isShown = true;
            }

            if (!string.IsNullOrEmpty(adData.icon))
            {
                WWW picture = new WWW(System.Uri.EscapeUriString("http://ads.publisher.example/upload/reklamlar/" + adData.icon));
                yield return picture;
                if (string.IsNullOrEmpty(picture.error) && picture.texture != null)
                {
                    miniIcon.texture = picture.texture;
                    miniIcon.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Application.OpenURL(url);
                    });
                    iconText.text = "Play " + adData.yazi;
                    miniIcon.gameObject.SetActive(true);
                    miniIcon.transform.parent.parent.gameObject.SetActive(true);
                    iconText.gameObject.SetActive(true);
                }
                
            }
            else
            {
                isShown = true;
                yield break;
            }
        }
        else
        {
            isShown = true;
        }

    }

    public void ShowAd()
    {
        ShowAd(adImage, url);
    }

    public void ShowAd(Texture2D picture, string url)
    {
        if (picture == null)
            return;
        isShown = true;
        sprite = Sprite.Create(picture, new Rect(0.0f, 0.0f, picture.width, picture.height), new Vector2(0.5f, 0.5f));
        image.sprite = sprite;
        inView = true;
        
        image.GetComponent<Button>().onClick.RemoveAllListeners();
        image.GetComponent<Button>().onClick.AddListener(() =>
        {
            inView = false;
            parent.SetActive(false);
            Application.OpenURL(url);
        });

        parent.SetActive(true);        
        float rectWidth = image.sprite.rect.width;
        float rectHeight = image.sprite.rect.height;
        double ratio = rectWidth / rectHeight;
        float parentWidth = image.GetComponent<RectTransform>().rect.width;
        float parentHeight = image.GetComponent<RectTransform>().rect.height;
        double newWidth = parentHeight * ratio;
        if (newWidth <= parentWidth)
        {
            ResizeRect((float)newWidth, parentHeight);
        }
        else
        {
            double newHeight = parentWidth / ratio;
            ResizeRect(parentWidth, (float)newHeight);
        }
    }

    void ResizeRect(float width, float height)
    {
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    public void CloseAd() {
        inView = false;
        parent.SetActive(false);
    }
}

[System.Serializable]
public class AdData
{
    public int id;
    public string url;
    public string banner;
    public string yayinDurum;
    public string icon;
    public string oyunadi;
    public string yazi;
}
