/*
 * Carries the outcome of one attack on one target, built from an AttackAttempt and sent between
 * peers as a fixed-size byte array. The constructor works in order: proficiency effects (including
 * a random pick for chaos profs), then reflected damage, then how petrify, protect, shield and
 * reflect states change the response, then whether hit effects are forced. Serialize and
 * Deserialize must write and read the same fields in the same order, and SerializedSize must match
 * them. Set copies another instance field by field.
 */
using UnityEngine;
using GridEditor;
using ExitGames.Client.Photon;

public class DummyDamageInfo
{
		public FTKPlayerID m_VictimID;
		public FTKPlayerID m_AttackerID;
		public CharacterDummy.AttackResponse m_AttackResponse;
		public CharacterDummy.SpecialAttack m_SpecialAttack;

		public Weapon.WeaponType m_WeaponType;
		public Weapon.WeaponSubType m_WeaponSubType;

		public FTK_proficiencyTable.ID m_Prof;

		public int m_Damage;
		public int m_CritDamage;
		public int m_AttackerHealthMod;
		/// <summary>
		/// Built up by the constructor: life drain subtracts from it and reflect adds to it.
		/// </summary>
		public int m_NewHealth;

		public bool m_IsAOE;
		public bool m_AlwaysHitFx;

		public bool m_ProfSuccess;
		public bool m_ProfAffect;
		public bool m_ProfImmune;
		public bool m_ProfHasAmount;
		/// <summary>
		/// The constructor sets this to 0 and m_ProfHasAmount to false; nothing else in this class
		/// writes them.
		/// </summary>
		public int m_ProficiencyAmount;

		public FTK_weaponStats2.DamageType m_DamageType;

		/// <summary>
		/// Leaves every field at its default except the prof, which is set to None; Deserialize
		/// starts from this.
		/// </summary>
		public DummyDamageInfo()
		{
				m_Prof = FTK_proficiencyTable.ID.None;
		}

