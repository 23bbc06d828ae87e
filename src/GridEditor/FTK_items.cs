/*
 * An item table row whose Useable property returns the serialized _useable field.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_items : FTK_itembase
	{
		public bool _useable;

		public override bool m_Useable
		{
			get
			{
				return _useable;
			}
		}
	}
}
