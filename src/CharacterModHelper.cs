/// <summary>
/// Attribute for fields that holds one string value, set by its constructor.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class CharacterModHelper : System.Attribute
{
	public string m_HelperValue;

	public CharacterModHelper(string _helperValue)
	{
		m_HelperValue = _helperValue;
	}
}
