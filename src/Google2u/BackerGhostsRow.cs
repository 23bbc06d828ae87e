/*
 * Holds one row of translated text as twelve trimmed strings, one per language column, and returns
 * them by position, by column code, or as one debug string. The constructor fills every field.
 * Length and the indexer give positional access over indices 0 to 11 through GetStringDataByIndex.
 * GetStringData maps the hyphenated column codes to the same fields.
 */
using UnityEngine;
using GridEditor;

namespace Google2u
{
	[System.Serializable]
	public class BackerGhostsRow : IGoogle2uRow
	{
		public string _en;
		public string _fr;
		public string _it;
		public string _de;
		public string _es;
		public string _pt_br;
		public string _ru;
		public string _zh_cn;
		public string _zh_tw;
		public string _pl;
		public string _ja;
		public string _ko;
		/// <summary>
		/// The ID argument is accepted but not stored. Each other argument is trimmed, so passing
		/// null for any of them throws a NullReferenceException.
		/// </summary>
		public BackerGhostsRow(string __GOOGLEFU_ID, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl, string __ja, string __ko)
		{
			_en = __en.Trim();
			_fr = __fr.Trim();
			_it = __it.Trim();
			_de = __de.Trim();
			_es = __es.Trim();
			_pt_br = __pt_br.Trim();
			_ru = __ru.Trim();
			_zh_cn = __zh_cn.Trim();
			_zh_tw = __zh_tw.Trim();
			_pl = __pl.Trim();
			_ja = __ja.Trim();
			_ko = __ko.Trim();
		}
		/// <summary>
		/// Fixed at 12 to match cases 0 to 11 in GetStringDataByIndex. Adding a language column
		/// means updating this count, both switches and ToString together.
		/// </summary>
		public int Length
		{
			get
			{
				return 12;
			}
		}
		public string this[int i]
		{
			get
			{
				return GetStringDataByIndex(i);
			}
		}
		/// <summary>
		/// An index outside 0 to 11 matches no case and returns string.Empty rather than throwing.
		/// For example, index 12 gives "".
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string ret = string.Empty;
			switch (index)
			{
				case 0:
					ret = _en.ToString();
					break;
				case 1:
					ret = _fr.ToString();
					break;
				case 2:
					ret = _it.ToString();
					break;
				case 3:
					ret = _de.ToString();
					break;
				case 4:
					ret = _es.ToString();
					break;
				case 5:
					ret = _pt_br.ToString();
					break;
				case 6:
					ret = _ru.ToString();
					break;
				case 7:
					ret = _zh_cn.ToString();
					break;
				case 8:
					ret = _zh_tw.ToString();
					break;
				case 9:
					ret = _pl.ToString();
					break;
				case 10:
					ret = _ja.ToString();
					break;
				case 11:
					ret = _ko.ToString();
					break;
			}
			return ret;
		}
		/// <summary>
		/// Codes use hyphens where the fields use underscores, so "zh-cn" reads _zh_cn. Matching is
		/// case-sensitive, and an unknown code such as "EN" returns string.Empty.
		/// </summary>
		public string GetStringData(string colID)
		{
			string ret = string.Empty;
			switch(colID)
			{
				case "en":
					ret = _en.ToString();
					break;
				case "fr":
					ret = _fr.ToString();
					break;
				case "it":
					ret = _it.ToString();
					break;
				case "de":
					ret = _de.ToString();
					break;
				case "es":
					ret = _es.ToString();
					break;
				case "pt-br":
					ret = _pt_br.ToString();
					break;
				case "ru":
					ret = _ru.ToString();
					break;
				case "zh-cn":
					ret = _zh_cn.ToString();
					break;
				case "zh-tw":
					ret = _zh_tw.ToString();
					break;
				case "pl":
					ret = _pl.ToString();
					break;
				case "ja":
					ret = _ja.ToString();
					break;
				case "ko":
					ret = _ko.ToString();
					break;
			}
			return ret;
		}
		/// <summary>
		/// Produces pairs like "{en : Hello} {fr : Bonjour} ", in index order and with a trailing
		/// space.
		/// </summary>
		public override string ToString()
		{
			string ret = string.Empty;
			ret += "{en : " + _en.ToString() + "} ";
			ret += "{fr : " + _fr.ToString() + "} ";
			ret += "{it : " + _it.ToString() + "} ";
			ret += "{de : " + _de.ToString() + "} ";
			ret += "{es : " + _es.ToString() + "} ";
			ret += "{pt-br : " + _pt_br.ToString() + "} ";
			ret += "{ru : " + _ru.ToString() + "} ";
			ret += "{zh-cn : " + _zh_cn.ToString() + "} ";
			ret += "{zh-tw : " + _zh_tw.ToString() + "} ";
			ret += "{pl : " + _pl.ToString() + "} ";
			ret += "{ja : " + _ja.ToString() + "} ";
			ret += "{ko : " + _ko.ToString() + "} ";
			return ret;
		}
	}
}