		/// <summary>
		/// _mainTarget only matters when the victim is petrified: the main target shows Petrify and
		/// any other target shows Dodge.
		/// </summary>
		public DummyDamageInfo(AttackAttempt _atk, bool _mainTarget)
		{
				m_AttackerID = _atk.m_AttackingDummy.FID;
				m_VictimID = _atk.m_DamagedDummy.FID;
				m_AttackResponse = _atk.m_AttackResponse;
				m_SpecialAttack = _atk.m_SpecialAttack;
				m_WeaponType = _atk.m_WeaponType;
				m_WeaponSubType = _atk.m_WeaponSubType;
				
				m_ProfSuccess = _atk.m_ProfSuccess;
				m_Prof = _atk.m_AttackProficiency;
				
				m_Damage = _atk.m_TotalReceivedDMG;
				m_CritDamage = _atk.m_TotalDMGCrit;

				m_NewHealth = _atk.m_VictimHealthAfter;
				
				// Taken from the prof name before the chaos replacement below, so a chaos id keeps
				// the AOE flag of its own name.
				m_IsAOE = m_Prof.ToString().Contains("Aoe");
				
				m_DamageType = _atk.m_DamageType;

				m_ProficiencyAmount = 0;
				m_ProfHasAmount = false;
				
				// Looked up once and used below for immunity, reflect values and protection
				// states.
				CharacterDummy victim = EncounterSession.Instance.GetDummyByFID(m_VictimID);
				
				#region Profs 
				bool isFriend = false;
				if (FTK_proficiencyTableDB.GetDB().IsContain(m_Prof))
				{
						// chaos is converted into a type when read to DummyDamageInfo
						switch (m_Prof)
						{
						case FTK_proficiencyTable.ID.enChaos:		
						case FTK_proficiencyTable.ID.enChaosHoundBite:
						case FTK_proficiencyTable.ID.enChaosHowl:
						case FTK_proficiencyTable.ID.enChaosGroup:
						case FTK_proficiencyTable.ID.enChaosGroupLite:
						case FTK_proficiencyTable.ID.enChaosKnight:					
						case FTK_proficiencyTable.ID.enChaosSplash:
								// The random chaos pick happens only here; Deserialize reads the
								// chosen id back, so receivers do not roll again.
								m_Prof = FTK_proficiencyTableDB.GetDB().GetRandomChaosAttack();
								break;
						}
						
						
						FTK_proficiencyTable prof = FTK_proficiencyTableDB.Get(m_Prof);
						ProficiencyBase profBase = ProficiencyManager.Instance.Get(m_Prof);

						m_AlwaysHitFx = prof.m_AlwaysHitFx;
						isFriend = prof.m_TargetFriendly;
						
						// A dodge or a failed prof roll clears both flags. On a hit with a
						// ProficiencyBase, immunity and effect come from it. Without one, only a
						// prof that ignores armor is marked as affecting; otherwise m_ProfAffect
						// stays false.
						if (_atk.m_AttackResponse != CharacterDummy.AttackResponse.Dodge )
						{
								if (m_ProfSuccess)
								{
										if (profBase)
										{
												m_ProfImmune = profBase.IsImmune(victim);
												m_ProfAffect = !profBase.IsIgnore(victim);

												// rare case - a harmful effect that deals no damage will not go through
												if (!m_ProfImmune && !_atk.m_Harmless && _atk.m_TotalReceivedDMG == 0)
												{
														m_ProfAffect = false;
												}
										}
										else if (prof.m_IgnoresArmor) // helmet cleave
										{
												m_ProfAffect = true;
												m_ProfImmune = false;
										}
								}
								// missing a chance based prof will not apply any proficiency effect
								else
								{
										m_ProfAffect = false;
										m_ProfImmune = false;
								}
						}
						else 
						{
								m_ProfAffect = false;
								m_ProfImmune = false;
						}

						
						// certain attack effects that need modification of DDI
						if (profBase)
						{
								// Only an affecting, non-immune prof changes the result. With life
								// drain, 10 damage and a custom value of 0.5 give 5, taking
								// m_AttackerHealthMod from 0 to -5. Petrify changes the response
								// to Petrify only if the victim survives.
								if (!m_ProfImmune && m_ProfAffect)
								{
										switch (profBase.m_Category)
										{
										case ProficiencyBase.Category.LifeDrain:
												int damageDrain = FTKUtil.RoundToInt(_atk.m_TotalReceivedDMG * profBase.m_CustomValue);
												m_AttackerHealthMod -= damageDrain;
												break;
										case ProficiencyBase.Category.Petrify:
												if (m_NewHealth > 0)
														m_AttackResponse = CharacterDummy.AttackResponse.Petrify;
												break;
										}
								}
						}
				}
				#endregion

				#region Reflect
				// Reflect applies only to a hit that was not dodged and leaves the victim alive,
				// and only for the listed weapon types. Enemies use their combat reflect value and
				// characters their stats.
				if (m_AttackResponse != CharacterDummy.AttackResponse.Dodge &&
				    _atk.m_VictimHealthAfter > 0 )
				{
						bool tryReflect = false;
						switch (_atk.m_WeaponType)
						{
						case Weapon.WeaponType.axe:
						case Weapon.WeaponType.dagger:
						case Weapon.WeaponType.blunt:
						case Weapon.WeaponType.spear:
						case Weapon.WeaponType.monster: // enemies with weapon-type
						case Weapon.WeaponType.unarmed:
								tryReflect = true;
								break;
						}
						
						if (tryReflect)
						{
								
								if (victim is EnemyDummy)
								{
										EnemyDummy enemy = (EnemyDummy)victim; 
										m_AttackerHealthMod += enemy.m_EnemyCombat.m_ReflectDmg;
								}
								else
								{
										m_AttackerHealthMod += victim.m_CharacterOverworld.m_CharacterStats.m_ReflectDamage;
								}
								// Caps the running total at the attack's total damage. For
								// example, 0 plus a reflect of 20 against 8 total damage gives 8,
								// while a drain of -5 plus a reflect of 3 gives -2, which stays.
								m_AttackerHealthMod = Mathf.Min(m_AttackerHealthMod, _atk.m_TotalDMG);
						}
				}
				#endregion

				#region Attack success resolution (dodge, shield, protect)
				// Friendly profs skip this block. The checks run in order: petrified, then
				// protected, shielded and reflecting, and cheat kills bypass the last three but
				// not petrify. Each branch zeroes the damage, restores the starting health and
				// drops the prof effect.
				if(!isFriend)
				{
				    bool m_CheatAttack = _atk.m_CheatType == SlotControl.AttackCheatType.KillAll ||
					                 _atk.m_CheatType == SlotControl.AttackCheatType.KillSingle;

                    if (victim.Petrified)
					{
                        m_Damage = 0;
                        m_CritDamage = 0;
                        m_NewHealth = _atk.m_VictimHealthStart;
                        m_ProfAffect = false;                        
                        m_AttackResponse = !_mainTarget ? CharacterDummy.AttackResponse.Dodge : CharacterDummy.AttackResponse.Petrify;                        
					}

					else if (!m_CheatAttack &&
						   victim.Protected)
					{
                        m_Damage = 0;
                        m_CritDamage = 0;
                        m_AttackResponse = CharacterDummy.AttackResponse.Protect;
                        m_NewHealth = _atk.m_VictimHealthStart;
                        m_ProfAffect = false;
					}
					
					// go through attacks vs shield
					else if (!m_CheatAttack &&
							 victim.Shielded)
					{
                        m_Damage = 0;
                        m_CritDamage = 0;
                        m_AttackResponse = CharacterDummy.AttackResponse.Shield;
                        m_NewHealth = _atk.m_VictimHealthStart;
                        m_ProfAffect = false;
					}
					
					// go through attacks vs reflect
					else if (!m_CheatAttack &&
					         m_AttackResponse != CharacterDummy.AttackResponse.Petrify &&
							 victim.Reflecting &&
					         _atk.m_TotalDMG > 0)
					{
						// Adds half the total damage on top of any reflect added above. This
						// branch is skipped when the response is already Petrify or there is no
						// damage.
						m_AttackerHealthMod += FTKUtil.RoundToInt(_atk.m_TotalDMG / 2);

                        m_Damage = 0;
                        m_CritDamage = 0;
                        m_AttackResponse = CharacterDummy.AttackResponse.Reflect;
                        m_NewHealth = _atk.m_VictimHealthStart;
                        m_ProfAffect = false;
					}
				}
				#endregion
				
				// Fx for certain actions forced on even if they miss or inflict no damage

				if (!m_AlwaysHitFx)
				{
					// Attempting something like a CP shot on an immune character will not play hit Fx.
					// Predicting the result using DDI instead of just checking whether m_Damage == 0
					if (GameLogic.Instance.m_AlwaysHitFxDefault.Contains(m_WeaponType))
					{
						// Forcing hit effects needs a weapon type in GameLogic's default list and
						// either no prof or a prof not flagged harmless. The None check means the
						// table lookup runs only when there is a prof.
						if (m_Prof == FTK_proficiencyTable.ID.None)
						{
							m_AlwaysHitFx = true;
						}
						else if (!FTK_proficiencyTableDB.Get(m_Prof).m_Harmless)
						{
							m_AlwaysHitFx = true;
						}
					}
				}
						
		}

