using UnityEngine;
using System;
namespace Google2u {
	/// <summary>
	/// One localised text in twelve languages. Unity serializes the public fields by name, so
	/// renaming one changes its serialized name.
	/// </summary>
	[Serializable]
	public class BoatDockNamesRow : IGoogle2uRow {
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

		public BoatDockNamesRow(string __GOOGLEFU_ID, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl, string __ja, string __ko) {
			// Each text is trimmed, so a cell holding only spaces is stored as an empty string,
			// while line breaks inside the text are kept. A null argument throws here, so every
			// field starts out non-null.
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
		/// Length of the row (number of columns)
		/// </summary>
		public int Length{
			get {
				// This must stay equal to the number of language fields and to the cases in
				// GetStringDataByIndex, so that a loop from 0 to Length - 1 reaches every language
				// once.
				return 12;
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="i">The column index</param>
		/// <returns>requested string data</returns>
		public string this[int i] {
			// Uses the same order and out-of-range rule as GetStringDataByIndex.
			get {
				return GetStringDataByIndex(i);
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="index">The column index</param>
		/// <returns>requested string data</returns>
		public string GetStringDataByIndex(int index)
		{
			var result = string.Empty;
			// Indexes follow the constructor's parameter order, en at 0 through ko at 11; for
			// example, index 5 gives the pt-br text. Any index outside 0 to 11, negative ones
			// included, returns an empty string rather than throwing, so a caller cannot tell a
			// bad index from an empty cell.
			switch(index)
			{
			case 0:
				result = _en.ToString();
				break;
			case 1:
				result = _fr.ToString();
				break;
			case 2:
				result = _it.ToString();
				break;
			case 3:
				result = _de.ToString();
				break;
			case 4:
				result = _es.ToString();
				break;
			case 5:
				result = _pt_br.ToString();
				break;
			case 6:
				result = _ru.ToString();
				break;
			case 7:
				result = _zh_cn.ToString();
				break;
			case 8:
				result = _zh_tw.ToString();
				break;
			case 9:
				result = _pl.ToString();
				break;
			case 10:
				result = _ja.ToString();
				break;
			case 11:
				result = _ko.ToString();
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the data as a string given the columns id
		/// </summary>
		/// <param name="colID">The columns id</param>
		/// <returns>requested string data</returns>
		public string GetStringData(string colID)
		{
			var result = string.Empty;
			// A null or unknown code matches no case and returns an empty string, never an
			// exception.
			switch(colID)
			{
			case "en":
				result = _en.ToString();
				break;
			case "fr":
				result = _fr.ToString();
				break;
			case "it":
				result = _it.ToString();
				break;
			case "de":
				result = _de.ToString();
				break;
			case "es":
				result = _es.ToString();
				break;
			// The key uses a hyphen, "pt-br", while the field is _pt_br; the same holds for
			// "zh-cn" and "zh-tw". Keys must match exactly and in lower case, so "pt_br" or "EN"
			// fall through to the empty result.
			case "pt-br":
				result = _pt_br.ToString();
				break;
			case "ru":
				result = _ru.ToString();
				break;
			case "zh-cn":
				result = _zh_cn.ToString();
				break;
			case "zh-tw":
				result = _zh_tw.ToString();
				break;
			case "pl":
				result = _pl.ToString();
				break;
			case "ja":
				result = _ja.ToString();
				break;
			case "ko":
				result = _ko.ToString();
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Get a string representation of this row
		/// </summary>
		/// <returns>A string representation of this row</returns>
		public override string ToString()
		{
			// Prints every column as "{code : text} " in index order, so a row of empty texts
			// gives "{en : } {fr : } ... {ko : } " with a trailing space. A field set to null
			// after construction makes this throw.
			var sb = string.Empty;
			sb += "{en : " + _en.ToString() + "} ";
			sb += "{fr : " + _fr.ToString() + "} ";
			sb += "{it : " + _it.ToString() + "} ";
			sb += "{de : " + _de.ToString() + "} ";
			sb += "{es : " + _es.ToString() + "} ";
			sb += "{pt-br : " + _pt_br.ToString() + "} ";
			sb += "{ru : " + _ru.ToString() + "} ";
			sb += "{zh-cn : " + _zh_cn.ToString() + "} ";
			sb += "{zh-tw : " + _zh_tw.ToString() + "} ";
			sb += "{pl : " + _pl.ToString() + "} ";
			sb += "{ja : " + _ja.ToString() + "} ";
			sb += "{ko : " + _ko.ToString() + "} ";
			return sb;
		}
	}

	/// <summary>
	/// A character text in the same twelve languages and column order as BoatDockNamesRow. Unity
	/// serializes the public fields by name.
	/// </summary>
	[Serializable]
	public class TextCharactersRow : IGoogle2uRow {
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

		public TextCharactersRow(string __GOOGLEFU_ID, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl, string __ja, string __ko) {
			// Trims each text; a null argument throws, so the fields start out non-null.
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
		/// Length of the row (number of columns)
		/// </summary>
		public int Length{
			get {
				// Must match the field count and the index cases.
				return 12;
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="i">The column index</param>
		/// <returns>requested string data</returns>
		public string this[int i] {
			get {
				return GetStringDataByIndex(i);
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="index">The column index</param>
		/// <returns>requested string data</returns>
		public string GetStringDataByIndex(int index)
		{
			var result = string.Empty;
			// en is at 0 and ko at 11, in constructor order. An index outside that range returns
			// an empty string.
			switch(index)
			{
			case 0:
				result = _en.ToString();
				break;
			case 1:
				result = _fr.ToString();
				break;
			case 2:
				result = _it.ToString();
				break;
			case 3:
				result = _de.ToString();
				break;
			case 4:
				result = _es.ToString();
				break;
			case 5:
				result = _pt_br.ToString();
				break;
			case 6:
				result = _ru.ToString();
				break;
			case 7:
				result = _zh_cn.ToString();
				break;
			case 8:
				result = _zh_tw.ToString();
				break;
			case 9:
				result = _pl.ToString();
				break;
			case 10:
				result = _ja.ToString();
				break;
			case 11:
				result = _ko.ToString();
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the data as a string given the columns id
		/// </summary>
		/// <param name="colID">The columns id</param>
		/// <returns>requested string data</returns>
		public string GetStringData(string colID)
		{
			var result = string.Empty;
			switch(colID)
			{
			case "en":
				result = _en.ToString();
				break;
			case "fr":
				result = _fr.ToString();
				break;
			case "it":
				result = _it.ToString();
				break;
			case "de":
				result = _de.ToString();
				break;
			case "es":
				result = _es.ToString();
				break;
			// Codes are exact and lower case with hyphens. An unknown or null code returns an
			// empty string.
			case "pt-br":
				result = _pt_br.ToString();
				break;
			case "ru":
				result = _ru.ToString();
				break;
			case "zh-cn":
				result = _zh_cn.ToString();
				break;
			case "zh-tw":
				result = _zh_tw.ToString();
				break;
			case "pl":
				result = _pl.ToString();
				break;
			case "ja":
				result = _ja.ToString();
				break;
			case "ko":
				result = _ko.ToString();
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Get a string representation of this row
		/// </summary>
		/// <returns>A string representation of this row</returns>
		public override string ToString()
		{
			// Output reads "{en : text} ... {ko : text} " with a trailing space. A field nulled
			// after construction makes this throw.
			var sb = string.Empty;
			sb += "{en : " + _en.ToString() + "} ";
			sb += "{fr : " + _fr.ToString() + "} ";
			sb += "{it : " + _it.ToString() + "} ";
			sb += "{de : " + _de.ToString() + "} ";
			sb += "{es : " + _es.ToString() + "} ";
			sb += "{pt-br : " + _pt_br.ToString() + "} ";
			sb += "{ru : " + _ru.ToString() + "} ";
			sb += "{zh-cn : " + _zh_cn.ToString() + "} ";
			sb += "{zh-tw : " + _zh_tw.ToString() + "} ";
			sb += "{pl : " + _pl.ToString() + "} ";
			sb += "{ja : " + _ja.ToString() + "} ";
			sb += "{ko : " + _ko.ToString() + "} ";
			return sb;
		}
	}

	/// <summary>
	/// An enemy text in the same twelve languages and column order as the other row types.
	/// </summary>
	[Serializable]
	public class TextEnemyRow : IGoogle2uRow {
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

		public TextEnemyRow(string __GOOGLEFU_ID, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl, string __ja, string __ko) {
			// Trims each text; a null argument throws, so the fields start out non-null.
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
		/// Length of the row (number of columns)
		/// </summary>
		public int Length{
			get {
				// Must match the field count and the index cases.
				return 12;
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="i">The column index</param>
		/// <returns>requested string data</returns>
		public string this[int i] {
			get {
				return GetStringDataByIndex(i);
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="index">The column index</param>
		/// <returns>requested string data</returns>
		public string GetStringDataByIndex(int index)
		{
			var result = string.Empty;
			// Index 0 is en and 11 is ko. Out-of-range indexes give an empty string.
			switch(index)
			{
			case 0:
				result = _en.ToString();
				break;
			case 1:
				result = _fr.ToString();
				break;
			case 2:
				result = _it.ToString();
				break;
			case 3:
				result = _de.ToString();
				break;
			case 4:
				result = _es.ToString();
				break;
			case 5:
				result = _pt_br.ToString();
				break;
			case 6:
				result = _ru.ToString();
				break;
			case 7:
				result = _zh_cn.ToString();
				break;
			case 8:
				result = _zh_tw.ToString();
				break;
			case 9:
				result = _pl.ToString();
				break;
			case 10:
				result = _ja.ToString();
				break;
			case 11:
				result = _ko.ToString();
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the data as a string given the columns id
		/// </summary>
		/// <param name="colID">The columns id</param>
		/// <returns>requested string data</returns>
		public string GetStringData(string colID)
		{
			var result = string.Empty;
			switch(colID)
			{
			case "en":
				result = _en.ToString();
				break;
			case "fr":
				result = _fr.ToString();
				break;
			case "it":
				result = _it.ToString();
				break;
			case "de":
				result = _de.ToString();
				break;
			case "es":
				result = _es.ToString();
				break;
			// A hyphenated lower-case key must match exactly; anything else, null included,
			// returns an empty string.
			case "pt-br":
				result = _pt_br.ToString();
				break;
			case "ru":
				result = _ru.ToString();
				break;
			case "zh-cn":
				result = _zh_cn.ToString();
				break;
			case "zh-tw":
				result = _zh_tw.ToString();
				break;
			case "pl":
				result = _pl.ToString();
				break;
			case "ja":
				result = _ja.ToString();
				break;
			case "ko":
				result = _ko.ToString();
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Get a string representation of this row
		/// </summary>
		/// <returns>A string representation of this row</returns>
		public override string ToString()
		{
			// A field nulled after construction makes this throw.
			var sb = string.Empty;
			sb += "{en : " + _en.ToString() + "} ";
			sb += "{fr : " + _fr.ToString() + "} ";
			sb += "{it : " + _it.ToString() + "} ";
			sb += "{de : " + _de.ToString() + "} ";
			sb += "{es : " + _es.ToString() + "} ";
			sb += "{pt-br : " + _pt_br.ToString() + "} ";
			sb += "{ru : " + _ru.ToString() + "} ";
			sb += "{zh-cn : " + _zh_cn.ToString() + "} ";
			sb += "{zh-tw : " + _zh_tw.ToString() + "} ";
			sb += "{pl : " + _pl.ToString() + "} ";
			sb += "{ja : " + _ja.ToString() + "} ";
			sb += "{ko : " + _ko.ToString() + "} ";
			return sb;
		}
	}

	/// <summary>
	/// An enemy description in the same twelve languages and column order as the other row types.
	/// </summary>
	[Serializable]
	public class TextEnemyDescriptionRow : IGoogle2uRow {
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

		public TextEnemyDescriptionRow(string __GOOGLEFU_ID, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl, string __ja, string __ko) {
			// Trims each text; a null argument throws, so the fields start out non-null.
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
		/// Length of the row (number of columns)
		/// </summary>
		public int Length{
			get {
				// Must match the field count and the index cases.
				return 12;
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="i">The column index</param>
		/// <returns>requested string data</returns>
		public string this[int i] {
			get {
				return GetStringDataByIndex(i);
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="index">The column index</param>
		/// <returns>requested string data</returns>
		public string GetStringDataByIndex(int index)
		{
			var result = string.Empty;
			// Index 0 is en and 11 is ko. Out-of-range indexes give an empty string.
			switch(index)
			{
			case 0:
				result = _en.ToString();
				break;
			case 1:
				result = _fr.ToString();
				break;
			case 2:
				result = _it.ToString();
				break;
			case 3:
				result = _de.ToString();
				break;
			case 4:
				result = _es.ToString();
				break;
			case 5:
				result = _pt_br.ToString();
				break;
			case 6:
				result = _ru.ToString();
				break;
			case 7:
				result = _zh_cn.ToString();
				break;
			case 8:
				result = _zh_tw.ToString();
				break;
			case 9:
				result = _pl.ToString();
				break;
			case 10:
				result = _ja.ToString();
				break;
			case 11:
				result = _ko.ToString();
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the data as a string given the columns id
		/// </summary>
		/// <param name="colID">The columns id</param>
		/// <returns>requested string data</returns>
		public string GetStringData(string colID)
		{
			var result = string.Empty;
			switch(colID)
			{
			case "en":
				result = _en.ToString();
				break;
			case "fr":
				result = _fr.ToString();
				break;
			case "it":
				result = _it.ToString();
				break;
			case "de":
				result = _de.ToString();
				break;
			case "es":
				result = _es.ToString();
				break;
			// A hyphenated lower-case key must match exactly; anything else, null included,
			// returns an empty string.
			case "pt-br":
				result = _pt_br.ToString();
				break;
			case "ru":
				result = _ru.ToString();
				break;
			case "zh-cn":
				result = _zh_cn.ToString();
				break;
			case "zh-tw":
				result = _zh_tw.ToString();
				break;
			case "pl":
				result = _pl.ToString();
				break;
			case "ja":
				result = _ja.ToString();
				break;
			case "ko":
				result = _ko.ToString();
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Get a string representation of this row
		/// </summary>
		/// <returns>A string representation of this row</returns>
		public override string ToString()
		{
			// A field nulled after construction makes this throw.
			var sb = string.Empty;
			sb += "{en : " + _en.ToString() + "} ";
			sb += "{fr : " + _fr.ToString() + "} ";
			sb += "{it : " + _it.ToString() + "} ";
			sb += "{de : " + _de.ToString() + "} ";
			sb += "{es : " + _es.ToString() + "} ";
			sb += "{pt-br : " + _pt_br.ToString() + "} ";
			sb += "{ru : " + _ru.ToString() + "} ";
			sb += "{zh-cn : " + _zh_cn.ToString() + "} ";
			sb += "{zh-tw : " + _zh_tw.ToString() + "} ";
			sb += "{pl : " + _pl.ToString() + "} ";
			sb += "{ja : " + _ja.ToString() + "} ";
			sb += "{ko : " + _ko.ToString() + "} ";
			return sb;
		}
	}

	/// <summary>
	/// An info line in the same twelve languages and column order as the other row types.
	/// </summary>
	[Serializable]
	public class TextInfoRow : IGoogle2uRow {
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

		public TextInfoRow(string __GOOGLEFU_ID, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl, string __ja, string __ko) {
			// Trims each text; a null argument throws, so the fields start out non-null.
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
		/// Length of the row (number of columns)
		/// </summary>
		public int Length{
			get {
				// Must match the field count and the index cases.
				return 12;
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="i">The column index</param>
		/// <returns>requested string data</returns>
		public string this[int i] {
			get {
				return GetStringDataByIndex(i);
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="index">The column index</param>
		/// <returns>requested string data</returns>
		public string GetStringDataByIndex(int index)
		{
			var result = string.Empty;
			// Index 0 is en and 11 is ko. Out-of-range indexes give an empty string.
			switch(index)
			{
			case 0:
				result = _en.ToString();
				break;
			case 1:
				result = _fr.ToString();
				break;
			case 2:
				result = _it.ToString();
				break;
			case 3:
				result = _de.ToString();
				break;
			case 4:
				result = _es.ToString();
				break;
			case 5:
				result = _pt_br.ToString();
				break;
			case 6:
				result = _ru.ToString();
				break;
			case 7:
				result = _zh_cn.ToString();
				break;
			case 8:
				result = _zh_tw.ToString();
				break;
			case 9:
				result = _pl.ToString();
				break;
			case 10:
				result = _ja.ToString();
				break;
			case 11:
				result = _ko.ToString();
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the data as a string given the columns id
		/// </summary>
		/// <param name="colID">The columns id</param>
		/// <returns>requested string data</returns>
		public string GetStringData(string colID)
		{
			var result = string.Empty;
			switch(colID)
			{
			case "en":
				result = _en.ToString();
				break;
			case "fr":
				result = _fr.ToString();
				break;
			case "it":
				result = _it.ToString();
				break;
			case "de":
				result = _de.ToString();
				break;
			case "es":
				result = _es.ToString();
				break;
			// A hyphenated lower-case key must match exactly; anything else, null included,
			// returns an empty string.
			case "pt-br":
				result = _pt_br.ToString();
				break;
			case "ru":
				result = _ru.ToString();
				break;
			case "zh-cn":
				result = _zh_cn.ToString();
				break;
			case "zh-tw":
				result = _zh_tw.ToString();
				break;
			case "pl":
				result = _pl.ToString();
				break;
			case "ja":
				result = _ja.ToString();
				break;
			case "ko":
				result = _ko.ToString();
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Get a string representation of this row
		/// </summary>
		/// <returns>A string representation of this row</returns>
		public override string ToString()
		{
			// A field nulled after construction makes this throw.
			var sb = string.Empty;
			sb += "{en : " + _en.ToString() + "} ";
			sb += "{fr : " + _fr.ToString() + "} ";
			sb += "{it : " + _it.ToString() + "} ";
			sb += "{de : " + _de.ToString() + "} ";
			sb += "{es : " + _es.ToString() + "} ";
			sb += "{pt-br : " + _pt_br.ToString() + "} ";
			sb += "{ru : " + _ru.ToString() + "} ";
			sb += "{zh-cn : " + _zh_cn.ToString() + "} ";
			sb += "{zh-tw : " + _zh_tw.ToString() + "} ";
			sb += "{pl : " + _pl.ToString() + "} ";
			sb += "{ja : " + _ja.ToString() + "} ";
			sb += "{ko : " + _ko.ToString() + "} ";
			return sb;
		}
	}

	/// <summary>
	/// An item text in the same twelve languages and column order as the other row types.
	/// </summary>
	[Serializable]
	public class TextItemsRow : IGoogle2uRow {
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

		public TextItemsRow(string __GOOGLEFU_ID, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl, string __ja, string __ko) {
			// Trims each text; a null argument throws, so the fields start out non-null.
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
		/// Length of the row (number of columns)
		/// </summary>
		public int Length{
			get {
				// Must match the field count and the index cases.
				return 12;
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="i">The column index</param>
		/// <returns>requested string data</returns>
		public string this[int i] {
			get {
				return GetStringDataByIndex(i);
			}
		}

		/// <summary>
		/// Returns the data as a string given the column index
		/// </summary>
		/// <param name="index">The column index</param>
		/// <returns>requested string data</returns>
		public string GetStringDataByIndex(int index)
		{
			var result = string.Empty;
			// Index 0 is en and 11 is ko. Out-of-range indexes give an empty string.
			switch(index)
			{
			case 0:
				result = _en.ToString();
				break;
			case 1:
				result = _fr.ToString();
				break;
			case 2:
				result = _it.ToString();
				break;
			case 3:
				result = _de.ToString();
				break;
			case 4:
				result = _es.ToString();
				break;
			case 5:
				result = _pt_br.ToString();
				break;
			case 6:
				result = _ru.ToString();
				break;
			case 7:
				result = _zh_cn.ToString();
				break;
			case 8:
				result = _zh_tw.ToString();
				break;
			case 9:
				result = _pl.ToString();
				break;
			case 10:
				result = _ja.ToString();
				break;
			case 11:
				result = _ko.ToString();
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns the data as a string given the columns id
		/// </summary>
		/// <param name="colID">The columns id</param>
		/// <returns>requested string data</returns>
		public string GetStringData(string colID)
		{
			var result = string.Empty;
			switch(colID)
			{
			case "en":
				result = _en.ToString();
				break;
			case "fr":
				result = _fr.ToString();
				break;
			case "it":
				result = _it.ToString();
				break;
			case "de":
				result = _de.ToString();
				break;
			case "es":
				result = _es.ToString();
				break;
			// A hyphenated lower-case key must match exactly; anything else, null included,
			// returns an empty string.
			case "pt-br":
				result = _pt_br.ToString();
				break;
			case "ru":
				result = _ru.ToString();
				break;
			case "zh-cn":
				result = _zh_cn.ToString();
				break;
			case "zh-tw":
				result = _zh_tw.ToString();
				break;
			case "pl":
				result = _pl.ToString();
				break;
			case "ja":
				result = _ja.ToString();
				break;
			case "ko":
				result = _ko.ToString();
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Get a string representation of this row
		/// </summary>
		/// <returns>A string representation of this row</returns>
		public override string ToString()
		{
			// A field nulled after construction makes this throw.
			var sb = string.Empty;
			sb += "{en : " + _en.ToString() + "} ";
			sb += "{fr : " + _fr.ToString() + "} ";
			sb += "{it : " + _it.ToString() + "} ";
			sb += "{de : " + _de.ToString() + "} ";
			sb += "{es : " + _es.ToString() + "} ";
			sb += "{pt-br : " + _pt_br.ToString() + "} ";
			sb += "{ru : " + _ru.ToString() + "} ";
			sb += "{zh-cn : " + _zh_cn.ToString() + "} ";
			sb += "{zh-tw : " + _zh_tw.ToString() + "} ";
			sb += "{pl : " + _pl.ToString() + "} ";
			sb += "{ja : " + _ja.ToString() + "} ";
			sb += "{ko : " + _ko.ToString() + "} ";
			return sb;
		}
	}
}
