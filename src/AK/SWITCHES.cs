/*
 * Holds named unsigned 32-bit ids and nothing else: there are no methods and no instances, only
 * public static uint fields nested two levels inside SWITCHES. Each inner class pairs one GROUP id
 * with a SWITCH class of member ids. Identical member numbers recur under several groups, so a
 * value is identified only together with the class it came from. Six VO_ classes share one CRT_
 * name list, with small differences in membership. Nothing runs except the static field
 * initializers, which the runtime executes before a class's fields are first read, so no call
 * order is required.
 */
namespace AK {
	/// <summary>
	/// Declares no fields of its own, so every id is reached through three names, such as
	/// SWITCHES.WEP_WHOOSH.SWITCH.METAL. In every case shown, a field name that appears in more
	/// than one class carries the same number in each: METAL, WOOD, LEATHER, the surface names and
	/// all CRT_ names. Different names never share a number.
	/// </summary>
	public class SWITCHES {
		/// <summary>
		/// This class lists 87 members: every CRT_ name in VO_ATTACK except CRT_FERAL_MAGACIAN. A
		/// direct reference to VO_AMB_APPEAR.SWITCH.CRT_FERAL_MAGACIAN does not compile, and a
		/// reflection lookup of that name here finds no field. Code that maps a creature to a field
		/// for each group has to allow for this gap.
		/// </summary>
		public class VO_AMB_APPEAR {
			/// <summary>
			/// All fourteen GROUP numbers in SWITCHES are distinct, unlike the member numbers,
			/// which repeat across classes. This field is static rather than const, so its value is
			/// read at run time. It cannot appear as a case label, attribute argument or default
			/// parameter value, and an assignment to it would change what every reader in the
			/// process sees.
			/// </summary>
			public static uint GROUP = 3194032267;
			/// <summary>
			/// The CRT_ names and numbers here match those in VO_ATTACK, VO_DAMAGE, VO_DEATH,
			/// VO_SPECIAL and VO_TAUNT entry for entry. For example, CRT_BAT is 3216113726 in every
			/// class that has it. Only which names are present differs between the six classes.
			/// </summary>
			public class SWITCH {
				/// <summary>
				/// Fields are ordered alphabetically by name, and the numbers do not rise with that
				/// order. CRT_ASSASSIN is 3704747006, while the next field, CRT_BANDIT, is
				/// 2027707607. A range test or a sort on these values therefore tells nothing about
				/// which name a value belongs to.
				/// </summary>
				public static uint CRT_ASSASSIN = 3704747006;
				public static uint CRT_BANDIT = 2027707607;
				public static uint CRT_BAT = 3216113726;
				public static uint CRT_BEAR = 405534015;
				public static uint CRT_BEARMAN = 488950557;
				public static uint CRT_BEASTMAN = 3286763970;
				public static uint CRT_BEE = 3149003163;
				public static uint CRT_BEHOLDER = 1816022236;
				public static uint CRT_BISON = 2628308890;
				public static uint CRT_BLOWFISH = 553109511;
				public static uint CRT_BOOMER = 873108541;
				public static uint CRT_CATMAGE = 2498484885;
				public static uint CRT_CLAM = 2412963918;
				public static uint CRT_CRAB = 2211338355;
				/// <summary>
				/// CRT_CRAG and CRT_CRAB above differ by one letter and their numbers by only 3
				/// (2211338358 against 2211338355). A slip between the two names still compiles and
				/// yields a valid member id of the same class.
				/// </summary>
				public static uint CRT_CRAG = 2211338358;
				public static uint CRT_CROW = 2110672616;
				public static uint CRT_CUBE = 2193722094;
				public static uint CRT_CULTIST = 439090531;
				public static uint CRT_CYCLOPS = 3939106140;
				public static uint CRT_DEATH_KNIGHT = 2937021435;
				public static uint CRT_DEMON = 1570935362;
				public static uint CRT_DRAGON = 3415271760;
				public static uint CRT_DRAGON_FLY = 776238702;
				public static uint CRT_DRUID = 3769339819;
				public static uint CRT_DRY_CORPSE = 3469792815;
				public static uint CRT_FAIRY = 2769556100;
				public static uint CRT_FATGUY = 2728462171;
				public static uint CRT_FISH = 1366449631;
				public static uint CRT_GHOST = 3885522294;
				public static uint CRT_HAG = 3150577283;
				/// <summary>
				/// The numbered FEMALE entries are not consecutive integers: _1 is 321150159, _2 is
				/// 321150156 and _8 is 321150150. A variant cannot be reached by adding its index
				/// to a base value; for example, 321150159 + 1 gives 321150160, which matches no
				/// field here. Select the variant by name, for instance through a table indexed 1
				/// to 8.
				/// </summary>
				public static uint CRT_HUMAN_FEMALE_1 = 321150159;
				public static uint CRT_HUMAN_FEMALE_2 = 321150156;
				public static uint CRT_HUMAN_FEMALE_3 = 321150157;
				public static uint CRT_HUMAN_FEMALE_4 = 321150154;
				public static uint CRT_HUMAN_FEMALE_5 = 321150155;
				public static uint CRT_HUMAN_FEMALE_6 = 321150152;
				public static uint CRT_HUMAN_FEMALE_7 = 321150153;
				public static uint CRT_HUMAN_FEMALE_8 = 321150150;
				/// <summary>
				/// The nine MALE entries behave the same way: _1 is 514623592 and _2 is 514623595.
				/// _8 and _9 drop to 514623585 and 514623584, below every earlier entry, so
				/// arithmetic on the suffix gives wrong ids. There are nine male variants but only
				/// eight female ones, so a single index shared by both sets runs out at 8 on the
				/// female side.
				/// </summary>
				public static uint CRT_HUMAN_MALE_1 = 514623592;
				public static uint CRT_HUMAN_MALE_2 = 514623595;
				public static uint CRT_HUMAN_MALE_3 = 514623594;
				public static uint CRT_HUMAN_MALE_4 = 514623597;
				public static uint CRT_HUMAN_MALE_5 = 514623596;
				public static uint CRT_HUMAN_MALE_6 = 514623599;
				public static uint CRT_HUMAN_MALE_7 = 514623598;
				public static uint CRT_HUMAN_MALE_8 = 514623585;
				public static uint CRT_HUMAN_MALE_9 = 514623584;
				public static uint CRT_IMP = 3553093221;
				public static uint CRT_JUNGLEBIRD = 3679035023;
				public static uint CRT_KOBOLD = 2577930254;
				public static uint CRT_KRAKEN = 421792599;
				/// <summary>
				/// CRT_LEG_ASSASSIN is present here and in VO_ATTACK, VO_DAMAGE and VO_DEATH, but
				/// absent from VO_SPECIAL and VO_TAUNT. This is one of the membership gaps that a
				/// mapping from creature to field for each group has to handle.
				/// </summary>
				public static uint CRT_LEG_ASSASSIN = 4211206605;
				public static uint CRT_LEPRECHAUN = 112422342;
				public static uint CRT_LIZARD_MAN = 3585833728;
				public static uint CRT_MAGE = 861647307;
				public static uint CRT_MIMIC = 1295104960;
				public static uint CRT_MINDFLAYER = 3563651756;
				public static uint CRT_MONKEY = 3826144618;
				public static uint CRT_MOSQUITO = 1796651472;
				public static uint CRT_MUMMY = 3008104466;
				public static uint CRT_OGRE = 1287761496;
				public static uint CRT_OWL_BEAR = 2243096302;
				public static uint CRT_PANTHER = 2200070719;
				public static uint CRT_PARROT = 636435777;
				public static uint CRT_PLANT = 4091488772;
				public static uint CRT_RAT_THIEF = 1694456223;
				public static uint CRT_ROC = 3515447891;
				public static uint CRT_ROOT = 980132857;
				public static uint CRT_SCARAB = 1813306315;
				public static uint CRT_SCOURAGE = 4218410352;
				public static uint CRT_SEAGULL = 3839563422;
				public static uint CRT_SEAKING = 1351134291;
				public static uint CRT_SHARKMAN = 3005948072;
				public static uint CRT_SIREN = 2676700760;
				public static uint CRT_SKELLY = 3461908769;
				public static uint CRT_SKELLY_MAGE = 1297114974;
				public static uint CRT_SNOWMAN = 1328961920;
				public static uint CRT_SPIDER = 819045958;
				public static uint CRT_THIEF = 3271640039;
				public static uint CRT_TOUCAN = 2966305975;
				public static uint CRT_TROLL = 749202638;
				public static uint CRT_VEXOR = 187443553;
				public static uint CRT_WILD_MAGE = 2003500446;
				public static uint CRT_WISP = 258081976;
				public static uint CRT_WITCH = 3932073602;
				public static uint CRT_WOLF = 443621573;
				public static uint CRT_WRAITH = 2693850088;
			}
		}

