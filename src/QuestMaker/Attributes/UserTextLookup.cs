namespace QuestMaker.Attributes
{
    // The field holds a text key, or a mod's own text.
    public class UserTextLookup : System.Attribute
    {
    }
}
