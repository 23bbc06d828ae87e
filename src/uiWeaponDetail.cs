/*
 * Fills a weapon detail panel from an item that must be an FTK_weaponStats2. ShowWeapon draws the
 * skill slot icons, shows max damage tinted by damage type and toggles the trait icons. It then
 * builds one colored line naming the basic attack and every proficiency, followed by any flat stat
 * modifier line. The target and damage icons are derived from the proficiency table rows of those
 * attacks. GetWeaponProfIDs, shared with uiWeaponExtraDetail, finds a weapon's proficiencies by
 * spawning its prefab once and caching the result per item ID.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GridEditor;

public class uiWeaponDetail : MonoBehaviour {
    public GameObject m_SkillIconGrid;
    public GameObject m_TwoHandedIcon;
    public GameObject m_BreakableIcon;
    public GameObject m_NoFocusIcon;

    public GameObject m_AoeIcon;
    public GameObject m_SplashIcon;
    public GameObject m_SingleTargetIcon;
    public GameObject m_PierceAttackIcon;
    public GameObject m_HeavyAttackIcon;

    public Text m_WeaponDamage;
    public Text m_WeaponDamageType;
    public Text m_WeaponStatDisplay;

    /// <summary>
    /// A static cache shared by every panel, keyed by item enum ID and filled on the first lookup
    /// for each weapon.
    /// </summary>
    static Dictionary<FTK_itembase.ID, List<FTK_proficiencyTable.ID>> m_WeaponProfLookUp = new Dictionary<FTK_itembase.ID, List<FTK_proficiencyTable.ID>>();

    public virtual void ShowWeapon(FTK_itembase _itemInfo) {
        gameObject.SetActive(true);

        // The cast throws if the item is not a weapon, so callers must pass only weapons.
        FTK_weaponStats2 weaponInfo = (FTK_weaponStats2)_itemInfo;

        GenerateSkillIcons(m_SkillIconGrid, weaponInfo._skilltest, weaponInfo._slots);

        m_WeaponDamage.text = weaponInfo._maxdmg.ToString();

        // Damage Type 
        if (weaponInfo._dmgtype == FTK_weaponStats2.DamageType.physical) {

            m_WeaponDamageType.text = FTKHub.Localized<Google2u.TextMisc>("STR_charModPhysicalDamage");
            m_WeaponDamage.color = Color.white;
        }
        else if (weaponInfo._dmgtype == FTK_weaponStats2.DamageType.magic) {

            m_WeaponDamageType.text = FTKHub.Localized<Google2u.TextMisc>("STR_charModMagicDamage");
            m_WeaponDamage.color = VisualParams.Instance.m_ColorTints.m_MagDamageColor;
        }

        m_BreakableIcon.SetActive(weaponInfo.m_CanBreak);
        m_TwoHandedIcon.SetActive(weaponInfo.m_ObjectSlot == FTK_itembase.ObjectSlot.twoHands);
        m_NoFocusIcon.SetActive(weaponInfo.m_NoFocus);
        // Single target starts on only when the weapon has a basic attack; a hostile proficiency
        // whose target type is None can also turn it on in the loop below.
        m_SingleTargetIcon.SetActive(!weaponInfo.m_NoRegularAttack);

        // The area and splash icons are reset here because only the proficiency loop may switch
        // them on.
        m_AoeIcon.SetActive(false);
        m_SplashIcon.SetActive(false);


        string displayString = string.Empty;
        string modDisplay = string.Empty;

        // Based on Weapon Attack and Proficiencies, figure out everything the weapon can do
        List<FTK_proficiencyTable.ID> allProf = new List<FTK_proficiencyTable.ID>(GetWeaponProfIDs(weaponInfo));

        // only add  the weapon's basic attack to the list if available
        if (!weaponInfo.m_NoRegularAttack) {
            // The cached list was copied first, so this Insert leaves the shared cache entry
            // unchanged. ID.None stands for the basic attack and goes first, so a weapon with
            // proficiencies A and B lists its basic attack, then A, then B, separated by commas.
            allProf.Insert(0, FTK_proficiencyTable.ID.None);
        }

        bool isHeavy = false;
        bool isPierce = false;

        for (int i = 0; i < allProf.Count; i++) {
            FTK_proficiencyTable infoDB = null;

            // Normal attack
            if (allProf[i] == FTK_proficiencyTable.ID.None) {
                displayString += weaponInfo.GetAttackDisplay();
            }
            else {
                displayString += FTK_proficiencyTableDB.GetDB().GetEntry(allProf[i]).GetLocalizedDisplayTitle();

                infoDB = FTK_proficiencyTableDB.Get(allProf[i]);
            }

            // Space for the next one
            if (i < allProf.Count - 1) {
                displayString += ", ";
            }

            // The basic attack has no table row, and friendly-target proficiencies are skipped, so
            // neither affects the target, heavy or pierce icons.
            if (infoDB != null && !infoDB.m_TargetFriendly) {
                switch (infoDB.m_Target) {
                    case CharacterDummy.TargetType.Aoe:
                        m_AoeIcon.SetActive(true);
                        break;
                    case CharacterDummy.TargetType.Splash:
                        m_SplashIcon.SetActive(true);
                        break;
                    case CharacterDummy.TargetType.None:
                        m_SingleTargetIcon.SetActive(true);
                        break;
                }

                // Any hostile attack with a damage multiplier above 1.0 marks the weapon as heavy;
                // any hostile attack that ignores armor marks it as piercing.
                if (infoDB.m_DmgMultiplier > 1.0f) {
                    isHeavy = true;
                }
                if (infoDB.m_IgnoresArmor) {
                    isPierce = true;
                }
            }
        }



        m_HeavyAttackIcon.SetActive(isHeavy);
        m_PierceAttackIcon.SetActive(isPierce);

        // Color display the name of the attack(s)
        Color battleInfoColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.Proficiency];
        displayString = FTKUI.GetKeyInfoRichText(battleInfoColor, false, displayString);

        // Flat Bonuses from stat mod
        if (FTK_characterModifierDB.GetDB().IsContainID(weaponInfo.m_ID)) {

            // Reached only when the weapon's string ID has a row in the character modifier table;
            // otherwise the modifier line stays empty.
            FTK_characterModifier modInfoXls = FTK_characterModifierDB.GetDB().GetEntryByStringID(weaponInfo.m_ID);

            modDisplay = CharacterSkills.GetModDisplay(modInfoXls, true);
            modDisplay = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[ModType.StatMod], false, modDisplay);
        }

        // Concat text into one display
        m_WeaponStatDisplay.text = displayString + "\r\n" + modDisplay + "\r\n";
    }

    public static void GenerateSkillIcons(GameObject _grid, FTK_weaponStats2.SkillType _skill, int _slots) {
        _grid.SetActive(true);

        // Passing true includes inactive children, so slots hidden by an earlier call are reused.
        Image[] skillGrid = _grid.GetComponentsInChildren<Image>(true);
        int lastIndex = 0;

        for (int i = 0; i < _slots; i++) {
            Image skillImage = null;
            if (i < skillGrid.Length) {
                skillImage = skillGrid[i];
            }
            else {
                // When more slots are needed than images exist, the first image is cloned and
                // parented without keeping its world position.
                skillImage = Object.Instantiate(skillGrid[0]);
                skillImage.transform.SetParent(_grid.transform, false);
            }

            skillImage.gameObject.SetActive(true);
            skillImage.sprite = FTKUI.Instance.GetSlotIconSprite(_skill.ToString() + "Bold");

            lastIndex = i;
        }

        // Remove any unused slots
        for (int i = lastIndex + 1; i < skillGrid.Length; i++) {
            // Example: with four images and two slots, images 2 and 3 are hidden here.
            skillGrid[i].gameObject.SetActive(false);
        }
    }

    public static List<FTK_proficiencyTable.ID> GetWeaponProfIDs(FTK_weaponStats2 _weapon) {
        // GridEditor id is not the same as character board FTK_itembase._id, will have to convert
        FTK_itembase.ID weaponEnumID = FTK_itembase.GetEnum(_weapon.m_ID);
        if (!m_WeaponProfLookUp.ContainsKey(weaponEnumID)) {

            // The prefab is instantiated only to read its Weapon component and is then destroyed;
            // the cache limits this to once per item.
            GameObject weaponGO = Object.Instantiate(_weapon._prefab) as GameObject;
            Weapon weaponComp = weaponGO.GetComponentInChildren<Weapon>();
            m_WeaponProfLookUp[weaponEnumID] = weaponComp.GetProficiencyIDs();
            Object.Destroy(weaponGO);
        }


        return m_WeaponProfLookUp[weaponEnumID];
    }
}