		/// <summary>
		/// Holds a three-member set, T1 to T3, under its own GROUP id. None of its member numbers
		/// appears in any other class here.
		/// </summary>
		public class EXP_ENE_APR {
			public static uint GROUP = 209233095;
			public class SWITCH {
				/// <summary>
				/// The tier numbers are not in step with their suffixes: T1 is 2297321311, T2 is
				/// 2297321308 and T3 is 2297321309, so T1 is the largest. Computing T1 plus one for
				/// tier 2 gives 2297321312, which matches no member. Mapping a tier index to an id
				/// needs an explicit table.
				/// </summary>
				public static uint EXP_ENE_APR_T1 = 2297321311;
				public static uint EXP_ENE_APR_T2 = 2297321308;
				public static uint EXP_ENE_APR_T3 = 2297321309;
			}
		}

		/// <summary>
		/// The six names here are repeated with the same numbers by FLY_MV_HUM_BODYFALL. A value
		/// taken from one class is therefore also a member of the other. Only the GROUP id tells
		/// the two uses apart.
		/// </summary>
		public class FLY_FS_HUMAN {
			public static uint GROUP = 1171054596;
			public class SWITCH {
				/// <summary>
				/// DIRT's 2195636714 recurs only in FLY_MV_HUM_BODYFALL. WOOD's 2058049674 also
				/// appears, with the same number, in WEP_SHIELD_BLOCK and WEP_WHOOSH. Equal numbers
				/// across these classes are expected and do not indicate a collision between
				/// unrelated names.
				/// </summary>
				public static uint DIRT = 2195636714;
				public static uint GRASS = 4248645337;
				public static uint SNOW = 787898836;
				public static uint STONE = 1216965916;
				public static uint SWAMP = 2907906111;
				public static uint WOOD = 2058049674;
			}
		}

		/// <summary>
		/// This class has the same six names and numbers as FLY_FS_HUMAN but is kept under a
		/// separate GROUP id: 3561968891 here against 1171054596. Because the two classes define
		/// their fields independently, adding a name to one does not add it to the other.
		/// </summary>
		public class FLY_MV_HUM_BODYFALL {
			public static uint GROUP = 3561968891;
			public class SWITCH {
				public static uint DIRT = 2195636714;
				public static uint GRASS = 4248645337;
				public static uint SNOW = 787898836;
				public static uint STONE = 1216965916;
				public static uint SWAMP = 2907906111;
				public static uint WOOD = 2058049674;
			}
		}

