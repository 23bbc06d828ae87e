public class SkillRoll
{
}
