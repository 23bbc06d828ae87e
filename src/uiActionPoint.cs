/*
 * Shows an action point count on a UI badge. Awake records the start position and shows 0. Set and
 * hide calls change the text or active state only when the value actually differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiActionPoint : MonoBehaviour
{
    public RectTransform m_ActionPointRoot;
    public Text          m_ActionPointText;

    [System.NonSerialized]
    public Vector2 m_StartPos;
    [System.NonSerialized]
    public RectTransform m_RectTransform;

    private int m_ActionPoints;

    void Awake()
    {
        m_RectTransform = GetComponent<RectTransform> ();

        // Records the local position as it is at wake, for other code to read through m_StartPos.
        m_StartPos.x = this.m_RectTransform.localPosition.x;
        m_StartPos.y = this.m_RectTransform.localPosition.y;

        m_ActionPoints = 0;
        m_ActionPointText.text = m_ActionPoints.ToString ();
    }

    public void SetColor(Color pColor)
    {
        GetComponent<Image> ().color = pColor;
    }

    public void SetPoints (int pPoints)
    {
        // The text is rebuilt only when the count changes, which avoids extra string and layout
        // work each frame.
        if(m_ActionPoints != pPoints)
        {
            m_ActionPointText.text = pPoints.ToString ();
        }
        m_ActionPoints = pPoints;
    }

    public void SetActive (bool pActive)
    {
        if(gameObject.activeSelf!=pActive)
        {
            gameObject.SetActive (pActive);
        }
    }

    public void Hide ()
    {
        if(gameObject.activeSelf)
        {
            gameObject.SetActive (false);
        }
    }
}
