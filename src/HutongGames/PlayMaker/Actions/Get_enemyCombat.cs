/*
 * PlayMaker action that runs when its state is entered. It finds the FTK_enemyCombatDB component
 * on the chosen database object, looks up the row named by rowName, copies selected combat values
 * into whichever output variables are linked, and finishes at once.
 */
using GridEditor;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FTK DB")]
	public class Get_enemyCombat : FsmStateAction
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
		public FsmString					_enemyclass;
		[UIHint(UIHint.Variable)]
		public FsmInt						_hp;
		[UIHint(UIHint.Variable)]
		public FsmInt						_basereg;
		[UIHint(UIHint.Variable)]
		public FsmInt						_baseevd;
		[UIHint(UIHint.Variable)]
		public FsmInt						_basemag;
		[UIHint(UIHint.Variable)]
		public FsmBool						_fleeable;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_enemyquickness;
		[UIHint(UIHint.Variable)]
		public FsmFloat						m_AwarenessMod;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_critical;
		[UIHint(UIHint.Variable)]
		public FsmFloat						_proficiency;
		[UIHint(UIHint.Variable)]
		public FsmString					_weapon;
		[UIHint(UIHint.Variable)]
		public FsmString					_weaponname;
		
		/// <summary>
		/// PlayMaker calls this when the action is added or reset in the editor; it clears the
		/// variable links so the outputs start unlinked.
		/// </summary>
		public override void Reset()
		{
			databaseObj =						null;
			rowName =							null;
			_display =							null;
			_hp =								null;
			_basereg =							null;
			_baseevd =							null;
			_basemag =							null;
			_fleeable =							null;
			_enemyquickness =					null;
			m_AwarenessMod =					null;
			_critical =							null;
			_proficiency =						null;
			_weapon =							null;
			_weaponname =						null;
		}
		
		/// <summary>
		/// Skips the lookup when the database variable or row name is unlinked or the row name is
		/// empty. databaseObj is checked as a variable link, not for its GameObject value.
		/// </summary>
		public override void OnEnter()
		{
			if(databaseObj != null && rowName != null && rowName.Value != string.Empty)
			{
				FTK_enemyCombatDB entity = databaseObj.Value.GetComponent<FTK_enemyCombatDB>();
				FTK_enemyCombat entry = entity.GetEntryByStringID(rowName.Value);
				// Each output is written only if linked. _basereg is filled from m_BaseDefPhys,
				// _basemag from m_BaseDefMag, and _critical and _proficiency from the crit and
				// proficiency chances.
				if(_hp != null)
				{
					_hp.Value = entry.m_HealthTotal;
				}
				
				if(_basereg != null)
				{
					_basereg.Value = entry.m_BaseDefPhys;
				}
				
				if(_basemag != null)
				{
					_basemag.Value = entry.m_BaseDefMag;
				}

                if (m_AwarenessMod != null)
                {
                    m_AwarenessMod.Value = entry.m_AwarenessMod;
                }

                if (_critical != null)
                {
                    _critical.Value = entry.m_ChanceToCrit;
                }
                
                if (_proficiency != null)
                {
                    _proficiency.Value = entry.m_ChanceToProf;
                }
			}

			// Finish runs on both paths, so the action never stays active after entry.
			Finish();
		}
	}
}
