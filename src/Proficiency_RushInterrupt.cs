/// <summary>
/// A three-way mark: None, Rush or Interrupt, with None as default.
/// </summary>
public enum Proficiency_RushInterrupt
{
	None,
	Rush,
	Interrupt,
}
