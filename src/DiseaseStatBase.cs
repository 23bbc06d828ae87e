public abstract class DiseaseStatBase
{
}
