public class EncounterSessionData
{
}
