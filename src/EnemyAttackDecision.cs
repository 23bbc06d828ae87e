public class EnemyAttackDecision
{
}
