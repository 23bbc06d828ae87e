/*
 * Displays one slot result icon. Show picks which of two images to use, tints it, swaps in the
 * dead-slot icon where needed, reports whether the value counts as a success and plays the
 * matching sound. Non-ghost results start at zero scale and are grown in by the SlotAnimation
 * coroutine, which reads the slot system's skip flag each frame. Ghost previews use the combo
 * image at full size with no animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SlotProperty : MonoBehaviour
{
    public Image m_result;
    public Image m_combo;

    public bool Show(SlotSystemBase _slotSystem, string _slotToShow, bool _isLast, bool _ghost, bool _deadSlot, bool _isFocused, bool _skip, bool _playSound)
    {
        Color tintColor = Color.white;
        Transform currentTrans = m_combo.transform;
        Image currentBase = m_combo;

        // For a real result, m_combo's active state is left as it was; only m_result is switched
        // on and drawn.
        if (_ghost)
        {
            m_combo.gameObject.SetActive(true);
            m_result.gameObject.SetActive(false);
            currentTrans.localScale = Vector3.one;
        }
        else
        {
            m_result.gameObject.SetActive(true);
            currentTrans = m_result.transform;
            currentBase = m_result;
            currentTrans.localScale = Vector3.zero;
        }
        currentBase.enabled = true;

        if (_isFocused)
        {
            tintColor = VisualParams.Instance.m_ColorTints.m_Gold;
            // A dead slot replaces the icon name, so a dead "miss" becomes "deadslot" and later
            // counts as a success.
            if (_deadSlot)
            {
                _slotToShow = "deadslot";
            }
        }
        else if (_ghost || _deadSlot)
        {
            tintColor = VisualParams.Instance.m_ColorTints.m_GhostSlotColor;
            if (_deadSlot)
            {
                _slotToShow = "deadslot";
            }
        }

        bool success = true;
        if (_slotToShow == "miss")
        {
            tintColor = VisualParams.Instance.m_ColorTints.m_MissedSlotColor;
            // Miss overrides the tint chosen above. Its scale only lasts on a ghost, since
            // SlotAnimation rewrites the scale of a real result.
            currentTrans.localScale = Vector3.one * VisualParams.Instance.m_SlotRollScale;
            success = false;
        } else if(_slotToShow == "vexxed" || _slotToShow == "distract" || _slotToShow == "badweather" || _slotToShow == SlotSystemBase.RoyalDrollSlotValue)
        {
            success = false;
        }

        // Skipping silences the sound but still returns the success value.
        if (_playSound && !_skip)
        {
            if (success)
            {
                AudioManager.Instance.AudioEvent(_slotSystem.m_SlotSuccessSoundID, null);
            }
            else
            {
                AudioManager.Instance.AudioEvent(_slotSystem.m_SlotFailSoundID, null);
            }
        }

        currentBase.color = tintColor;
        currentBase.sprite = FTKUI.Instance.GetSlotIconSprite(_slotToShow);

        gameObject.SetActive(true);

        if (gameObject.activeSelf)
        {
            if (!_ghost)
            {
                StartCoroutine(SlotAnimation(_slotSystem));
            }
        }
        else
        {
            Debug.Log(_slotSystem.gameObject.name + " is inactive but is trying to display slot value");
        }

        return success;
    }

    System.Collections.IEnumerator SlotAnimation(SlotSystemBase _slotSystem)
    {
        float stopTime = VisualParams.Instance.m_SlotEachAnimTime + Time.time;
        // alpha runs from 0 to 1 over the animation time: with 0.5 s set and 0.2 s elapsed, 0.3 /
        // 0.5 = 0.6, so alpha = 0.4. The curve value drives both scale and opacity.
        while (Time.time < stopTime && !_slotSystem.m_Skip)
        {
            float alpha = 1f - Mathf.Clamp01((stopTime - Time.time) / VisualParams.Instance.m_SlotEachAnimTime);
            float scale = VisualParams.Instance.m_SlotEachCurve.Evaluate(alpha);
            m_result.transform.localScale = new Vector3(scale, scale, scale);
            Color tmpColor = m_result.color;
            tmpColor.a = scale;
            m_result.color = tmpColor;
            yield return null;
        }
        // Reached on timeout or skip, so the icon always ends at full size and full opacity.
        m_result.transform.localScale = Vector3.one;
        Color tmpColor2 = m_result.color;
        tmpColor2.a = 1f;
        m_result.color = tmpColor2;
    }
}
