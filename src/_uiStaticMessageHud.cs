/*
 * Shows a persistent on-screen message with an optional second line, reached through a static
 * instance set in Awake. Pop briefly scales the message up and back. DisableStaticMessage hides
 * everything and closes the location menu's submenu when that menu is in its SubMenu state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class uiStaticMessageHud : MonoBehaviour 
{
    public bool m_StaticMessageOn;

    public GameObject m_DisplayRoot;
    public Text m_PrimaryMessage;
    public Text m_SecondaryMessage;

    public float m_WarnExpandTime = 0.5f;
    public float m_WarnExpandScale = 2.0f;

    static uiStaticMessageHud guiStaticMessageHud;
    bool m_Animating = false;

    public static uiStaticMessageHud Instance
    {
        get
        {
            return guiStaticMessageHud;
        }
    }

    void Awake()
    {
        // Whichever instance wakes last becomes Instance. The display starts hidden until
        // ShowStaticMessage is called.
        guiStaticMessageHud = this;
        m_DisplayRoot.gameObject.SetActive(false);
    }

    public void ShowStaticMessage(string _primary, string _secondary = "")
    {
        m_StaticMessageOn = true;
        m_PrimaryMessage.text = _primary;
        m_SecondaryMessage.text = _secondary;

        m_DisplayRoot.gameObject.SetActive(true);
        m_PrimaryMessage.gameObject.SetActive(true);
        // The second line is shown only when it has text, so the default empty string hides it.
        m_SecondaryMessage.gameObject.SetActive(!string.IsNullOrEmpty(_secondary));
    }

    public void Pop()
    {
        // A call made while a pop is running is ignored rather than restarting it.
        if (!m_Animating)
            StartCoroutine(PopCoroutine());
    }

    IEnumerator PopCoroutine()
    {
        m_Animating = true;

        // Each half of the pop takes half of m_WarnExpandTime. With 0.5 and a scale of 2, the
        // message grows from 1 to 2 over 0.25 seconds, then shrinks back over 0.25 seconds.
        float halfTime = m_WarnExpandTime / 2;

        float stopTime = Time.time + halfTime;
        while (Time.time < stopTime)
        {
            // Alpha rises from 0 toward 1 as Time.time approaches stopTime.
            float alpha = 1 - (stopTime - Time.time) / halfTime;
            float scale = Mathf.Lerp(1.0f, m_WarnExpandScale, alpha);
            m_DisplayRoot.transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
         
        stopTime = Time.time + halfTime;
        while (Time.time < stopTime)
        {
            float alpha = 1 - (stopTime - Time.time) / halfTime;
            float scale = Mathf.Lerp(m_WarnExpandScale, 1.0f, alpha);
            m_DisplayRoot.transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
        m_Animating = false;
    }

    public void DisableStaticMessage()
    {
        m_StaticMessageOn = false;
        m_DisplayRoot.gameObject.SetActive(false);
        m_PrimaryMessage.gameObject.SetActive(false);
        m_SecondaryMessage.gameObject.SetActive(false);

        if (uiLocationMenuDisplay.Instance.m_FSM.ActiveStateName == "SubMenu")
            uiLocationMenuDisplay.Instance.m_FSM.SendEvent("Done");
    }
}
