using System;
using System.Globalization;

namespace VELRALIA
{
	/// <summary>
	/// Turns the values read from a database row (or handed to Set) into field types; a null or
	/// DBNull stays null.
	/// </summary>
	public static class Converters
	{
		public static int? ConvertToInt(object pValue)
		{
			return pValue == null || pValue is DBNull ? (int?)null : Convert.ToInt32(pValue, CultureInfo.InvariantCulture);
		}

		public static bool ConvertToBool(object pValue)
		{
			return pValue != null && !(pValue is DBNull) && Convert.ToBoolean(pValue, CultureInfo.InvariantCulture);
		}

		public static string ConvertToString(object pValue)
		{
			return pValue == null || pValue is DBNull ? null : Convert.ToString(pValue, CultureInfo.InvariantCulture);
		}

		public static DateTime? ConvertToDateTime(object pValue)
		{
			return pValue == null || pValue is DBNull ? (DateTime?)null : Convert.ToDateTime(pValue, CultureInfo.InvariantCulture);
		}
	}
}
