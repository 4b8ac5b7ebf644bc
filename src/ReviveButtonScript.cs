/*
 * Each time the object is enabled, it counts down from 5 while pulsing. Each loop scales 1.5 to
 * 1.3 and back over one second, then lowers the shown number. After six loops the object shrinks
 * to zero and deactivates itself.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class ReviveButtonScript : MonoBehaviour
{
    public GameObject text;

    void OnEnable()
    {

        // Captured by the callback, so the count carries across loops. The six loops show 4, 3, 2,
        // 1, 0 and 0, because the guard stops the count at zero.
        int time = 5;
        text.GetComponent<TextMeshProUGUI>().SetText(time.ToString());
        transform.localScale = new Vector3(1.5f, 1.5f, 1);
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(transform.DOScale(1.3f, 0.5f).SetEase(Ease.InOutSine))
        .Append(transform.DOScale(1.5f, 0.5f).SetEase(Ease.InOutSine))
        .AppendCallback(() =>
        {
            if (time > 0)
                time--;
            text.GetComponent<TextMeshProUGUI>().SetText(time.ToString());

        })
        .SetLoops(6);
        Sequence mySequence2 = DOTween.Sequence();
        mySequence2.Append(mySequence)
        .Append(transform.DOScale(0f, 0.5f))
        .AppendCallback(() =>
        {
            this.gameObject.SetActive(false);            
        });
        // Targeting the transform lets DOTween.Kill(transform) in OnDisable stop the countdown if
        // the button is hidden early.
        mySequence2.SetTarget(transform).Play();
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
        DOTween.Kill(transform);
    }
}
