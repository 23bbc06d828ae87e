public class MultiChoose
{
}
