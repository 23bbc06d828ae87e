// Stand-in for ExitGames.Client.Photon.Hashtable: a missing key reads as null, and it enumerates DictionaryEntry.
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }
		public Hashtable(int x) : base(x) { }

		public new object this[object key]
		{
			get { return TryGetValue(key, out object value) ? value : null; }
			set { base[key] = value; }
		}

		public new IEnumerator<DictionaryEntry> GetEnumerator()
		{
			foreach (KeyValuePair<object, object> pair in (Dictionary<object, object>)this) yield return new DictionaryEntry(pair.Key, pair.Value);
		}
	}
}
