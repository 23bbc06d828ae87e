public class EncounterData
{
}
