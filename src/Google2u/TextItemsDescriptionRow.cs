/*
 * Stores one item-description entry as twelve language strings. The constructor sets them all
 * once, and GetStringData picks one of them by its language code for IGoogle2uRow callers.
 */
using System;

namespace Google2u
{
	[Serializable]
	public class TextItemsDescriptionRow : IGoogle2uRow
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
		/// Calls Trim on every language argument, so surrounding whitespace is dropped and a null
		/// argument throws NullReferenceException.
		/// </summary>
		public TextItemsDescriptionRow(string __GOOGLEFU_ID, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl, string __ja, string __ko)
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
		/// Matches the code exactly and is case-sensitive: "zh-tw" returns _zh_tw, while "zh_tw",
		/// "ZH-TW" or null return string.Empty.
		/// </summary>
		public string GetStringData(string colID)
		{
			switch (colID)
			{
			case "en": return _en;
			case "fr": return _fr;
			case "it": return _it;
			case "de": return _de;
			case "es": return _es;
			case "pt-br": return _pt_br;
			case "ru": return _ru;
			case "zh-cn": return _zh_cn;
			case "zh-tw": return _zh_tw;
			case "pl": return _pl;
			case "ja": return _ja;
			case "ko": return _ko;
			}
			return string.Empty;
		}
	}
}