		/// <summary>
		/// This class mixes material names with names that resemble CRT_ entries, in one 15-member
		/// set. Those entries do not reuse the CRT_ numbers: BEE here is 446279779 while CRT_BEE is
		/// 3149003163, and MIMIC is 2861713096 against CRT_MIMIC's 1295104960. A creature id taken
		/// from a VO_ class is never a member of this set.
		/// </summary>
		public class FLY_MV_HUMAN {
			public static uint GROUP = 2359875152;
			public class SWITCH {
				public static uint BEE = 446279779;
				public static uint CHAINMAIL = 1842129769;
				public static uint CLOTH = 1367384683;
				public static uint DRAGONFLY = 3028993147;
				/// <summary>
				/// LEATHER shares 3624926856 with WEP_SHIELD_BLOCK.SWITCH.LEATHER. It is the only
				/// number this class has in common with any other class.
				/// </summary>
				public static uint LEATHER = 3624926856;
				public static uint MIMIC = 2861713096;
				public static uint MOSQUITO = 46587208;
				public static uint PLANT = 114672780;
				public static uint ROC = 1081269259;
				/// <summary>
				/// ROCK (2144363834) and ROC (1081269259) are one letter apart with unrelated
				/// numbers. As with SKELLY, SNOWMAN, SCARAB and PLANT against their CRT_
				/// counterparts, similarity of names says nothing about values.
				/// </summary>
				public static uint ROCK = 2144363834;
				public static uint SCARAB = 753830019;
				public static uint SKELLY = 561952377;
				public static uint SLIME = 3803999823;
				public static uint SNOWMAN = 3259139368;
				public static uint WINGS = 691898787;
			}
		}

		/// <summary>
		/// Holds fourteen name stems, each with a _HIT and a _MISS member, for 28 values in all
		/// under one GROUP. The two members of a pair are not related by any fixed offset:
		/// ARCHLUTE_HIT is 814260603 and ARCHLUTE_MISS is 2636331364, while BARBAT_HIT is 518695027
		/// and BARBAT_MISS is 3653390380. Switching between hit and miss means choosing the other
		/// field, not adjusting the number.
		/// </summary>
		public class LUTE_GROUPS {
			public static uint GROUP = 2551532272;
			public class SWITCH {
				/// <summary>
				/// Alphabetical order places each _HIT directly above its _MISS. Every stem shown
				/// has both outcomes, so a caller that builds the field name from a stem and a
				/// suffix finds a field for either outcome.
				/// </summary>
				public static uint ARCHLUTE_HIT = 814260603;
				public static uint ARCHLUTE_MISS = 2636331364;
				public static uint BARBAT_HIT = 518695027;
				public static uint BARBAT_MISS = 3653390380;
				public static uint BONE_HIT = 1986646645;
				public static uint BONE_MISS = 2498849610;
				public static uint FANCY_HIT = 2687354678;
				public static uint FANCY_MISS = 1199521435;
				public static uint FIRE_HIT = 805612059;
				public static uint FIRE_MISS = 1835322500;
				public static uint FROST_HIT = 710502123;
				public static uint FROST_MISS = 1324183636;
				public static uint GOLD_HIT = 863836045;
				public static uint GOLD_MISS = 1344146322;
				public static uint ICE_HIT = 780416136;
				public static uint ICE_MISS = 2591973793;
				public static uint LIGHT_HIT = 3594083121;
				public static uint LIGHT_MISS = 2741328446;
				public static uint ROYAL_HIT = 1134341036;
				public static uint ROYAL_MISS = 1620392765;
				public static uint SILVER_HIT = 2539883444;
				public static uint SILVER_MISS = 1247295093;
				public static uint SIMPLE_HIT = 1092628437;
				public static uint SIMPLE_MISS = 260936490;
				public static uint TAMBUR_HIT = 1310565682;
				public static uint TAMBUR_MISS = 1934515679;
				public static uint THEORBO_HIT = 911881862;
				public static uint THEORBO_MISS = 42644459;
			}
		}

		/// <summary>
		/// MISS is listed as a member beside the four named kinds, so the no-hit outcome is one of
		/// this group's five values. None of these numbers appears in another class, including the
		/// _MISS values of LUTE_GROUPS.
		/// </summary>
		public class WEP_IMPACT {
			public static uint GROUP = 2021187276;
			public class SWITCH {
				public static uint BOW = 546945295;
				public static uint BULLET = 1256513485;
				public static uint DAGGER = 3732162827;
				public static uint MISS = 3062523241;
				public static uint SWORD = 2454616260;
			}
		}

		/// <summary>
		/// Each of the three members reuses a number from another class. LEATHER matches
		/// FLY_MV_HUMAN, and METAL and WOOD match WEP_WHOOSH; WOOD also matches the two FLY_
		/// surface classes. A value read from any of those can be compared for equality with these
		/// fields, but the GROUP id still has to come from this class.
		/// </summary>
		public class WEP_SHIELD_BLOCK {
			public static uint GROUP = 2433588591;
			public class SWITCH {
				public static uint LEATHER = 3624926856;
				public static uint METAL = 2473969246;
				public static uint WOOD = 2058049674;
			}
		}

		/// <summary>
		/// Its two members are a subset of WEP_SHIELD_BLOCK's three, with identical numbers. There
		/// is no LEATHER entry, so code mapping a shield-block value of LEATHER to this group has
		/// no matching field here and needs its own fallback.
		/// </summary>
		public class WEP_WHOOSH {
			public static uint GROUP = 2773459844;
			public class SWITCH {
				/// <summary>
				/// METAL is 2473969246 here and in WEP_SHIELD_BLOCK. That equality is what lets a
				/// value found in one class be matched against the other.
				/// </summary>
				public static uint METAL = 2473969246;
				public static uint WOOD = 2058049674;
			}
		}

