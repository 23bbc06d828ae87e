/*
 * Fills the character stats panel from one CharacterOverworld's stats in a single UpdateDisplay
 * call. Single values are written straight into their entries. Immunities, curses, class skills,
 * equipped skills and race damage bonuses each go into a fixed list of pre-placed entries: entry i
 * shows item i, entries past the item count are hidden, and items past the list length are not
 * shown. Text comes from localization keys built from enum names, and m_AlternateLocLookUp
 * redirects categories whose immunity key uses another word.
 */
using UnityEngine;
using System.Collections.Generic;

using GridEditor;
using Google2u;

public class uiPlayerStats : MonoBehaviour {

    public uiPlayerStatEntry m_CurrentLvl;
    public uiPlayerStatEntry m_CurrentXP;
	public uiPlayerStatEntry m_XPMultiplier;
	public uiPlayerStatEntry m_MovementBonus;
    public uiPlayerStatEntry m_Gold;
    public uiPlayerStatEntry m_GoldMultiplier;
    public uiPlayerStatEntry m_PipeLevel;
    public uiPlayerStatEntry m_AttackDMG;
	public uiPlayerStatEntry m_CritChance;
    public uiPlayerStatEntry m_Armor;
	public uiPlayerStatEntry m_Resistance;
	public uiPlayerStatEntry m_Evasion;
	public uiPlayerStatEntry m_DamageReflection;
    public uiPlayerStatEntry m_CurrentHP;
    public uiPlayerStatEntry m_HealthRegen;
    public uiPlayerStatEntry m_Focus;
    public uiPlayerStatEntry m_PoisonAilment;


    public List<uiPlayerStatEntry> m_Ailments;
    public List<uiPlayerStatEntry> m_Immunities;
    public List<uiPlayerStatEntry> m_ClassSkills;
    public List<uiPlayerStatEntry> m_EquippedSkills;
    public List<uiPlayerStatEntry> m_ElementalBonuses;

    /// <summary>
    /// Maps proficiency category names to the word used in their immunity localization key. For
    /// example, Ice builds STR_immuneFreeze instead of STR_immuneIce, and both steal categories
    /// share STR_immuneSteal.
    /// </summary>
    static Dictionary<string, string> m_AlternateLocLookUp = new Dictionary<string, string>() {
        {  ProficiencyBase.Category.Ice.ToString(), "Freeze" },
        {  ProficiencyBase.Category.Lightning.ToString(), "Shock" },
        {  ProficiencyBase.Category.Dazed.ToString(), "Stun" },
        {  ProficiencyBase.Category.Stunned.ToString(), "Stun" },
        {  ProficiencyBase.Category.Death.ToString(), "DeathMark" },
        {  ProficiencyBase.Category.StealItem.ToString(), "Steal" },
        {  ProficiencyBase.Category.StealGold.ToString(), "Steal" }
    };

