/*
 * PlayMaker action that reads one row from the FTK_playerGameStartDB component on the database
 * object, copies starting stats and gold into the linked variables, and then finishes.
 */
using GridEditor;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FTK DB")]
	public class Get_playerGameStart : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject				databaseObj;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmString					rowName;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_toughness;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_fortitude;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_awareness;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_talent;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_quickness;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_vitality;
		[UIHint(UIHint.Variable)]
		public FsmInt						_startinggold;
		[UIHint(UIHint.Variable)]
		public FsmString					_startingweapon;
		
		public override void Reset()
		{
			databaseObj =						null;
			rowName =							null;
			_toughness =						null;
			_fortitude =						null;
			_awareness =						null;
			_talent =							null;
			_quickness =						null;
			_vitality =							null;
			_startinggold =						null;
			_startingweapon =					null;
		}
		
		public override void OnEnter()
		{
			// The lookup runs only when both required variables are linked and the row name is
			// non-empty; otherwise the action just finishes.
			if(databaseObj != null && rowName != null && rowName.Value != string.Empty)
			{
				FTK_playerGameStartDB entity = databaseObj.Value.GetComponent<FTK_playerGameStartDB>();
				FTK_playerGameStart entry = entity.GetEntryByStringID(rowName.Value);
				// Each entry field goes to the output variable of the same name, and only when
				// that output is linked.
				if(_toughness != null)
				{
					_toughness.Value = entry._toughness;
				}
				
				if(_fortitude != null)
				{
					_fortitude.Value = entry._fortitude;
				}
				
				if(_awareness != null)
				{
					_awareness.Value = entry._awareness;
				}
				
				if(_talent != null)
				{
					_talent.Value = entry._talent;
				}
				
				if(_quickness != null)
				{
					_quickness.Value = entry._quickness;
				}

				if(_vitality != null)
				{
					_vitality.Value = entry._vitality;
				}

                if (_startinggold != null)
                {
                    _startinggold.Value = entry._startinggold;
                }
			}

			// Called on both paths, so the state never waits on this action.
			Finish();
		}
	}
}
