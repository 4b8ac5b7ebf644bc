/*
 * Gives each wall its number as it starts. The wall takes the next value of GameManager's
 * scoreIndexer, shows it, and stores itself in MySplineControl's wallQuads at that number minus
 * one. The wall numbered maxScore calls initScoreWalls, so walls are hidden only after all of them
 * are registered. GameManager.instance and MySplineControl.instance must already be set when this
 * runs.
 */
using UnityEngine;
using TMPro;

public class ScoreWallScript : MonoBehaviour {
    public int myIndex;
    public GameObject text;
    // Use this for initialization
    void Start()
    {
        GameManager.instance.scoreIndexer++;
        myIndex = GameManager.instance.scoreIndexer;
        text.GetComponent<TextMeshPro>().SetText(myIndex.ToString());
        MySplineControl.instance.wallQuads[myIndex - 1] = gameObject;
        if (myIndex == MySplineControl.instance.maxScore)
            MySplineControl.instance.initScoreWalls();
    }
}
