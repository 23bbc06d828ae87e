/*
 * Serves item description texts from a fixed in-memory table, one row per rowIds member, each row
 * holding a key string and twelve translations, some with format items such as {0}. The private
 * constructor fills Rows in exactly the order the rowIds members are declared, so a member's
 * integer value is its row's index in Rows, and all four lookup methods rely on that match. One
 * shared instance exists, created the first time Instance is read, through a static field on the
 * nested holder class. String lookups turn the name into a rowIds value with Enum.Parse and return
 * null when parsing or indexing throws an ArgumentException. Enum lookups skip parsing and index
 * Rows directly with the member's integer value.
 */
namespace Google2u {
    using System.Collections.Generic;

    /// <summary>
    /// This is a generated class and is not intended for modification.
    /// </summary>
    public sealed class TextItemsDescription : IGoogle2uDB {
        /// <summary>
        /// Declaration order is the row order: members take implicit values from 0 upward, and
        /// GetRow and GetGenRow cast a member to int and use it as the index into Rows. A new
        /// member therefore has to sit at the same position as its Rows.Add call in the constructor
        /// and its name in rowNames, or every lookup after that point returns the wrong row.
        /// </summary>
        public enum rowIds {
            /// <summary>
            /// Value 0, so GetRow(rowIds.STR_boat) and GetRow("STR_boat") both read Rows[0], the
            /// first row the constructor adds.
            /// </summary>
            STR_boat,
            STR_boatA,
            STR_boatB,
            STR_boatC,
            STR_boatD,
            STR_boatE,
            STR_boatRepairKit,
            STR_candyBlack,
            STR_candyBrew,
            STR_candyHoney,
            STR_candyJawbreaker,
            STR_candyTaffy,
            STR_ChanceToBurn,
            STR_ChanceToFreeze,
            STR_ChanceToShock,
            /// <summary>
            /// Value 15, counted from STR_boat at 0; Enum.Parse("STR_coins") yields this member,
            /// and the lookups then read Rows[15].
            /// </summary>
            STR_coins,
            STR_CombatOnly,
            STR_conCarnivalTicket,
            STR_conCausticInk,
            STR_conChaosRelic,
            STR_conCookie,
            STR_conCurePotion,
            STR_conFahrulMule,
            STR_conFairyDust,
            STR_conGildedCoupon,
            STR_conGolfwaxit,
            STR_conLockpicks,
            /// <summary>
            /// Value 27; the row built from the STR_conMead Rows.Add call sits at Rows[27], and any
            /// insertion above it would shift that row away from this value.
            /// </summary>
            STR_conMead,
            STR_conMeadPoison,
            STR_conMirror,
            STR_conMushroom,
            STR_conMushroomPoison,
            STR_conPrismaticFish,
            STR_conRootsworth,
            STR_conRum,
            STR_conTinderbox,
            STR_conTreasureMap,
            STR_conWine,
            STR_CureAilments,
            STR_DirectDmg,
            /// <summary>
            /// Value 40, the first of eight key members whose rows sit at Rows[40] through
            /// Rows[47].
            /// </summary>
            STR_DungeonCavekey,
            STR_DungeonCellarkey,
            STR_DungeonFortresskey,
            STR_DungeonHarazuelkey,
            STR_DungeonMazekey,
            STR_DungeonMinekey,
            STR_DungeonTemplekey,
            STR_DungeonTombkey,
            STR_fourleafclover,
            STR_goldNugget,
            STR_helmetGoldCrown,
            /// <summary>
            /// Value 51; its row carries two format items, {0} and {1}, unlike most other rows.
            /// </summary>
            STR_herbAction1,
            STR_herbCowardsClover,
            STR_herbDeadLotus,
            STR_herbFiresilk,
            STR_herbFocus1,
            STR_herbGodsbeard1,
            STR_herbHagsBane,
            STR_herbHermitgrass,
            STR_herbPurple,
            STR_herbXp1,
            STR_lockedRubbish,
            STR_loreArmorPumpkin,
            STR_loreBackpackPumpkin,
            STR_lorebook,
            STR_loreHelmetPumpkin,
            STR_PlusPartyArmor,
            STR_PlusPartyAttackDmg,
            STR_PlusPartyEvade,
            STR_PlusPartyResist,
            /// <summary>
            /// Value 70; this member and STR_conPrismaticFish at 32 are distinct members with
            /// distinct rows, told apart only by the con prefix.
            /// </summary>
            STR_prismaticFish,
            STR_questBalloon1,
            STR_questBalloon2,
            STR_questBalloon3,
            STR_questCaseMead,
            STR_questDeathCert,
            STR_questDiary,
            STR_questKeyArmory,
            STR_questKeyComplete,
            STR_questKeyFragment,
            STR_questKeyFragment02,
            STR_questKeyFragment03,
            STR_questKingsMazeMap,
            STR_questLeatherPouch,
            STR_questLedger,
            STR_questLocalMap,
            STR_questLockedBox,
            STR_questLoveLetter,
            STR_questMysteriousPotion,
            STR_questPartyLife,
            STR_questSealedLetter,
            STR_questSealedScroll,
            STR_questShovel,
            STR_questSupplyList,
            /// <summary>
            /// Value 94, a short stat-effect label like STR_CureAilments at 38.
            /// </summary>
            STR_ReplenishAllFocus,
            STR_royalJewel,
            STR_scrollgroupteleport,
            STR_scrollidentify,
            STR_scrollportal,
            STR_scrollpurify,
            STR_scrollteleport,
            STR_scrollvision,
            STR_TargetsAllEnemies,
            STR_TargetsEntireParty,
            STR_TargetsSingleEnemy,
            STR_townTeleport,
            /// <summary>
            /// Value 106, one of the short combat labels that sit at 102 through 107.
            /// </summary>
            STR_UsedAsCombatAction,
            STR_UsesCombatTurn,
            /// <summary>
            /// Value 108; this and the members after it break the alphabetical run above, and their
            /// position, not their spelling, decides their index, so they stay valid only while
            /// their Rows.Add calls also come last and in this order.
            /// </summary>
            STR_jadeStone,
            STR_conHotDog,
            STR_questLeagueInvitation,
            STR_questCaseFile,
            STR_questStrangeRelic,
            STR_questParchedRelic,
            STR_questVolcanicRelic,
            STR_questAncientRelic,
            STR_ProtectiveShield,
            /// <summary>
            /// Last member, value 117, so the enum has 118 members and Rows must hold 118 rows for
            /// this member to resolve to the last row.
            /// </summary>
            STR_herbPanax1
        }

        /// <summary>
        /// Returns the one shared table; reading it touches NestedTextItemsDescription, and the
        /// runtime then runs that class's static field initializer once, building the table on
        /// first use rather than at program start.
        /// </summary>
        public static TextItemsDescription Instance {
            get {
                // The field is readonly and set only by the holder's initializer, so every caller
                // of Instance gets the same object and the same Rows list.
                return NestedTextItemsDescription.instance;
            }
        }

        /// <summary>
        /// Names of the rowIds members as strings, in the same order, so rowNames[i] is the name of
        /// the member with value i: rowNames[0] is "STR_boat" and rowNames[15] is "STR_coins". It
        /// is a public, non-readonly field, so code holding the instance can replace or edit it.
        /// </summary>
        public string[] rowNames = new string[] {
            "STR_boat", "STR_boatA", "STR_boatB", "STR_boatC", "STR_boatD", "STR_boatE", "STR_boatRepairKit", "STR_candyBlack", "STR_candyBrew", "STR_candyHoney",
            "STR_candyJawbreaker", "STR_candyTaffy", "STR_ChanceToBurn", "STR_ChanceToFreeze", "STR_ChanceToShock", "STR_coins", "STR_CombatOnly", "STR_conCarnivalTicket", "STR_conCausticInk", "STR_conChaosRelic",
            "STR_conCookie", "STR_conCurePotion", "STR_conFahrulMule", "STR_conFairyDust", "STR_conGildedCoupon", "STR_conGolfwaxit", "STR_conLockpicks", "STR_conMead", "STR_conMeadPoison", "STR_conMirror",
            "STR_conMushroom", "STR_conMushroomPoison", "STR_conPrismaticFish", "STR_conRootsworth", "STR_conRum", "STR_conTinderbox", "STR_conTreasureMap", "STR_conWine", "STR_CureAilments", "STR_DirectDmg",
            "STR_DungeonCavekey", "STR_DungeonCellarkey", "STR_DungeonFortresskey", "STR_DungeonHarazuelkey", "STR_DungeonMazekey", "STR_DungeonMinekey", "STR_DungeonTemplekey", "STR_DungeonTombkey", "STR_fourleafclover", "STR_goldNugget",
            "STR_helmetGoldCrown", "STR_herbAction1", "STR_herbCowardsClover", "STR_herbDeadLotus", "STR_herbFiresilk", "STR_herbFocus1", "STR_herbGodsbeard1", "STR_herbHagsBane", "STR_herbHermitgrass", "STR_herbPurple",
            "STR_herbXp1", "STR_lockedRubbish", "STR_loreArmorPumpkin", "STR_loreBackpackPumpkin", "STR_lorebook", "STR_loreHelmetPumpkin", "STR_PlusPartyArmor", "STR_PlusPartyAttackDmg", "STR_PlusPartyEvade", "STR_PlusPartyResist",
            "STR_prismaticFish", "STR_questBalloon1", "STR_questBalloon2", "STR_questBalloon3", "STR_questCaseMead", "STR_questDeathCert", "STR_questDiary", "STR_questKeyArmory", "STR_questKeyComplete", "STR_questKeyFragment",
            "STR_questKeyFragment02", "STR_questKeyFragment03", "STR_questKingsMazeMap", "STR_questLeatherPouch", "STR_questLedger", "STR_questLocalMap", "STR_questLockedBox", "STR_questLoveLetter", "STR_questMysteriousPotion", "STR_questPartyLife",
            "STR_questSealedLetter", "STR_questSealedScroll", "STR_questShovel", "STR_questSupplyList", "STR_ReplenishAllFocus", "STR_royalJewel", "STR_scrollgroupteleport", "STR_scrollidentify", "STR_scrollportal", "STR_scrollpurify",
            "STR_scrollteleport", "STR_scrollvision", "STR_TargetsAllEnemies", "STR_TargetsEntireParty", "STR_TargetsSingleEnemy", "STR_townTeleport", "STR_UsedAsCombatAction", "STR_UsesCombatTurn", "STR_jadeStone", "STR_conHotDog",
            "STR_questLeagueInvitation", "STR_questCaseFile", "STR_questStrangeRelic", "STR_questParchedRelic", "STR_questVolcanicRelic", "STR_questAncientRelic", "STR_ProtectiveShield", "STR_herbPanax1"
        };

        /// <summary>
        /// Row storage indexed by rowIds value; it is a public List, so any Insert, Remove or Sort
        /// by other code shifts indices: removing Rows[0] would make GetRow(rowIds.STR_boatA)
        /// return the STR_boatB row.
        /// </summary>
        public List<TextItemsDescriptionRow> Rows = new List<TextItemsDescriptionRow>();

