/*
 * Each text is spawned from a prefab and coloured by its HudTextID. A coroutine per text moves it
 * up and fades it until its lifetime runs out or IncrementCounter is called, then destroys it.
 * Because each coroutine keeps the counter value from the moment its text spawned, one increment
 * ends every text alive at that moment.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GridEditor;

// Floating texts over characters and places: each rises and fades out, and all of them are cleared
// when the counter moves on (screen changes).
public class HudTextManager : MonoBehaviour
{
	public enum HudTextID
	{
		CombatCommentary,
		RegularDamage,
		CritDamage,
		MagDamage,
		ProfDamage,
		Status,
	}

	private static HudTextManager gInstance;
	public static HudTextManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<HudTextManager>();
			}
			return gInstance;
		}
	}

	public Camera m_OverWorldCamera;
	public Text m_OverlayTextPrefab;
	public Text m_OverWorldTextPrefab;
	public Color[] m_TextColors = { Color.white, Color.red, new Color(1f, 0.8f, 0.2f), Color.cyan, new Color(0.8f, 0.4f, 1f), Color.white };
	public float m_RiseSpeed = 1f;
	public float m_LifeTime = 1.5f;

	/// <summary>
	/// Generation number. A text's coroutine stops as soon as this differs from the value it was
	/// started with.
	/// </summary>
	int m_Counter;

	public void IncrementCounter()
	{
		m_Counter++;
	}

	public void SpawnOverlay(Vector3 _wpos, string _text, HudTextID _type, FTK_proficiencyTable.ID _profID = FTK_proficiencyTable.ID.None)
	{
		Text txt = _spawn(m_OverlayTextPrefab, _wpos, _text, _type);
		txt.gameObject.layer = LayerMask.NameToLayer("Overlay");
	}

	public void SpawnOverWorld(Vector3 _wpos, string _text, HudTextID _type)
	{
		_spawn(m_OverWorldTextPrefab, _wpos, _text, _type);
	}

	Text _spawn(Text _prefab, Vector3 _wpos, string _text, HudTextID _type)
	{
		Text txt = Instantiate(_prefab, transform);
		txt.transform.position = _wpos;
		txt.text = _text;
		// Indexed by the HudTextID value, so CritDamage (2) takes the third colour; the array
		// needs an entry for each of the six IDs.
		txt.color = m_TextColors[(int)_type];
		// Passing the current counter ties this text to the present screen.
		StartCoroutine(_rise(txt, m_Counter));
		return txt;
	}

	IEnumerator _rise(Text _txt, int _counter)
	{
		float endTime = Time.time + m_LifeTime;
		while (Time.time < endTime && _counter == m_Counter)
		{
			_txt.transform.position += Vector3.up * (m_RiseSpeed * Time.deltaTime);
			Color c = _txt.color;
			// Alpha falls linearly with the time left: with m_LifeTime 1.5 and 0.75 s left, alpha
			// is 0.75 / 1.5 = 0.5.
			c.a = (endTime - Time.time) / m_LifeTime;
			_txt.color = c;
			yield return null;
		}
		// Runs both when the lifetime ends and when the counter moved on early.
		Destroy(_txt.gameObject);
	}
}
