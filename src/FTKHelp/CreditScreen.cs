using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FTKHelp
{
	// The end-of-game credits: the roll over a black fade, the end image, the winner's name and the final click.
	public class CreditScreen : MonoBehaviour, OnOffManager.ISingleton
	{
		private static CreditScreen gInstance;

		public Transform m_Roll;
		public float m_RollHeight = 2000f;
		public float m_RollTime = 90f;
		public float m_CameraTargetShift = 0f;
		public float m_CameraHeight = 30f;
		public float m_CreditWaitBlack = 2f;
		public float m_CreditWaitVisible = 4f;
		public float m_FadeTimeBlackToClear = 1f;
		public float m_FadeTimeClearToBlack = 1f;
		public Image m_FadeImage;
		public Image m_EndGameImage;
		public Text m_FinalClickText;
		public Image m_WinnerName;

		[NonSerialized]
		public bool m_EndReached;
		[NonSerialized]
		public ContinueFSM m_AfterFinalClick;

		private Vector3 m_RollStart;
		private float m_RollTimer;

		public static CreditScreen Instance
		{
			get
			{
				if (gInstance == null)
				{
					gInstance = FindObjectOfType<CreditScreen>();
				}
				return gInstance;
			}
		}

		public void InitializeSingleton()
		{
			gInstance = this;
		}

		void Awake()
		{
			m_RollStart = m_Roll.localPosition;
		}

		public void ShowEndGame()
		{
			gameObject.SetActive(true);
			m_EndReached = false;
			m_RollTimer = 0f;
			m_Roll.localPosition = m_RollStart;
			m_AfterFinalClick = null;
			m_FadeImage.gameObject.SetActive(true);
			m_FadeImage.color = Color.black;
			m_EndGameImage.gameObject.SetActive(false);
			m_FinalClickText.gameObject.SetActive(false);
			m_WinnerName.gameObject.SetActive(false);
		}

		public void Close()
		{
			m_AfterFinalClick = null;
			gameObject.SetActive(false);
		}

		// Like FTKUI.ScreenFade, on the screen's own fade image, which stays up between the towns.
		public void ScreenFade(Color _col, FTKUI.ScreenFadeInfo[] _scrFadeInfo)
		{
			m_FadeImage.gameObject.SetActive(true);
			StartCoroutine(FadeCoroutine(_col, _scrFadeInfo));
		}

		IEnumerator FadeCoroutine(Color _col, FTKUI.ScreenFadeInfo[] _scrFadeInfo)
		{
			foreach (FTKUI.ScreenFadeInfo f in _scrFadeInfo)
			{
				float stopTime = Time.time + f.m_Duration;
				while (Time.time < stopTime)
				{
					float alpha = Mathf.Lerp(f.m_StartAlpha, f.m_EndAlpha, 1f - Mathf.Clamp01((stopTime - Time.time) / f.m_Duration));
					m_FadeImage.color = new Color(_col.r, _col.g, _col.b, alpha);
					yield return null;
				}
				m_FadeImage.color = new Color(_col.r, _col.g, _col.b, f.m_EndAlpha);
				yield return null;
				if (f.m_ContinueFSM != null)
				{
					f.m_ContinueFSM.Continue();
				}
			}
		}

		void Update()
		{
			// The roll moves up over m_RollTime; once it has run its time the town cycle may stop.
			m_RollTimer += Time.deltaTime;
			m_Roll.localPosition = m_RollStart + Vector3.up * (m_RollHeight * Mathf.Clamp01(m_RollTimer / m_RollTime));
			m_EndReached = m_RollTimer >= m_RollTime;

			// The handler is set only once the end screen is ready; it runs once.
			if (m_AfterFinalClick != null && WaitOrClick.CheckClicked())
			{
				ContinueFSM cfsm = m_AfterFinalClick;
				m_AfterFinalClick = null;
				m_FinalClickText.gameObject.SetActive(false);
				cfsm.Continue();
			}
		}
	}
}
