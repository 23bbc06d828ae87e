/*
 * Each GUI pass, draws blue help text about using the console in a 100-pixel strip at the bottom
 * of the main camera's view, until showingText is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExampleScene : MonoBehaviour {

	public bool showingText = true;

	void OnGUI () {
		if (!showingText) {
			return;
		}
		GUI.color = Color.blue;
		GUILayout.BeginArea(new Rect(10, Camera.main.pixelHeight - 100,Camera.main.pixelWidth,100));
		GUILayout.Label("Hit ~ to show/hide the console.\r\nBegin by typing the name of a GameObject and use the autocomplete to find variables and methods to run.\r\nTry entering 'Capsule.ExampleObject.SetMaterial Green' (without 's) to call the SetMaterial method with 'Green' as the parameter.\r\nTry the Alias system. One is setup for you already. Enter 'FastCube' (without 's).");
		GUILayout.EndArea();

	}
}
