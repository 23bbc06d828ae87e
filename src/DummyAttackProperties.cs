public class DummyAttackProperties
{
}
