public class ItemContainer
{
}
