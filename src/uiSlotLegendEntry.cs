/*
 * Row in a slot legend showing an index, a name and an optional percentage. Highlighting with
 * _toggle true shows the highlight backer, enlarges the name and plays the audio event of the
 * output's meaning. It also dims the percentage and tints the name and slot backer by that
 * meaning's success level. Highlighting with _toggle false instead dims the whole row through the
 * canvas group alpha.
 */
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiSlotLegendEntry : MonoBehaviour
{
	public int m_Index;
	public Image m_SlotBacker;
	public Image m_HighlightBacker;
	public Text m_IndexDisplay;
	public Text m_EntryName;
	public Text m_PercentDisplay;
	public CanvasGroup m_CanvasGroup;

	public int m_PercentValue;

	private void Awake()
	{
		// Hidden on Awake so each entry starts out unhighlighted.
		m_HighlightBacker.gameObject.SetActive(false);
	}

    //do some VFX to animate the highlight
    public void HighlightEntry(bool _toggle,uiSlotLegend.SlotOutput _output)
    {
		var unhighlightedAlpha = 0.3f;
	
        // Re-applies the current name, index and stored percent through SetEntryDisplay, only to
        // lower the percent text's alpha to 0.3. A success level other than the three cases listed
        // leaves the name and backer colours unchanged.
        if (_toggle)
        {
            m_HighlightBacker.gameObject.SetActive(true);
			var percentColor = m_PercentDisplay.color;
			percentColor.a = unhighlightedAlpha;
			SetEntryDisplay(percentColor, m_EntryName.text, m_Index, m_PercentValue);
            m_EntryName.transform.localScale = Vector3.one * 1.2f;
            AudioManager.Instance.AudioEvent(FTK_slotOutputMeaningDB.GetDB().GetEntry(_output.m_Meaning).m_AudioId.ToString());
            switch(FTK_slotOutputMeaningDB.GetDB().GetEntry(_output.m_Meaning).m_SlotSuccess)
            {
                case FTK_slotOutputMeaning.SlotSuccessLevel.Good:
                    m_EntryName.color = VisualParams.Instance.m_ColorTints.m_GoodStatColor;
                    m_SlotBacker.color = VisualParams.Instance.m_ColorTints.m_GoodStatColor;
                    break;
                case FTK_slotOutputMeaning.SlotSuccessLevel.Bad:
                    m_EntryName.color = VisualParams.Instance.m_ColorTints.m_BadStatColor;
                    m_SlotBacker.color = VisualParams.Instance.m_ColorTints.m_BadStatColor;
                    break;
                case FTK_slotOutputMeaning.SlotSuccessLevel.Neutral:
                    m_EntryName.color = VisualParams.Instance.m_ColorTints.m_Gold;
                    m_SlotBacker.color = VisualParams.Instance.m_ColorTints.m_Gold;
                    break;
            }
            
        }
        else
        {
            m_CanvasGroup.alpha = unhighlightedAlpha;
        }
    }

    public void SetEntryDisplay(Color _percentColor,string _nameDisplay,int _index,int _percent = -1)
    {
		m_EntryName.text = _nameDisplay;
		m_IndexDisplay.text = _index.ToString();
		m_PercentValue = _percent;
        // -1 is the default and means no percentage, so the text is cleared and the colour is not
        // touched.
        if (_percent != -1)
        {
            // The localized string is the format and needs a {0} for the number to show. For
            // example, if it reads "{0}%", then 25 becomes "<i>(25%)</i> ".
            var displayFormat = "<i>(" + FTKHub.Localized<Google2u.TextMisc>("STR_Percentage") + ")</i> ";
            m_PercentDisplay.text = string.Format(displayFormat, _percent.ToString());
            m_PercentDisplay.color = _percentColor;
        }
        else
        {
            m_PercentDisplay.text = string.Empty;
        }
    }
}
