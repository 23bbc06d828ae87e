public class EnviroHealthProperties
{
}
