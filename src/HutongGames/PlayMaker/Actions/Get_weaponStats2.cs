/*
 * PlayMaker action in the FTK DB category that lists weapon stat outputs for a database row.
 * Entering it logs a message and finishes without reading the database or writing any output.
 */
using GridEditor;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FTK DB")]
	public class Get_weaponStats2 : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject				databaseObj;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmString					rowName;
		[UIHint(UIHint.Variable)]
		public FsmInt						_slots;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_maxdmg;
		[UIHint(UIHint.Variable)]
		public FsmString					_skilltest;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_accmod;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_dmggain;
		[UIHint(UIHint.Variable)]
		public FsmString					_display;
		[UIHint(UIHint.Variable)]
		public FsmBool						_istwohanded;
		[UIHint(UIHint.Variable)]
		public FsmString					_proftype;
		[UIHint(UIHint.Variable)]
		public FsmInt						_value;
		[UIHint(UIHint.Variable)]
		public FsmString					_weaponfx;
		
		/// <summary>
		/// Editor reset: unlinks the database object, the row name and every output variable.
		/// </summary>
		public override void Reset()
		{
			databaseObj =						null;
			rowName =							null;
			_slots =							null;
			_maxdmg =							null;
			_skilltest =						null;
			_accmod =							null;
			_dmggain =							null;
			_display =							null;
			_istwohanded =						null;
			_proftype =							null;
			_value =							null;
			_weaponfx =							null;
		}
		
		public override void OnEnter()
		{
			Debug.Log("Shouldn't happen");

			// Finishing right away lets the state continue even though no values were set.
			Finish();
		}
	}
}
