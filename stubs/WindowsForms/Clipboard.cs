// Stand-in for System.Windows.Forms.Clipboard: the text is kept in memory.
namespace System.Windows.Forms
{
	public static class Clipboard
	{
		static string s_Text = string.Empty;

		public static void SetText(string text) { s_Text = text; }
		public static string GetText() => s_Text;
	}
}
