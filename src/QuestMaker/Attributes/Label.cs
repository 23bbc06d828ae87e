namespace QuestMaker.Attributes
{
    // Name and tooltip of a field in the quest maker; a null or empty name keeps the field's own.
    public class Label : System.Attribute
    {
        public string m_Label;
        public string m_Tooltip;

        public Label(string _label, string _tooltip)
        {
            m_Label = _label;
            m_Tooltip = _tooltip;
        }
    }
}
