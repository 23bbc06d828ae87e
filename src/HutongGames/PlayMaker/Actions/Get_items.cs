/*
 * PlayMaker action in the FTK DB category that declares item outputs for a database row. When
 * entered, it only logs a message and finishes, without reading the database or writing any
 * output.
 */
using GridEditor;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FTK DB")]
	public class Get_items : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject				databaseObj;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmString					rowName;
		[UIHint(UIHint.Variable)]
		public FsmString					_display;
		[UIHint(UIHint.Variable)]
		public FsmBool						_useable;
		[UIHint(UIHint.Variable)]
		public FsmBool						_equippable;
		[UIHint(UIHint.Variable)]
		public FsmBool						_beltable;
		[UIHint(UIHint.Variable)]
		public FsmBool						_handable;
		[UIHint(UIHint.Variable)]
		public FsmInt						_value;
		[UIHint(UIHint.Variable)]
		public FsmString					_type;
		
		public override void Reset()
		{
			databaseObj =						null;
			rowName =							null;
			_display =							null;
			_useable =							null;
			_equippable =						null;
			_beltable =							null;
			_handable =							null;
			_value =							null;
			_type =								null;
		}
		
		/// <summary>
		/// Finish is still called, so the state can move on past this action.
		/// </summary>
		public override void OnEnter()
		{
			Debug.Log("Shouldn't happen");

			Finish();
		}
	}
}
