/*
 * Defines an editor data record that holds one set of character modifiers, together with an enum
 * of modifier identifiers and a helper that turns a name into an identifier. The fields cover flat
 * combat bonuses, multipliers, stat changes, immunities, party-wide immunities, skills and
 * cursed-item penalties. Each field is tagged with a PropertyPage string that groups it onto a
 * named page. Most fields also carry a ModDisplayName holding a string key, a ModType category and
 * a boolean. GetEnum parses names without regard to case, logs a warning for names it cannot parse
 * and returns ID.None for them.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	/// <summary>
	/// Unity serializes the public fields of a Serializable class, so every public field below is
	/// stored data rather than runtime state.
	/// </summary>
	[Serializable]
	public class FTK_characterModifier : GEDataBase
	{
		/// <summary>
		/// Members take their numeric values from declaration order, starting at zero after None:
		/// Sanctum01 is 0, Sanctum08 is 7 and amuletSpeed1 is 8. Inserting or reordering members
		/// shifts the values of every later member, so new identifiers are safest appended at the
		/// end.
		/// </summary>
		public enum ID
		{
			/// <summary>
			/// Explicit -1 keeps None outside the 0-based range of real identifiers; GetEnum
			/// returns it when parsing fails.
			/// </summary>
			None = -1,

			Sanctum01,

			Sanctum02,

			Sanctum03,

			Sanctum04,

			Sanctum05,

			Sanctum06,

			Sanctum07,

			Sanctum08,

			amuletSpeed1,

			amuletAwareness1,

			amuletToughness1,

			amuletFortitude1,

			armorRobe3,

			armorRobe5,

			armorCloak1,

			armorCloak2,

			armorCloak4,

			armorMedium1,

			armorMedium2,

			armorMedium3,

			armorMedium4,

			armorMedium5,

			armorHeavy3,

			armorHeavy4,

			armorHeavy5,

			armorMagicHeavy,

			armorCloth1,

			shieldroundwood,

			shieldroundiron,

			shieldheaterwood,

			shieldheateriron,

			shieldmagic,

			shieldmirror,

			bootsLight1,

			bootsMedium2,

			bootsHeavy3,

			bootsHeavy4,

			bootsQuick,

			bootsSwamp,

			bootsBard3,

			bootsWizard4,

			helmetArcher1,

			helmetWizard3,

			helmetMedium3,

			helmetHeavy2,

			helmetHeavy3,

			helmetMedium4,

			bootsLight2,

			bootsBard4,

			bootsWizard5,

			bootsWizard2,

			bootsMedium4,

			helmetArcher2,

			helmetBard4,

			helmetBard3,

			helmetFire,

			helmetWizard2,

			helmetWizard1,

			armorRobe2,

			shieldtoweriron,

			shieldtowerwood,

			shieldbucklerwood,

			shieldbuckleriron,

			armorHeavy2,

			armorHeavy1,

			amuletAwareness2,

			amuletToughness2,

			amuletVitality2,

			amuletVitality1,

			amuletFortitude2,

			amuletSpeed2,

			trinketMagic1,

			trinketEvade1,

			trinketDefense1,

			trinketPhysAttack1,

			trinketMagicAttack1,

			amuletGladiator1,

			amuletGladiator2,

			trinketPoisonImmune1,

			trinketStealImmune1,

			amuletTalent1,

			amuletTalent2,

			trinketFriend,

			backeritem5,

			backeritem6,

			backeritem10,

			backeritem11,

			backeritem12,

			backeritem13,

			backeritem14,

			backeritem15,

			backeritem19,

			backeritem21,

			backeritem27,

			backeritem29,

			shieldroundwood02,

			shieldroundiron02,

			shieldmagic02,

			helmetBard2,

			helmetMedium2,

			helmetMedium5,

			helmetWizard4,

			helmetMysticCat,

			helmetFocus,

			armorRobe1,

			armorCloth3,

			armorCloth2,

			armorCloak3,

			bootsWizard1,

			bootsMedium1,

			helmetArcher4,

			trinketCurseImmune,

			trinketSeeing,

			trinketFireImmune,

			trinketIceImmune,

			trinketLightningImmune,

			bowAssassin,

			bowBandit,

			bowComposite,

			bowFire,

			bowIce,

			bowGlass,

			bowHunting,

			bowLightning,

			bowLong,

			bowRoyal,

			bowShort,

			polearmBandit,

			polearmBoarspear,

			polearmFire,

			polearmIce,

			polearmLance,

			polearmLightning,

			polearmQuarterstaff,

			polearmRoyal,

			polearmSpear,

			polearmVoulge,

			polearmWarscythe,

			polearmBeastman,

			bowDruid,

			shieldblacksmith,

			helmetMedium1,

			trinketFocus1,

			trinketFocus2,

			trinketClover,

			amuletBard1,

			amuletBard2,

			amuletHunter1,

			amuletHunter2,

			amuletWizard1,

			amuletWizard2,

			trinketDefense2,

			trinketEvade2,

			trinketMagic2,

			trinketMagicAttack2,

			trinketPhysAttack2,

			helmetWizard5,

			helmetHeavy4,

			helmetHeavy1,

			helmetHeavy5,

			helmetArcher5,

			helmetArcher3,

			helmetBard5,

			bootsBard2,

			bootsBard5,

			bootsHeavy5,

			bootsLight3,

			bootsLight4,

			bootsMedium3,

			bootsMedium5,

			bootsWizard3,

			armorCloak5,

			armorCloth4,

			armorCloth5,

			armorRobe4,

			/// <summary>
			/// Sanctum09 sits far from Sanctum01 to Sanctum08, so names in one series are not
			/// guaranteed to have adjacent numeric values.
			/// </summary>
			Sanctum09,

			shieldTrapper,

			polearmSilver,

			polearmWarspear,

			bowGreat,

			bootsHeavy1,

			bootsHeavy2,

			helmetBard1,

			bladeKnife,

			bootsBard1,

			polearmRustySpear,

			bladeShortsword,

			luteSimple,

			luteBusker,

			luteFancy,

			luteSilver,

			luteBarbat,

			luteArchlute,

			bootsLight5,

			armorMagicLeather,

			bootsPower,

			helmWildMage,

			helmetHorned,

			trinketGroupDefense1,

			trinketGroupDefense2,

			trinketGroupResist1,

			trinketGroupResist2,

			trinketReflect1,

			trinketReflect2,

			shieldmirror02,

			shieldbuckleriron02,

			shieldbucklerwood02,

			shieldmagic03,

			helmetUnihorn,

			helmetKuroMask,

			helmetGamer,

			helmetWhelk,

			shieldOutwornBuckler,

			shieldAegisHusher,

			bootsKamiik,

			bootsKirbySlippers,

			trinketLumotus,

			trinketLitteratus,

			trinketRainyDaySpecial,

			trinketWarmRuby,

			trinketMaximus,

			helmetHoodConflict,

			shieldRoyal,

			bladeGladius,

			bladeLightning,

			staffWild,

			bluntGiantClub,

			bladeDagger,

			bladeRapier,

			bluntWarPick,

			bowCurved,

			bowDragon,

			bowSilver,

			polearmShortSpear,

			polearmPitchfork,

			bowBone,

			bowGlass02,

			bowGlass03,

			staffWood01,

			staffWood02,

			staffWood03,

			bowDeclan,

			tomeIce,

			tomeIceGreat,

			tomeFireGreat,

			tomeLightningGreat,

			tomeLightning,

			tomeFire,

			tomeHealing,

			bowIron,

			luteBone,

			luteDecent,

			luteWhite,

			luteDark,

			luteThorbo,

			luteIce,

			luteGolden,

			luteFire,

			luteLightning,

			luteRoyal,

			trinketLuckyCoin,

			bowHeavy,

			bladeMageDagger,

			staffBroom,

			torch,

			torch02,

			bluntBattleAxe,

			bluntFireAxe,

			bluntGreatHammer,

			bluntIceHammer,

			bluntTrollAxe,

			bluntWarHammer,

			helmetPrincess,

			helmetTinFoil,

			helmetCrown,

			helmetGatherer,

			bladeMageChaos,

			bladeMageSword,

			bluntFlangedMace,

			bluntMace,

			bluntClub,

			trinketPartyHeal,

			trinketHerbs,

			trinketInspiration,

			trinketEncourage,

			trinketDistraction,

			trinketSteadfast,

			trinketRefocus,

			amuletHealing,

			amuletScare,

			amuletElements,

			luteEvil,

			luteOrnate,

			luteFrostKeytar,

			bootsHide,

			polearmWaldhar,

			trinketHourglass,

			amuletNoose,

			trinketFirePartyImmune,

			trinketIcePartyImmune,

			trinketLightningPartyImmune,

			helmetVolcano,

			helmetLich,

			Sanctum01E,

			Sanctum02E,

			Sanctum03E,

			Sanctum04E,

			Sanctum05E,

			Sanctum06E,

			Sanctum07E,

			Sanctum08E,

			Sanctum09E,

			helmetBanditKing,

			polearmRazor,

			polearmSpinner,

			bladeVardemoder,

			bowGolden,

			luteHealing,

			bladeDragon,

			polearmGolden,

			helmetLucky,

			helmetRoyalDroll,

			helmetFraybee,

			helmetHangman,

			bluntMorningStar,

			helmetCrash,

			bluntHeavyHammer,

			helmetDeadBard,

			shieldWolf,

			armorMedium6,

			bladeKnifeRusty,

			helmetFakeBeard,

			shieldGladiator,

			bladeEmbrace,

			armorBlessedLeather,

			trinketGemsBlue,

			trinketFlute,

			trinketSun,

			bladeGoblinKnife,

			helmetGoblin,

			armorGoblin,

			staffGoblin,

			bowGoblin,

			polearmGoblin,

			bladeGoblinSword,

			helmetGoblinMage,

			polearmBowStaff,

			polearmPike,

			helmetBeastWiz,

			polearmBeastWiz,

			tomeGilded,

			tomeIron,

			luteMetal,

			luteIron,

			luteIvory,

			luteTambura2,

			luteTambura3,

			luteTambura4,

			luteTambura,

			luteThorbo2,

			staffGoatWizard,

			luteGlass,

			helmetSnowGoblin,

			armorSnowGoblin,

			armorFrost,

			bootsFrost,

			helmetFrost,

			shieldViking,

			helmetDeimos,

			helmetDisciple,

			ancientBlade,

			ancientBow,

			ancientLute,

			ancientStaff,

			trinketBeltMajestic,

			amuletSouls,

			bladeCursed,

			armorHell,

			bootsHell,

			helmetHell,

			trinketAcidImmune,

			amuletAcidImmune,

			armorPirate,

			helmetPirate01,

			helmetPirate02,

			bootsPirate,

			armorFishing,

			helmetFishing,

			bootsFishing,

			trinketBlackCat,

			trinketParrot,

			trinketCompass,

			bladeCutlass,

			bladeSaber01,

			bladeSaber02,

			bluntAnchor,

			polearmHarpoon,

			polearmWarTrident,

			polearmFishing,

			staffTalisman,

			bowAngler,

			tomeWater,

			tomeWaterGreat,

			gunPistol01,

			gunPistol02,

			gunCannon01,

			gunCannon02,

			gunMusket01,

			gunMusket02,

			staffSeaStar,

			shieldShipWheel,

			polearmHarpoon02,

			bluntPickAxe,

			gunHandCannon,

			gunGoldPistol,

			helmetSongstress,

			luteUkulele,

			trinketWaterImmune,

			trinketUmbrella,

			amuletWater,

			bootsBeginner,

			trinketGoldenIdol,

			amuletScarab,

			helmetBird,

			helmetSnake,

			helmetJungleShaman,

			helmetJaguar,

			bootsBird,

			bootsSnake,

			bootsJungleShaman,

			bootsJaguar,

			armorBird,

			armorSnake,

			armorJungleShaman,

			armorJaguar,

			helmetGolem,

			shieldRoundFeather1,

			shieldRoundFeather2,

			shieldTowerFeather1,

			dualHatchet,

			dualStick,

			dualMace,

			dualKnife,

			dualJadeBlade,

			dualObsidianBlade,

			dualSai,

			dualDagger,

			dualStinger,

			polearmJade,

			bowJade,

			luteJade,

			staffJade,

			staffObsidian,

			dualMachete,

			dualRustyMachete,

			wandFrost1,

			wandFire1,

			wandWater1,

			wandLightning1,

			wandDeath1,

			wandProtect1,

			wandHeal1,

			wandApprentice,

			bowKobold,

			polearmKobold,

			bowObsidian,

			polearmObsidian,

			luteObsidian,

			wandBamboo,

			wandObsidian,

			helmetJungleWiz,

			bootsJungleWiz,

			armorJungleWiz,

			helmetMonkey,

			bootsMonkey,

			armorMonkey,

			dualMaracas,

			dualShaker,

			luteBamboo,

			wandLollipop,

			amuletImmunity,

			wandAstronomer,

			wandStarFire,

			shieldAstronomer,

			helmetWitchdoctor,

			helmetDesertBandit,

			dualHammer,

			dualGladiator,

			helmetArena,

			helmetKoboldFeather,

			trinketSeeingAstronomer,

			helmetDeathKnight,

			armorLeather,

			helmetLeather,

			bootsLeather,

			/// <summary>
			/// This is the last member, so appending after it leaves every existing numeric value
			/// unchanged.
			/// </summary>
			shieldWooden
		}

		/// <summary>
		/// In C#, the order of the attributes on a field has no effect. PropertyPage and
		/// ModDisplayName swap places freely across these declarations.
		/// </summary>
		[ModDisplayName("STR_charModArmor", ModType.DefendAttackOther, false)]
		[PropertyPage("Defend")]
		public int m_ModDefensePhysical;

		[PropertyPage("Defend")]
		[ModDisplayName("STR_charModResistance", ModType.DefendAttackOther, false)]
		public int m_ModDefenseMagic;

		/// <summary>
		/// Evasion is a float while armor and resistance are ints, so fractional evasion values are
		/// possible.
		/// </summary>
		[ModDisplayName("STR_charModEvasion", ModType.DefendAttackOther, false)]
		[PropertyPage("Defend")]
		public float m_ModEvadeRating;

		/// <summary>
		/// The party versions of armor, resistance and evasion have the same types as the personal
		/// versions above them, but they are separate fields.
		/// </summary>
		[PropertyPage("Defend")]
		[ModDisplayName("STR_charModPartyArmor", ModType.DefendAttackOther, false)]
		public int m_PartyCombatArmor;

		[ModDisplayName("STR_charModPartyResistance", ModType.DefendAttackOther, false)]
		[PropertyPage("Defend")]
		public int m_PartyCombatResist;

		[PropertyPage("Defend")]
		[ModDisplayName("STR_charModPartyEvasion", ModType.DefendAttackOther, false)]
		public float m_PartyCombatEvade;

		[PropertyPage("Defend")]
		[ModDisplayName("STR_charModDamageReflection", ModType.DefendAttackOther, false)]
		public int m_ReflectDamage;

		[ModDisplayName("STR_charModPhysicalDamage", ModType.DefendAttackOther, false)]
		[PropertyPage("Attack")]
		public int m_ModAttackPhysical;

		[PropertyPage("Attack")]
		[ModDisplayName("STR_charModMagicDamage", ModType.DefendAttackOther, false)]
		public int m_ModAttackMagic;

		[ModDisplayName("STR_charModAttackDamage", ModType.DefendAttackOther, false)]
		[PropertyPage("Attack")]
		public int m_ModAttackAll;

		/// <summary>
		/// The crit chance, race bonuses, shop price, XP and gold fields pass true as the third
		/// ModDisplayName argument. The other combat and utility fields pass false.
		/// </summary>
		[PropertyPage("Attack")]
		[ModDisplayName("STR_charModCritChance", ModType.DefendAttackOther, true)]
		public float m_ModCritChance;

		/// <summary>
		/// The initializer sets EnemyRace.None explicitly, so a newly constructed record starts
		/// with no race chosen. The CharacterModHelper tags "race1" and "race1Value" tie this field
		/// to the float below it.
		/// </summary>
		[PropertyPage("Attack")]
		[CharacterModHelper("race1")]
		[ModDisplayName("STR_charModDamageAgainst", ModType.DefendAttackOther, true)]
		public FTK_enemyCombat.EnemyRace m_BonusAgainstRace1 = FTK_enemyCombat.EnemyRace.None;

		/// <summary>
		/// This field has no ModDisplayName of its own. It is linked to m_BonusAgainstRace1 only
		/// through its "race1Value" helper tag.
		/// </summary>
		[PropertyPage("Attack")]
		[CharacterModHelper("race1Value")]
		public float m_BonusAgainstRace1Value;

		/// <summary>
		/// This is the second race slot and mirrors the first. It uses the same display key, with
		/// its helper tags "race2" and "race2Value".
		/// </summary>
		[PropertyPage("Attack")]
		[ModDisplayName("STR_charModDamageAgainst", ModType.DefendAttackOther, true)]
		[CharacterModHelper("race2")]
		public FTK_enemyCombat.EnemyRace m_BonusAgainstRace2 = FTK_enemyCombat.EnemyRace.None;

		[PropertyPage("Attack")]
		[CharacterModHelper("race2Value")]
		public float m_BonusAgainstRace2Value;

		[ModDisplayName("STR_charModFindDistance", ModType.DefendAttackOther, false)]
		[PropertyPage("Other")]
		public int m_ModFindRadius;

		[PropertyPage("Other")]
		[ModDisplayName("STR_charModShopPrices", ModType.DefendAttackOther, true)]
		public float m_ModShopPrice;

		/// <summary>
		/// The display key names movement while the field is named for actions. Searching by either
		/// term finds only one of them.
		/// </summary>
		[ModDisplayName("STR_charModMovementBonus", ModType.DefendAttackOther, false)]
		[PropertyPage("Other")]
		public int m_ExtraAction;

		[PropertyPage("Other")]
		[ModDisplayName("STR_charModMaxFocus", ModType.DefendAttackOther, false)]
		public int m_ExtraFocus;

		[PropertyPage("Other")]
		[ModDisplayName("STR_charModMaxHealth", ModType.DefendAttackOther, false)]
		public int m_ExtraHealth;

		[ModDisplayName("STR_charModHealthRegeneration", ModType.DefendAttackOther, false)]
		[PropertyPage("Other")]
		public int m_HealthRegen;

		[PropertyPage("Other")]
		[ModDisplayName("STR_charModXpMultiplier", ModType.DefendAttackOther, true)]
		public float m_ModXP;

		[PropertyPage("Other")]
		[ModDisplayName("STR_charModGoldMultiplier", ModType.DefendAttackOther, true)]
		public float m_ModGold;

		/// <summary>
		/// In the Stat Mods group, the field names and display keys differ: m_ModToughness uses the
		/// strength key, m_ModFortitude the intelligence key and m_ModQuickness the speed key. All
		/// stat fields are floats with ModType.StatMod.
		/// </summary>
		[ModDisplayName("STR_charModStrength", ModType.StatMod, false)]
		[PropertyPage("Stat Mods")]
		public float m_ModToughness;

		[ModDisplayName("STR_charModIntelligence", ModType.StatMod, false)]
		[PropertyPage("Stat Mods")]
		public float m_ModFortitude;

		[PropertyPage("Stat Mods")]
		[ModDisplayName("STR_charModAwareness", ModType.StatMod, false)]
		public float m_ModAwareness;

		[PropertyPage("Stat Mods")]
		[ModDisplayName("STR_charModSpeed", ModType.StatMod, false)]
		public float m_ModQuickness;

		[ModDisplayName("STR_charModTalent", ModType.StatMod, false)]
		[PropertyPage("Stat Mods")]
		public float m_ModTalent;

		[PropertyPage("Stat Mods")]
		[ModDisplayName("STR_charModVitality", ModType.StatMod, false)]
		public float m_ModVitality;

		[PropertyPage("Stat Mods")]
		[ModDisplayName("STR_charModLuck", ModType.StatMod, false)]
		public float m_ModLuck;

		/// <summary>
		/// Immunities are plain bool flags. All of them, and the party flags and skill and penalty
		/// fields below, use ModType.SkillOrImmunity.
		/// </summary>
		[PropertyPage("Immunities")]
		[ModDisplayName("STR_charModPoisonImmunity", ModType.SkillOrImmunity, false)]
		public bool m_ImmunePoison;

		[PropertyPage("Immunities")]
		[ModDisplayName("STR_charModCurseImmunity", ModType.SkillOrImmunity, false)]
		public bool m_ImmuneCurse;

		[ModDisplayName("STR_charModDiseaseImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_ImmuneDisease;

		[PropertyPage("Immunities")]
		[ModDisplayName("STR_charModStunImmunity", ModType.SkillOrImmunity, false)]
		public bool m_ImmuneStun;

		[PropertyPage("Immunities")]
		[ModDisplayName("STR_charModBurnImmunity", ModType.SkillOrImmunity, false)]
		public bool m_ImmuneFire;

		[ModDisplayName("STR_charModShockImmuntiy", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_ImmuneLightning;

		[PropertyPage("Immunities")]
		[ModDisplayName("STR_charModFreezeImmunity", ModType.SkillOrImmunity, false)]
		public bool m_ImmuneIce;

		[PropertyPage("Immunities")]
		[ModDisplayName("STR_charModStealImmunity", ModType.SkillOrImmunity, false)]
		public bool m_ImmuneSteal;

		[ModDisplayName("STR_charModAmbushImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_ImmuneAmbush;

		[PropertyPage("Immunities")]
		[ModDisplayName("STR_charModConfuseImmunity", ModType.SkillOrImmunity, false)]
		public bool m_ImmuneConfuse;

		[ModDisplayName("STR_charModScareImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_ImmuneScare;

		[ModDisplayName("STR_charModDeathMarkImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_ImmuneDeathMark;

		[ModDisplayName("STR_charModAcidImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_ImmuneAcid;

		[ModDisplayName("STR_charModWaterImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_ImmuneWater;

		[ModDisplayName("STR_charModPetrifyImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_ImmunePetrify;

		/// <summary>
		/// Party immunities are separate flags from the matching personal ones. Setting
		/// m_PartyImmuneStun does not set m_ImmuneStun on this record.
		/// </summary>
		[PropertyPage("Party Immunities")]
		[ModDisplayName("STR_charModPartyStunImmunity", ModType.SkillOrImmunity, false)]
		public bool m_PartyImmuneStun;

		[ModDisplayName("STR_charModPartyBurnImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Party Immunities")]
		public bool m_PartyImmuneFire;

		[ModDisplayName("STR_charModPartyShockImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Party Immunities")]
		public bool m_PartyImmuneLightning;

		[PropertyPage("Party Immunities")]
		[ModDisplayName("STR_charModPartyFreezeImmunity", ModType.SkillOrImmunity, false)]
		public bool m_PartyImmuneIce;

		[ModDisplayName("STR_charModPartyStealImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Party Immunities")]
		public bool m_PartyImmuneSteal;

		[PropertyPage("Party Immunities")]
		[ModDisplayName("STR_charModPartyBleedImmunity", ModType.SkillOrImmunity, false)]
		public bool m_PartyImmuneBleed;

		[ModDisplayName("STR_charModPartyConfuseImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Party Immunities")]
		public bool m_PartyImmuneConfuse;

		[ModDisplayName("STR_charModPartyScareImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Party Immunities")]
		public bool m_PartyImmuneScare;

		/// <summary>
		/// This flag and the next three party flags are tagged with the "Immunities" page rather
		/// than "Party Immunities". The page grouping follows the PropertyPage string, not the
		/// field name.
		/// </summary>
		[PropertyPage("Immunities")]
		[ModDisplayName("STR_charModPartyAcidImmunity", ModType.SkillOrImmunity, false)]
		public bool m_PartyImmuneAcid;

		[ModDisplayName("STR_charModPartyWaterImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_PartyImmuneWater;

		[PropertyPage("Immunities")]
		[ModDisplayName("STR_charModPartyPetrifyImmunity", ModType.SkillOrImmunity, false)]
		public bool m_PartyImmunePetrify;

		[ModDisplayName("STR_charModPartyDiseaseImmunity", ModType.SkillOrImmunity, false)]
		[PropertyPage("Immunities")]
		public bool m_PartyImmuneDisease;

		/// <summary>
		/// Unlike the other fields, this one carries no PropertyPage attribute.
		/// </summary>
		[ModDisplayName("####", ModType.SkillOrImmunity, false)]
		public CharacterSkills m_CharacterSkills;

		/// <summary>
		/// The fields on the Cursed Item Override page are distinct from m_ExtraAction and
		/// m_ExtraHealth. They are stored separately even though their display keys describe
		/// movement and max health as well.
		/// </summary>
		[PropertyPage("Cursed Item Override")]
		[ModDisplayName("STR_charModMovementPenalty", ModType.SkillOrImmunity, false)]
		public int m_MaxActions;

		[PropertyPage("Cursed Item Override")]
		[ModDisplayName("STR_charModMaxHealthPenalty", ModType.SkillOrImmunity, false)]
		public int m_MaxHealth;

		[ModDisplayName("STR_charModEnticesEnemies", ModType.SkillOrImmunity, false)]
		[PropertyPage("Cursed Item Override")]
		public bool m_EnemyTarget;

		/// <summary>
		/// The public parameterless constructor is empty. Field initializers, such as the race
		/// defaults, still run before its body.
		/// </summary>
		public FTK_characterModifier()
		{
		}

		/// <summary>
		/// Converts a name to an ID, ignoring case. For example, "AMULETSPEED1" and "amuletspeed1"
		/// both return amuletSpeed1.
		/// </summary>
		public static ID GetEnum(string _id)
		{
			// Enum.Parse throws ArgumentException for unknown names and for blank input. It throws
			// ArgumentNullException, a subclass, for null, so all of these reach the catch below.
			try
			{
				// Enum.Parse also accepts numeric strings. "8" returns amuletSpeed1, and an
				// in-range number with no matching member is returned as an unnamed ID without a
				// warning. A number outside the int range raises OverflowException, which this
				// catch does not handle.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				// The warning includes the rejected text so that misspelled identifiers in data
				// can be traced. Parsing failures are logged rather than thrown to the caller.
				Debug.LogWarning(_id + "- not found in FTK_characterModifier");
				// The caller receives None instead of an exception and must treat None as a failed
				// lookup.
				return ID.None;
			}
		}
	}
}
