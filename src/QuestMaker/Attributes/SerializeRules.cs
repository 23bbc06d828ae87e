namespace QuestMaker.Attributes
{
    // Tells whether the quest maker saves the member.
    public class SerializeRules : System.Attribute
    {
        public bool m_Serialize;

        public SerializeRules(bool _serialize)
        {
            m_Serialize = _serialize;
        }
    }
}
