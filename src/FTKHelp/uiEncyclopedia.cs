/*
 * Builds an in-game encyclopedia from the Page children under m_PageRoot and shows one page at a
 * time. InitializeSingleton hides every page, gives each one a ContentButton (the first reuses
 * m_FirstButton, the rest are clones of it) and chains up/down navigation from the back button
 * through every content button and back again. Clicking a button routes through the Instance
 * singleton to ShowPage, which swaps the visible page and moves input selection to that page's
 * button. Show opens the panel with input focus; ShowDirect also switches on the system canvas and
 * pauses the game, and CloseDirect reverses both on close.
 */
using System.Collections.Generic;
using UnityEngine;

#region uiEncyclopedia
namespace FTKHelp
{
	/// <summary>
	/// Navigation entry for one Page; InitializeSingleton sets m_Page and the label text, and
	/// OnClick hands the page to the shared Encyclopedia.
	/// </summary>
	public class ContentButton : uiFTKButton {
		public Page m_Page;

        public UnityEngine.UI.Text m_Text;
        public void OnClick()
		{
			Encyclopedia.Instance.ShowPage(m_Page);
		}
	}

	/// <summary>
	/// One encyclopedia page; showing and hiding only toggle its GameObject.
	/// </summary>
	public class Page : MonoBehaviour
	{
		public string m_PageName;
		public bool m_IsPirate;
		public void Show()
		{
			gameObject.SetActive(true);
		}
		
		public void Hide()
		{
			gameObject.SetActive(false);
		}
		/// <summary>
		/// Falls back to the GameObject name when m_PageName is null or empty, so an unnamed page
		/// still gets a button label.
		/// </summary>
		public string GetPageName()
		{
			if(string.IsNullOrEmpty(m_PageName))
			{
				return name;
			}
			return m_PageName;
		}
	}

	public class Encyclopedia : FTKInputFocus, OnOffManager.ISingleton
	{
		/// <summary>
		/// Set by InitializeSingleton, or found lazily by Instance with FindObjectOfType if it is
		/// read first.
		/// </summary>
		private static Encyclopedia gEncyclopedia;
		/// <summary>
		/// Buttons in the same order as the children of m_PageRoot; GetButton searches this list to
		/// map a page back to its button.
		/// </summary>
		List<ContentButton> m_Buttons = new List<ContentButton>();
		public ContentButton m_FirstButton;
		public uiFTKButton m_BackButton;
		public Transform m_PageRoot;

		[System.NonSerialized]
		public Page m_CurrentPage;

        /// <summary>
        /// Caller's close callback from ShowDirect, called later by CloseDirect.
        /// </summary>
        System.Action m_ShowDirectCB;
		public static Encyclopedia Instance
		{
			get
			{
				if(gEncyclopedia == null)
				{
					gEncyclopedia = UnityEngine.Object.FindObjectOfType<Encyclopedia>();
				}
				return gEncyclopedia;
			}
		}

		public void InitializeSingleton ()
		{
			gEncyclopedia = this;
			m_Cancel = Close;
            // setup buttons
            ContentButton pre = null;
            uiItemIcon.SetNavigatePairUpDown(m_BackButton.transform, m_FirstButton.transform);
			// For three pages the links become back↔first, first↔clone1, clone1↔clone2, and then
			// clone2↔back after the loop, closing the ring.
			foreach(Transform c in m_PageRoot)
			{
				c.gameObject.SetActive(false);

				Page page = c.GetComponent<Page>();
				
				ContentButton button = null;
				if(pre == null)
				{
					button = m_FirstButton;
				}else{
					button = Instantiate(m_FirstButton);
                    uiItemIcon.SetNavigatePairUpDown(pre.transform, button.transform);
                }
                // Clones go under the template's parent; passing false keeps their local layout
                // values instead of preserving world position.
                button.transform.SetParent(m_FirstButton.transform.parent, false);
                button.m_Page = page;
                button.m_Text.text = button.m_Page.GetPageName();

                m_Buttons.Add(button);
                pre = button;
			}
            uiItemIcon.SetNavigatePairUpDown(pre.transform, m_BackButton.transform);
            UpdateSelectables();
        }
        /// <summary>
        /// A null page makes ShowPage reopen the current page, or the first page if none has been
        /// shown yet.
        /// </summary>
        public void Show(Page _page = null, System.Action _closeCallback = null) {
            base.gameObject.SetActive(true);
            FTKInput.Instance.SetFocus(this, null, true, _closeCallback);
            ShowPage(_page);
        }
        public void ShowDirect(string _pageID, System.Action _closeCallback = null) {
            FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(true);
            uiOptionsMenu.Instance.PauseGame(true);
            base.gameObject.SetActive(true);
            m_ShowDirectCB = _closeCallback;
            // CloseDirect is registered instead of the caller's callback so closing also hides the
            // system canvas and unpauses before that callback runs.
            FTKInput.Instance.SetFocus(this, null, true, CloseDirect);
            Page page = null;
            foreach (Transform c in m_PageRoot)
            {
                Page p = c.GetComponent<Page>();
                // Matches m_PageName exactly, not GetPageName, so a page that relies on the
                // GameObject-name fallback is never found here.
                if (p.m_PageName == _pageID) {
                    page = p;
                    break;
                }
            }
            if (page == null) {
                Debug.LogError("Encyclopedia page not found " + _pageID);
            } else {
                ShowPage(page);
            }
        }
        void CloseDirect() {
            FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(false);
            if (m_ShowDirectCB != null)
            {
                m_ShowDirectCB();
            }
            uiOptionsMenu.Instance.PauseGame(false);
        }
		/// <summary>
		/// Gets the button.
		/// </summary>
		/// <returns>The button.</returns>
		/// <param name="_page">Page.</param>
		public ContentButton GetButton(Page _page)
		{
				ContentButton cb = null;
				foreach (ContentButton button in m_Buttons) {
					if (button.m_Page == _page) {
						cb = button;
						break;
					}
				}

				return cb;
		}

		/// <summary>
		/// A non-null page hides the current one and replaces it; a null page keeps the current
		/// page, or picks the first Page under the root, inactive ones included, when there is
		/// none.
		/// </summary>
		public void ShowPage(Page _page)
		{
			if(_page)
			{
				if(m_CurrentPage)
				{
					m_CurrentPage.Hide();
				}
				m_CurrentPage = _page;
			}else if( !m_CurrentPage ){

				m_CurrentPage = m_PageRoot.GetComponentInChildren<Page>(true);
			}
			ContentButton cb = GetButton(m_CurrentPage);
			
			m_CurrentPage.Show();

            // Moves navigation focus to the page's button; GetButton returns null when no button
            // points at the page.
            FTKInput.SetSelected(cb);
		}

		/// <summary>
		/// Deactivates the panel before the base focus handling runs.
		/// </summary>
		public override void OnClose()
		{
			gameObject.SetActive(false);
			base.OnClose();
		}
	}
}
#endregion