		/// <summary>
		/// The fullest creature set, with 88 members: the 87 of VO_AMB_APPEAR plus
		/// CRT_FERAL_MAGACIAN. VO_DAMAGE and VO_DEATH list the same 88 names and numbers, so these
		/// three classes can share one creature-to-field table. VO_AMB_APPEAR, VO_SPECIAL and
		/// VO_TAUNT each lack some of these names.
		/// </summary>
		public class VO_ATTACK {
			public static uint GROUP = 3609548939;
			public class SWITCH {
				public static uint CRT_ASSASSIN = 3704747006;
				public static uint CRT_BANDIT = 2027707607;
				public static uint CRT_BAT = 3216113726;
				public static uint CRT_BEAR = 405534015;
				public static uint CRT_BEARMAN = 488950557;
				public static uint CRT_BEASTMAN = 3286763970;
				public static uint CRT_BEE = 3149003163;
				public static uint CRT_BEHOLDER = 1816022236;
				public static uint CRT_BISON = 2628308890;
				public static uint CRT_BLOWFISH = 553109511;
				public static uint CRT_BOOMER = 873108541;
				public static uint CRT_CATMAGE = 2498484885;
				public static uint CRT_CLAM = 2412963918;
				public static uint CRT_CRAB = 2211338355;
				public static uint CRT_CRAG = 2211338358;
				public static uint CRT_CROW = 2110672616;
				public static uint CRT_CUBE = 2193722094;
				public static uint CRT_CULTIST = 439090531;
				public static uint CRT_CYCLOPS = 3939106140;
				public static uint CRT_DEATH_KNIGHT = 2937021435;
				public static uint CRT_DEMON = 1570935362;
				public static uint CRT_DRAGON = 3415271760;
				public static uint CRT_DRAGON_FLY = 776238702;
				public static uint CRT_DRUID = 3769339819;
				public static uint CRT_DRY_CORPSE = 3469792815;
				public static uint CRT_FAIRY = 2769556100;
				public static uint CRT_FATGUY = 2728462171;
				/// <summary>
				/// CRT_FERAL_MAGACIAN exists only in VO_ATTACK, VO_DAMAGE and VO_DEATH. A string or
				/// reflection lookup has to use this exact spelling, or it finds no field.
				/// </summary>
				public static uint CRT_FERAL_MAGACIAN = 2213291337;
				public static uint CRT_FISH = 1366449631;
				public static uint CRT_GHOST = 3885522294;
				public static uint CRT_HAG = 3150577283;
				public static uint CRT_HUMAN_FEMALE_1 = 321150159;
				public static uint CRT_HUMAN_FEMALE_2 = 321150156;
				public static uint CRT_HUMAN_FEMALE_3 = 321150157;
				public static uint CRT_HUMAN_FEMALE_4 = 321150154;
				public static uint CRT_HUMAN_FEMALE_5 = 321150155;
				public static uint CRT_HUMAN_FEMALE_6 = 321150152;
				public static uint CRT_HUMAN_FEMALE_7 = 321150153;
				public static uint CRT_HUMAN_FEMALE_8 = 321150150;
				public static uint CRT_HUMAN_MALE_1 = 514623592;
				public static uint CRT_HUMAN_MALE_2 = 514623595;
				public static uint CRT_HUMAN_MALE_3 = 514623594;
				public static uint CRT_HUMAN_MALE_4 = 514623597;
				public static uint CRT_HUMAN_MALE_5 = 514623596;
				public static uint CRT_HUMAN_MALE_6 = 514623599;
				public static uint CRT_HUMAN_MALE_7 = 514623598;
				public static uint CRT_HUMAN_MALE_8 = 514623585;
				public static uint CRT_HUMAN_MALE_9 = 514623584;
				public static uint CRT_IMP = 3553093221;
				public static uint CRT_JUNGLEBIRD = 3679035023;
				public static uint CRT_KOBOLD = 2577930254;
				public static uint CRT_KRAKEN = 421792599;
				public static uint CRT_LEG_ASSASSIN = 4211206605;
				public static uint CRT_LEPRECHAUN = 112422342;
				public static uint CRT_LIZARD_MAN = 3585833728;
				public static uint CRT_MAGE = 861647307;
				public static uint CRT_MIMIC = 1295104960;
				public static uint CRT_MINDFLAYER = 3563651756;
				public static uint CRT_MONKEY = 3826144618;
				public static uint CRT_MOSQUITO = 1796651472;
				public static uint CRT_MUMMY = 3008104466;
				public static uint CRT_OGRE = 1287761496;
				public static uint CRT_OWL_BEAR = 2243096302;
				public static uint CRT_PANTHER = 2200070719;
				public static uint CRT_PARROT = 636435777;
				public static uint CRT_PLANT = 4091488772;
				public static uint CRT_RAT_THIEF = 1694456223;
				public static uint CRT_ROC = 3515447891;
				public static uint CRT_ROOT = 980132857;
				public static uint CRT_SCARAB = 1813306315;
				public static uint CRT_SCOURAGE = 4218410352;
				public static uint CRT_SEAGULL = 3839563422;
				public static uint CRT_SEAKING = 1351134291;
				public static uint CRT_SHARKMAN = 3005948072;
				public static uint CRT_SIREN = 2676700760;
				public static uint CRT_SKELLY = 3461908769;
				public static uint CRT_SKELLY_MAGE = 1297114974;
				public static uint CRT_SNOWMAN = 1328961920;
				public static uint CRT_SPIDER = 819045958;
				public static uint CRT_THIEF = 3271640039;
				public static uint CRT_TOUCAN = 2966305975;
				public static uint CRT_TROLL = 749202638;
				public static uint CRT_VEXOR = 187443553;
				public static uint CRT_WILD_MAGE = 2003500446;
				public static uint CRT_WISP = 258081976;
				public static uint CRT_WITCH = 3932073602;
				public static uint CRT_WOLF = 443621573;
				public static uint CRT_WRAITH = 2693850088;
			}
		}

