public enum ChooseType
{
}
