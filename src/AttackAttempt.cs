public struct AttackAttempt
{
}
