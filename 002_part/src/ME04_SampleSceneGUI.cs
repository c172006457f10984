/*
 * Draws an immediate-mode panel of forty small buttons, each of which spawns one
 * inspector-assigned prefab into the scene. Unity calls OnGUI for each GUI event, and every pass
 * does the same work in order: apply the skin, draw a title, lay out the buttons in rows of seven
 * spaced 30 pixels apart, then print the hovered button's tooltip at the bottom of the screen. The
 * buttons carry no text, so the tooltip is the only place their names appear. Apart from its
 * serialized fields, the class keeps no state between passes.
 */
using UnityEngine;

[System.Serializable]
public class ME04_SampleSceneGUI : MonoBehaviour {
	/// <summary>
	/// Skin used for every control this OnGUI draws after assigning it; set in the inspector.
	/// </summary>
	public GUISkin mySkin;
	/// <summary>
	/// Prefabs are paired by number with the buttons in drawing order, so effect01 is the top-left
	/// button and effect40 is the last one on the sixth row. Each field must be assigned before its
	/// button is clicked, because Unity's Instantiate throws when its original is null.
	/// </summary>
	public GameObject effect01;
	public GameObject effect02;
	public GameObject effect03;
	public GameObject effect04;
	public GameObject effect05;
	public GameObject effect06;
	public GameObject effect07;
	public GameObject effect08;
	public GameObject effect09;
	public GameObject effect10;
	public GameObject effect11;
	public GameObject effect12;
	public GameObject effect13;
	public GameObject effect14;
	public GameObject effect15;
	public GameObject effect16;
	public GameObject effect17;
	public GameObject effect18;
	public GameObject effect19;
	public GameObject effect20;
	public GameObject effect21;
	public GameObject effect22;
	public GameObject effect23;
	public GameObject effect24;
	public GameObject effect25;
	public GameObject effect26;
	public GameObject effect27;
	public GameObject effect28;
	public GameObject effect29;
	public GameObject effect30;
	public GameObject effect31;
	public GameObject effect32;
	public GameObject effect33;
	public GameObject effect34;
	public GameObject effect35;
	public GameObject effect36;
	public GameObject effect37;
	public GameObject effect38;
	public GameObject effect39;
	public GameObject effect40;

