/*
 * Ball skin materials, reachable through instance once Awake runs.
 */
using UnityEngine;

public class SkinManager : MonoBehaviour {
	public static SkinManager instance;
	public Skin[] skins;

	void Awake(){
		instance = this;
	}
}

[System.Serializable]
public class Skin {
	public Material mat;
}
