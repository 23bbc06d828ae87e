// Stand-in for Google2u's IGoogle2uDB and IGoogle2uRow, the interfaces of its generated tables.
namespace Google2u
{
	public interface IGoogle2uRow
	{
		string GetStringData(string colID);
	}

	public interface IGoogle2uDB
	{
		IGoogle2uRow GetGenRow(string in_RowString);
	}
}