	public void OnGUI()
    {

		// GUI.skin is global for the current OnGUI call, so it is set again at the start of every
		// pass before any control is drawn.
		GUI.skin = mySkin;
		// The title sits at x 70, above the button grid, which starts at y 40.
		GUI.Label (new Rect (70,10,200,30), "FT MagicEffect Volume04");

		// Each button is 20 by 20 pixels with an empty label; the string in GUIContent serves only
		// as its tooltip. GUI.Button returns true only on the event that completes a click, so one
		// click creates one instance even though OnGUI runs several times per frame. The copy is
		// placed on the world's vertical axis at height 0.2, with no rotation.
		if (GUI.Button (new Rect (10,40,20,20), new GUIContent (string.Empty,"ME04_Circle01")))
        GameObject.Instantiate (effect01, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (40,40,20,20), new GUIContent (string.Empty,"ME04_Circle02")))
        GameObject.Instantiate (effect02, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (70,40,20,20), new GUIContent (string.Empty,"ME04_Circle03")))
        GameObject.Instantiate (effect03, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (100,40,20,20), new GUIContent (string.Empty,"ME04_Circle04")))
        GameObject.Instantiate (effect04, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (130,40,20,20), new GUIContent (string.Empty,"ME04_Circle05")))
        GameObject.Instantiate (effect05, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (160,40,20,20), new GUIContent (string.Empty,"ME04_Circle06")))
        GameObject.Instantiate (effect06, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (190,40,20,20), new GUIContent (string.Empty,"ME04_Circle07")))
        GameObject.Instantiate (effect07, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		// The row wraps after seven buttons. Button n, counting from 0, sits at x = 10 + 30 × (n
		// mod 7) and y = 40 + 30 × (n div 7). For effect08, n = 7 gives (10, 70).
		if (GUI.Button (new Rect (10,70,20,20), new GUIContent (string.Empty,"ME04_Circle08")))
        GameObject.Instantiate (effect08, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (40,70,20,20), new GUIContent (string.Empty,"ME04_Circle09")))
        GameObject.Instantiate (effect09, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (70,70,20,20), new GUIContent (string.Empty,"ME04_Circle10")))
        GameObject.Instantiate (effect10, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (100,70,20,20), new GUIContent (string.Empty,"ME04_Circle11")))
        GameObject.Instantiate (effect11, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (130,70,20,20), new GUIContent (string.Empty,"ME04_Circle12")))
        GameObject.Instantiate (effect12, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		// From here most prefabs spawn at height 1.5 instead of 0.2. The height is written per
		// button, not per row, so changing it affects only that one effect.
		if (GUI.Button (new Rect (160,70,20,20), new GUIContent (string.Empty,"ME04_Expo01")))
        GameObject.Instantiate (effect13, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (190,70,20,20), new GUIContent (string.Empty,"ME04_Expo02")))
        GameObject.Instantiate (effect14, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (10,100,20,20), new GUIContent (string.Empty,"ME04_Expo03")))
        GameObject.Instantiate (effect15, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (40,100,20,20), new GUIContent (string.Empty,"ME04_Expo04")))
        GameObject.Instantiate (effect16, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (70,100,20,20), new GUIContent (string.Empty,"ME04_Expo05")))
        GameObject.Instantiate (effect17, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		// Unlike the rest of its group, this entry spawns at 0.2, as do the Ice, ImpactGround and
		// Rock entries further down.
		if (GUI.Button (new Rect (100,100,20,20), new GUIContent (string.Empty,"ME04_Expo06")))
        GameObject.Instantiate (effect18, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (130,100,20,20), new GUIContent (string.Empty,"ME04_Flare01")))
        GameObject.Instantiate (effect19, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (160,100,20,20), new GUIContent (string.Empty,"ME04_Flare02")))
        GameObject.Instantiate (effect20, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (190,100,20,20), new GUIContent (string.Empty,"ME04_Flare03")))
        GameObject.Instantiate (effect21, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (10,130,20,20), new GUIContent (string.Empty,"ME04_Galaxy01")))
        GameObject.Instantiate (effect22, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (40,130,20,20), new GUIContent (string.Empty,"ME04_Galaxy02")))
        GameObject.Instantiate (effect23, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (70,130,20,20), new GUIContent (string.Empty,"ME04_Galaxy03")))
        GameObject.Instantiate (effect24, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (100,130,20,20), new GUIContent (string.Empty,"ME04_Galaxy04")))
        GameObject.Instantiate (effect25, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (130,130,20,20), new GUIContent (string.Empty,"ME04_Ice01")))
        GameObject.Instantiate (effect26, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (160,130,20,20), new GUIContent (string.Empty,"ME04_Ice02")))
        GameObject.Instantiate (effect27, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (190,130,20,20), new GUIContent (string.Empty,"ME04_Impact01")))
        GameObject.Instantiate (effect28, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (10,160,20,20), new GUIContent (string.Empty,"ME04_Impact02")))
        GameObject.Instantiate (effect29, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (40,160,20,20), new GUIContent (string.Empty,"ME04_Impact03")))
        GameObject.Instantiate (effect30, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (70,160,20,20), new GUIContent (string.Empty,"ME04_Impact04")))
        GameObject.Instantiate (effect31, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (100,160,20,20), new GUIContent (string.Empty,"ME04_Impact05")))
        GameObject.Instantiate (effect32, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (130,160,20,20), new GUIContent (string.Empty,"ME04_Impact06")))
        GameObject.Instantiate (effect33, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (160,160,20,20), new GUIContent (string.Empty,"ME04_ImpactGround01")))
        GameObject.Instantiate (effect34, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (190,160,20,20), new GUIContent (string.Empty,"ME04_ImpactGround02")))
        GameObject.Instantiate (effect35, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		// The sixth and last row holds only five buttons, so it stops at x 130 instead of 190.
		if (GUI.Button (new Rect (10,190,20,20), new GUIContent (string.Empty,"ME04_Rock01")))
        GameObject.Instantiate (effect36, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (40,190,20,20), new GUIContent (string.Empty,"ME04_Rock02")))
        GameObject.Instantiate (effect37, new Vector3(0,0.2f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (70,190,20,20), new GUIContent (string.Empty,"ME04_Spiral01")))
        GameObject.Instantiate (effect38, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		if (GUI.Button (new Rect (100,190,20,20), new GUIContent (string.Empty,"ME04_Spiral02")))
        GameObject.Instantiate (effect39, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		// Last button, index 39: x = 10 + 30 × 4 = 130, y = 40 + 30 × 5 = 190.
		if (GUI.Button (new Rect (130,190,20,20), new GUIContent (string.Empty,"ME04_Spiral03")))
        GameObject.Instantiate (effect40, new Vector3(0,1.5f,0), Quaternion.Euler(0,0,0));

		// This label is drawn after every button, so GUI.tooltip already holds the tooltip of
		// whichever button the mouse is over in this pass. When no button is hovered, the tooltip
		// is empty and the label shows nothing. GUI coordinates run downward from the top left, so
		// Screen.height − 30 keeps this 30-pixel-high label flush with the bottom edge.
		GUI.Label (new Rect (10,Screen.height-30,200,30), GUI.tooltip);
	}
}
