/*
 * Gives static access to one panel and its canvas group, registered when the component awakens.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiCanvasGroupOtherPanel : MonoBehaviour {

	private static uiCanvasGroupOtherPanel guiCanvasGroupOtherPanel;

	public CanvasGroup m_CanvasGroup;

	public static uiCanvasGroupOtherPanel Instance {
		get { return guiCanvasGroupOtherPanel; }
	}


	void Awake () {
		// A later-awakened instance overwrites this, and Instance stays null until some Awake
		// runs.
		guiCanvasGroupOtherPanel = this;
	}

}