		/// <summary>
		/// Writes both player ids, then eleven ints, then six flags as shorts of 0 or 1, into a
		/// buffer sized by SerializedSize; index advances with each write.
		/// </summary>
		public static byte[] Serialize(System.Object customobject) 
		{
		    DummyDamageInfo ddi = (DummyDamageInfo)customobject;
		    byte[] b = new byte[ DummyDamageInfo.SerializedSize() ];
		
		    int index= 0;
		    FTKPlayerID.Serialize(ddi.m_AttackerID, b, ref index);
		    FTKPlayerID.Serialize(ddi.m_VictimID, b, ref index);

		    // This order is the wire format: Deserialize reads ints[0] to ints[10] back in the
		    // same order. A new field must go at the same position in both methods and be counted
		    // in SerializedSize.
		    int[] ints = { (int)ddi.m_AttackResponse, (int)ddi.m_SpecialAttack, (int)ddi.m_WeaponType, (int)ddi.m_WeaponSubType, (int)ddi.m_Prof, 
				ddi.m_Damage, ddi.m_CritDamage, ddi.m_AttackerHealthMod, ddi.m_NewHealth, ddi.m_ProficiencyAmount, (int)ddi.m_DamageType };
				
		    short[] shorts = { (short)(ddi.m_IsAOE ? 1 : 0), 
				(short)(ddi.m_AlwaysHitFx ? 1 : 0), 
				(short)(ddi.m_ProfSuccess ? 1 : 0), 
				(short)(ddi.m_ProfAffect ? 1 : 0), 
				(short)(ddi.m_ProfImmune ? 1 : 0), 
				(short)(ddi.m_ProfHasAmount ? 1 : 0) 
				};
		
		    for (int i = 0; i < ints.Length; ++i)
		    {
		        Protocol.Serialize(ints[i], b, ref index);
		    }
		
		    for (int i = 0; i < shorts.Length; ++i)
		    {
		        Protocol.Serialize(shorts[i], b, ref index);
		    }
		
		    return b; 
		}