    public void UpdateDisplay(CharacterOverworld _cow)
	{
		m_Armor.SetTextValue ( _cow.m_CharacterStats.TotalArmor.ToString () );
		m_Resistance.SetTextValue ( _cow.m_CharacterStats.TotalResist.ToString () );
        // Evasion is stored as a fraction and shown as a whole number without a percent sign; for
        // example, 0.15 shows as 15.
        m_Evasion.SetTextValue(FTKUtil.RoundToInt (_cow.m_CharacterStats.EvadeRating * 100.0f).ToString ());

        m_CurrentXP.SetTextValue(_cow.m_CharacterStats.GetXpDisplayString());
        m_CurrentLvl.SetTextValue(_cow.m_CharacterStats.m_PlayerLevel.ToString());
        // Multipliers show only the part above 1.0. An XpModifier of 1.25 gives (0.25 × 100) = 25
        // and displays as 25%; the gold multiplier below works the same way.
        m_XPMultiplier.SetTextValue((FTKUtil.RoundToInt ((_cow.m_CharacterStats.XpModifier - 1.0f) * 100.0f)).ToString () + "%");


        m_CritChance.SetTextValue((FTKUtil.RoundToInt (_cow.m_CharacterStats.ChanceToCrit * 100.0f)).ToString () + "%");
        m_Gold.SetTextValue (_cow.m_CharacterStats.m_Gold.ToString ());
        m_GoldMultiplier.SetTextValue((FTKUtil.RoundToInt((_cow.m_CharacterStats.GoldModifier - 1.0f) * 100.0f)).ToString() + "%");
        m_AttackDMG.SetTextValue(_cow.m_CharacterStats.GetWeaponMaxDamage().ToString());
        m_DamageReflection.SetTextValue(_cow.m_CharacterStats.m_ReflectDamage.ToString());

        m_MovementBonus.SetTextValue(_cow.m_CharacterStats.ExtraActions.ToString());

        m_CurrentHP.SetTextValue(_cow.m_CharacterStats.GetHealthDisplayString());
        m_HealthRegen.SetTextValue(_cow.m_CharacterStats.HealthRegen.ToString());

        m_Focus.SetTextValue(_cow.m_CharacterStats.GetFocusDisplayString());

        // GetPipe's result is cast to int, so the panel shows its numeric value.
        m_PipeLevel.SetTextValue(((int)_cow.m_CharacterStats.GetPipe()).ToString());


        List<ProficiencyBase.Category> eachImmunity = _cow.m_CharacterStats.GetAllActiveImmunities();
        // immuneIndex holds the last entry that received immunity text, so the ambush immunity can
        // go in the entry after it.
        int immuneIndex = 0;
        for (int i = 0; i < m_Immunities.Count; i++) {
            if (i < eachImmunity.Count) {

                // Dazed and StealItem are passed over without writing anything to their entry.
                if (eachImmunity[i] == ProficiencyBase.Category.Dazed || eachImmunity[i] == ProficiencyBase.Category.StealItem) {
                    continue;
                }
                
                m_Immunities[i].gameObject.SetActive(true);
                string immuneLocStr = "STR_immune" + eachImmunity[i].ToString();

                if (m_AlternateLocLookUp.ContainsKey(eachImmunity[i].ToString())) {
                    immuneLocStr = "STR_immune" + m_AlternateLocLookUp[eachImmunity[i].ToString()];
                }

                m_Immunities[i].SetTextValue(FTKHub.Localized<TextInfo>(immuneLocStr));

                immuneIndex = i;
            }
            else {
                m_Immunities[i].gameObject.SetActive(false);
            }
        }

        if(_cow.m_CharacterStats.m_ImmuneAmbush) {
            // Example: if immunities were written to entries 0 and 1, ambush goes in entry 2. If
            // that index is past the end of the list, ambush is not shown.
            int ambushIndex = immuneIndex + 1;
            if (ambushIndex < m_Immunities.Count) {
                m_Immunities[ambushIndex].gameObject.SetActive(true);
                m_Immunities[ambushIndex].SetTextValue(FTKHub.Localized<TextInfo>("STR_immuneAmbush"));
            }
        }



        // The curses are copied into a list so they can be indexed by position alongside the
        // entries.
        List<CharacterStats.CurseType> allCurses = new List<CharacterStats.CurseType>(_cow.m_CharacterStats.m_ActiveCurses);

        for (int i = 0; i < m_Ailments.Count; i++) {
            if(i < allCurses.Count) {

                string strUtilStr = FTKHub.Localized<TextInfo>("STR_status" + allCurses[i]);
                // The tooltip body uses the same status key with Info appended, while the title
                // uses the plain status text.
                string popUpStrUtil = FTKHub.Localized<TextInfo>("STR_status" + allCurses[i] + "Info");

                string curseDisplay = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_CurseColor, false, strUtilStr);

                m_Ailments[i].SetToolTipInfo(strUtilStr, popUpStrUtil, true);
                m_Ailments[i].gameObject.SetActive(true);
                m_Ailments[i].SetTextValue(curseDisplay);
            }
            else {
                m_Ailments[i].gameObject.SetActive(false);
            }
        }

