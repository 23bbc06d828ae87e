public class CharacterModHelper : System.Attribute
{
}
