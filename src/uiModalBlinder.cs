/*
 * Keeps one 60%-opaque black Image, created on the first Show. Show moves it beside each modal,
 * and Hide only deactivates it and never destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

// A dark cover laid just behind a modal window, over everything else.
public class uiModalBlinder : MonoBehaviour
{
	private static uiModalBlinder gInstance;

	public static void Show(Transform _modal)
	{
		if (gInstance == null)
		{
			gInstance = new GameObject("uiModalBlinder").AddComponent<uiModalBlinder>();
			gInstance.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
		}
		gInstance.transform.SetParent(_modal.parent, false);
		// SetParent made the cover the parent's last child. Moving the modal after it leaves the
		// cover directly beneath the modal and above every other sibling.
		_modal.SetSiblingIndex(_modal.parent.childCount - 1);
		gInstance.gameObject.SetActive(true);
	}

	public static void Hide()
	{
		if (gInstance)
		{
			gInstance.gameObject.SetActive(false);
		}
	}
}