		/// <summary>
		/// Same 88 names and numbers as VO_ATTACK, under its own GROUP 1888875116. The GROUP id is
		/// the only thing that separates a selection here from a selection of the same creature in
		/// VO_ATTACK.
		/// </summary>
		public class VO_DAMAGE {
			public static uint GROUP = 1888875116;
			public class SWITCH {
				public static uint CRT_ASSASSIN = 3704747006;
				public static uint CRT_BANDIT = 2027707607;
				public static uint CRT_BAT = 3216113726;
				public static uint CRT_BEAR = 405534015;
				public static uint CRT_BEARMAN = 488950557;
				public static uint CRT_BEASTMAN = 3286763970;
				public static uint CRT_BEE = 3149003163;
				public static uint CRT_BEHOLDER = 1816022236;
				public static uint CRT_BISON = 2628308890;
				public static uint CRT_BLOWFISH = 553109511;
				public static uint CRT_BOOMER = 873108541;
				public static uint CRT_CATMAGE = 2498484885;
				public static uint CRT_CLAM = 2412963918;
				public static uint CRT_CRAB = 2211338355;
				public static uint CRT_CRAG = 2211338358;
				public static uint CRT_CROW = 2110672616;
				public static uint CRT_CUBE = 2193722094;
				public static uint CRT_CULTIST = 439090531;
				public static uint CRT_CYCLOPS = 3939106140;
				public static uint CRT_DEATH_KNIGHT = 2937021435;
				public static uint CRT_DEMON = 1570935362;
				public static uint CRT_DRAGON = 3415271760;
				public static uint CRT_DRAGON_FLY = 776238702;
				public static uint CRT_DRUID = 3769339819;
				public static uint CRT_DRY_CORPSE = 3469792815;
				public static uint CRT_FAIRY = 2769556100;
				public static uint CRT_FATGUY = 2728462171;
				public static uint CRT_FERAL_MAGACIAN = 2213291337;
				public static uint CRT_FISH = 1366449631;
				public static uint CRT_GHOST = 3885522294;
				public static uint CRT_HAG = 3150577283;
				public static uint CRT_HUMAN_FEMALE_1 = 321150159;
				public static uint CRT_HUMAN_FEMALE_2 = 321150156;
				public static uint CRT_HUMAN_FEMALE_3 = 321150157;
				public static uint CRT_HUMAN_FEMALE_4 = 321150154;
				public static uint CRT_HUMAN_FEMALE_5 = 321150155;
				public static uint CRT_HUMAN_FEMALE_6 = 321150152;
				public static uint CRT_HUMAN_FEMALE_7 = 321150153;
				public static uint CRT_HUMAN_FEMALE_8 = 321150150;
				public static uint CRT_HUMAN_MALE_1 = 514623592;
				public static uint CRT_HUMAN_MALE_2 = 514623595;
				public static uint CRT_HUMAN_MALE_3 = 514623594;
				public static uint CRT_HUMAN_MALE_4 = 514623597;
				public static uint CRT_HUMAN_MALE_5 = 514623596;
				public static uint CRT_HUMAN_MALE_6 = 514623599;
				public static uint CRT_HUMAN_MALE_7 = 514623598;
				public static uint CRT_HUMAN_MALE_8 = 514623585;
				public static uint CRT_HUMAN_MALE_9 = 514623584;
				public static uint CRT_IMP = 3553093221;
				public static uint CRT_JUNGLEBIRD = 3679035023;
				public static uint CRT_KOBOLD = 2577930254;
				public static uint CRT_KRAKEN = 421792599;
				public static uint CRT_LEG_ASSASSIN = 4211206605;
				public static uint CRT_LEPRECHAUN = 112422342;
				public static uint CRT_LIZARD_MAN = 3585833728;
				public static uint CRT_MAGE = 861647307;
				public static uint CRT_MIMIC = 1295104960;
				public static uint CRT_MINDFLAYER = 3563651756;
				public static uint CRT_MONKEY = 3826144618;
				public static uint CRT_MOSQUITO = 1796651472;
				public static uint CRT_MUMMY = 3008104466;
				public static uint CRT_OGRE = 1287761496;
				public static uint CRT_OWL_BEAR = 2243096302;
				public static uint CRT_PANTHER = 2200070719;
				public static uint CRT_PARROT = 636435777;
				public static uint CRT_PLANT = 4091488772;
				public static uint CRT_RAT_THIEF = 1694456223;
				public static uint CRT_ROC = 3515447891;
				public static uint CRT_ROOT = 980132857;
				public static uint CRT_SCARAB = 1813306315;
				public static uint CRT_SCOURAGE = 4218410352;
				public static uint CRT_SEAGULL = 3839563422;
				public static uint CRT_SEAKING = 1351134291;
				public static uint CRT_SHARKMAN = 3005948072;
				public static uint CRT_SIREN = 2676700760;
				public static uint CRT_SKELLY = 3461908769;
				public static uint CRT_SKELLY_MAGE = 1297114974;
				public static uint CRT_SNOWMAN = 1328961920;
				public static uint CRT_SPIDER = 819045958;
				public static uint CRT_THIEF = 3271640039;
				public static uint CRT_TOUCAN = 2966305975;
				public static uint CRT_TROLL = 749202638;
				public static uint CRT_VEXOR = 187443553;
				public static uint CRT_WILD_MAGE = 2003500446;
				public static uint CRT_WISP = 258081976;
				public static uint CRT_WITCH = 3932073602;
				public static uint CRT_WOLF = 443621573;
				public static uint CRT_WRAITH = 2693850088;
			}
		}

