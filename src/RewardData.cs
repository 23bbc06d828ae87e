public class RewardData
{
}
