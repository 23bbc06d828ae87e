// Marks a site that players can buy from.
public interface ISeller
{
}