		/// <summary>
		/// Another copy of VO_ATTACK's 88-member set. Each class defines its own fields, so a name
		/// added to one of these three classes is not visible through the others until it is added
		/// to each.
		/// </summary>
		public class VO_DEATH {
			public static uint GROUP = 2184803899;
			public class SWITCH {
				public static uint CRT_ASSASSIN = 3704747006;
				public static uint CRT_BANDIT = 2027707607;
				public static uint CRT_BAT = 3216113726;
				public static uint CRT_BEAR = 405534015;
				public static uint CRT_BEARMAN = 488950557;
				public static uint CRT_BEASTMAN = 3286763970;
				public static uint CRT_BEE = 3149003163;
				public static uint CRT_BEHOLDER = 1816022236;
				public static uint CRT_BISON = 2628308890;
				public static uint CRT_BLOWFISH = 553109511;
				public static uint CRT_BOOMER = 873108541;
				public static uint CRT_CATMAGE = 2498484885;
				public static uint CRT_CLAM = 2412963918;
				public static uint CRT_CRAB = 2211338355;
				public static uint CRT_CRAG = 2211338358;
				public static uint CRT_CROW = 2110672616;
				public static uint CRT_CUBE = 2193722094;
				public static uint CRT_CULTIST = 439090531;
				public static uint CRT_CYCLOPS = 3939106140;
				public static uint CRT_DEATH_KNIGHT = 2937021435;
				public static uint CRT_DEMON = 1570935362;
				public static uint CRT_DRAGON = 3415271760;
				public static uint CRT_DRAGON_FLY = 776238702;
				public static uint CRT_DRUID = 3769339819;
				public static uint CRT_DRY_CORPSE = 3469792815;
				public static uint CRT_FAIRY = 2769556100;
				public static uint CRT_FATGUY = 2728462171;
				public static uint CRT_FERAL_MAGACIAN = 2213291337;
				public static uint CRT_FISH = 1366449631;
				public static uint CRT_GHOST = 3885522294;
				public static uint CRT_HAG = 3150577283;
				public static uint CRT_HUMAN_FEMALE_1 = 321150159;
				public static uint CRT_HUMAN_FEMALE_2 = 321150156;
				public static uint CRT_HUMAN_FEMALE_3 = 321150157;
				public static uint CRT_HUMAN_FEMALE_4 = 321150154;
				public static uint CRT_HUMAN_FEMALE_5 = 321150155;
				public static uint CRT_HUMAN_FEMALE_6 = 321150152;
				public static uint CRT_HUMAN_FEMALE_7 = 321150153;
				public static uint CRT_HUMAN_FEMALE_8 = 321150150;
				public static uint CRT_HUMAN_MALE_1 = 514623592;
				public static uint CRT_HUMAN_MALE_2 = 514623595;
				public static uint CRT_HUMAN_MALE_3 = 514623594;
				public static uint CRT_HUMAN_MALE_4 = 514623597;
				public static uint CRT_HUMAN_MALE_5 = 514623596;
				public static uint CRT_HUMAN_MALE_6 = 514623599;
				public static uint CRT_HUMAN_MALE_7 = 514623598;
				public static uint CRT_HUMAN_MALE_8 = 514623585;
				public static uint CRT_HUMAN_MALE_9 = 514623584;
				public static uint CRT_IMP = 3553093221;
				public static uint CRT_JUNGLEBIRD = 3679035023;
				public static uint CRT_KOBOLD = 2577930254;
				public static uint CRT_KRAKEN = 421792599;
				public static uint CRT_LEG_ASSASSIN = 4211206605;
				public static uint CRT_LEPRECHAUN = 112422342;
				public static uint CRT_LIZARD_MAN = 3585833728;
				public static uint CRT_MAGE = 861647307;
				public static uint CRT_MIMIC = 1295104960;
				public static uint CRT_MINDFLAYER = 3563651756;
				public static uint CRT_MONKEY = 3826144618;
				public static uint CRT_MOSQUITO = 1796651472;
				public static uint CRT_MUMMY = 3008104466;
				public static uint CRT_OGRE = 1287761496;
				public static uint CRT_OWL_BEAR = 2243096302;
				public static uint CRT_PANTHER = 2200070719;
				public static uint CRT_PARROT = 636435777;
				public static uint CRT_PLANT = 4091488772;
				public static uint CRT_RAT_THIEF = 1694456223;
				public static uint CRT_ROC = 3515447891;
				public static uint CRT_ROOT = 980132857;
				public static uint CRT_SCARAB = 1813306315;
				public static uint CRT_SCOURAGE = 4218410352;
				public static uint CRT_SEAGULL = 3839563422;
				public static uint CRT_SEAKING = 1351134291;
				public static uint CRT_SHARKMAN = 3005948072;
				public static uint CRT_SIREN = 2676700760;
				public static uint CRT_SKELLY = 3461908769;
				public static uint CRT_SKELLY_MAGE = 1297114974;
				public static uint CRT_SNOWMAN = 1328961920;
				public static uint CRT_SPIDER = 819045958;
				public static uint CRT_THIEF = 3271640039;
				public static uint CRT_TOUCAN = 2966305975;
				public static uint CRT_TROLL = 749202638;
				public static uint CRT_VEXOR = 187443553;
				public static uint CRT_WILD_MAGE = 2003500446;
				public static uint CRT_WISP = 258081976;
				public static uint CRT_WITCH = 3932073602;
				public static uint CRT_WOLF = 443621573;
				public static uint CRT_WRAITH = 2693850088;
			}
		}