		/// <summary>
		/// Reads in exactly Serialize's order; any nonzero short becomes true.
		/// </summary>
		public static object Deserialize(byte[] bytes) 
		{
		    DummyDamageInfo value = new DummyDamageInfo();
		
		    int index = 0;
		    value.m_AttackerID = (FTKPlayerID)((object)FTKPlayerID.Deserialize(bytes, ref index));
			value.m_VictimID = (FTKPlayerID)((object)FTKPlayerID.Deserialize(bytes, ref index));

		    int[] ints = new int[11];
		    for (int i = 0; i < ints.Length; ++i)
		    {
		        Protocol.Deserialize(out ints[i], bytes, ref index);
		    }

            value.m_AttackResponse = (CharacterDummy.AttackResponse)ints[0];
            value.m_SpecialAttack = (CharacterDummy.SpecialAttack)ints[1];
            value.m_WeaponType = (Weapon.WeaponType)ints[2];
            value.m_WeaponSubType = (Weapon.WeaponSubType)ints[3];
            value.m_Prof = (FTK_proficiencyTable.ID)ints[4];
			value.m_Damage = ints[5];
			value.m_CritDamage = ints[6];
			value.m_AttackerHealthMod = ints[7];
			value.m_NewHealth = ints[8];

			value.m_ProficiencyAmount = ints[9];
			value.m_DamageType = (FTK_weaponStats2.DamageType)ints[10];

		    short[] shorts = new short[6];
		    for (int i = 0; i < shorts.Length; ++i)
		    {
		        Protocol.Deserialize(out shorts[i], bytes, ref index);
		    }
			
			value.m_IsAOE = shorts[0] != 0;
			value.m_AlwaysHitFx = shorts[1] != 0;
			value.m_ProfSuccess = shorts[2] != 0;
			value.m_ProfAffect = shorts[3] != 0;
			value.m_ProfImmune = shorts[4] != 0;
			value.m_ProfHasAmount = shorts[5] != 0;

		    return value;
		}

		/// <summary>
		/// Two player ids plus 11 ints of 4 bytes (44) and 6 shorts of 2 bytes (12), so 56 bytes
		/// beyond the ids.
		/// </summary>
		public static int SerializedSize()
		{
		    return FTKPlayerID.SerializedSize()*2 + (11*4) + (6*2);
		}

		/// <summary>
		/// Copies every field, and rebuilds the player ids as new FTKPlayerID instances rather than
		/// assigning them.
		/// </summary>
		public void Set(DummyDamageInfo _ddi)
		{
				m_VictimID = new FTKPlayerID(_ddi.m_VictimID);
				m_AttackerID = new FTKPlayerID(_ddi.m_AttackerID);

				m_AttackResponse = _ddi.m_AttackResponse;
				m_SpecialAttack = _ddi.m_SpecialAttack;

				m_WeaponType = _ddi.m_WeaponType;
				m_WeaponSubType = _ddi.m_WeaponSubType;

				m_Prof = _ddi.m_Prof;

				m_Damage = _ddi.m_Damage;
				m_CritDamage = _ddi.m_CritDamage;
				m_AttackerHealthMod = _ddi.m_AttackerHealthMod;
				m_NewHealth = _ddi.m_NewHealth;

				m_ProficiencyAmount = _ddi.m_ProficiencyAmount;
				m_DamageType = _ddi.m_DamageType;

				m_IsAOE = _ddi.m_IsAOE;
				m_AlwaysHitFx = _ddi.m_AlwaysHitFx;

				m_ProfSuccess = _ddi.m_ProfSuccess;
				m_ProfAffect = _ddi.m_ProfAffect;
				m_ProfImmune = _ddi.m_ProfImmune;

				m_ProfHasAmount = _ddi.m_ProfHasAmount;
		}

		/// <summary>
		/// Clears only the response; every other field keeps its value.
		/// </summary>
		public void Reset()
		{
				m_AttackResponse = CharacterDummy.AttackResponse.None;
		}
}