        if (_cow.m_CharacterStats.IsPoisoned) {
            string poisonUtilStr = FTKHub.Localized<TextMisc>("STR_poisoned");

            // Poison shows its level as a count; for example, level 3 reads as the localized
            // poisoned text followed by x3.
            string poisonDisplayText = poisonUtilStr + " x" + _cow.m_CharacterStats.m_PoisonLvl.ToString();

            string poisonDisplay = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_PoisonColor, false, poisonDisplayText);

            m_PoisonAilment.gameObject.SetActive(true);
            m_PoisonAilment.SetTextValue(poisonDisplay);
        }
        else {
            m_PoisonAilment.gameObject.SetActive(false);
        }


        // Class skills come from the class's starting data, regardless of what is equipped. The
        // equipped skills below come from the live stats.
        CharacterSkills classSkills = FTK_playerGameStartDB.Get(_cow.m_CharacterStats.m_CharacterClass).m_CharacterSkills;

        List<ModDisplayName> allClassSkillDisplay = classSkills.GetEachSkillDisplay();
        for (int i = 0; i < m_ClassSkills.Count; i++) {
            if (i < allClassSkillDisplay.Count) {
                m_ClassSkills[i].gameObject.SetActive(true);
                m_ClassSkills[i].SetTextValue(allClassSkillDisplay[i].m_DisplayName);
                m_ClassSkills[i].SetToolTipInfo(allClassSkillDisplay[i].m_DisplayName, allClassSkillDisplay[i].m_ToolTip, true);
            }
            else {
                m_ClassSkills[i].gameObject.SetActive(false);
            }
        }
        
        CharacterSkills finalSkills = _cow.m_CharacterStats.GetEquippedSkills();

        List<ModDisplayName> allSkillDisplay = finalSkills.GetEachSkillDisplay();

        for (int i = 0; i < m_EquippedSkills.Count; i++) {
            if (i < allSkillDisplay.Count) {
                m_EquippedSkills[i].gameObject.SetActive(true);
                m_EquippedSkills[i].SetTextValue(allSkillDisplay[i].m_DisplayName);
                m_EquippedSkills[i].SetToolTipInfo(allSkillDisplay[i].m_DisplayName, allSkillDisplay[i].m_ToolTip, true);
            }
            else {
                m_EquippedSkills[i].gameObject.SetActive(false);
            }
        }

        // The race keys are copied into a list so they can be indexed in step with the entries;
        // their order follows the dictionary's enumeration order.
        List<FTK_enemyCombat.EnemyRace> allBonusEnemyTypes = new List<FTK_enemyCombat.EnemyRace>(_cow.m_CharacterStats.m_DamageAgainstBonus.Keys);

        for (int i = 0; i < m_ElementalBonuses.Count; i++) {
            if (i < allBonusEnemyTypes.Count) {
                string targetAgainst = FTKHub.Localized<TextMisc>("STR_charModDamageAgainst");
                string enemyRace = FTKHub.Localized<TextMenu>("STR_enemyRace" + allBonusEnemyTypes[i]);
                targetAgainst = string.Format(targetAgainst, enemyRace);

                // A bonus of 0.2 becomes +20%, and the full line reads as that percent, a space,
                // then the localized against-race phrase.
                string percentStr = "+" + (FTKUtil.RoundToInt(_cow.m_CharacterStats.m_DamageAgainstBonus[allBonusEnemyTypes[i]] * 100.0f)).ToString() + "%";

                string damageString = percentStr + " " + targetAgainst;

                m_ElementalBonuses[i].gameObject.SetActive(true);
                m_ElementalBonuses[i].SetTextValue(damageString);
            }
            else {
                m_ElementalBonuses[i].gameObject.SetActive(false);
            }
        }



    }
}