		/// <summary>
		/// This class has 86 members. It drops CRT_FAIRY, CRT_FERAL_MAGACIAN and CRT_LEG_ASSASSIN
		/// from VO_ATTACK's list and adds CRT_PANTHER_01, a name found in no other class.
		/// </summary>
		public class VO_SPECIAL {
			public static uint GROUP = 2952721796;
			public class SWITCH {
				public static uint CRT_ASSASSIN = 3704747006;
				public static uint CRT_BANDIT = 2027707607;
				public static uint CRT_BAT = 3216113726;
				public static uint CRT_BEAR = 405534015;
				public static uint CRT_BEARMAN = 488950557;
				public static uint CRT_BEASTMAN = 3286763970;
				public static uint CRT_BEE = 3149003163;
				public static uint CRT_BEHOLDER = 1816022236;
				public static uint CRT_BISON = 2628308890;
				public static uint CRT_BLOWFISH = 553109511;
				public static uint CRT_BOOMER = 873108541;
				public static uint CRT_CATMAGE = 2498484885;
				public static uint CRT_CLAM = 2412963918;
				public static uint CRT_CRAB = 2211338355;
				public static uint CRT_CRAG = 2211338358;
				public static uint CRT_CROW = 2110672616;
				public static uint CRT_CUBE = 2193722094;
				public static uint CRT_CULTIST = 439090531;
				public static uint CRT_CYCLOPS = 3939106140;
				public static uint CRT_DEATH_KNIGHT = 2937021435;
				public static uint CRT_DEMON = 1570935362;
				public static uint CRT_DRAGON = 3415271760;
				public static uint CRT_DRAGON_FLY = 776238702;
				public static uint CRT_DRUID = 3769339819;
				public static uint CRT_DRY_CORPSE = 3469792815;
				/// <summary>
				/// There is no CRT_FAIRY between CRT_DRY_CORPSE and CRT_FATGUY here, unlike the
				/// other five creature classes, so VO_SPECIAL.SWITCH.CRT_FAIRY does not exist.
				/// </summary>
				public static uint CRT_FATGUY = 2728462171;
				public static uint CRT_FISH = 1366449631;
				public static uint CRT_GHOST = 3885522294;
				public static uint CRT_HAG = 3150577283;
				public static uint CRT_HUMAN_FEMALE_1 = 321150159;
				public static uint CRT_HUMAN_FEMALE_2 = 321150156;
				public static uint CRT_HUMAN_FEMALE_3 = 321150157;
				public static uint CRT_HUMAN_FEMALE_4 = 321150154;
				public static uint CRT_HUMAN_FEMALE_5 = 321150155;
				public static uint CRT_HUMAN_FEMALE_6 = 321150152;
				public static uint CRT_HUMAN_FEMALE_7 = 321150153;
				public static uint CRT_HUMAN_FEMALE_8 = 321150150;
				public static uint CRT_HUMAN_MALE_1 = 514623592;
				public static uint CRT_HUMAN_MALE_2 = 514623595;
				public static uint CRT_HUMAN_MALE_3 = 514623594;
				public static uint CRT_HUMAN_MALE_4 = 514623597;
				public static uint CRT_HUMAN_MALE_5 = 514623596;
				public static uint CRT_HUMAN_MALE_6 = 514623599;
				public static uint CRT_HUMAN_MALE_7 = 514623598;
				public static uint CRT_HUMAN_MALE_8 = 514623585;
				public static uint CRT_HUMAN_MALE_9 = 514623584;
				public static uint CRT_IMP = 3553093221;
				public static uint CRT_JUNGLEBIRD = 3679035023;
				public static uint CRT_KOBOLD = 2577930254;
				public static uint CRT_KRAKEN = 421792599;
				/// <summary>
				/// CRT_LEG_ASSASSIN, which sits between CRT_KRAKEN and CRT_LEPRECHAUN in VO_ATTACK,
				/// is absent here, as it is in VO_TAUNT.
				/// </summary>
				public static uint CRT_LEPRECHAUN = 112422342;
				public static uint CRT_LIZARD_MAN = 3585833728;
				public static uint CRT_MAGE = 861647307;
				public static uint CRT_MIMIC = 1295104960;
				public static uint CRT_MINDFLAYER = 3563651756;
				public static uint CRT_MONKEY = 3826144618;
				public static uint CRT_MOSQUITO = 1796651472;
				public static uint CRT_MUMMY = 3008104466;
				public static uint CRT_OGRE = 1287761496;
				public static uint CRT_OWL_BEAR = 2243096302;
				public static uint CRT_PANTHER = 2200070719;
				/// <summary>
				/// CRT_PANTHER_01 (1084481539) is a separate member from CRT_PANTHER (2200070719),
				/// and the two numbers are not close. No other class defines CRT_PANTHER_01, so
				/// this id has no counterpart under any other GROUP.
				/// </summary>
				public static uint CRT_PANTHER_01 = 1084481539;
				public static uint CRT_PARROT = 636435777;
				public static uint CRT_PLANT = 4091488772;
				public static uint CRT_RAT_THIEF = 1694456223;
				public static uint CRT_ROC = 3515447891;
				public static uint CRT_ROOT = 980132857;
				public static uint CRT_SCARAB = 1813306315;
				public static uint CRT_SCOURAGE = 4218410352;
				public static uint CRT_SEAGULL = 3839563422;
				public static uint CRT_SEAKING = 1351134291;
				public static uint CRT_SHARKMAN = 3005948072;
				public static uint CRT_SIREN = 2676700760;
				public static uint CRT_SKELLY = 3461908769;
				public static uint CRT_SKELLY_MAGE = 1297114974;
				public static uint CRT_SNOWMAN = 1328961920;
				public static uint CRT_SPIDER = 819045958;
				public static uint CRT_THIEF = 3271640039;
				public static uint CRT_TOUCAN = 2966305975;
				public static uint CRT_TROLL = 749202638;
				public static uint CRT_VEXOR = 187443553;
				public static uint CRT_WILD_MAGE = 2003500446;
				public static uint CRT_WISP = 258081976;
				public static uint CRT_WITCH = 3932073602;
				public static uint CRT_WOLF = 443621573;
				public static uint CRT_WRAITH = 2693850088;
			}
		}

