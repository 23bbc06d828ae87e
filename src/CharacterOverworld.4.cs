public partial class CharacterOverworld
{
}