        /// <summary>
        /// Private, so only the nested holder class can build an instance; it runs its 118 Add
        /// calls in a fixed sequence, and that sequence is what ties each row to its rowIds value.
        /// </summary>
        private TextItemsDescription() {
            // Row 0. Each call passes the key first, then twelve texts in the order Hungarian,
            // French, Italian, German, Spanish, Portuguese, Russian, simplified Chinese,
            // traditional Chinese, Polish, Japanese, Korean; this row has no format item, so its
            // texts can be shown as they stand.
            Rows.Add(new TextItemsDescriptionRow(
                 "STR_boat",
                 "Cseréld be ezt az okiratot bármelyik kikötőben hogy kapj egy kereskedelmi hajót.",
                 "Échangez ces papiers dans un port pour recevoir un Bateau de marchand.",
                 "Scambia questo atto di proprietà in qualsiasi porto per ricevere una Barca mercantile.",
                 "Tausche diese Urkunde in einem beliebigen Hafen gegen ein Handelsschiff ein.",
                 "Intercambia esta escritura en cualquier puerto para recibir un barco mercante.",
                 "Troque esse título em qualquer porto para receber um barco mercantil.",
                 "Обменяйте эту купчую на купеческий корабль в любом порту.",
                 "可用该船契在任意港口兑换一艘商船。",
                 "可用該船契在任意港口兌換一艘商船。",
                 "W każdym porcie możesz wymienić ten akt na nową łódź kupiecką!",
                 "港で商船と交換できる",
                 "어느 항구에서든 이 증서를 보여주면 상선을 받을 수 있습니다."
            ));
            // Row 1; the key string, rowNames[1] and rowIds member 1 all spell STR_boatA, so a
            // rename must change all three together to keep name and index lookups pointing at the
            // same row.
            Rows.Add(new TextItemsDescriptionRow(
                 "STR_boatA",
                 "Váltsd be ezt az okiratot bármelyik kikötőben hogy kapj egy tutajt.",
                 "Échangez ces papiers dans un port pour recevoir un Radeau.",
                 "Scambia questo atto di proprietà in qualsiasi porto per ricevere una Zattera.",
                 "Tausche diese Urkunde in einem beliebigen Hafen gegen ein Floß ein.",
                 "Intercambia esta escritura en cualquier puerto para recibir una balsa.",
                 "Troque esse título em qualquer porto para receber uma balsa.",
                 "Обменяйте эту купчую на плот в любом порту.",
                 "可用该船契在任意港口兑换一艘木筏。",
                 "可用該船契在任意港口兌換一艘木筏。",
                 "W każdym porcie możesz wymienić ten akt na nową tratwę!",
                 "港でいかだと交換できる",
                 "어느 항구에서든 이 증서를 보여주면 뗏목을 받을 수 있습니다"
            ));

            // Row 2, reached through rowIds.STR_boatB or the string "STR_boatB"; like rows 0 and
            // 1, no format items.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_boatB",
                "Cseréld be ezt az okiratot bármelyik kikötőben hogy kapj egy halászhajót.",
                "Échangez ces papiers dans un port pour recevoir un Bateau de pêche.",
                "Scambia questo atto di proprietà in qualsiasi porto per ricevere un Peschereccio.",
                "Tausche diese Urkunde in einem beliebigen Hafen gegen ein Fischerboot ein.",
                "Intercambia esta escritura en cualquier puerto para recibir un barco pesquero.",
                "Troque esse título em qualquer porto para receber um barco de pesca.",
                "Обменяйте эту купчую на рыбацкую лодку в любом порту.",
                "可用该船契在任意港口兑换一艘渔船。",
                "可用該船契在任意港口兌換一艘漁船。",
                "W każdym porcie możesz wymienić ten akt na nową łódź rybacką!",
                "港で漁船と交換できる",
                "어느 항구에서든 이 증서를 보여주면 어선을 받을 수 있습니다"
           ));
            // Row 3; most of its texts match row 0, but each call builds a separate row object, so
            // editing one leaves the other unchanged.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_boatC",
                "Cseréld be ezt az okiratot bármelyik kikötőben hogy kapj egy kereskedelmi hajót.",
                "Échangez ces papiers dans un port pour recevoir un Bateau de marchand",
                "Scambia questo atto di proprietà in qualsiasi porto per ricevere una Barca mercantile.",
                "Tausche diese Urkunde in einem beliebigen Hafen gegen ein Handelsschiff ein.",
                "Intercambia esta escritura en cualquier puerto para recibir un barco mercante.",
                "Troque esse título em qualquer porto para receber um barco mercantil.",
                "Обменяйте эту купчую на купеческий корабль в любом порту.",
                "可用该船契在任意港口兑换一艘商船。",
                "可用該船契在任意港口兌換一艘商船。",
                "W każdym porcie możesz wymienić ten akt na nową łódź kupiecką!",
                "どの港でも商船と交換できる。",
                "어느 항구에서든 이 증서를 보여주면 상선을 받을 수 있습니다."
            ));
            // Row 4, reached by value 4; no format items, so the texts need no arguments when
            // displayed.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_boatD",
                "Cseréld be ezt az okiratot bármelyik kikötőben hogy kapj egy páncélozott hajót.",
                "Échangez ces papiers dans un port pour recevoir un Bateau blindé.",
                "Scambia questo atto di proprietà in qualsiasi porto per ricevere una Barca con armatura.",
                "Tausche diese Urkunde in einem beliebigen Hafen gegen ein gepanzertes Schiff.",
                "Intercambia esta escritura en cualquier puerto para recibir un barco blindado.",
                "Troque esse título em qualquer porto para receber um barco blindado.",
                "Обменяйте эту купчую на бронированную лодку в любом порту.",
                "可用该船契在任意港口兑换一艘武装船只。",
                "可用該船契在任意港口兌換一艘武裝船隻。",
                "W każdym porcie możesz wymienić ten akt na nową opancerzoną łódź!",
                "港で装甲船と交換できる",
                "어느 항구에서든 이 증서를 보여주면 무장한 배를 받을 수 있습니다"
           ));
            // Row 5; the French text keeps a space before the exclamation mark, as French
            // typography uses, and that space is part of the stored string.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_boatE",
                "Cseréld be ezt az oklevelet bármelyik kikötőben hogy kapj egy kalózhajót!",
                "Échangez ces papiers dans un port pour recevoir un Bateau Pirate !",
                "Scambia questo atto di proprietà in qualsiasi porto per ricevere una Nave pirata!",
                "Tausche diese Urkunde in einem beliebigen Hafen gegen ein Piratenschiff ein.",
                "¡Intercambia esta escritura en cualquier puerto para recibir un barco pirata!",
                "Troque esse título em qualquer porto para receber um navio pirata!",
                "Обменяйте эту купчую на пиратский корабль в любом порту!",
                "可用该船契在任意港口兑换一艘海盗船！",
                "可用該船契在任意港口兌換一艘海盜船！",
                "W każdym porcie możesz wymienić ten akt na nowy statek piracki!",
                "港で海賊船と交換できる",
                "어느 항구에서든 이 증서를 보여주면 해적선을 받을 수 있습니다!"
           ));

            // Row 6; {0} takes the amount repaired, so a value of 25 gives the German text "Kann
            // auf einem Boot benutzt werden, um 25 Bootsgesundheit zu reparieren."
            Rows.Add(new TextItemsDescriptionRow(
                "STR_boatRepairKit",
                "Használható a hajón javításhoz {0} hajóegészségügy.",
                "Peut être utilisé sur un bateau pour réparer {0} de la santé du bateau.",
                "Può essere usato su un’imbarcazione per ripararne {0} punti integrità.",
                "Kann auf einem Boot benutzt werden, um {0} Bootsgesundheit zu reparieren.",
                "Se puede utilizar en un barco para restituir {0} de fortaleza del barco.",
                "Pode ser usado para reparar {0} de vida de um barco.",
                "Можно использовать на лодке, чтобы восстановить {0} от ее целостности.",
                "可在船只上使用，修补 {0} 点船只生命值。",
                "可在船隻上使用，修補 {0} 點船隻生命值。",
                "Można użyć na łodzi, aby naprawiać {0} pkt jej sprawności.",
                "船上中に船の{0}体力を回復",
                "배에서 사용하면 배의 상태가 {0} 수리됩니다"
           ));
            // Row 7; the plus sign is literal text before {0}, so the value is supplied without a
            // sign: 2 gives "+2" in every column, while -2 would read "+-2".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_candyBlack",
                "Állandó +{0} fizikai károkozásra",
                "+{0} point(s) de dégâts physiques (permanent)",
                "+{0} permanente al Danno Fisico",
                "Dauerhaft +{0} auf körperlichen Schaden",
                "+{0} de daño físico permanente",
                "+{0} de dano físico permanente",
                "Навсегда добавляет +{0} к физическому урону",
                "物理伤害 永久+{0}",
                "物理傷害 永久+{0}",
                "Stałe +{0} do obrażeń fizycznych",
                "物理ダメージを永続的に+{0}",
                "물리 대미지 +{0} 영구 증가"
           ));
            // Row 8; same "+{0}" shape as row 7, so a value of 3 gives the Spanish "+3 de Evasión
            // permanente".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_candyBrew",
                "Állandó +{0} a kitéréshez",
                "+{0} point(s) d'esquive (permanent)",
                "+{0} permanente all'Elusione",
                "Dauerhaft +{0} auf Ausweichen",
                "+{0} de Evasión permanente",
                "+{0} de esquiva permanente",
                "Навсегда добавляет +{0} к уклонению",
                "闪避 永久 +{0}",
                "閃避 永久 +{0}",
                "Stałe +{0} do unikania",
                "回避率を永続的に+{0}",
                "회피 +{0} 영구 증가"
           ));
            // Row 9; again "+{0}" with a literal plus, e.g. 1 gives the Russian text with "+1" in
            // the placeholder's place.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_candyHoney",
                "Állandó +{0} az ellenálláshoz",
                "+{0} point(s) de résistance (permanent)",
                "+{0} permanente alla Resistenza",
                "Dauerhaft +{0} auf Widerstand",
                "+{0} de Resistencia permanente",
                "+{0} de resistência permanente",
                "Навсегда добавляет +{0} к сопротивлению",
                "魔抗 永久 +{0}",
                "魔抗 永久 +{0}",
                "Stałe +{0} do odporności",
                "耐性力を永続的に+{0}",
                "저항 +{0} 영구 증가"
           ));
            // Row 10; "+{0}" with literal plus, for instance 4 gives "+4 de armadura permanente"
            // in Portuguese.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_candyJawbreaker",
                "Állandó +{0} a páncélhoz",
                "+{0} point(s) d'armure (permanent)",
                "+{0} permanente all'Armatura",
                "Dauerhaft +{0} auf Rüstung",
                "+{0} de Armadura permanente",
                "+{0} de armadura permanente",
                "Навсегда добавляет +{0} к броне",
                "护甲 永久 +{0}",
                "護甲 永久 +{0}",
                "Stałe +{0} do pancerza",
                "防御力を永続的に+{0}",
                "방어구 +{0} 영구 증가"
           ));
            // Row 11, the last of five consecutive permanent-bonus rows that all take one unsigned
            // number for {0}.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_candyTaffy",
                "Állandó +{0} a mágikus sebzéshez",
                "+{0} point(s) de dégâts magiques (permanent)",
                "+{0} permanente al Danno Magico",
                "Dauerhaft +{0} auf magischen Schaden",
                "+{0} de daño mágico permanente",
                "+{0} de dano mágico permanente",
                "Навсегда добавляет +{0} к магическому урону",
                "魔法伤害 永久 +{0}",
                "魔法傷害 永久 +{0}",
                "Stałe +{0} obrażeń magicznych",
                "魔法ダメージを永続的に+{0}",
                "마법 대미지 +{0} 영구 증가"
           ));

            // Row 12; the percent sign is literal, so the value is a whole percentage: 20 gives
            // "20% esély a lángra lobbantásra", and French and German put a space before it,
            // giving "20 % de chance d'enflammer".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_ChanceToBurn",
                "{0}% esély a lángra lobbantásra",
                "{0} % de chance d'enflammer",
                "{0}% possibilità di incendio",
                "{0} % Chance auf Entflammen",
                "{0} % de probabilidad de prender fuego",
                "{0}% de chance de inflamar",
                "{0}% шанс на воспламенение",
                "{0}% 几率导致灼烧",
                "{0}% 機率導致灼燒",
                "{0}% na podpalenie",
                "火傷を与える確率{0}%",
                "화상 발생률 {0}%"
           ));
            // Row 13; same percentage shape as row 12, so 15 gives the Italian "15% possibilità di
            // congelamento".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_ChanceToFreeze",
                "{0}% esély a fagyásra",
                "{0} % de chance de geler",
                "{0}% possibilità di congelamento",
                "{0} % Chance auf Gefrieren",
                "{0} % de probabilidad de congelación",
                "{0}% de chance de congelar",
                "{0}% шанс заморозить",
                "{0}% 几率导致冻结",
                "{0}% 機率導致凍結",
                "{0}% na zamrożenie",
                "冷気を与える確率{0}%",
                "냉동 발생률 {0}%"
            ));
            // Row 14, the third chance-percentage row; every column puts {0} first or right after
            // a short prefix and expects a bare number.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_ChanceToShock",
                "{0}% esély a sokkolásra",
                "{0} % de chance d'étourdir",
                "{0}% possibilità di scossa",
                "{0} % Chance auf Schock",
                "{0} % de probabilidad de causar conmoción",
                "{0}% de chance de eletrocutar",
                "{0}% шанс оглушить",
                "{0}% 几率导致麻痹",
                "{0}% 機率導致麻痺",
                "{0}% na porażenie",
                "ショックを与える確率{0}%",
                "쇼크 발생률 {0}%"
           ));

            // Row 15, the row that rowIds.STR_coins and the string "STR_coins" both resolve to; no
            // format items.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_coins",
                "Fahrul pénzneme. Minden érme aranyban kifejezve ér annyit amennyit ér.",
                "La monnaie de Fahrul. Chaque pièce vaut son pesant d'or.",
                "La moneta di Fahrul. Ogni moneta vale tanto oro quanto pesa.",
                "Währung von Fahrul. Jede Münze ist ihr Gewicht in Gold wert.",
                "Moneda de Fahrul. Cada moneda vale su peso en oro.",
                "Moeda de Fahrul. Cada moeda vale seu peso em ouro.",
                "Деньги Фарула. Каждая монета ценится на вес золота.",
                "纯金铸造的法汝货币，沉甸甸的重量证明其价值不菲。",
                "純金鑄造的法汝貨幣，沉甸甸的重量證明其價值不菲。",
                "Fahrulska waluta. Każda moneta jest warta swojej wagi w złocie.",
                "ファーラルの通貨",
                "파룰에서 쓰이는 화폐입니다. 각 코인의 가치는 금의 무게와 같습니다."
           ));
            // Row 16; a short label with no format items and no line breaks.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_CombatOnly",
                "Csak harcban használható!",
                "Uniquement pour utilisation au combat",
                "Solo per uso in combattimento",
                "Nur für den Kampf",
                "Solo en combates",
                "Uso apenas em combate",
                "Только для использования в бою",
                "仅战斗使用",
                "僅戰鬥使用",
                "Do użycia tylko w walce",
                "戦闘での使用のみ",
                "전투에만 사용 가능"
           ));

            // Row 17; several columns end in two full stops, which are part of the stored text.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conCarnivalTicket",
                "Ez egy személynek biztosít belépést a Sötét Karneválba.",
                "Ceci donnera l'accès à une personne à la Foire des ténèbres.",
                "Permette l'accesso al Carnevale Oscuro a una persona.",
                "Das garantiert einer Person Zugang zum Dunklen Jahrmarkt..",
                "Garantiza el acceso a la Feria oscura a una persona.",
                "Concederá a uma pessoa o acesso à Feira Sombria..",
                "Позволяет одному человеку попасть на Темный карнавал.",
                "进入黑暗嘉年华的入场券。",
                "進入黑暗嘉年華的入場券。",
                "Zapewnia wstęp na Mroczny Festyn dla jednej osoby.",
                "１人分のチケット",
                "어둠의 축제 1인 입장권입니다."
           ));
            // Row 18; {0} is a turn count, so 3 gives the German text "...für +3 Züge im Zaum
            // halten."; the Japanese text holds \r\n, which splits it onto two lines when shown.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conCausticInk",
                "Ennek a folyadéknak a használata távol tartja a Krakeneket +{0} fordul.",
                "Utilisez ce liquide pour tenir le Kraken éloigné pendant {0} tours.",
                "Questo liquido terrà il Kraken a bada per +{0} turni.",
                "Das Benutzen dieser Flüssigkeit wird den Kraken für +{0} Züge im Zaum halten.",
                "El uso de este líquido mantendrá a raya al Kraken durante +{0} turnos.",
                "O uso deste líquido espantará o Kraken por +{0} turnos.",
                "С помощью этой жидкости можно удерживать кракена в бухте в течение +{0} ходов.",
                "使用这种液体会使海怪在 +{0} 回合内困于海湾中。",
                "使用這種液體會使海怪在 +{0} 回合內困於海灣中。",
                "Użycie tego płynu przedłuży ochronę przed Krakenem o dodatkowe tury: {0}.",
                "クラーケンが\r\n{0}ターン近づかない",
                "이 액체를 사용하면 크라켄을 +{0} 턴 동안 몰아냅니다"
           ));
            // Row 19; no format items, and the Japanese text's \r\n breaks it after the first
            // clause.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conChaosRelic",
                "Ennek az ereklyének a használata teljesen meggyógyítja az egész csapatot de növeli a káoszt.",
                "Utiliser cette relique soigne le groupe, mais augmente le Chaos.",
                "Questa reliquia guarirà completamente l'intero gruppo, ma farà aumentare il Caos.",
                "Dieses Relikt heilt die gesamte Gruppe, aber erhöht Chaos.",
                "Esta reliquia sanará por completo a todo el grupo pero aumenta el Caos.",
                "Use esta relíquia para curar totalmente todo o grupo, o que, por sua vez, aumenta o caos.",
                "Эта святыня позволяет вылечить всю группу, однако она увеличивает уровень Хаоса.",
                "使用这个遗物将使整个队伍完全恢复，但是会增加混沌。",
                "使用這個遺物將使整個隊伍完全恢復，但是會增加混沌。",
                "Użycie tej relikwii całkowicie wyleczy drużynę, ale zwiększy poziom Chaosu.",
                "チームが全回復するが、\r\nカオスが上昇する",
                "해당 유물을 사용하면 모든 파티원의 체력이 전부 회복되지만 카오스가 증가합니다"
           ));
            // Row 20; {0} is the amount restored, so 15 gives the French "Délicieux et nutritif,
            // ce gâteau vous rendra 15 PV."
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conCookie",
                "Finom és tápláló, ez a süti feltölt: +{0} HP-t.",
                "Délicieux et nutritif, ce gâteau vous rendra {0} PV.",
                "Gustoso e nutriente, questo biscotto ripristina +{0} PS.",
                "Dieser leckere und nahrhafte Keks heilt +{0} LP.",
                "Esta deliciosa y nutritiva galleta restaura +{0} de PS.",
                "Delicioso e nutritivo, este biscoito recuperará +{0} de PV.",
                "Это вкусное и питательное печенье пополняет ОЖ на +{0}.",
                "这块美味又营养的饼干能够恢复 +{0} 生命值。",
                "這塊美味又營養的餅乾能夠恢復 +{0} 生命值。",
                "Smaczne i pożywne, to ciasto przywróci {0} pkt. zdrowia.",
                "{0}体力を回復",
                "맛도 영양도 좋은 쿠키입니다. HP를 +{0} 회복시켜 줍니다."
           ));
            // Row 21; the Japanese text holds two \r\n pairs and so displays on three lines, while
            // the other columns are single lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conCurePotion",
                "Eredetileg minden betegség gyógyítására szolgáló erőteljes ellenszerként hozták létre., ezt a cukros italt már csak az íze miatt fogyasztják.",
                "Créée à l'origine comme antidote puissant pour guérir toutes les afflictions, cette boisson sucrée est désormais simplement bue pour son goût.",
                "Creata inizialmente come potente antidoto per tutte le anomalie, questa bevanda zuccherata viene ora consumata solo per il suo sapore.",
                "Ursprünglich wurde dieses süße Getränk als potentes Gegenmittel gegen alle Leiden entwickelt, heute wird es aber nur noch des Geschmacks wegen getrunken.",
                "Esta bebida azucarada era inicialmente un poderoso antídoto para curar todas las aflicciones, pero ahora también se toma por su sabor.",
                "Criada inicialmente como um antídoto potente para curar todos os males, essa bebida açucarada agora é consumida pelo seu sabor.",
                "Этот сладкий напиток изначально создавался в качестве мощного средства от всех недугов, а теперь его пьют только из-за вкуса.",
                "这是一种最初为了治愈所有的疾病所研发的强有力解毒剂，可是现在只是作为一种甜饮料被大众消费着。",
                "這是一種最初為了治愈所有的疾病所研發的強有力解毒劑，可是現在只是作為一種甜飲料被大眾消費著。",
                "Ten słodki napój najpierw był potężnym antidotum na wszystkie dolegliwości, a teraz pije się go dla smaku.",
                "この甘いドリンクは元々すべての\r\n状態異常を治す解毒剤として作られたが、\r\n今は単に味わうために飲まれている",
                "처음에는 모든 질병을 치료하기 위해 만들어진 강력한 해독제였지만 지금은 단순히 맛이 좋아서 마시는 음료수입니다"
           ));
            // Row 22; "+{0}%" means a value of 10 gives "+10%", and the French column writes "+{0}
            // %", giving "+10 %".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conFahrulMule",
                "Ha megiszod ezt a titokzatos főzetet akkor a támadás sebzése átmenetileg megnő +{0}%.",
                "Buvez cette mystérieuse concoction pour augmenter temporairement vos dégâts d'attaque de +{0} %.",
                "Bevendo questo misterioso intruglio, i danni attacco saranno temporaneamente incrementati di +{0}%.",
                "Trink dieses mysteriöse Gebräu und dein Angriffsschaden erhöht sich vorübergehend um +{0} %.",
                "Beber este misterioso brebaje mejorará temporalmente el daño de tus ataques en +{0}%.",
                "Beber esta misteriosa mistura aumentará temporariamente a o dano de ataque em +{0}%.",
                "Выпейте эту загадочную смесь, чтобы урон от ваших атак временно возрос на +{0}%.",
                "喝下这种神秘的调和品将会暂时让战斗伤害提高+{0}%!",
                "喝下這種神秘的調和品將會暫時讓戰鬥傷害提高+{0}%!",
                "Wypicie tej tajemniczej mikstury tymczasowo zwiększy zadawane obrażenia o {0}%.",
                "攻撃力を一時的に+{0}%",
                "미지의 혼합물을 마시면 공격 대미지가 일시적으로 +{0}% 증가합니다"
           ));
            // Row 23; no format items, Japanese split onto two lines by \r\n.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conFairyDust",
                "Használd hogy rövid időre magadhoz vonzd az ellenséget a harcban.",
                "À utiliser pour attirer les ennemis au combat pendant une courte durée.",
                "Può essere usata per attirare i nemici e combatterli per un breve lasso di tempo.",
                "Benutze das, um Feinde in der Schlacht für kurze Zeit anzulocken.",
                "Úsalo para atraer a los enemigos al combate durante un periodo corto de tiempo.",
                "Use para atrair inimigos em combate por um curto período.",
                "Ненадолго привлечет врагов в бою.",
                "用于在战斗中短时间内吸引敌人。",
                "用於在戰鬥中短時間內吸引敵人。",
                "Używany do chwilowego zwabiania wrogów w trakcie walki.",
                "戦闘中、一時的に\r\n敵の注意をひく",
                "전투 중인 적을 잠깐 유인합니다"
           ));
            // Row 24, Japanese split onto two lines; no argument needed.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conGildedCoupon",
                "Ezek a díszes kuponok a Fahrul egész területén beválthatók árukra és szolgáltatásokra.",
                "Ces coupons décorés peuvent être échangés dans tout Fahrul contre des biens et des services.",
                "Questi coupon decorati sono spendibili in tutta Fahrul in cambio di beni e servizi.",
                "Diese dekorierten Coupons können in ganz Fahrul gegen Güter und Dienste eingelöst werden.",
                "Estos cupones decorados pueden canjearse por todo Fahrul a cambio de bienes y servicios.",
                "Estes cupons adornados valem mercadorias e serviços em Fahrul.",
                "Эти узорчатые купоны можно обменивать на товары и услуги по всему Фарулу.",
                "这些华丽的优惠券可以拿来兑换一些法汝的商品和服务。",
                "這些華麗的優惠券可以拿來兌換一些法汝的商品和服務。",
                "Te zdobione kupony można wymieniać na dobra i usługi w całym Fahrulu.",
                "ファーラル中でアイテムや\r\nサービスと引き換えられる",
                "파룰 전지역에서 상품이나 서비스와 교환할 수 있는 현란한 쿠폰입니다"
           ));
            // Row 25; reached by value 25, no format items.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conGolfwaxit",
                "Ha összetöröd ezt a világító gömböt a közvetlen közelében lévő csapdákat hatástalanítod.",
                "Écrasez cet orbe rayonnant pour désactiver les pièges à proximité.",
                "Frantumando questa sfera brillante, ogni trappola nelle vicinanze verrà neutralizzata.",
                "Zerstöre diese leuchtende Kugel und entschärfe somit jede Falle in der unmittelbaren Umgebung.",
                "Aplastando este orbe brillante se desmantelarán las trampas de la zona.",
                "Esmague este orbe brilhante para desarmar todas as armadilhas próximas.",
                "Разбейте эту сияющую сферу, чтобы обезвредить все ближайшие ловушки.",
                "粉碎这个发光的球体将会解除附近的所有陷阱。",
                "粉碎這個發光的球體將會解除附近的所有陷阱。",
                "Zgniecenie tej świecącej kuli rozbroi wszystkie pułapki w pobliżu.",
                "罠を解除する",
                "이 빛나는 구슬을 깨뜨리면 바로 앞에 있는 어떤 함정도 해제할 수 있습니다"
           ));
            // Row 26; plain text in every column.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conLockpicks",
                "A legtöbb zár kinyitásához szükséges szerszámok.",
                "Outils nécessaires pour ouvrir la plupart des cadenas.",
                "Arnesi necessari per aprire la maggior parte delle serrature.",
                "Benötigte Werkzeuge, um die meisten Schlösser zu öffnen.",
                "Herramientas necesarias para abrir la mayoría de cerrojos.",
                "Ferramentas necessárias para abrir a maioria das fechaduras..",
                "Инструменты, которые могут открыть почти любой замок.",
                "用于打开大多数锁的必要工具。",
                "用於打開大多數鎖的必要工具。",
                "Narzędzia konieczne do otwarcia większości zamków.",
                "ほとんどの錠を開ける",
                "거의 대부분의 자물쇠를 열 수 있는 유용한 도구입니다"
           ));
            // Row 27, the row GetRow(rowIds.STR_conMead) returns; the Japanese text breaks onto
            // two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conMead",
                "Ez az ital átmenetileg enyhíti a fájdalmat, és semlegesíti a következő támadás teljes sebzését.",
                "Consommer cette boisson rend temporairement insensible à la douleur et annule tous les dégâts de la prochaine attaque.",
                "Il consumo di questa bevanda riduce temporaneamente il dolore e annulla tutti i danni del prossimo attacco.",
                "Dieses Getränk lindert vorübergehend Schmerzen und negiert den kompletten Schaden des nächsten Angriffs.",
                "Consumir esta bebida alivia el dolor de forma temporal y niega completamente el daño del próximo ataque.",
                "Consumir esta bebida aliviará a dor temporariamente e negará todo o dano do próximo ataque.",
                "Выпивший этот напиток временно теряет чувствительность к боли и не получает урона от следующей атаки.",
                "喝下该饮品就能暂时忘却痛苦，完全抵消下次攻击受到的所有伤害。",
                "喝下該飲品就能暫時忘卻痛苦，完全抵消下次攻擊受到的所有傷害。",
                "Wypicie tego napoju chwilowo zagłusza ból i całkowicie neguje wszystkie obrażenia, jakie zada kolejny atak.",
                "次の攻撃からのダメージが\r\n完全に打ち消される",
                "이 액체를 마시면 잠깐 고통을 느끼지 못하기 때문에 다음 공격 대미지를 모두 막아냅니다"
           ));
            // Row 28; apart from the Hungarian text it repeats row 27 word for word, yet it is a
            // separate row object reached only by value 28 or "STR_conMeadPoison".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conMeadPoison",
                "Ennek az italnak a fogyasztása átmenetileg elzsibbasztja a fájdalmat és teljesen negligálja a következő támadás minden sebzését.",
                "Consommer cette boisson rend temporairement insensible à la douleur et annule tous les dégâts de la prochaine attaque.",
                "Il consumo di questa bevanda riduce temporaneamente il dolore e annulla tutti i danni del prossimo attacco.",
                "Dieses Getränk lindert vorübergehend Schmerzen und negiert den kompletten Schaden des nächsten Angriffs.",
                "Consumir esta bebida alivia el dolor de forma temporal y niega completamente el daño del próximo ataque.",
                "Consumir esta bebida aliviará a dor temporariamente e negará todo o dano do próximo ataque.",
                "Выпивший этот напиток временно теряет чувствительность к боли и не получает урона от следующей атаки.",
                "喝下该饮品就能暂时忘却痛苦，完全抵消下次攻击受到的所有伤害。",
                "喝下該飲品就能暫時忘卻痛苦，完全抵消下次攻擊受到的所有傷害。",
                "Wypicie tego napoju chwilowo zagłusza ból i całkowicie neguje wszystkie obrażenia, jakie zada kolejny atak.",
                "次の攻撃からのダメージが\r\n完全に打ち消される",
                "이 액체를 마시면 잠깐 고통을 느끼지 못하기 때문에 다음 공격 대미지를 모두 막아냅니다"
           ));
            // Row 29; no format items.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conMirror",
                "Egy elvarázsolt tükör amelyet a harci sebzés visszaverésére használnak.",
                "Un miroir enchanté capable de renvoyer les dégâts au combat.",
                "Uno specchio incantato usato per riflettere i danni in combattimento.",
                "Ein verzauberter Spiegel, der Kampfschaden reflektiert.",
                "Un espejo encantado que se usa para reflejar el daño en combate.",
                "Espelho encantado usado para refletir dano de combate..",
                "Зачарованное зеркало, которое отражает урон в бою.",
                "用来反射战斗伤害的魔术镜。",
                "用來反射戰鬥傷害的魔術鏡。",
                "Zaczarowane lustro używane do odbijania obrażeń w walce.",
                "戦闘ダメージを反射する",
                "대미지를 반사하는 마법이 걸린 거울입니다"
           ));
            // Row 30; this call is indented differently from its neighbours, which changes
            // nothing, since only argument order counts.
            Rows.Add(new TextItemsDescriptionRow(
               "STR_conMushroom",
               "Nem tévesztendő össze mérgező társaikkal., A barlangi gombák teljesen biztonságosak és fogyasztásukkal képesek megakadályozni a halált.",
               "À ne pas confondre avec leurs équivalents vénéneux, les Champignons de grotte sont sans danger et ont la capacité de conjurer la mort quand ils sont consommés.",
               "Da non confondere con la loro controparte velenosa, questi funghi delle caverne sono totalmente sicuri e, quando consumati, sono in grado di salvare dalla morte.",
               "Nicht zu verwechseln mit ihren giftigen Gegenstücken, sind Höhlenpilze vollkommen sicher und haben die Fähigkeit, beim Verzehr den Tod abzuwehren.",
               "Las setas de la cueva son totalmente seguras y tienen la capacidad de prevenir la muerte al ser consumidas; no deben confundirse con sus equivalentes venenosas.",
               "Diferente dos seus semelhantes venenosos, os cogumelos da caverna são perfeitamente seguros e, quando ingeridos, têm a capacidade de postergar a morte.",
               "Пещерные грибы не следует путать с их ядовитыми родственниками: первые абсолютно безопасны и защищают от смерти, если их съесть.",
               "不要将它们与有毒的同类相混淆，洞穴蘑菇是绝对安全的，并且使用后能够抵御死亡。",
               "不要將它們與有毒的同類相混淆，洞穴蘑菇是絕對安全的，並且使用後能夠抵禦死亡。",
               "W przeciwieństwie do swoich trujących kuzynów, grzyby jaskiniowe są całkowicie niegroźne, a ich spożycie może powstrzymać śmierć.",
               "イキカエリの効果がある",
               "동굴 버섯은 독버섯과 달리 안전합니다. 섭취하면 죽음을 면할 수 있는 능력이 생깁니다"
            ));
            // Row 31; most columns repeat row 30, while the Hungarian, Polish and Korean texts
            // differ from it, so the two rows must be edited separately.
            Rows.Add(new TextItemsDescriptionRow(
               "STR_conMushroomPoison",
               "Nem tévesztendő össze mérgező társaikkal., A barlangi gombák általában biztonságosak és fogyasztásukkal képesek a halált elkerülni.",
               "À ne pas confondre avec leurs équivalents vénéneux, les Champignons de grotte sont sans danger et ont la capacité de conjurer la mort quand ils sont consommés.",
               "Da non confondere con la loro controparte velenosa, questi funghi delle caverne sono totalmente sicuri e, quando consumati, sono in grado di salvare dalla morte.",
               "Nicht zu verwechseln mit ihren giftigen Gegenstücken, sind Höhlenpilze vollkommen sicher und haben die Fähigkeit, beim Verzehr den Tod abzuwehren.",
               "Las setas de la cueva son totalmente seguras y tienen la capacidad de prevenir la muerte al ser consumidas; no deben confundirse con sus equivalentes venenosas.",
               "Diferente dos seus semelhantes venenosos, os cogumelos da caverna são perfeitamente seguros e, quando ingeridos, têm a capacidade de postergar a morte.",
               "Пещерные грибы не следует путать с их ядовитыми родственниками: первые абсолютно безопасны и защищают от смерти, если их съесть.",
               "不要将它们与有毒的同类相混淆，洞穴蘑菇是绝对安全的，并且使用后能够抵御死亡。",
               "不要將它們與有毒的同類相混淆，洞穴蘑菇是絕對安全的，並且使用後能夠抵禦死亡。",
               "W przeciwieństwie do swoich trujących kuzynów, grzyby jaskiniowe są zazwyczaj niegroźne, a ich spożycie może powstrzymać śmierć.",
               "イキカエリの効果がある",
               "동굴 버섯은 독버섯과 달리 꽤 안전합니다. 섭취하면 죽음을 면할 수 있는 능력이 생깁니다"
            ));

            // Row 32, distinct from row 70 (STR_prismaticFish), which holds different texts;
            // Japanese split onto two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conPrismaticFish",
                "Ez a gyönyörű prizmás hal biztosan nagy értéket képvisel valakinek.",
                "Ce superbe poisson prismatique a forcément de la valeur pour quelqu'un.",
                "Questo splendido pesce prismatico ha di certo un grande valore per qualcuno.",
                "Dieser schöne Spektralfisch ist gewiss für jemanden besonders wertvoll.",
                "Seguro que este bonito pez prismático es de gran valor para alguien.",
                "Este belo peixe prismático certamente vale muito para alguém.",
                "Эта прекрасная рыба-призма очень кому-то нужна.",
                "应该有人会对这条美丽的棱鱼出一个好价格。",
                "應該有人會對這條美麗的棱魚出一個好價格。",
                "Ktoś na pewno uzna tę pryzmatyczną rybę za drogocenną.",
                "美しくて、きっと誰かに\r\n大きな価値があるだろう",
                "누군가는 아름다운 프리즘 물고기의 가치를 매우 높게 평가합니다"
           ));

            // Row 33; every column carries {0}, so one argument is needed whatever language is
            // chosen, e.g. 10 gives the Russian text with "+10%" in place.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conRootsworth",
                "Ennek a finom teának az elfogyasztása átmenetileg növeli a harci sebességet. {0}.",
                "Buvez ce thé délicieux pour augmenter temporairement votre vitesse d'attaque de {0}.",
                "Bevendo questo delizioso tè, la tua velocità di combattimento sarà temporaneamente incrementata di {0}.",
                "Dieser köstliche Tee erhöht die Kampfgeschwindigkeit vorübergehend um {0}.",
                "Beber este delicioso té aumenta temporalmente la velocidad de combate en +{0}%.",
                "Beber este chá delicioso aumenta temporariamente a velocidade do combate em +{0}%.",
                "Выпейте этот чудесный чай, и ваша скорость боя увеличится на +{0}%.",
                "喝下该美味的茶就能暂时让战斗速度提高{0} 。",
                "喝下該美味的茶就能暫時讓戰鬥速度提高{0} 。",
                "Wypicie tej pysznej herbaty tymczasowo zwiększa prędkość w walce o {0}.",
                "戦闘速度を一時的に+{0}",
                "이 맛있는 차를 마시면 전투 속도가 일시적으로 {0} 증가합니다"
           ));
            // Row 34; one value fills {0} in each column, so 5 gives "+5" in the French text, and
            // the Japanese text spans three lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conRum",
                "Ennek az ízletes rumnak a fogyasztása átmenetileg növeli a páncélzatot és az ellenállást +{0} és zavart okozhat.",
                "Buvez ce succulent rhum pour augmenter temporairement votre armure et votre résistance de +{0} et semer la confusion.",
                "Bere questo rum delizioso aumenta temporaneamente l'armatura e la resistenza di {0} e provoca confusione.",
                "Trink diesen leckeren Rum und deine Rüstung und dein Widerstand erhöhen sich vorübergehend um +{0}. Sorgt außerdem für Verwirrung.",
                "Beber este sabroso ron potenciará momentáneamente tu armadura y tu resistencia en +{0} y producirá confusión.",
                "Este rum saboroso temporariamente aumentará em +{0} a armadura e resistência e causará confusão.",
                "Выпейте этот вкусный ром, чтобы временно повысить броню и сопротивление урону на {0}, а также дезориентировать врага.",
                "喝这种美味的朗姆酒会暂时令护甲和抗性+{0}，但是会让自己混乱。",
                "喝下如此美味的朗姆酒會讓你的護甲和抵抗力+{0}，但是會讓自己混亂。",
                "Wypicie tego smacznego rumu spowoduje chwilowe zwiększenie pancerza i odporności o +{0} oraz wywoła dezorientację.",
                "防御力と耐性力を\r\n一時的に+{0}が、\r\n混乱を起こす",
                "맛난 럼주를 마시면 잠깐 방어와 저항이 +{0} 증가하지만 혼란 상태에 빠집니다"
           ));
            // Row 35; the German, Portuguese, Polish and Korean texts end in \r\n, which adds a
            // trailing line break when displayed, and the Polish text also breaks mid-sentence.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conTinderbox",
                "Használd egy olyan tábor létrehozásához, ahol a csoport minden tagja gyógyulhat és visszanyerheti a fókuszt.",
                "À utiliser pour créer un campement où tous les membres du groupe pourront regagner leurs points de vie et de concentration.",
                "Si può utilizzare per creare un accampamento dove tutti i membri del gruppo possono curarsi e ripristinare la propria concentrazione.",
                "Benutze das, um ein Lager zu schaffen, in dem alle Gruppenmitglieder geheilt werden und Fokus wiedererlangen können.\r\n",
                "Crea un área en la que todos los miembros del grupo pueden curarse y recuperar Concentración.",
                "Use para criar um acampamento onde todos os membros do grupo possam se curar e recuperar o foco.\r\n",
                "С его помощью можно развернуть лагерь, где вся группа вылечится и восстановит очки фокуса.",
                "扎营的必要工具，扎营可以让队伍所有成员短暂休息以恢复生命值和专注。",
                "紮營的必要工具，紮營可以讓隊伍所有成員短暫休息以恢復生命值和專注。",
                "Użyj jej zawartości, żeby rozbić obóz,\r\nw którym wszyscy członkowie drużyny mogą się uleczyć i odzyskać skupienie.\r\n",
                "体力とフォーカスの回復が\r\nできるキャンプを作る",
                "파티원 모두가 체력과 집중력을 회복할 수 있는 야영지를 설치할 때 사용합니다\r\n"
           ));
            // Row 36; no format items, Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conTreasureMap",
                "Ez a régi térkép úgy tűnik hogy megmutatja az elrejtett kincsek helyét.",
                "Cette vieille carte semble indiquer l'emplacement d'un trésor caché.",
                "Questa antica mappa sembra indicare la posizione di un tesoro nascosto.",
                "Diese alte Karte scheint auf den Standort eines versteckten Schatzes hinzudeuten.",
                "Este antiguo mapa parece señalar la localización de un tesoro escondido.",
                "Este velho mapa parece mostrar a localização de um tesouro escondido.",
                "Похоже, на этой старой карте указан путь к сокровищу.",
                "这张旧地图似乎指出了隐藏宝藏的位置。",
                "這張舊地圖似乎指出了隱藏寶藏的位置。",
                "Ta stara mapa chyba prowadzi do ukrytego skarbu.",
                "隠された宝の位置を\r\n示している",
                "이 낡은 지도에 숨겨진 보물 위치가 표시되어 있는 듯합니다"
           ));
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conWine",
                "Ennek a finom bornak az elfogyasztása átmenetileg növeli a támadás sebzését +{0}% és zavart okozhat.",
                "Le fait de boire cet excellent vin renforcera temporairement les dégâts d'attaque de +{0}\u00A0% et provoquera de la confusion.",
                "Bere quest'ottimo vino potenzierà momentaneamente i danni attacco di un +{0}% causando confusione.",
                "Durch Trinken dieses erlesenen Weins erhöht sich der Angriffsschaden vorübergehend um +{0}% und Verwirrung wird gestiftet.",
                "Beber este excelente vino aumenta el daño de ataque un {0} % y causa confusión.",
                "Beber esse bom vinho irá aumentar seu ataque de dano temporariamente por +{0}% e causará confusão",
                "Глоток этого прекрасного вина временно увеличит уорн от атаки на {0}% и вызовет легкое опьянение.",
                "喝了这款佳酿，会暂时加强{0}%的攻击伤害，并引起混乱。",
                "飲下這罐佳釀，攻擊傷害會暫時加強{0}%，並引起混亂。",
                "Wypicie tego wybornego wina tymczasowo zwiększa zadawane obrażenia o +{0}% i powoduje dezorientację.",
                "攻撃力を一時的に+{0}%が\r\n混乱を起こす",
                "고급 와인을 마시면 잠깐 공격 대미지가 +{0}% 증가하지만 혼란 상태에 빠집니다"
           ));

            // Row 38; the last three arguments are indented one space further, which has no effect
            // on the row.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_CureAilments",
                "Minden betegséget gyógyít",
                "Guérit toutes les afflictions",
                "Cura tutte le anomalie",
                "Kuriert alle Leiden",
                "Cura todas las aflicciones",
                "Remove todas as penalidades",
                "Исцеляет все недуги",
                "治愈所有疾病",
                "治愈所有疾病",
                 "Leczy wszystkie dolegliwości.",
                 "すべてのデバフを治す",
                 "모든 질병을 치료합니다"
           ));
            // Row 39; {0} is the damage, so 12 gives "Inflige +12 de dégâts directs", and the
            // Japanese text ends with a trailing space kept as part of the string.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_DirectDmg",
                "Amit tud: +{0} közvetlen kár",
                "Inflige +{0} de dégâts directs",
                "Infligge +{0} danni diretti",
                "Fügt +{0} direkten Schaden zu",
                "Inflige +{0} de daño directo",
                "Causa +{0} de dano direto",
                "Наносит +{0} прямого урона",
                "造成 +{0} 的直接伤害",
                "造成 +{0} 的直接傷害",
                "Zadaje {0} pkt. bezpośrednich obrażeń.",
                "一体に{0}ダメージ ",
                "+{0}의 직접 대미지를 입힙니다"
           ));
            // Row 40, the first of eight key rows (40 to 47); its texts are the same as rows 41 to
            // 44, 46 and 47.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_DungeonCavekey",
                "Ez a kulcs nyitja meg az átjárót az alvilágba.",
                "Cette clé ouvrira un passage vers les Enfers.",
                "Questa chiave aprirà un passaggio per il Mondo Sotterraneo.",
                "Dieser Schlüssel wird einen Gang zur Unterwelt freischalten.",
                "Esta llave desbloquea un pasadizo al inframundo.",
                "Esta chave abrirá uma passagem para o subterrâneo.",
                "Этот ключ откроет проход в подземный мир.",
                "这把钥匙将打开通往地下世界的通道。",
                "這把鑰匙將打開通往地下世界的通道。",
                "Ten klucz otworzy wejście do Podziemi.",
                "ダンジョンを解除する",
                "지하 세계로 가는 통로를 열 수 있는 열쇠입니다"
           ));
            // Row 41; same texts as row 40, but a separate object, reached by value 41.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_DungeonCellarkey",
                "Ez a kulcs nyitja meg az átjárót az alvilágba.",
                "Cette clé ouvrira un passage vers les Enfers.",
                "Questa chiave aprirà un passaggio per il Mondo Sotterraneo.",
                "Dieser Schlüssel wird einen Gang zur Unterwelt freischalten.",
                "Esta llave desbloquea un pasadizo al inframundo.",
                "Esta chave abrirá uma passagem para o subterrâneo.",
                "Этот ключ откроет проход в подземный мир.",
                "这把钥匙将打开通往地下世界的通道。",
                "這把鑰匙將打開通往地下世界的通道。",
                "Ten klucz otworzy wejście do Podziemi.",
                "ダンジョンを解除する",
                "지하 세계로 가는 통로를 열 수 있는 열쇠입니다"
           ));
            // Row 42; identical texts to row 40, so no lookup can tell the two apart by content,
            // only by index.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_DungeonFortresskey",
                "Ez a kulcs nyitja meg az átjárót az alvilágba.",
                "Cette clé ouvrira un passage vers les Enfers.",
                "Questa chiave aprirà un passaggio per il Mondo Sotterraneo.",
                "Dieser Schlüssel wird einen Gang zur Unterwelt freischalten.",
                "Esta llave desbloquea un pasadizo al inframundo.",
                "Esta chave abrirá uma passagem para o subterrâneo.",
                "Этот ключ откроет проход в подземный мир.",
                "这把钥匙将打开通往地下世界的通道。",
                "這把鑰匙將打開通往地下世界的通道。",
                "Ten klucz otworzy wejście do Podziemi.",
                "ダンジョンを解除する",
                "지하 세계로 가는 통로를 열 수 있는 열쇠입니다"
           ));
            // Row 43; same texts as row 40, reached through "STR_DungeonHarazuelkey".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_DungeonHarazuelkey",
                "Ez a kulcs nyitja meg az átjárót az alvilágba.",
                "Cette clé ouvrira un passage vers les Enfers.",
                "Questa chiave aprirà un passaggio per il Mondo Sotterraneo.",
                "Dieser Schlüssel wird einen Gang zur Unterwelt freischalten.",
                "Esta llave desbloquea un pasadizo al inframundo.",
                "Esta chave abrirá uma passagem para o subterrâneo.",
                "Этот ключ откроет проход в подземный мир.",
                "这把钥匙将打开通往地下世界的通道。",
                "這把鑰匙將打開通往地下世界的通道。",
                "Ten klucz otworzy wejście do Podziemi.",
                "ダンジョンを解除する",
                "지하 세계로 가는 통로를 열 수 있는 열쇠입니다"
           ));
            // Row 44; same shared key texts, reached by value 44.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_DungeonMazekey",
                "Ez a kulcs nyitja meg az átjárót az alvilágba.",
                "Cette clé ouvrira un passage vers les Enfers.",
                "Questa chiave aprirà un passaggio per il Mondo Sotterraneo.",
                "Dieser Schlüssel wird einen Gang zur Unterwelt freischalten.",
                "Esta llave desbloquea un pasadizo al inframundo.",
                "Esta chave abrirá uma passagem para o subterrâneo.",
                "Этот ключ откроет проход в подземный мир.",
                "这把钥匙将打开通往地下世界的通道。",
                "這把鑰匙將打開通往地下世界的通道。",
                "Ten klucz otworzy wejście do Podziemi.",
                "ダンジョンを解除する",
                "지하 세계로 가는 통로를 열 수 있는 열쇠입니다"
           ));
            // Row 45, the one key row whose texts differ from the others in this group; the
            // Japanese text spans three lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_DungeonMinekey",
                "Ez a titokzatos kulcs nyitotta meg az átjárót az alvilágba a csillogó bányákon keresztül.",
                "Cette clé mystérieuse a ouvert un passage vers les Enfers dans les Mines scintillantes.",
                "Questa chiave misteriosa ha aperto il passaggio per il mondo sotterraneo attraverso le Miniere scintillanti.",
                "Dieser mysteriöse Schlüssel hat den Gang zur Unterwelt durch die Glitzernden Stollen freigeschaltet.",
                "Esta misteriosa llave ha desbloqueado el pasadizo al inframundo a través de las Minas rutilantes.",
                "Esta chave misteriosa abriu a passagem para o subterrâneo pelas Minas Brilhantes.",
                "Этот таинственный ключ открыл проход в подземный мир через сверкающие шахты.",
                "有了这把神秘的钥匙就可以深入闪金矿井进入地下世界。",
                "有了這把神秘的鑰匙就可以深入閃金礦井進入地下世界。",
                "Ten tajemniczy klucz otworzył przejście do podziemi w Migocących Kopalniach.",
                "カガヤキ鉱山の\r\nダンジョンへの\r\n通路を解除した",
                "눈부신 광산과 이어지는 지하 세계로 가는 통로를 열 때 사용한 신비한 열쇠입니다."
           ));
            // Row 46; shared key texts again, reached by value 46.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_DungeonTemplekey",
                "Ez a kulcs nyitja meg az átjárót az alvilágba.",
                "Cette clé ouvrira un passage vers les Enfers.",
                "Questa chiave aprirà un passaggio per il Mondo Sotterraneo.",
                "Dieser Schlüssel wird einen Gang zur Unterwelt freischalten.",
                "Esta llave desbloquea un pasadizo al inframundo.",
                "Esta chave abrirá uma passagem para o subterrâneo.",
                "Этот ключ откроет проход в подземный мир.",
                "这把钥匙将打开通往地下世界的通道。",
                "這把鑰匙將打開通往地下世界的通道。",
                "Ten klucz otworzy wejście do Podziemi.",
                "ダンジョンを解除する",
                "지하 세계로 가는 통로를 열 수 있는 열쇠입니다"
           ));
            // Row 47, the last key row; after it the rows return to single items.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_DungeonTombkey",
                "Ez a kulcs nyitja meg az átjárót az alvilágba.",
                "Cette clé ouvrira un passage vers les Enfers.",
                "Questa chiave aprirà un passaggio per il Mondo Sotterraneo.",
                "Dieser Schlüssel wird einen Gang zur Unterwelt freischalten.",
                "Esta llave desbloquea un pasadizo al inframundo.",
                "Esta chave abrirá uma passagem para o subterrâneo.",
                "Этот ключ откроет проход в подземный мир.",
                "这把钥匙将打开通往地下世界的通道。",
                "這把鑰匙將打開通往地下世界的通道。",
                "Ten klucz otworzy wejście do Podziemi.",
                "ダンジョンを解除する",
                "지하 세계로 가는 통로를 열 수 있는 열쇠입니다"
           ));

            // Row 48; most columns end with a trailing space, which stays in the displayed text.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_fourleafclover",
                "Ezek a ritka bűbájok köztudottan szerencsét hoznak. ",
                "On raconte que ces breloques rares portent chance. ",
                "Questi rari quadrifogli sono noti per portare fortuna. ",
                "Diese seltenen Amulette sind dafür bekannt, viel Glück zu bringen. ",
                "Se dice que estos amuletos únicos dan buena suerte. ",
                "Estes amuletos raros são conhecidos por trazer boa sorte. ",
                "Говорят, что эти редкие чары приносят удачу. ",
                "大家都知道这些稀有的小饰物能带来好运气。 ",
                "大家都知道這些稀有的小飾物能帶來好運氣。",
                "Ta rzadka roślina przynosi szczęście. ",
                "幸運をもたらすと\r\n言われている",
                "행운을 가져다준다는 희귀한 부적입니다"
           ));
            // Row 49; its texts match row 108 (STR_jadeStone) except that row 108's Japanese text
            // has a space after the line break.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_goldNugget",
                "Ez bizonyára tisztességes árat érne a piacon.",
                "On pourrait sûrement en tirer un bon prix sur le marché.",
                "Con questo si può senz'altro incassare un bel gruzzolo al mercato.",
                "Das würde auf dem Markt sicher einen netten Preis erzielen.",
                "Seguro que esto se vendería por una buena cantidad en el mercado.",
                "Certamente isto renderia uma boa grana no mercado.",
                "За это на рынке наверняка неплохо заплатят.",
                "这东西在市场上一定能卖个好价钱。",
                "這東西在市場上一定能賣個好價錢。",
                "Na rynku na pewno ktoś za niego sowicie zapłaci.",
                "きっとお店で良い値が\r\n付くだろう",
                "분명 시장에서 좋은 가격을 받을 수 있을 겁니다"
           ));
            // Row 50; Japanese on two lines, no format items.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_helmetGoldCrown",
                "Bizonyára ez egykor egy nagy királyt díszített.",
                "Elle ornait sûrement le crâne d'un grand roi de naguère.",
                "Un tempo, questa corona adornava di certo il capo di un grande re.",
                "Sicher schmückte diese einst einen großen König.",
                "Esta tuvo que pertenecer a algún gran rey.",
                "Este certamente adornou um grande rei.",
                "Когда-то украшала великого короля древности.",
                "想都不用想就知道这是曾经的国王戴过的。",
                "想都不用想就知道這是曾經的國王戴過的。",
                "Na pewno kiedyś zdobiła głowę wielkiego króla.",
                "きっと偉大な王が\r\n身に付けていたもの",
                "분명 위대한 왕의 상징이었을 겁니다"
           ));

            // Row 51, the only row with two format items: {0} is the travel bonus and {1} the
            // combat bonus, so 3 and 5 give "+3 points de mouvement" and "+5 points de vitesse";
            // if formatted with String.Format and only one argument, {1} throws FormatException.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbAction1",
                "Használd ezt a gyógynövényt utazás közben hogy kaphass +{0} mozgást. Használd harc közben hogy +{1} sebességet kapj.",
                "Utilisez cette herbe pendant vos voyages pour obtenir +{0} points de mouvement. Utilisez-la pendant le combat pour obtenir +{1} points de vitesse.",
                "Usa quest'erba durante il viaggio per ottenere +{0} Movimento. Usala durante il combattimento per ottenere +{1} Velocità.",
                "Benutze dieses Kraut auf Reisen, um +{0} Bewegung zu erhalten. Benutze es im Kampf, um +{1} Geschwindigkeit zu erhalten.",
                "Usa esta hierba mientras viajas para ganar +{0} de movimiento. Úsala en combate para ganar +{1} de velocidad.",
                "Use esta erva durante uma viagem para ganhar +{0} de movimento. Use-a durante o combate para ganhar {1} de velocidade.",
                "Эта трава поможет получить +{0} передвижения во время путешествия. Увеличивает скорость на +{1} во время битвы.",
                "在旅行时使用这种草药，可以获得 +{0} 移动点数。在战斗中使用可以获得 +{1} 敏捷。",
                "在旅行時使用這種草藥，可以獲得 +{0} 移動點數。在戰鬥中使用可以獲得 +{1} 敏捷。",
                "Użyj tego zioła w podróży, by zyskać +{0} pkt. ruchu. Użyj w trakcie walki, by zyskać {1} pkt. prędkości.",
                "マップ上、移動+{0}\r\n戦闘中、速度+{1}",
                "탐험 중에 이 약초를 사용하면 이동이 +{0} 증가합니다. 전투 중에 사용하면 속도가 +{1} 증가합니다"
           ));
            // Row 52; no format items, Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbCowardsClover",
                "Használd ezt a lóherét hogy azonnal elmenekülj bármilyen harcból és kihagyd a következő fordulót.",
                "Consommez ce trèfle pour fuir immédiatement un combat et passer votre prochain tour.",
                "Consuma questo trifoglio per fuggire immediatamente da qualsiasi combattimento. Salterai il turno successivo.",
                "Verspeise diesen Klee, um sofort aus jedem Kampf zu fliehen, aber setze im nächsten Zug aus.",
                "Consume este trébol para huir inmediatamente de cualquier combate, pero perderás el siguiente turno.",
                "Consuma este trevo para fugir imediatamente de qualquer combate e pular seu próximo turno.",
                "Используйте этот клевер, чтобы избежать любой битвы. При этом придется пропустить свой ход.",
                "吃了这朵三叶草能立即逃离任何战斗，但会跳过你的下一回合。",
                "吃了這朵三葉草能立即逃離任何戰鬥，但會跳過你的下一回合。",
                "Dzięki tej koniczynie uciekniesz z każdej walki, ale stracisz przy tym kolejną turę.",
                "どんな戦闘も逃げられるが\r\nターンスキップされる",
                "이 클로버를 사용하면 어떤 전투에서도 도망갈 수 있지만 다음 턴을 넘기게 됩니다"
           ));
            // Row 53; Japanese on two lines, no arguments needed.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbDeadLotus",
                "Ez a növény megátkozza azokat akik használják de egy rövid időre halhatatlanná tesz.",
                "Cette plante maudira ses utilisateurs mais peut également éloigner la mort pendant une courte durée.",
                "Questa pianta maledirà coloro che la utilizzano, ma impedirà la morte per un breve lasso di tempo.",
                "Diese Pflanze wird jene verfluchen, die sie benutzen, aber auch für kurze Zeit den Tod aufhalten.",
                "Esta planta maldecirá a aquellos que la usen, pero también mantendrá a raya a la muerte durante un tiempo.",
                "Esta planta amaldiçoará quem a usar, mas protelará a morte por um curto período.",
                "Тот, кто использует это растение, будет проклят, но ненадолго спасен от смерти.",
                "这种植物会诅咒那些使用它的人，但也会使你在短时间内抵御死亡。",
                "這種植物會詛咒那些使用它的人，但也會使你在短時間內抵禦死亡。",
                "Ta roślina rzuci klątwę na każdego użytkownika, ale potrafi powstrzymać na chwilę śmierć.",
                "一時的なイキカエリが\r\n呪いをかけられる",
                "이 식물을 사용하는 사람은 저주에 걸리지만 잠깐 죽음을 피할 수 있습니다"
           ));
            // Row 54; plain text, no format items.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbFiresilk",
                "Használd ezt a gyógynövényt hogy teljesen helyreálljon az egészséged.",
                "Utilisez cette herbe pour regagner toute votre vie.",
                "Usa quest’erba per un recupero totale della salute.",
                "Benutze dieses Kraut, um die Gesundheit vollständig wiederherzustellen.",
                "Usa esta hierba para restaurar por completo toda la salud.",
                "Use esta erva para restaurar sua vida por completo.",
                "Эта трава поможет полностью восстановить идеальное здоровье.",
                "使用这种草药可以完全恢复生命值。",
                "使用這種草藥可以完全恢復生命值。",
                "Użyj tego zioła, by wrócić do pełnego zdrowia.",
                "体力をフル回復",
                "사용하면 체력이 전부 회복됩니다"
           ));
            // Row 55; {0} is the focus restored, so 2 gives "+2" in most columns and "2" in the
            // Portuguese and Polish ones, which omit the plus sign.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbFocus1",
                "Használd ezt a gyógynövényt a +{0} Fókusz feltöltéséhez.",
                "Utilisez cette herbe pour récupérer +{0} points de concentration",
                "Usa quest’erba per rigenerare +{0} Concentrazione",
                "Benutze dieses Kraut, um +{0} Fokus wiederherzustellen",
                "Usa esta hierba para reponer +{0} de concentración",
                "Use esta erva para recuperar {0} de foco",
                "Эта трава поможет пополнить фокус на +{0}",
                "使用这种草药可以恢复 +{0} 专注值",
                "使用這種草藥可以恢復 +{0} 專注值",
                "Użyj tego zioła, by odzyskać {0} pkt. skupienia.",
                "{0}フォーカスを回復",
                "사용하면 집중력이 +{0} 회복됩니다"
           ));
            // Row 56; {0} is the health restored, so 20 gives the Japanese "20体力を回復".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbGodsbeard1",
                "Használd ezt a gyógynövényt +{0} HP feltöltéséhez.",
                "Utilisez cette herbe pour récupérer +{0} PV",
                "Usa quest’erba per rigenerare +{0} PS",
                "Benutze dieses Kraut, um +{0} LP wiederherzustellen",
                "Usa esta hierba para reponer +{0} de PS",
                "Use esta erva para recuperar {0} de PV",
                "Эта трава поможет пополнить ОЖ на +{0}",
                "使用这种草药可以恢复 +{0} 生命值",
                "使用這種草藥可以恢復 +{0} 生命值",
                "Użyj tego zioła, by odzyskać {0} pkt. zdrowia.",
                "{0}体力を回復",
                "사용하면 HP가 +{0} 회복됩니다"
           ));
            // Row 57; the Polish and Korean texts end in \r\n, adding a trailing line break.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbHagsBane",
                "Használd ezt a gyógynövényt hogy megszabadulj minden átoktól.",
                "Utilisez cette herbe pour faire disparaître toutes vos malédictions.",
                "Usa quest’erba per guarire da tutte le maledizioni.",
                "Benutze dieses Kraut, um von allen Flüchen befreit zu werden.",
                "Usa esta hierba para liberarte de todas las maldiciones.",
                "Use esta erva para se livrar de todas as maldições.",
                "Эта трава избавляет от всех проклятий.",
                "使用这种草药可以解除所有诅咒。",
                "使用這種草藥可以解除所有詛咒。",
                "Użyj tego zioła, by zdjąć z siebie wszystkie klątwy.\r\n",
                "すべての呪いを解く",
                "사용하면 모든 저주가 사라집니다\r\n"
           ));
            // Row 58; most columns put \r\n between the travel and combat sentences, showing them
            // on two lines, and {0} takes the evasion bonus, e.g. 4 gives "+4".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbHermitgrass",
                "Használd ezt a gyógynövényt utazás közben, hogy észrevehetetlenné válj.\r\nHasználd harc közben, hogy +{0} kitérésed legyen..",
                "Utilisez cette herbe pendant vos voyages pour devenir indétectable.\r\nUtilisez-la pendant le combat pour obtenir +{0} points d'esquive.",
                "Usa quest'erba durante il viaggio per non essere individuabile.\r\nUsala durante il combattimento per ottenere +{0} Elusione.",
                "Benutze dieses Kraut beim Reisen, um unauffindbar zu werden. Benutze es im Kampf, um +{0} Ausweichen zu erhalten.",
                "Usa esta hierba mientras viajas para ser indetectable.\r\nUsa esta hierba en combate para ganar +{0} de evasión.",
                "Use esta erva durante uma viagem para ficar indetectável.\r\nUse-a durante o combate para ganhar {0} de esquiva.",
                "Эта трава поможет стать невидимым во время путешествия.\r\nУвеличивает уклонение на +{0} во время битвы.",
                "在旅行时使用这种草药能让使用者无法被察觉。\r\n在战斗中使用可以获得 +{0} 闪避。",
                "在旅行時使用這種草藥能讓使用者無法被察覺。\r\n在戰鬥中使用可以獲得 +{0} 閃避。",
                "Użyj tego zioła w podróży, by stać się niewykrywalnym.\r\nUżyj w trakcie walki, by zyskać {0} pkt. unikania.\r\n",
                "マップ上、ステルスになる\r\n戦闘中、+{0}回避率",
                "탐험 중에 이 약초를 사용하면 적의 눈에 띄지 않습니다.\r\n전투 중에 사용하면 회피가 +{0} 증가합니다\r\n"
           ));
            // Row 59; the 5 in several columns is literal text, not a format item, so a different
            // amount has to be written into each string.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbPurple",
                "Ennek a gyógynövénynek a használata teljesen helyreállítja a karakter tökéletes egészségét de a maximális HP-t 5-tel csökkenti.",
                "Utiliser cette herbe permet de soigner complètement son utilisateur, mais réduit légèrement les PV max.",
                "Chi usa quest'erba otterrà un recupero totale, ma i suoi PS massimi saranno leggermente ridotti.",
                "Dieses Kraut stellt die Gesundheit eines Charakters vollständig wieder her, reduziert aber die max. LP um 5.",
                "Usar esta hierba restaurará por completo toda la vida, pero reduce los PS máximos en 5.",
                "Use esta erva para restaurar-se completamente, mas com uma redução do máximo de PV.",
                "Используйте эту траву, чтобы полностью вылечиться. Однако она слегка уменьшает макс. ОЖ.",
                "这种草药能够完全恢复使用者的生命值，但是会令其最大生命值减少5点。",
                "這種草藥能夠完全恢復使用者的生命值，但是會令其最大生命值減少5點。",
                "Użycie tego zioła przywróci postać do pełnego zdrowia, ale obniży maks. pkt. zdrowia o 5.",
                "体力をフル回復するが、\r\n最大体力を５低下する",
                "사용하면 캐릭터의 체력이 전부 회복되지만 전체 체력이 5만큼 감소합니다"
           ));
            // Row 60; {0} takes the experience gained, so 50 makes the Japanese text "+50 XP".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbXp1",
                "Ezzel a gyógynövénnyel +{0} XP-t szerezhetsz.",
                "Utilisez cette herbe pour obtenir +{0} points d'EXP.",
                "Usa quest'erba per ottenere +{0} PE.",
                "Benutze dieses Kraut, um +{0} EP zu erhalten.",
                "Usa esta hierba para ganar +{0} de EXP.",
                "Use esta erva para ganhar {0} de EXP.",
                "Эта трава поможет получить +{0} ОЖ.",
                "使用这种草药可以获得 +{0} 经验值。",
                "使用這種草藥可以獲得 +{0} 經驗值。",
                "Użyj tego zioła, by zdobyć {0} PD.",
                "+{0} XP",
                "사용하면 +{0} XP를 획득합니다"
           ));

            // Row 61; most columns end with a trailing space, kept in the stored text.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_lockedRubbish",
                "Az avatatlan szem számára ez szemétnek tűnik. Nyisd fel a tárgyakat a Lore Store-ban hogy lásd a valódi értéküket. ",
                "À première vue, ce sont des déchets. Débloquez des objets dans la Boutique du savoir pour découvrir leur véritable valeur. ",
                "A un occhio inesperto potrebbe sembrare spazzatura. Sblocca gli oggetti nel Negozio del Folklore per scoprire il loro vero valore. ",
                "Für das ungeübte Auge sieht das wie Abfall aus. Schalte Gegenstände im Wissensladen frei, um ihren wahren Wert zu sehen. ",
                "A simple vista, esto solo parece basura. Desbloquea objetos en la Tienda de Saber para conocer su verdadero valor. ",
                "Aos olhos leigos, isto pode parecer inútil. Para ver o verdadeiro valor, desbloqueie itens na Loja de História. ",
                "Неподготовленному человеку покажется, что это просто мусор. Открывайте предметы в Лавке открытий, чтобы узнать их истинную ценность. ",
                "对于外行来说，这些东西无异于垃圾。获取更多的学识以解锁他们的真实面貌。",
                "對於外行來說，這些東西無異於垃圾，解鎖更多的學識以了解他們的真實面貌。",
                "Niewyćwiczone oko widzi w tym tylko śmieci. Odblokuj przedmioty w Sklepie wiedzy, aby poznać ich prawdziwą wartość. ",
                "ロアストアで開錠して\r\n価値を明らかにしよう",
                "아직 미숙한 사람들에게는 형편없는 물건으로 보입니다. 로어 상점에서 아이템을 잠금 해제하면 이 물건의 진정한 가치를 확인할 수 있습니다 "
           ));
            // Row 62; the Japanese text spans three lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_loreArmorPumpkin",
                "Eleged van a régi tunikából? Változtasd meg karaktered kezdő páncéljának megjelenését ezzel a különleges páncélbőrrel.",
                "Marre de porter la même tunique ? Modifiez l'apparence de l'armure de départ de votre personnage grâce à cette apparence d'armure spéciale.",
                "La tua solita vecchia tunica non ti va più? Cambia l'aspetto dell’armatura iniziale del tuo personaggio con questa skin armatura speciale.",
                "Du hast genug von der immer gleichen Tunika? Ändere mit diesem besonderen Rüstung-Skin das Aussehen der Startrüstung deines Charakters.",
                "¿Cansado de la túnica de siempre? Cambia la apariencia de la armadura inicial de cualquier personaje con esta apariencia de armadura especial.",
                "Cansado da mesma túnica de sempre? Mude o visual da armadura de iniciante do seu personagem com essa aparência de armadura especial.",
                "Вам надоела одна и та же старая туника? Смените внешний вид начальной брони своего персонажа с помощью особого образа брони.",
                "厌恶老是穿着同样的衣服了？这件特殊的角色护甲皮肤可以更改任意角色的护甲外观。",
                "厭惡老是穿著同樣的衣服了？這件特殊的角色護甲皮膚可以更改任意角色的護甲外觀。",
                "Masz dość starej tuniki? Zmień wygląd początkowego pancerza postaci dzięki tej specjalnej skórce pancerza.",
                "この特別なスキンで\r\nキャラの開始時の\r\n外見を変えよう",
                "늘 똑같은 낡은 튜닉에 질리셨나요? 특별 방어구 스킨으로 시작할 때의 캐릭터 모습을 바꿔보세요"
           ));
            // Row 63; Japanese on three lines, Hungarian and Polish end with a trailing space.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_loreBackpackPumpkin",
                "Csomagoljatok! Változtasd meg bármelyik karakter hátizsákjának megjelenését ezzel a különleges hátizsák-skinnel. ",
                "Faites vos bagages ! Changez le sac à dos de n'importe quel personnage grâce à cette apparence spéciale pour sac à dos.",
                "Prepara i bagagli! Cambia l'aspetto dello zaino di qualsiasi personaggio con questa skin zaino speciale.",
                "Pack deine Taschen! Ändere mit diesem besonderen Rucksack-Skin das Aussehen eines Rucksacks deiner Charaktere.",
                "¡Haz las maletas! Cambia la apariencia de la mochila de cualquier personaje con esta apariencia de mochila especial.",
                "Faça as malas! Mude o visual da mochila de qualquer personagem com essa customização especial para mochilas.",
                "Собирайте сумки! Этот особый образ изменит внешний вид рюкзака любого героя.",
                "给你的包换换样吧！这件特殊的角色背包皮肤可以更改任意角色的背包外观。",
                "給你的包換換樣吧！這件特殊的角色背包皮膚可以更改任意角色的背包外觀。",
                "Pakujcie plecaki! Zmień wygląd plecaka dowolnej postaci dzięki specjalnej skórce plecaka. ",
                "特別なスキンで\r\nキャラのリュックの\r\n見た目を変えよう",
                "짐을 챙기세요! 특별한 가방 스킨으로 캐릭터의 가방 모양을 바꿀 수 있습니다"
           ));
            // Row 64; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_lorebook",
                "Fahrul történetének ritka kézirata. Használható titkok feloldására az egész országban.",
                "Un manuscrit rare de l'illustre histoire de Fahrul. Peut être utilisé pour dévoiler des secrets dans tout le pays.",
                "Un raro manoscritto sull'epica storia di Fahrul. Può essere usato per sbloccare dei segreti in tutta l'area.",
                "Ein seltenes Manuskript über Fahruls geschichtenumwobene Vergangenheit. Kann benutzt werden, um Geheimnisse im ganzen Land freizuschalten.",
                "Un manuscrito único sobre la historia legendaria de Fahrul. Puede usarse para desbloquear secretos por todo el territorio.",
                "Manuscrito raro da história registrada de Fahrul. Útil para desvendar os segredos dessa terra.",
                "Редкий манускрипт, в котором описана легендарная история Фарула. Открывает секреты.",
                "法汝传奇历史的罕见手稿。可以用来解开整片大地的秘密。",
                "法汝傳奇歷史的罕見手稿。可以用來解開整片大地的秘密。",
                "Rzadki manuskrypt opisujący historię Fahrulu. Można go użyć do odkrywania sekretów.",
                "謎を解き明かすために\r\nロアストアで使える",
                "파룰의 유명한 역사를 필사한 희귀본입니다. 지역 곳곳에 숨겨진 비밀을 밝히는 데에 사용할 수 있습니다"
           ));
            // Row 65, the last of four consecutive unlock rows (62 to 65); Japanese on three
            // lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_loreHelmetPumpkin",
                "Kalandozz stílusosan! Kezdd a játékot egy speciális alapértelmezett sisakkal, minden karakter számára elérhető.",
                "L'aventure avec style ! Débutez le jeu avec un casque spécial par défaut, disponible pour tous les personnages.",
                "All'avventura con stile! Inizia il gioco con un elmo predefinito speciale, disponibile per tutti i personaggi.",
                "Abenteuer mit Stil! Beginne das Spiel mit einem besonderen Helm, der für alle Charaktere verfügbar ist.",
                "¡Una aventura con estilo! Comienza el juego con un casco predeterminado especial, disponible para todos los personajes.",
                "Aventura com estilo! Inicie o jogo com um capacete padrão especial, disponível para todos os personagens.",
                "Приключения в стильном образе! Начните игру в особом шлеме, доступном по умолчанию любому персонажу.",
                "让冒险更有型！戴着特殊的默认头盔开始游戏吧，适用于所有角色。",
                "讓冒險更有型！戴著特殊的默認頭盔開始遊戲吧，適用於所有角色。",
                "Przygoda w wielkim stylu! Zacznij grę ze specjalnym hełmem domyślnym dla każdej z postaci.",
                "全キャラが使用できる\r\n特別なスキンで\r\nゲームを始めよう",
                "스타일리쉬하게 모험하세요! 모든 캐릭터가 사용 가능한 특별 기본 투구로 게임을 시작해보세요"
           ));

            // Row 66; "+{0}" with a literal plus, so 3 gives "+3 Gruppenrüstung".
            Rows.Add(new TextItemsDescriptionRow(
                  "STR_PlusPartyArmor",
                  "+{0} Csapat páncél",
                  "+{0} à l'armure du groupe",
                  "+{0} Armatura gruppo",
                  "+{0} Gruppenrüstung",
                  "+{0} de armadura de grupo",
                  "+{0} de armadura do grupo",
                  "+{0} к броне группы",
                  "+{0} 队伍护甲",
                  "+{0} 隊伍護甲",
                  "+{0} pkt. pancerza drużyny",
                  "+{0} 防御力（チーム）",
                  "+{0} 파티 방어구"
           ));
            // Row 67; "+{0}%" in most columns, so 10 gives "+10% Gruppenangriffsschaden".
            Rows.Add(new TextItemsDescriptionRow(
                 "STR_PlusPartyAttackDmg",
                 "+{0}% Csapatsebzés",
                 "+{0} % aux dégâts d'attaque du groupe",
                 "+{0}% Danni attacco del gruppo",
                 "+{0}% Gruppenangriffsschaden",
                 "+{0} % de daño de ataque de grupo",
                 "+{0}% de dano de ataque do grupo",
                 "+{0}% к урону от атаки группы",
                 "+{0}% 队伍攻击伤害",
                 "+{0}% 隊伍攻擊傷害",
                 "+{0}% zadawanych obrażeń drużyny",
                 "+{0}% 攻撃力（チーム）",
                 "+{0} 파티 공격 대미지"
           ));
            // Row 68; reached by value 68, one argument for {0}.
            Rows.Add(new TextItemsDescriptionRow(
                 "STR_PlusPartyEvade",
                 "+{0} Party Evasion",
                 "+{0} % à l'esquive du groupe",
                 "+{0}% Schivata gruppo",
                 "+{0} % Gruppenausweichen",
                 "+{0} % de evasión de grupo",
                 "+{0} de esquiva do grupo",
                 "+{0}% к уклонению группы",
                 "+{0}% 队伍闪避",
                 "+{0}% 隊伍閃避",
                 "+{0} pkt. unikania drużyny",
                 "+{0} 回避率（チーム）",
                 "+{0} 파티 회피"
           ));
            Rows.Add(new TextItemsDescriptionRow(
                "STR_PlusPartyResist",
                "+{0} Csapat ellenállás",
                "+{0} à la résistance du groupe",
                "+{0} Resistenza gruppo",
                "+{0} Gruppenwiderstand",
                "+{0} de resistencia de grupo",
                "+{0} de resistência do grupo",
                "+{0}\u00A0к сопротивлению группы",
                "+{0} 队伍魔抗",
                "+{0} 隊伍魔抗",
                "+{0} pkt. odporności drużyny",
                "+{0} 耐性力（チーム）",
                "+{0} 파티 저항"
           ));

            // Row 70, distinct from row 32 (STR_conPrismaticFish); Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_prismaticFish",
                "Ez a legszebb teremtmény amit valaha is láttál de nem vagy biztos a használatában.",
                "La plus belle créature que vous n'ayez jamais vue, mais vous ne savez qu'en faire.",
                "Questa è la creatura più bella che tu abbia mai visto, ma non sai come potresti usarla.",
                "Das ist das schönste Wesen, das du je gesehen hast, aber du bist dir über dessen Nutzen unsicher.",
                "Es la criatura más bella que has visto jamás, pero no sabes muy bien para qué sirve.",
                "Esta é a criatura mais bela já vista, mas sua utilidade não é clara.",
                "Это самое прекрасное создание, которое вы когда-либо видели, однако неизвестно, можно ли его использовать.",
                "这是你见过的最美丽的生物，但你不确定它的用途。",
                "這是你見過的最美麗的生物，但你不確定它的用途。",
                "To najpiękniejsze zwierze, które dane było ci zobaczyć, ale nie wiesz, do czego może ci się przydać.",
                "見たことないほど美しい\r\n生物だが使い道は不明",
                "지금껏 보지 못했던 아름다운 생명체이지만 어디에 써야 할지는 모릅니다"
           ));

            // Row 71, the first of three rows (71 to 73) with identical texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questBalloon1",
                "Ez a halhatatlan parázs egy léghajó meghajtására használható.",
                "Cette braise éternelle peut être utilisée pour alimenter un aéronef.",
                "Questa brace perenne può essere usata per alimentare un Velivolo.",
                "Diese unsterbliche Glut kann benutzt werden, um ein Luftschiff anzutreiben.",
                "Esta ascua eterna puede usarse para poner en marcha una aeronave.",
                "Esta brasa persistente pode abastecer um balão.",
                "Этот вечный янтарь можно использовать в качестве топлива для корабля.",
                "这个不灭的灰烬可用来给飞艇提供动力。",
                "這個不滅的灰燼可用來給飛艇提供動力。",
                "Tego niegasnącego żaru można użyć do napędzania statku powietrznego.",
                "飛行船の動力源に使える",
                "꺼지지 않는 불씨는 비행선의 동력으로 쓰입니다"
           ));
            // Row 72; same texts as row 71, reached by value 72.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questBalloon2",
                "Ez a halhatatlan parázs egy léghajó meghajtására használható.",
                "Cette braise éternelle peut être utilisée pour alimenter un aéronef.",
                "Questa brace perenne può essere usata per alimentare un Velivolo.",
                "Diese unsterbliche Glut kann benutzt werden, um ein Luftschiff anzutreiben.",
                "Esta ascua eterna puede usarse para poner en marcha una aeronave.",
                "Esta brasa persistente pode abastecer um balão.",
                "Этот вечный янтарь можно использовать в качестве топлива для корабля.",
                "这个不灭的灰烬可用来给飞艇提供动力。",
                "這個不滅的灰燼可用來給飛艇提供動力。",
                "Tego niegasnącego żaru można użyć do napędzania statku powietrznego.",
                "飛行船の動力源に使える",
                "꺼지지 않는 불씨는 비행선의 동력으로 쓰입니다"
           ));
            // Row 73; same texts as rows 71 and 72.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questBalloon3",
                "Ez a halhatatlan parázs egy léghajó meghajtására használható.",
                "Cette braise éternelle peut être utilisée pour alimenter un aéronef.",
                "Questa brace perenne può essere usata per alimentare un Velivolo.",
                "Diese unsterbliche Glut kann benutzt werden, um ein Luftschiff anzutreiben.",
                "Esta ascua eterna puede usarse para poner en marcha una aeronave.",
                "Esta brasa persistente pode abastecer um balão.",
                "Этот вечный янтарь можно использовать в качестве топлива для корабля.",
                "这个不灭的灰烬可用来给飞艇提供动力。",
                "這個不滅的灰燼可用來給飛艇提供動力。",
                "Tego niegasnącego żaru można użyć do napędzania statku powietrznego.",
                "飛行船の動力源に使える",
                "꺼지지 않는 불씨는 비행선의 동력으로 쓰입니다"
           ));
            // Row 74; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questCaseMead",
                "Egy láda benne több üveg langyos mézsörrel.",
                "Une caisse contenant plusieurs bouteilles d'hydromel tiède.",
                "Una cassa contenente diverse bottiglie di idromele tiepido.",
                "Eine Kiste mit einigen Flaschen lauwarmen Mets.",
                "Un contenedor con varias botellas de hidromiel templado.",
                "Um caixote com várias garrafas de hidromel morno.",
                "Ящик с несколькими бутылками теплой медовухи.",
                "一个装着几瓶暖暖的蜜酒的板条箱。",
                "一個裝著幾瓶暖暖的蜜酒的板條箱。",
                "Skrzynia w której stoi kilka butli z ciepławym miodem.",
                "常温の蜂蜜酒が\r\n何本か入った木箱",
                "따뜻한 벌꿀 술이 몇 병 담겨있는 상자입니다"
           ));
            // Row 75; Japanese on three lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questDeathCert",
                "Egy sietve írt levél amelyet egy nemrég elhunyt kalandor szerencsétlen családjának címeztek.",
                "Une lettre rédigée à la hâte et adressée à la malheureuse famille d'un aventurier récemment décédé.",
                "Una lettera scritta in tutta fretta alla sfortunata famiglia di un avventuriero recentemente trapassato.",
                "Ein hastig geschriebener Brief an die glücklose Familie eines kürzlich verstorbenen Abenteurers.",
                "Una carta escrita con rapidez dirigida a la desafortunada familia de un aventurero fallecido recientemente.",
                "Uma carta escrita às pressas, endereçada à infeliz família de um aventureiro morto recentemente.",
                "Поспешно написанное письмо, адресованное несчастной семье недавно погибшего путешественника.",
                "一封匆忙写就的信件，寄给某位最近不幸身亡的冒险者的家人。",
                "一封匆忙寫就的信件，寄給某位最近不幸身亡的冒險者的家人。",
                "Pospiesznie napisany list adresowany do nieszczęsnej rodziny niedawno zmarłego poszukiwacza przygód.",
                "亡くなった冒険者の\r\n不運な家族宛てに\r\n急いで書かれた手紙",
                "최근 세상을 떠난 모험가의 불운한 가족 앞으로 보내진 편지입니다. 급히 휘갈겨서 쓴 듯합니다"
           ));
            // Row 76; the Polish, Japanese and Korean arguments are indented further, which has no
            // effect.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questDiary",
                "Egy kis könyv tele valakinek a bizalmas titkaival. Rózsaszirmok illata van benne.",
                "Un petit livre rempli des secrets intimes d'un inconnu. Il sent les pétales de rose.",
                "Un piccolo quaderno pieno dei segreti più intimi di una persona. Profuma di petali di rose.",
                "Ein kleines Buch, dass mit den intimen Geheimnissen von jemandem gefüllt ist. Es riecht nach Rosenblüten.",
                "Un pequeño libro repleto de los secretos e intimidades de alguien. Huele a pétalos de rosa.",
                "Um pequeno livro cheio de segredos de alguém. Tem perfume de rosas.",
                "Маленькая книжка, полная чьих-то тайн. Она пахнет лепестками роз.",
                "一本写满了亲密秘密的小书。闻起来像玫瑰花瓣。",
                "一本寫滿了親密秘密的小書。聞起來像玫瑰花瓣。",
                 "Książeczka wypełniona czyimiś sekretami. Pachnie płatkami róż.",
                 "誰かがバラの花びらの\r\n匂いがする小さな本に\r\n個人的な秘密を書いた",
                 "누군가의 사적인 비밀이 써있는 작은 책입니다. 장미 꽃잎의 향이 납니다"
           ));
            // Row 77; plain texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questKeyArmory",
                "Egy könnyen elkallódó de felbecsülhetetlennek tűnő kulcs egy ősi fegyvertárhoz.",
                "Une clé d'une valeur inestimable donnant accès à une armurerie antique, mais qui se perd facilement.",
                "Una chiave certamente mal riposta ma apparentemente preziosissima di un'antica armeria.",
                "Ein leicht zu verlegender und doch beinahe unersetzlicher Schlüssel zu einer uralten Rüstkammer.",
                "Una llave fácil de perder pero aparentemente de valor incalculable que abre una armería antigua.",
                "Uma chave valiosa para um arsenal antigo, que é fácil de se perder.",
                "Этот ключ, который легко потерять, с первого взгляда кажется ненужным. Он открывает древнюю оружейную.",
                "一把容易放错地方却又异常珍贵的古代军械库钥匙。",
                "一把容易放錯地方卻又異常珍貴的古代軍械庫鑰匙。",
                "Bezcenny klucz do starożytnej zbrojowni, który nadzwyczaj łatwo zgubić.",
                "古い武器庫の鍵",
                "잃어버리기 쉽지만 귀중해 보이는 고대 무기고 열쇠입니다"
           ));
            // Row 78; several columns have no full stop at the end, stored as given.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questKeyComplete",
                "A Király útvesztőjének befejezett kulcsa.",
                "La clé reconstituée du Labyrinthe du roi",
                "La chiave completa per il Labirinto del re",
                "Der vollständige Schlüssel zum Königslabyrinth",
                "La llave completa para el Laberinto del rey",
                "A chave completa do Labirinto do Rei",
                "Целый ключ от Королевского лабиринта",
                "进入国王迷宫的完整钥匙",
                "進入國王迷宮的完整鑰匙",
                "Złożony klucz do Królewskiego Labiryntu",
                "砕けた欠片から\r\nつなぎ合わせた鍵",
                "완전한 왕의 미로 열쇠입니다"
           ));
            // Row 79, the first of three rows (79 to 81) with the same texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questKeyFragment",
                "Egy összetört kulcs nagy darabja.",
                "Un grand morceau d'une clé brisée",
                "Un grosso pezzo di una chiave distrutta",
                "Ein großes Stück eines zerbrochenen Schlüssels",
                "Un trozo grande de una llave hecha añicos",
                "Grande pedaço de uma chave estilhaçada.",
                "Большой осколок разбитого ключа",
                "一大块钥匙碎片",
                "一大塊鑰匙碎片",
                "Duża część rozbitego klucza.",
                "砕けた鍵の大きな欠片",
                "커다란 열쇠 조각입니다"
           ));
            // Row 80; same texts as row 79.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questKeyFragment02",
                "Egy összetört kulcs nagy darabja.",
                "Un grand morceau d'une clé brisée",
                "Un grosso pezzo di una chiave distrutta",
                "Ein großes Stück eines zerbrochenen Schlüssels",
                "Un trozo grande de una llave hecha añicos",
                "Grande pedaço de uma chave estilhaçada.",
                "Большой осколок разбитого ключа",
                "一大块钥匙碎片",
                "一大塊鑰匙碎片",
                "Duża część rozbitego klucza.",
                "砕けた鍵の大きな欠片",
                "커다란 열쇠 조각입니다"
           ));
            // Row 81; same texts as row 79, reached by "STR_questKeyFragment03".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questKeyFragment03",
                "Egy összetört kulcs nagy darabja.",
                "Un grand morceau d'une clé brisée",
                "Un grosso pezzo di una chiave distrutta",
                "Ein großes Stück eines zerbrochenen Schlüssels",
                "Un trozo grande de una llave hecha añicos",
                "Grande pedaço de uma chave estilhaçada.",
                "Большой осколок разбитого ключа",
                "一大块钥匙碎片",
                "一大塊鑰匙碎片",
                "Duża część rozbitego klucza.",
                "砕けた鍵の大きな欠片",
                "커다란 열쇠 조각입니다"
           ));
            // Row 82; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questKingsMazeMap",
                "Aki a hírhedt Király útvesztőjébe megy jobb ha ezt magával viszi.",
                "Quiconque entrera dans le tristement célèbre Labyrinthe du roi aura intérêt à emporter ceci.",
                "Chiunque entri nel famigerato Labirinto del re farà bene ad averla con sé.",
                "Jeder, der das berüchtigte Königslabyrinth betritt, hat diesen besser dabei.",
                "Cualquiera que entre en el infame Laberinto del rey debería llevar esto.",
                "Recomenda-se levar esta chave ao entrar no famoso Labirinto do Rei.",
                "Лучше взять ее с собой, если направляетесь в печально известный Королевский лабиринт.",
                "任何进入臭名昭著的国王迷宫的人最好都带着它。",
                "任何進入臭名昭著的國王迷宮的人最好都帶著它。",
                "Lepiej, żeby każdy, kto wchodzi do otoczonego złą sławą Królewskiego Labiryntu, miał ją ze sobą.",
                "王の迷路に入る者は\r\nこれを持ってくるべき",
                "악명 높은 왕의 미로로 들어간다면 챙기는 것이 좋습니다"
           ));
            // Row 83; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questLeatherPouch",
                "Egy kicsi de teljes bőrzacskó, tartalma ismeretlen.",
                "Une petite bourse en cuir remplie ; qui sait ce qu'elle contient.",
                "Un sacchetto di pelle piccolo ma pieno. Il suo contenuto non è noto.",
                "Eine kleine, aber volle Ledertasche, von unbekanntem Inhalt.",
                "Un morral de cuero pequeño pero lleno; se desconoce su contenido.",
                "Algibeira de couro pequena, mas cheia de conteúdo desconhecido.",
                "Маленькая, но туго набитая неизвестно чем кожаная сумка.",
                "一个小而完整的皮囊，不知道里面装着什么。",
                "一個小而完整的皮囊，不知道裡面裝著什麼。",
                "Mała sakiewka pełna nieznanej zawartości.",
                "中に何が入っているかは\r\n分からない",
                "작지만 가득 찬 가죽 주머니입니다. 내용물은 알 수 없습니다"
           ));
            // Row 84; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questLedger",
                "Egy régi poros könyv amelyet az arany tranzakciók nyomon követésére használtak.",
                "Un vieux livre poussiéreux servant à consigner les transactions d'or.",
                "Un vecchio libro impolverato usato per tenere il conto delle transazioni in oro.",
                "Ein altes verstaubtes Buch, mit dem Goldtransaktionen verfolgt werden.",
                "Un viejo y polvoriento libro que se usa para seguir las transacciones de oro.",
                "Um livro velho e empoeirado usado para transações com ouro.",
                "Старая запыленная книга, которая нужна для записи операций с золотом.",
                "一本落满灰尘的旧书，是用来记录黄金交易的。",
                "一本落滿灰塵的舊書，是用來記錄黃金交易的。",
                "Stara i zakurzona księga używana do zapisywania transakcji złotem.",
                "コインでの売買の\r\n記録に使われていた",
                "낡아서 먼지가 가득 쌓인 책입니다. 금 거래 기록이 적혀있습니다"
           ));
            // Row 85; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questLocalMap",
                "A helyi terület részletes térképe. Nem kétséges hogy ez valakinek nagyon hasznos lenne.",
                "Une carte très détaillée de la région. Elle sera certainement très utile à quelqu'un.",
                "Una mappa dettagliata dell'area circostante. Sarà sicuramente molto utile per qualcuno.",
                "Eine sehr detaillierte Karte der örtlichen Gegend. Sie ist zweifellos nützlich für jemanden.",
                "Un mapa muy detallado de la zona local. Sin duda puede ser muy útil para alguien.",
                "Mapa bem detalhado da área local. Não há dúvidas de que isto seria útil para alguém.",
                "Подробная карта местности. Обязательно кому-нибудь пригодится.",
                "一张很详细的局部区域地图。毫无疑问，这对某人来说非常有用。",
                "一張很詳細的局部區域地圖。毫無疑問，這對某人來說非常有用。",
                "Szczegółowa mapa okolicy. Niewątpliwie komuś może się przydać.",
                "誰かの役に立ちそうな\r\n地域の詳細な地図",
                "지역을 자세히 살펴볼 수 있는 지도입니다. 누군가에게는 분명 쓸모가 있을 겁니다"
            ));
            // Row 86; plain texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questLockedBox",
                "Biztosan van valami fontos dolog ebben a kis dobozban.",
                "Cette petite boîte contient certainement quelque chose d'important.",
                "Di certo c'è qualcosa di importante in questa piccola scatola.",
                "In dieser kleinen Kiste befindet sich bestimmt etwas Wichtiges.",
                "Seguro que hay algo de gran importancia dentro de esta cajita.",
                "Certamente há algo de importante nesta caixinha.",
                "Внутри этой маленькой коробочки наверняка находится что-то важное.",
                "可以肯定的是这个小盒子里有一些重要的东西。",
                "可以肯定的是這個小盒子裡有一些重要的東西。",
                "W tym pudełeczku na pewno jest coś ważnego.",
                "大切な物が入っているはず",
                "이 작은 상자 안에 중요한 무언가가 들어있는 게 틀림없습니다"
            ));
            // Row 87; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questLoveLetter",
                "Egy mélyen személyes és szentimentális levél, jobb ha olvasatlanul hagyjuk.",
                "Une lettre profondément personnelle et affectueuse, mais qui n'a jamais trouvé son destinataire.",
                "Una lettera molto personale e romantica, meglio evitare di leggerla.",
                "Ein sehr persönlicher und sentimentaler Brief, der am besten ungelesen bleibt.",
                "Una carta muy personal y sensiblera, será mejor no leerla.",
                "Uma carta muito pessoal e sentimental — é melhor nem ler.",
                "Очень личное сентиментальное письмо. Лучше его не читать.",
                "这是一封非常私人和伤感的信，最好不要读。",
                "這是一封非常私人和傷感的信，最好不要讀。",
                "Bardzo osobisty i uczuciowy list, którego lepiej nie czytać.",
                "かなり個人的、\r\n読まない方がいいだろう",
                "매우 사적이면서 감정이 담긴 편지입니다. 읽어보지 않는 게 좋겠습니다"
            ));
            // Row 88; plain texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questMysteriousPotion",
                "A lezárt üvegben egy titokzatos folyadék lötyög.",
                "Un liquide mystérieux clapote dans cette bouteille fermée.",
                "In questa bottiglia sigillata è contenuto un liquido misterioso.",
                "Eine mysteriöse Flüssigkeit schwappt in dieser versiegelten Flasche.",
                "Hay un líquido misterioso chapoteando en esta botella sellada.",
                "Este frasco lacrado contém um líquido misterioso.",
                "В этой запечатанной бутылке плещется загадочная жидкость.",
                "神秘的液体在这个密封的瓶子里晃动。",
                "神秘的液體從這個密封的瓶子裡晃動。",
                "Tajemniczy płyn chlupocze w zapieczętowanej butli.",
                "内容は謎だ",
                "수수께끼의 액체가 밀봉된 병 안에서 찰랑거립니다"
            ));
            // Row 89; the 1 is literal text in every column, not a format item.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questPartyLife",
                "Növeli az életkészletet 1-gyel.",
                "Le total de vie augmente de 1.",
                "Aumenta il totale delle vite di 1.",
                "Erhöht den Lebensvorrat um 1.",
                "Aumenta la Reserva de vida en 1.",
                "O Reservatório de Vida aumenta em 1.",
                "Повышает жизненную силу на 1.",
                "生命池提高1 。",
                "生命池提高1 。",
                "Zwiększa liczbę żyć o 1.",
                "+１ライフ",
                "생명이 1 증가합니다"
            ));

            // Row 90; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questSealedLetter",
                "Hivatalosnak tűnő levél, viaszpecséttel lepecsételve.",
                "Une lettre officielle, cachetée par un sceau de cire.",
                "Una lettera dall'aria ufficiale, con un sigillo in ceralacca.",
                "Ein offiziell aussehender Brief, mit einem Wachssiegel versehen.",
                "Parece una carta oficial, con un sello lacrado.",
                "Carta de aparência oficial, com selo de cera carimbado.",
                "Официальное письмо, запечатанное воском.",
                "一封看起来很正式的信件，盖有蜡封。",
                "一封看起來很正式的信件，蓋有蠟封。",
                "Oficjalny list z woskową pieczęcią.",
                "封ろうが押された\r\n公的な手紙",
                "밀랍으로 봉한 걸 보면 공적인 편지 같습니다"
            ));
            // Row 91; plain texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questSealedScroll",
                "A királyi pecséttel ellátott tekercs.",
                "Un parchemin marqué du sceau royal.",
                "Una pergamena con il sigillo reale.",
                "Eine Schriftrolle mit dem königlichen Siegel.",
                "Un pergamino con el sello real.",
                "Pergaminho com um selo real.",
                "Свиток с королевской печатью.",
                "一个有皇家印章的卷轴。",
                "一個有皇家印章的捲軸。",
                "Zwój z królewską pieczęcią.",
                "王家の印章がある巻き物",
                "귀족의 문양으로 봉한 두루마리입니다"
            ));
            // Row 92; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questShovel",
                "Nemrégiben friss szennyeződéssel és az elhasználódás jeleivel borítva., ez az ásó már jobb napokat is látott.",
                "Cette pelle couverte de terre fraîche et pleine de marques d'usure n'est plus toute neuve.",
                "Recentemente imbrattata di terra fresca e sfoggiante segni di usura, questa vanga ha visto giorni migliori.",
                "Zeigt Zeichen von Abnutzung und wurde erst vor kurzem mit frischer Erde beschmutzt. Diese Schaufel hat schon bessere Tage gesehen.",
                "Esta pala ha visto días mejores, está cubierta con tierra fresca y muestra signos de desgaste.",
                "Coberta de sujeira recente e mostrando sinais de deterioração, esta pá já teve dias melhores.",
                "Когда-то и эта лопата была новой, а сейчас она покрыта свежей грязью и явно не раз побывала в деле.",
                "上面有结块的新鲜泥土，有磨损破坏的痕迹，这把铲子以前肯定比现在好些。",
                "上面有結塊的新鮮泥土，有磨損破壞的痕跡，這把鏟子以前肯定比現在好些。",
                "Widać ślady zużycia i świeżej ziemi: ta łopata najlepsze dni ma już za sobą.",
                "最近使われた形跡があり、\r\nボロくなってきている",
                "먼지가 달라붙은 흔적과 마모된 부분을 보면 이 삽도 한창이던 시절이 있었던 모양입니다"
            ));
            // Row 93; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questSupplyList",
                "Egy kis főkönyv a készletek listájával.",
                "Un petit carnet contenant une liste de provisions.",
                "Una lista di provviste.",
                "Ein kleiner Lieferschein mit einer Liste an Vorräten.",
                "Un pequeño registro con una lista de suministros.",
                "Livro de registros com uma lista de suprimentos.",
                "Небольшой список припасов.",
                "一个有供应品列表的小账簿。",
                "一個有供應品列表的小賬簿。",
                "Mała książka z listą zaopatrzenia.",
                "物資のリストが\r\n載った小さな元帳",
                "보급품 목록이 기록된 작은 장부입니다"
            ));
            // Row 94; short label, no format items.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_ReplenishAllFocus",
                "Feltölti az összes fókuszt",
                "Remplit toute la concentration",
                "Rigenera tutta la Concentrazione",
                "Stellt sämtlichen Fokus wieder her",
                "Recupera toda la concentración",
                "Recupera todo o foco",
                "Восполняет весь Фокус",
                "恢复所有专注值",
                "恢復所有專注值",
                "Odnawia wszystkie punkty skupienia.",
                "フォーカスを全回復",
                "집중력을 전부 회복합니다"
            ));

            // Row 95; Japanese on three lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_royalJewel",
                "Ez a rendkívül dekoratív gömb a béke és a nyugalom elsöprő érzését sugározza. Biztosan nagyszerű célja van...",
                "Cet orbe extrêmement décoratif émet un sentiment irrésistible de paix et de tranquillité. Il doit avoir un noble but...",
                "Questa sfera decorativa trasmette una travolgente sensazione di pace e tranquillità. Il suo scopo deve essere importante...",
                "Diese stark verzierte Kugel gibt ein überwältigendes Gefühl des Friedens und der Ruhe frei. Sie muss einen wichtigen Zweck haben ...",
                "Este orbe tan decorativo emite un aura embriagadora de paz y tranquilidad. Debe de tener una función importante...",
                "Este orbe altamente decorativo emite uma sensação profunda de paz e serenidade. Deve ter um grande propósito...",
                "Эта украшенная сфера дарует чувство спокойствия и умиротворения. Должно быть, у нее своя цель...",
                "这个极具装饰性的球体释放出一股势不可挡的平静与安宁之感。这东西的用途肯定不一般……",
                "這個極具裝飾性的球體釋放出一股勢不可擋的平靜與安寧之感。這東西的用途肯定不一般……",
                "Od tej pięknie zdobionej kuli bije ogromne poczucie spokoju. Musi mieć wielki cel...",
                "圧倒的な平和と静穏の\r\nオーラを放っていて\r\n特別な使い道があるはず",
                "화려하게 장식된 구슬을 보고 있으면 평화와 평온의 기운으로 휩싸이게 됩니다. 분명 어떤 큰 뜻이 있을 겁니다..."
            ));

            // Row 96; the Japanese text breaks onto two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_scrollgroupteleport",
                "Teleportálja az egész csapatot bárhová a térképen, te kis csaló.",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "マップ上でチームを\r\nどこへでもテレポートする",
                "파티원 모두를 맵 어디로든 순간이동시킵니다"
            ));

            // Row 97; several columns end in \r\n, adding a trailing line break when shown.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_scrollidentify",
                "Feltárja bármely ismeretlen tereptárgy azonosságát. A mimikák azonosítására is használható.",
                "Révèle l'identité d'un monument inconnu. Peut également être utilisé pour identifier les coffres piégés.",
                "Può rivelare l'identità di qualsiasi luogo sconosciuto. Si può usare anche per identificare le Repliche.\r\n",
                "Verrät die Identität eines unbekannten Wahrzeichens. Kann auch benutzt werden, um Mimiks zu identifizieren.\r\n",
                "Revela la identidad de cualquier lugar de referencia desconocido. También puede usarse para identificar imitaciones.\r\n",
                "Revela a identidade de qualquer marco desconhecido. Também pode identificar imitações.\r\n",
                "Помогает опознать любое неизвестное место на карте. Также может использоваться для опознания мимиков.\r\n",
                "这个卷轴可以揭示任何未知遭遇的本质，同时也可以用来鉴别某些仿制品。",
                "這個捲軸可以揭示任何未知遭遇的本質，同時也可以用來鑑別某些仿製品。",
                "Odkrywa nieznane miejsce. Można go również użyć do identyfikowania Mimików.\r\n",
                "謎のエンカウントや\r\nミミックを指摘する",
                "알려지지 않은 지형지물의 정체를 확인할 수 있습니다. 흉내 상자에게도 먹힙니다\r\n"
            ));
            // Row 98; Japanese on three lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_scrollportal",
                "Mágikus portált hoz létre a jelenlegi helyeden egy általad választott célpontra egy kis sugarú körben. (a felhasználó intelligenciája határozza meg).",
                "Créé un portail magique entre l'endroit où vous vous trouvez et la destination de votre choix dans un rayon donné (déterminé par l'intelligence de l'utilisateur).",
                "Crea un portale magico nella tua posizione attuale per una destinazione vicina a tua scelta (determinata dall'intelligenza dell'utilizzatore).",
                "Schafft ein magisches Portal an deinem aktuellen Standort zu einem Zielort deiner Wahl innerhalb eines kleinen Radius (wird von der Intelligenz des Nutzers bestimmt).",
                "Crea un portal mágico desde tu ubicación actual al destino que elijas dentro de un pequeño radio (determinado por la inteligencia de quien lo use).",
                "Cria um portal mágico na localização atual para um destino de sua escolha dentro de um pequeno raio (determinado pela inteligência do usuário).",
                "Создает рядом с вами магический портал, через который можно попасть в определенное место неподалеку (расстояние зависит от интеллекта персонажа).",
                "开启一个从当前位置通往目标位置（最大距离与智力正相关）的双向传送门。",
                "開啟一個從當前位置通往目標位置（最大距離與智力正相關）的雙向傳送門。",
                "Tworzy magiczny portal do wybranego miejsca w niewielkiej odległości (zależnej od inteligencji korzystającego ze zwoju).",
                "特定範囲内を移動できる\r\nポータルを作る\r\n（範囲は知能による）",
                "현재 위치에서 가까운 거리의 목적지까지 이어주는 마법 포털을 만듭니다 (거리는 캐릭터의 지력으로 결정됨)"
            ));
            // Row 99; Japanese on two lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_scrollpurify",
                "A megadott sugarú körön belül az összes korrupt mezőt kitisztítja az overworld térképen.",
                "Élimine toutes les cases corrompues dans un certain rayon sur la carte du monde.",
                "Libera tutti gli esagoni corrotti entro il raggio indicato sulla mappa della superficie.",
                "Räumt alle verdorbenen Sechsecke innerhalb des entsprechenden Radius auf der Oberweltkarte.",
                "Elimina todos los hexágonos corruptos dentro de un radio determinado del mapa del supramundo.",
                "Elimina todos os hexágonos corrompidos no raio especificado no mundo à superfície.",
                "Очищает все испорченные шестиугольники на карте мира в определенных пределах.",
                "可以移除世界地图上指定范围内的所有被腐蚀的地格。",
                "可以移除世界地圖上指定範圍內的所有被腐蝕的地格。",
                "Oczyszcza wszystkie pola na danym obszarze na mapie świata.",
                "マップ上で特定の範囲内の\r\n腐敗したコマを浄化する",
                "탐험 중에 일정 범위 안에 있는 오염된 블록을 모두 정화합니다"
            ));
            // Row 100; Japanese on three lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_scrollteleport",
                "Lehetővé teszi a felhasználó számára hogy egy adott távolságon belül azonnal egy üres földmezőre utazzon. (a felhasználó intelligenciája határozza meg).",
                "Permet à l'utilisateur de se rendre instantanément sur une case de terrain vide dans un rayon donné (déterminé par l'intelligence de l'utilisateur).",
                "Consente all'utilizzatore di viaggiare istantaneamente in un'area vuota entro una certa distanza (determinata dall'intelligenza dell'utilizzatore).",
                "Ermöglicht dem Nutzer, sofort zu einem leeren Landsechseck innerhalb einer vorgegeben Entfernung zu reisen (wird von der Intelligenz des Nutzers bestimmt).",
                "Permite a quien lo use viajar instantáneamente a un hexágono de tierra vacío dentro de una distancia específica (determinada por la inteligencia de quien lo use).",
                "Permite que o usuário viaje instantaneamente para um hexágono vazio dentro de certa distância (determinada pela inteligência do usuário).",
                "С его помощью игрок может мгновенно переместиться на определенное расстояние (зависящее от интеллекта персонажа).",
                "允许用户立即移动到给定距离内（取决于用户的智力）的空地六边格。",
                "允許用戶立即移動到給定距離內（取決於用戶的智力）的空地六邊格。",
                "Pozwala użytkownikowi na teleportację do pustego pola ziemi w pewnej odległości (zależnej od inteligencji korzystającego ze zwoju).",
                "特定の範囲内を\r\n瞬間移動できる\r\n（範囲は知能による）",
                "캐릭터를 일정 거리 내에 있는 빈 육지 블록으로 순식간에 이동시킵니다 (거리는 캐릭터의 지력으로 결정됨)"
            ));
            // Row 101; Japanese on three lines.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_scrollvision",
                "Eltávolítja a felhőket és megtalálja az összes rejtett helyet a megadott sugarú körben a világ feletti térképen.",
                "Dissipe les nuages et révèle tous les lieux cachés situés dans un certain rayon sur la carte du monde.",
                "Rimuove le nuvole e trova tutti i luoghi nascosti entro il raggio indicato sulla mappa della superficie.",
                "Entfernt Wolken und findet alle versteckten Orte innerhalb des entsprechenden Radius auf der Oberweltkarte.",
                "Elimina las nubes y encuentra todas las ubicaciones ocultas dentro de un radio determinado del mapa del supramundo.",
                "Remove nuvens e encontra todos os locais escondidos no raio especificado no mundo à superfície.",
                "Разгоняет тучи и обнаруживает все скрытые места на карте мира в определенных пределах.",
                "可以移除世界地图上指定范围内的所有云雾，同时显示隐藏地点。",
                "可以移除世界地圖上指定範圍內的所有云霧，同時顯示隱藏地點。",
                "Usuwa chmury i odkrywa wszystkie ukryte miejsca na danym obszarze na mapie świata.",
                "マップ上で特定の範囲内の\r\n雲を取り除いて、隠された\r\n場所を明らかにする",
                "탐험 중에 사용하면 일정 거리 내에 구름이 모두 걷히고 숨겨진 장소가 드러납니다"
            ));

            // Row 102, the first of three targeting labels (102 to 104).
            Rows.Add(new TextItemsDescriptionRow(
                "STR_TargetsAllEnemies",
                "Minden ellenséget célba vesz",
                "Cible tous les ennemis",
                "Bersaglia tutti i nemici",
                "Visiert alle Gegner an",
                "Apunta a todos los enemigos",
                "Mira em todos os inimigos",
                "Действует против всех врагов",
                "以所有敌人为目标",
                "以所有敵人為目標",
                "Cel: wszyscy przeciwnicy",
                "全敵をターゲットにする",
                "모든 적을 대상으로 합니다"
            ));
            // Row 103; short label.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_TargetsEntireParty",
                "Célpontok fél",
                "Cible le groupe",
                "Bersaglia il gruppo",
                "Visiert Gruppe an",
                "Apunta al grupo",
                "Mira o grupo",
                "Действует против группы",
                "以己方全队为目标",
                "以己方全隊為目標",
                "Cel: drużyna",
                "チームをターゲットにする",
                "파티를 대상으로 합니다"
            ));
            // Row 104; short label.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_TargetsSingleEnemy",
                "Egyetlen ellenséget céloz meg",
                "Cible un seul ennemi",
                "Bersaglia un solo nemico",
                "Visiert einen Gegner an",
                "Apunta a un enemigo",
                "Mira um inimigo",
                "Действует против одного врага",
                "以单个敌人为目标",
                "以單個敵人為目標",
                "Cel: pojedynczy przeciwnik",
                "敵１体をターゲットにする",
                "단일 적을 대상으로 합니다"
            ));
            // Row 105; {0} comes at the end of each text, so 2 gives "...Alle Werte vermindert:
            // 2", and the Hungarian, Russian, Chinese, Polish and Korean texts use \r\n\r\n,
            // leaving a blank line before it.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_townTeleport",
                "Ez a tárgy azonnali utazást biztosít egy közeli városba de jelentős költségekkel jár.\r\n\r\nMinden statisztikát megbüntettek {0}",
                "Cet objet permet un voyage rapide vers un village proche mais à un coût élevé.\r\nTous les attributs pénalisés de {0}",
                "Questo oggetto consente di teletrasportarsi immediatamente in una città vicina, ma a caro prezzo.\r\nPenalizzazione di tutte le statistiche: {0}",
                "Dieser Gegenstand bietet eine sofortige Reise zu einer Stadt in der Nähe, aber zu beträchtlichen Kosten.\r\nAlle Werte vermindert: {0}",
                "Este objeto permite viajar de forma instantánea a una ciudad cercana, pero a un coste sustancial.\r\nTodos los valores penalizados {0}",
                "Por um custo significativo, este item fornece uma viagem instantânea a uma aldeia próxima.\r\nTodos os atributos penalizados em {0}",
                "Этот предмет позволит мгновенно перенестись в ближайший город, но за это придется дорого заплатить.\r\n\r\nШтраф в {0} ко всем характеристикам",
                "这件物品能够让你立刻前往附近的城镇，但成本不低。\r\n\r\n所有属性惩罚{0}",
                "這件物品能夠讓你立刻前往附近的城鎮，但成本不低。\r\n\r\n所有屬性懲罰{0}",
                "Ten przedmiot zapewnia natychmiastową podróż do pobliskiego miasta, ale odbywa się to znacznym kosztem.\r\n\r\nWszystkie statystyki otrzymują karę {0}",
                "前に訪れた町に瞬間移動\r\nできるがすべての能力値が\r\n{0}低下する",
                "이 아이템을 사용하면 바로 근처 마을로 이동할 수 있습니다. 하지만 엄청난 비용을 치러야 하죠\r\n\r\n모든 스탯이 {0} 감소합니다"
            ));
            // Row 106; short label.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_UsedAsCombatAction",
                "Harci akcióként használatos",
                "Compte comme une action de combat",
                "Utilizzato come azione di combattimento",
                "Als Kampfaktion nutzbar",
                "Se usa como una acción de combate",
                "Usado como ação de combate",
                "Использовано в качестве боевого действия",
                "将作为战斗动作来使用",
                "將作為戰鬥動作來使用",
                "Używane jako akcja walki",
                "アクションとして使われる",
                "전투 행동으로 사용됩니다"
            ));
            // Row 107; short label.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_UsesCombatTurn",
                "Felhasználása egy harci kört igényel",
                "Utilise tout le tour de combat",
                "Utilizza turno di combattimento completo",
                "Dauert einen ganzen Kampfzug",
                "Usa un turno de combate completo",
                "Usa o turno de combate por completo",
                "Использует полный боевой разворот",
                "消耗完整战斗回合",
                "消耗完整戰鬥回合",
                "Zużywa pełną turę walki",
                "ターンをまるごと使う",
                "전투 턴을 완전히 사용합니다"
            ));

            // Row 108, placed after row 107 in both the enum and this constructor, which keeps
            // every earlier index unchanged; new rows fit in the same way, at the end of both.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_jadeStone",
                "Ez bizonyára tisztességes árat érne a piacon.",
                "On pourrait sûrement en tirer un bon prix sur le marché.",
                "Con questo si può senz'altro incassare un bel gruzzolo al mercato.",
                "Das würde auf dem Markt sicher einen netten Preis erzielen.",
                "Seguro que esto se vendería por una buena cantidad en el mercado.",
                "Certamente isto renderia uma boa grana no mercado.",
                "За это на рынке наверняка неплохо заплатят.",
                "这东西在市场上一定能卖个好价钱。",
                "這東西在市場上一定能賣個好價錢。",
                "Na rynku na pewno ktoś za niego sowicie zapłaci.",
                "きっとお店で良い値が\r\n 付くだろう",
                "분명 시장에서 좋은 가격을 받을 수 있을 겁니다"
           ));
            // Row 109; {0} takes the boost amount, so 2 gives "Erhöht vorübergehend alle Werte um
            // 2".
            Rows.Add(new TextItemsDescriptionRow(
                "STR_conHotDog",
                "Ideiglenesen növelje az összes statisztikát {0}",
                "Augmente temporairement tous les attributs de {0}",
                "Potenzia temporaneamente tutte le statistiche di {0}",
                "Erhöht vorübergehend alle Werte um {0}",
                "Potencia todos los valores de forma temporal en {0}",
                "Reforça em {0} temporariamente todos os atributos",
                "Временное повышение всех параметров на {0}",
                "暂时性提高所有属性{0}",
                "暫時性提高所有屬性{0}",
                "Tymczasowo zwiększa wszystkie statystyki o {0}",
                "全ステータスに{0}の時限ブースト",
                "모든 능력치를 일시적으로 {0} 증가"
           ));
            // Row 110; plain texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questLeagueInvitation",
                "A hőn áhított meghívás a premier gladiátor ligába! Általában az utolsó tárgy amit az emberek kapnak.",
                "Une invitation des plus convoitée pour la plus importante ligue de gladiateurs ! Par pure coïncidence, c'est souvent le dernier objet que l'on reçoit.",
                "Un invito ambitissimo alla premier league fra gladiatori! Per caso, spesso è l'ultimo oggetto ricevuto dall'invitato.",
                "Eine höchst begehrte Einladung in die erste Gladiatorenliga! Zufälligerweise oft der letzte Gegenstand, den jemand erhält.",
                "¡Una invitación de lo más codiciada para estrenarse en la liga de gladiadores superior! Casualmente, es el último objeto que se recibe.",
                "Convite altamente cobiçado para a primeira liga de gladiadores! Coincidentemente, o último item que alguém costuma receber.",
                "Многие мечтают получить приглашение в премьер-лигу гладиаторов! По странному совпадению, зачастую это последнее приглашение в жизни человека.",
                "一份梦寐以求的顶级角斗联赛邀请！巧的是，这通常是有些人收到的最后一件物品。",
                "一份夢寐以求的頂級格鬥士聯賽邀請！巧的是，這通常是有些人收到的最後一件物品。",
                "Upragnione zaproszenie do elitarnej ligi gladiatorów często otrzymują tylko wybrani.",
                "誰もが熱望するプレミア剣闘士リーグへの招待状！偶然にも、最後まで残る余り物のアイテムでもある。",
                "프리미어 검투사 리그 초대장입니다! 우연히도 마지막 남은 초대장이라고 합니다."
            ));
            // Row 111; plain texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questCaseFile",
                "Durván rajzolt firkák és egy közelmúltbeli bűncselekményre vonatkozó információ gyűjteménye.",
                "Une collection de gribouillis grossiers et d'informations à propos d'un crime récent, des gribouillis surtout.",
                "Una collezione di scarabocchi approssimativi e informazioni riguardo un crimine recente, ma per lo più scarabocchi.",
                "Eine Sammlung grob gezeichneter Kritzeleien und Informationen zu einem kürzlich verübten Verbrechen, aber hauptsächlich Kritzeleien.",
                "Un conjunto de garabatos dibujados toscamente e información relativa a un crimen reciente, pero son garabatos en su mayoría.",
                "Coleção de rabiscos grosseiros e informações pertencentes a um crime recente, mas na maioria são rabiscos mesmo.",
                "Коллекция смешных рисунков и данных о недавнем преступлении. Смешных рисунков гораздо больше.",
                "一组乱画的涂鸦和信息，与最近的犯罪有关，但大部分都是涂鸦。",
                "一組亂畫的塗鴉和信息，與最近的犯罪有關，但大部分都是塗鴉。",
                "Papier pokrywają prostackie bazgroły i informacje dotyczące niedawno popełnionej zbrodni, ale głównie bazgroły.",
                "最近の犯罪に関する情報を含む走り書きですが、ほとんどがただの落書きです。",
                "엉성한 낙서와 최근 발생한 범죄 관련 정보가 약간 있습니다. 대체로는 낙서입니다."
            ));
            // Row 112; plain texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questStrangeRelic",
                "Ismeretlen eredetű, szokatlan kinézetű ereklye.",
                "Une relique d'origine inconnue à l'apparence inhabituelle.",
                "Una reliquia dall'aspetto insolito e dall'origine sconosciuta.",
                "Ein ungewöhnlich aussehendes Relikt unbekannter Herkunft.",
                "Una reliquia de aspecto inusual y de origen desconocido.",
                "Relíquia de aparência incomum e origem desconhecida.",
                "Необычная реликвия неизвестного происхождения.",
                "看起来非同寻常的圣物，且来历不明。",
                "看起來非同尋常的遺跡，且來歷不明。",
                "Nietypowo wyglądająca relikwia nieznanego pochodzenia.",
                "出自不明の異形の遺物。",
                "정체를 알 수 없는 독특한 유물입니다."
            ));
            // Row 113; its texts are the same as row 114's.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questParchedRelic",
                "Ez az ereklye valamilyen módon kapcsolódik a zajló ősi rituáléhoz és lehet hogy ez a kulcs annak megállításához.",
                "Cette relique est liée à l'ancien rituel et pourrait permettre d'y mettre fin.",
                "Questa reliquia è in qualche modo collegata all'antico rituale che sta avendo luogo, e potrebbe essere la chiave per interromperlo.",
                "Dieses Relikt hängt irgendwie mit dem uralten Ritual zusammen, das stattfindet, und könnte der Schlüssel dazu sein, es zu stoppen.",
                "Parece ser que esta reliquia está relacionada con el ritual antiguo que se está llevando a cabo y puede que sea la clave para detenerlo.",
                "Esta relíquia está de alguma forma relacionada a um antigo ritual e pode ser a chave para impedi-lo.",
                "Эта реликвия как-то связана с древним ритуалом и возможно, поможет его остановить.",
                "此文物应该跟古老的仪式有关，这也许是阻止仪式的关键。",
                "此遺跡應該跟古老的儀式有關，這也許是阻止儀式的關鍵。",
                "Relikwia prawdopodobnie jest związana z trwającym starożytnym rytuałem i może być kluczem do jego udaremnienia.",
                "この遺物は、執り行われている古代の儀式に関係しているようで、それを止める鍵になるかもしれません。",
                "이 유물은 지금 진행 중인 고대 의식과 연관되어 있으며 의식을 막는 열쇠일지도 모릅니다."
            ));
            // Row 114; same texts as row 113.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questVolcanicRelic",
                "Ez az ereklye valamilyen módon kapcsolódik a zajló ősi rituáléhoz és lehet hogy ez a kulcs annak megállításához.",
                "Cette relique est liée à l'ancien rituel et pourrait permettre d'y mettre fin.",
                "Questa reliquia è in qualche modo collegata all'antico rituale che sta avendo luogo, e potrebbe essere la chiave per interromperlo.",
                "Dieses Relikt hängt irgendwie mit dem uralten Ritual zusammen, das stattfindet, und könnte der Schlüssel dazu sein, es zu stoppen.",
                "Parece ser que esta reliquia está relacionada con el ritual antiguo que se está llevando a cabo y puede que sea la clave para detenerlo.",
                "Esta relíquia está de alguma forma relacionada a um antigo ritual e pode ser a chave para impedi-lo.",
                "Эта реликвия как-то связана с древним ритуалом и возможно, поможет его остановить.",
                "此文物应该跟古老的仪式有关，这也许是阻止仪式的关键。",
                "此遺跡應該跟古老的儀式有關，這也許是阻止儀式的關鍵。",
                "Relikwia prawdopodobnie jest związana z trwającym starożytnym rytuałem i może być kluczem do jego udaremnienia.",
                "この遺物は、執り行われている古代の儀式に関係しているようで、それを止める鍵になるかもしれません。",
                "이 유물은 지금 진행 중인 고대 의식과 연관되어 있으며 의식을 막는 열쇠일지도 모릅니다."
            ));
            // Row 115; plain texts.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_questAncientRelic",
                "Az utolsó ereklye amely az ősi rituálé megállításához szükséges.",
                "La relique ultime nécessaire pour mettre fin à l'ancien rituel.",
                "L'ultima reliquia necessaria per fermare l'antico rituale.",
                "Das letzte notwendige Relikt, um das uralte Ritual zu beenden.",
                "La reliquia definitiva necesaria para ponerle fin al ritual antiguo.",
                "A relíquia final necessária para impedir o antigo ritual.",
                "Последняя реликвия, которая поможет остановить древний ритуал.",
                "阻止古老仪式所需的最终文物。",
                "需要將其用來阻止古老儀式的最終遺跡。",
                "Aby udaremnić starożytny rytuał, potrzebujesz ostatniej relikwii.",
                "最後の遺物は、古代の儀式を止めるために必要となる。",
                "고대 의식을 막기 위한 마지막 유물입니다."
            ));

            // Row 116; short label.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_ProtectiveShield",
                "Védőgátat hoz létre",
                "Crée une barrière protectrice",
                "Crea una barriera protettiva.",
                "Erzeugt eine Schutzbarriere",
                "Crea una barrera protectora.",
                "Cria uma barreira protetora",
                "Создает защитный барьер",
                "建造保护屏障",
                "建造保護屏障",
                "Tworzy barierę ochronną",
                "防御バリアを作り出す",
                "보호막을 생성합니다"
            ));
            // Row 117, the last row and the one rowIds.STR_herbPanax1 resolves to; {0} takes the
            // poison amount cured, so 3 gives the Japanese text with "3" in its second line.
            Rows.Add(new TextItemsDescriptionRow(
                "STR_herbPanax1",
                "Használd ezt a gyógynövényt gyógyításhoz {0} méregre, vérzésre, betegségre, és minden elemi hatásra.",
                "Utilisez cette herbe pour guérir {0} poison, les saignements, les maladies et tous les effets élémentaires.",
                "Usa quest’erba per curare {0} Veleno, Sanguinamento, Infermità e tutti gli effetti elementali.",
                "Benutze dieses Kraut, um {0} Gift, Blutung, Erkrankt und alle Elementareffekte zu kurieren.",
                "Usa esta hierba para curar {0} de veneno, sangrado, infectado y todos los efectos elementales.",
                "Use esta erva para remover {0} veneno, sangramento, empesteado e todos os efeitos elementais.",
                "Эта трава исцеляет {0} отравления, кровотечения, болезнь и все стихийные повреждения.",
                "使用这种草药可以治愈 {0} 中毒、流血、染疫和元素伤害带来的效果。",
                "使用這種草藥可以治愈 {0} 中毒、流血、染疫和元素傷害帶來的效果。",
                "Użyj tego zioła, by wyleczyć trucizny ({0}), krwawienie, choroba i wszystkie efekty żywiołowe.",
                "デバフをすべて回復する\r\n（毒盛は{0}滴のみ）",
                "사용하면 {0} 중독과 출혈, 질병 모든 원소 관련 증상이 치료됩니다"
            ));
        }

        /// <summary>
        /// Looks up a row by name and returns it as IGoogle2uRow. Enum.Parse is case-sensitive in
        /// this overload: "STR_coins" yields 15 and returns Rows[15], while "str_coins" throws and
        /// the method returns null. A numeric string also parses, so "3" returns the STR_boatC row.
        /// </summary>
        public IGoogle2uRow GetGenRow(string in_RowString) {
            // Stays null unless both the parse and the list index succeed.
            IGoogle2uRow row_return = null;
            try {
                // A null name throws ArgumentNullException and a number past the end, such as
                // "500", makes the list indexer throw ArgumentOutOfRangeException; both derive
                // from ArgumentException, so the catch below also turns them into a null result.
                row_return = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
            } catch (System.ArgumentException) { }
            // Callers must check for null, which signals an unknown name, a null name or an index
            // outside Rows.
            return row_return;
        }

        /// <summary>
        /// Looks up a row by enum value with no parsing; the value is cast to int and used as the
        /// list index, so rowIds.STR_herbPanax1 (117) returns the last row. The row object converts
        /// implicitly to IGoogle2uRow.
        /// </summary>
        public IGoogle2uRow GetGenRow(rowIds in_RowID) {
            // Stays null if the lookup throws and the catch below runs.
            IGoogle2uRow row_return = null;
            try {
                // Valid only because the constructor adds rows in rowIds order.
                row_return = Rows[(int)in_RowID];
            } catch (System.Collections.Generic.KeyNotFoundException ex) {
                // Concatenating the enum value calls its ToString, so a logged message starts with
                // the member's name, or with its number for a value that has no member.
                UnityEngine.Debug.LogError(in_RowID + " not found: " + ex.Message);
            }
            return row_return;
        }

        /// <summary>
        /// Same lookup as the enum overload of GetGenRow, typed as TextItemsDescriptionRow so
        /// callers need no cast to reach the row's own members.
        /// </summary>
        public TextItemsDescriptionRow GetRow(rowIds in_RowID) {
            // Stays null if the lookup throws and the catch below runs.
            TextItemsDescriptionRow row_return = null;
            try {
                // Index equals the member's declared position: rowIds.STR_coins gives Rows[15].
                row_return = Rows[(int)in_RowID];
            } catch (System.Collections.Generic.KeyNotFoundException ex) {
                // Logs the member name and the exception message, then falls through to return
                // null.
                UnityEngine.Debug.LogError(in_RowID + " not found: " + ex.Message);
            }
            return row_return;
        }

        /// <summary>
        /// Same parsing path as the string overload of GetGenRow, but typed as
        /// TextItemsDescriptionRow; an unknown, null or out-of-range name returns null without
        /// logging.
        /// </summary>
        public TextItemsDescriptionRow GetRow(string in_RowString) {
            // Stays null unless both the parse and the list index succeed.
            TextItemsDescriptionRow row_return = null;
            try {
                // Enum.Parse returns an object, so it is cast to int before indexing Rows, e.g.
                // "STR_boatE" gives 5.
                row_return = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
            } catch (System.ArgumentException) { }
            // Null here means the name did not resolve to a row.
            return row_return;
        }

        /// <summary>
        /// Holds the single instance; it is private to the outer class, and its own field is
        /// internal, so the table is reached from other code only through Instance.
        /// </summary>
        class NestedTextItemsDescription {
            /// <summary>
            /// An explicit static constructor stops the runtime from marking the class
            /// beforefieldinit, so the instance field below is initialized when the class is first
            /// touched through Instance and not earlier.
            /// </summary>
            static NestedTextItemsDescription() { }
            /// <summary>
            /// The runtime runs this initializer once per application domain, so the 118 rows are
            /// built once and shared by every caller.
            /// </summary>
            internal static readonly TextItemsDescription instance = new TextItemsDescription();
        }

    }
}