		/// <summary>
		/// This class has 86 members: VO_ATTACK's list without CRT_FERAL_MAGACIAN and
		/// CRT_LEG_ASSASSIN. It keeps CRT_FAIRY, which VO_SPECIAL lacks, and lacks CRT_PANTHER_01.
		/// The two 86-member classes therefore hold different name sets despite having equal
		/// counts.
		/// </summary>
		public class VO_TAUNT {
			public static uint GROUP = 1606339493;
			public class SWITCH {
				public static uint CRT_ASSASSIN = 3704747006;
				public static uint CRT_BANDIT = 2027707607;
				public static uint CRT_BAT = 3216113726;
				public static uint CRT_BEAR = 405534015;
				public static uint CRT_BEARMAN = 488950557;
				public static uint CRT_BEASTMAN = 3286763970;
				public static uint CRT_BEE = 3149003163;
				public static uint CRT_BEHOLDER = 1816022236;
				public static uint CRT_BISON = 2628308890;
				public static uint CRT_BLOWFISH = 553109511;
				public static uint CRT_BOOMER = 873108541;
				public static uint CRT_CATMAGE = 2498484885;
				public static uint CRT_CLAM = 2412963918;
				public static uint CRT_CRAB = 2211338355;
				public static uint CRT_CRAG = 2211338358;
				public static uint CRT_CROW = 2110672616;
				public static uint CRT_CUBE = 2193722094;
				public static uint CRT_CULTIST = 439090531;
				public static uint CRT_CYCLOPS = 3939106140;
				public static uint CRT_DEATH_KNIGHT = 2937021435;
				public static uint CRT_DEMON = 1570935362;
				public static uint CRT_DRAGON = 3415271760;
				public static uint CRT_DRAGON_FLY = 776238702;
				public static uint CRT_DRUID = 3769339819;
				public static uint CRT_DRY_CORPSE = 3469792815;
				public static uint CRT_FAIRY = 2769556100;
				public static uint CRT_FATGUY = 2728462171;
				public static uint CRT_FISH = 1366449631;
				public static uint CRT_GHOST = 3885522294;
				public static uint CRT_HAG = 3150577283;
				public static uint CRT_HUMAN_FEMALE_1 = 321150159;
				public static uint CRT_HUMAN_FEMALE_2 = 321150156;
				public static uint CRT_HUMAN_FEMALE_3 = 321150157;
				public static uint CRT_HUMAN_FEMALE_4 = 321150154;
				public static uint CRT_HUMAN_FEMALE_5 = 321150155;
				public static uint CRT_HUMAN_FEMALE_6 = 321150152;
				public static uint CRT_HUMAN_FEMALE_7 = 321150153;
				public static uint CRT_HUMAN_FEMALE_8 = 321150150;
				public static uint CRT_HUMAN_MALE_1 = 514623592;
				public static uint CRT_HUMAN_MALE_2 = 514623595;
				public static uint CRT_HUMAN_MALE_3 = 514623594;
				public static uint CRT_HUMAN_MALE_4 = 514623597;
				public static uint CRT_HUMAN_MALE_5 = 514623596;
				public static uint CRT_HUMAN_MALE_6 = 514623599;
				public static uint CRT_HUMAN_MALE_7 = 514623598;
				public static uint CRT_HUMAN_MALE_8 = 514623585;
				public static uint CRT_HUMAN_MALE_9 = 514623584;
				public static uint CRT_IMP = 3553093221;
				public static uint CRT_JUNGLEBIRD = 3679035023;
				public static uint CRT_KOBOLD = 2577930254;
				public static uint CRT_KRAKEN = 421792599;
				public static uint CRT_LEPRECHAUN = 112422342;
				public static uint CRT_LIZARD_MAN = 3585833728;
				public static uint CRT_MAGE = 861647307;
				public static uint CRT_MIMIC = 1295104960;
				public static uint CRT_MINDFLAYER = 3563651756;
				public static uint CRT_MONKEY = 3826144618;
				public static uint CRT_MOSQUITO = 1796651472;
				public static uint CRT_MUMMY = 3008104466;
				public static uint CRT_OGRE = 1287761496;
				public static uint CRT_OWL_BEAR = 2243096302;
				public static uint CRT_PANTHER = 2200070719;
				public static uint CRT_PARROT = 636435777;
				public static uint CRT_PLANT = 4091488772;
				public static uint CRT_RAT_THIEF = 1694456223;
				public static uint CRT_ROC = 3515447891;
				public static uint CRT_ROOT = 980132857;
				public static uint CRT_SCARAB = 1813306315;
				public static uint CRT_SCOURAGE = 4218410352;
				public static uint CRT_SEAGULL = 3839563422;
				public static uint CRT_SEAKING = 1351134291;
				public static uint CRT_SHARKMAN = 3005948072;
				public static uint CRT_SIREN = 2676700760;
				public static uint CRT_SKELLY = 3461908769;
				public static uint CRT_SKELLY_MAGE = 1297114974;
				public static uint CRT_SNOWMAN = 1328961920;
				public static uint CRT_SPIDER = 819045958;
				public static uint CRT_THIEF = 3271640039;
				public static uint CRT_TOUCAN = 2966305975;
				public static uint CRT_TROLL = 749202638;
				public static uint CRT_VEXOR = 187443553;
				public static uint CRT_WILD_MAGE = 2003500446;
				public static uint CRT_WISP = 258081976;
				public static uint CRT_WITCH = 3932073602;
				public static uint CRT_WOLF = 443621573;
				/// <summary>
				/// CRT_WRAITH closes the list at 2693850088, as it does in every creature class.
				/// Because the gaps shift positions from one class to the next, compare these
				/// classes by name, not by position; for example, CRT_FISH is the 29th field here
				/// but the 30th in VO_ATTACK.
				/// </summary>
				public static uint CRT_WRAITH = 2693850088;
			}
		}
	}
}
