/*
 * Holds one table of enemy display names, built once and shared through the Instance property. The
 * private constructor fills Rows with 376 TextEnemyRow entries, each holding a key followed by
 * twelve translated names, and the enum rowIds numbers the same keys 0 to 375 in the same order.
 * Callers find a row either by enum member, which is cast to int and used directly as the list
 * index, or by key string, which Enum.Parse first turns into that member. The lookup methods never
 * compare keys, so the enum order, the rowNames order and the order of the Rows.Add calls must
 * stay aligned. A string that names no member returns null instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u {
/// <summary>
/// A sealed class with a private constructor, so the object built by NestedTextEnemy is the only
/// instance there can be. It implements IGoogle2uDB. The two GetGenRow overloads return rows typed
/// as the IGoogle2uRow interface, and the two GetRow overloads return the concrete TextEnemyRow.
/// Both pairs read the same Rows list in the same way.
/// </summary>
public sealed class TextEnemy : IGoogle2uDB {
	/// <summary>
	/// Each member has no explicit value, so it takes its position in this list, starting at 0 and
	/// rising by one. Every lookup casts the member to int and indexes Rows with it, so member k
	/// must name the row added k-th in the constructor. For example, STR_banditA is 4,
	/// GetRow(rowIds.STR_banditA) reads Rows[4], and that slot holds the row whose key is
	/// "STR_banditA". Reordering, inserting or removing a member here renumbers every member after
	/// it unless Rows is changed in exactly the same way.
	/// </summary>
	public enum rowIds {
		/// <summary>
		/// Value 0 points to the first Rows.Add in the constructor. Any new member placed above
		/// this one would shift every existing value up by one and make each enum lookup return the
		/// row before the intended one.
		/// </summary>
		STR_acidBlobA,	//0
		STR_acidBlobB,	//1
		STR_assassinA,	//2
		STR_assassinB,	//3
		/// <summary>
		/// STR_banditA through STR_banditH take the values 4 to 11. The letter suffix has no
		/// numeric meaning: STR_banditE is 8 only because eight members, four of them bandits, come
		/// before it.
		/// </summary>
		STR_banditA,	//4
		STR_banditB,	//5
		STR_banditC,	//6
		STR_banditD,	//7
		STR_banditE,	//8
		STR_banditF,	//9
		STR_banditG,	//10
		STR_banditH,	//11
		STR_bardA,	//12
		STR_bardB,	//13
		STR_bardC,	//14
		STR_batA,	//15
		STR_batB,	//16
		STR_batC,	//17
		STR_bearA,	//18
		STR_bearB,	//19
		STR_bearC,	//20
		STR_bearmanA,	//21
		STR_bearmanB,	//22
		STR_beastmanA,	//23
		/// <summary>
		/// Like most of the first part of the enum, the beastman members follow alphabetical order,
		/// and their values come from that written order. Adding a new beastman here to keep the
		/// list sorted would renumber every later member, including the jungle, desert and warrior
		/// entries near the end.
		/// </summary>
		STR_beastmanB,	//24
		STR_beastmanC,	//25
		STR_beastmanD,	//26
		STR_beeA,	//27
		STR_beeB,	//28
		STR_beholderA,	//29
		STR_beholderB,	//30
		STR_birdA,	//31
		STR_bisonA,	//32
		STR_bisonB,	//33
		/// <summary>
		/// STR_bisonUndead is 34. The member after it, STR_bisonUndeadEasy, is 35 and has its own
		/// slot and its own row even though the row text is the same. Code that picks between the
		/// two gets two distinct TextEnemyRow objects.
		/// </summary>
		STR_bisonUndead,	//34
		STR_bisonUndeadEasy,	//35
		STR_boomerA,	//36
		STR_catmageA,	//37
		STR_catmageB,	//38
		STR_chaosBeast,	//39
		STR_chaosHound,	//40
		STR_clamA,	//41
		STR_clamB,	//42
		STR_crabA,	//43
		STR_crabB,	//44
		STR_crabC,	//45
		STR_crabD,	//46
		STR_cragFire,	//47
		STR_cragHulk,	//48
		STR_cragIce,	//49
		STR_cragLightning,	//50
		STR_crowA,	//51
		STR_crowB,	//52
		STR_crowC,	//53
		STR_cubeA,	//54
		STR_cubeB,	//55
		/// <summary>
		/// STR_cubeBossD is 56 and sits between STR_cubeB and STR_cubeC because it sorts there by
		/// name, not because of any grouping by difficulty. Its value depends only on where it is
		/// written.
		/// </summary>
		STR_cubeBossD,	//56
		STR_cubeC,	//57
		STR_cubeD,	//58
		STR_cubeE,	//59
		STR_cultistA,	//60
		STR_cultistA2,	//61
		STR_cultistA3,	//62
		STR_cultistB,	//63
		/// <summary>
		/// The digit and letter suffixes in the cultist names, such as Boss1, Boss2 and Boss2B, are
		/// part of the member names and not indexes. STR_cultistBoss1 is 64, STR_cultistBoss2 is 65
		/// and STR_cultistBoss2B is 66.
		/// </summary>
		STR_cultistBoss1,	//64
		STR_cultistBoss2,	//65
		STR_cultistBoss2B,	//66
		STR_cultistBossA,	//67
		STR_cultistC,	//68
		STR_cultistC2,	//69
		STR_cultistC3,	//70
		STR_cultistCB,	//71
		STR_cultistCB2,	//72
		STR_cultistCB3,	//73
		STR_cultistD,	//74
		STR_cultistD2,	//75
		STR_cultistD3,	//76
		STR_cultistE,	//77
		STR_cyclopsA,	//78
		STR_cyclopsB,	//79
		STR_cyclopsC,	//80
		STR_deathknightA,	//81
		STR_deathknightB,	//82
		STR_deathknightC,	//83
		/// <summary>
		/// STR_deathknightDboss is 84. The string lookups compare case through Enum.Parse(Type,
		/// string), so "STR_deathknightDBoss", written with a capital B, names no member and
		/// returns null.
		/// </summary>
		STR_deathknightDboss,	//84
		STR_demonA,	//85
		STR_demonB,	//86
		STR_demonC,	//87
		STR_demonD,	//88
		STR_demonE,	//89
		STR_devilA,	//90
		STR_devilB,	//91
		STR_dragonflyA,	//92
		STR_dragonflyB,	//93
		STR_dragonFrost,	//94
		STR_drownedCorpseA,	//95
		STR_druidA,	//96
		STR_druidB,	//97
		STR_drycorpseA,	//98
		STR_drycorpseB,	//99
		STR_drycorpseC,	//100
		STR_fairyA,	//101
		STR_fairyB,	//102
		STR_fairyC,	//103
		STR_fairyD,	//104
		STR_fairyE,	//105
		STR_fairyFountain,	//106
		/// <summary>
		/// The two-digit suffix is part of the name. "STR_fishA01" parses to 107, but "STR_fishA1"
		/// names no member, so the string overloads return null for it.
		/// </summary>
		STR_fishA01,	//107
		STR_fishA02,	//108
		STR_fishA03,	//109
		STR_fishB01,	//110
		STR_fishB02,	//111
		STR_fishB03,	//112
		/// <summary>
		/// STR_fishBossA to STR_fishBossD are 113 to 116. Each has its own row even though all four
		/// rows hold the same text in every column.
		/// </summary>
		STR_fishBossA,	//113
		STR_fishBossB,	//114
		STR_fishBossC,	//115
		STR_fishBossD,	//116
		STR_fishC01,	//117
		STR_fishC02,	//118
		STR_fishD01,	//119
		STR_fishD02,	//120
		STR_foxFighter,	//121
		STR_foxFighterB,	//122
		STR_foxshamanA,	//123
		STR_frozenCorpseA,	//124
		STR_ghostA,	//125
		STR_ghostB,	//126
		STR_ghostC,	//127
		STR_ghoulA,	//128
		STR_ghoulB,	//129
		STR_goblinA,	//130
		STR_goblinB,	//131
		STR_goblinC,	//132
		STR_goblinD,	//133
		STR_goblinE,	//134
		STR_hagA,	//135
		STR_hagB,	//136
		STR_hagC,	//137
		STR_hagD,	//138
		STR_harazuelBoss1,	//139
		STR_harazuelBoss2,	//140
		STR_harazuelBoss3,	//141
		STR_harazuelBoss4,	//142
		STR_harazuelMinionB,	//143
		STR_harazuelMinionC,	//144
		STR_harazuelMinionD,	//145
		STR_hawkA,	//146
		STR_hawkB,	//147
		STR_hellhoundA,	//148
		STR_hobgoblinA,	//149
		STR_hobgoblinB,	//150
		STR_hobgoblinC,	//151
		STR_impA,	//152
		STR_impB,	//153
		STR_impC,	//154
		STR_impD,	//155
		STR_koboldA,	//156
		STR_koboldB,	//157
		STR_koboldC,	//158
		STR_krakenHead,	//159
		STR_krakenTentacle,	//160
		/// <summary>
		/// STR_krakenTentacleMirror is 161, right after STR_krakenTentacle at 160. The two rows are
		/// separate entries with identical text, so changing the name of one leaves the other
		/// unchanged.
		/// </summary>
		STR_krakenTentacleMirror,	//161
		STR_leprechaunA,	//162
		STR_leprechaunB,	//163
		STR_lichA,	//164
		STR_lichB,	//165
		STR_lizardmanA,	//166
		STR_lizardmanB,	//167
		STR_mageImpA,	//168
		STR_mageImpB,	//169
		STR_mimicA,	//170
		STR_mimicB,	//171
		STR_mimicC,	//172
		STR_mimicClamA,	//173
		STR_mindflayerA,	//174
		STR_mindflayerB,	//175
		STR_mindflayerBossA,	//176
		STR_minionScourgeB,	//177
		STR_minionScourgeC,	//178
		STR_minionScourgeC2,	//179
		STR_minionScourgeD,	//180
		STR_minionScourgeF,	//181
		STR_minionScourgeH,	//182
		STR_minionScourgeK,	//183
		STR_monkeyA,	//184
		STR_monkeyB,	//185
		STR_monkeyC,	//186
		STR_monkeyD,	//187
		STR_mummyA,	//188
		STR_mummyB,	//189
		STR_mummyBossA,	//190
		STR_mummyBossB,	//191
		STR_mummyBossC,	//192
		STR_ogreA,	//193
		STR_ogreB,	//194
		STR_ogreC,	//195
		STR_owlbearA,	//196
		STR_owlbearB,	//197
		STR_parrotA,	//198
		STR_parrotB,	//199
		STR_pirateA,	//200
		STR_pirateA03,	//201
		STR_pirateB,	//202
		STR_pirateB03,	//203
		STR_pirateC,	//204
		STR_pirateC02,	//205
		STR_pirateC03,	//206
		STR_pirateD,	//207
		STR_pirateD01,	//208
		STR_pirateE,	//209
		STR_pirateTavernGun,	//210
		STR_plantA,	//211
		STR_plantB,	//212
		STR_plantC,	//213
		STR_pufferA,	//214
		STR_pufferB,	//215
		STR_ratthiefA,	//216
		STR_ratthiefB,	//217
		STR_ratthiefC,	//218
		STR_rocA,	//219
		STR_rocB,	//220
		STR_scourgeA,	//221
		STR_scourgeB,	//222
		STR_scourgeC,	//223
		STR_scourgeD,	//224
		STR_scourgeE,	//225
		STR_scourgeF,	//226
		STR_scourgeG,	//227
		STR_scourgeH,	//228
		STR_scourgeI,	//229
		STR_scourgeK,	//230
		STR_seagullA,	//231
		STR_seagullB,	//232
		STR_seaKing,	//233
		STR_seaKingTentacleA,	//234
		STR_seaKingTentacleB,	//235
		STR_sharkBruteA,	//236
		STR_sharkBruteB,	//237
		STR_skellyA,	//238
		STR_skellyB,	//239
		STR_skellyBardA,	//240
		STR_skellyC,	//241
		STR_skellyD,	//242
		STR_skellyE,	//243
		STR_skellyF,	//244
		STR_skellyG,	//245
		STR_skellymageA,	//246
		STR_skellymageB,	//247
		STR_skellymageC,	//248
		STR_skellymageD,	//249
		STR_skellymageE,	//250
		STR_skellymageF,	//251
		STR_skullA,	//252
		STR_snowBeastA,	//253
		STR_snowBeastB,	//254
		STR_snowBeastC,	//255
		STR_snowGoblinA,	//256
		STR_snowGoblinB,	//257
		STR_snowGoblinC,	//258
		STR_snowGoblinD,	//259
		STR_snowGoblinE,	//260
		STR_snowmanA,	//261
		STR_snowmanB,	//262
		STR_spiderA,	//263
		STR_spiderB,	//264
		STR_spiderC,	//265
		STR_swampmonsterA,	//266
		STR_thiefA,	//267
		STR_thiefB,	//268
		STR_trollA,	//269
		STR_trollB,	//270
		STR_trollBossA,	//271
		STR_trollCaveA,	//272
		STR_trollCaveB,	//273
		/// <summary>
		/// STR_UnknownEnemy is 274 and stands where a case-insensitive sort of the names would
		/// place it. Because Enum.Parse(Type, string) is case-sensitive, "STR_unknownEnemy" does
		/// not match and the string lookups return null.
		/// </summary>
		STR_UnknownEnemy,	//274
		STR_vampireA,	//275
		STR_vampireB,	//276
		STR_vexor,	//277
		STR_wildmageA,	//278
		STR_wildmageB,	//279
		STR_wispA,	//280
		STR_wispB,	//281
		STR_witchA,	//282
		STR_witchB,	//283
		STR_witchC,	//284
		STR_wolfA,	//285
		STR_wolfB,	//286
		STR_wolfC,	//287
		STR_wolfD,	//288
		STR_wolfE,	//289
		STR_wolfF,	//290
		STR_wraithA,	//291
		STR_wraithB,	//292
		STR_wraithC,	//293
		STR_yetiA,	//294
		STR_yetiB,	//295
		STR_yetiBoss,	//296
		/// <summary>
		/// From STR_vexorEasy, value 297, onward the members no longer follow alphabetical order.
		/// New members have to be appended after the last one so that every existing value stays
		/// the same. Values may already be stored elsewhere as plain integers or compiled into
		/// calling code.
		/// </summary>
		STR_vexorEasy,	//297
		STR_chaosHoundEasy,	//298
		STR_scourgeJ,	//299
		STR_koboldJungleA,	//300
		STR_koboldJungleB,	//301
		STR_koboldJungleC,	//302
		STR_banditDesertA,	//303
		STR_banditDesertB,	//304
		STR_banditDesertC,	//305
		/// <summary>
		/// The warrior members are written in the order E, A, C, D, B, F, and their values follow
		/// that written order: STR_warriorE is 306 and STR_warriorA is 307. Sorting them would swap
		/// which row each one reaches.
		/// </summary>
		STR_warriorE,	//306
		STR_warriorA,	//307
		STR_warriorC,	//308
		STR_warriorD,	//309
		STR_warriorB,	//310
		STR_warriorF,	//311
		STR_golemA,	//312
		STR_golemB,	//313
		STR_golemC,	//314
		STR_golemD,	//315
		STR_snakeDesertA,	//316
		STR_snakeDesertB,	//317
		STR_snakeJungleA,	//318
		STR_snakeJungleB,	//319
		STR_snakeJungleC,	//320
		STR_mosquitoA,	//321
		STR_mosquitoB,	//322
		STR_birdJungleA,	//323
		STR_birdJungleB,	//324
		STR_plantD,	//325
		STR_plantE,	//326
		STR_plantF,	//327
		STR_plantG,	//328
		STR_scarabA,	//329
		STR_scarabB,	//330
		STR_pantherA,	//331
		STR_pantherB,	//332
		STR_jaguarA,	//333
		STR_jaguarB,	//334
		STR_monkeyJungleA,	//335
		STR_golemSandA,	//336
		STR_spiderJungleA,	//337
		STR_spiderJungleB,	//338
		STR_batJungleA,	//339
		STR_rocJungleA,	//340
		STR_skellyJungleA,	//341
		STR_cubeF,	//342
		STR_zombieJungleA,	//343
		STR_zombieJungleB,	//344
		STR_trollJungleA,	//345
		STR_minionScourgeJ,	//346
		STR_minionScourgeJ2,	//347
		STR_cockatriceA,	//348
		STR_cockatriceB,	//349
		STR_cockatriceC,	//350
		STR_bossCockatrice,	//351
		STR_minionGolemA,	//352
		STR_minionGolemB,	//353
		STR_aztecBoss,	//354
		STR_aztecBossEasy,	//355
		/// <summary>
		/// The 02 warrior members repeat the E, A, C, D, B, F order of the first warrior block at
		/// values 356 to 361. Rows holds their elite-named rows in the same sequence.
		/// </summary>
		STR_warriorE02,	//356
		STR_warriorA02,	//357
		STR_warriorC02,	//358
		STR_warriorD02,	//359
		STR_warriorB02,	//360
		STR_warriorF02,	//361
		STR_minionPanther,	//362
		STR_bossGladiator,	//363
		STR_bisonGladiator,	//364
		STR_minionHangman,	//365
		/// <summary>
		/// The underscore in STR_golemA_Lesser is part of the member name. Enum.Parse matches
		/// "STR_golemA_Lesser" to 366, and "STR_golemALesser" matches nothing.
		/// </summary>
		STR_golemA_Lesser,	//366
		STR_golemB_Lesser,	//367
		STR_golemC_Lesser,	//368
		STR_golemD_Lesser,	//369
		/// <summary>
		/// STR_warriorC02Boss is 370 and STR_warriorCBoss is the last member, at 375. They are
		/// different slots whose rows carry the same text.
		/// </summary>
		STR_warriorC02Boss,	//370
		STR_deathknightEboss,	//371
		STR_minionWraith,	//372
		STR_deathknightEbossEasy,	//373
		STR_minionWraithEasy,	//374
		/// <summary>
		/// The last member, valued 375. The enum therefore has 376 members, and the constructor
		/// must add exactly that many rows in the same order so that every member's index falls
		/// inside Rows.
		/// </summary>
		STR_warriorCBoss,	//375
	}

        /// <summary>
        /// A holder class for the shared instance. Its static field is set in an explicit static
        /// constructor, which the runtime runs at most once, on first access to the field, and runs
        /// under the type-initialisation lock. As a result, the 376 rows are built only when
        /// Instance is first read, and concurrent first reads all see the same fully built object.
        /// </summary>
        private sealed class NestedTextEnemy
        {
            /// <summary>
            /// Readonly, so it is assigned only in the static constructor below. Every later read
            /// of Instance returns this same object, and any change a caller makes to its public
            /// Rows or rowNames is visible to all other callers.
            /// </summary>
            internal static readonly TextEnemy instance;
            /// <summary>
            /// Declaring this static constructor explicitly keeps the holder type from being
            /// initialised early. The table is built on the first Instance read rather than at some
            /// earlier point the runtime chooses.
            /// </summary>
            static NestedTextEnemy()
            {
                // A nested class can call its outer class's private constructor, so this is the
                // only place a TextEnemy is created. The whole table is filled here in one
                // constructor call.
                instance = new TextEnemy();
            }
        }
	/// <summary>
	/// Reading this property triggers NestedTextEnemy's type initialisation the first time, which
	/// runs the TextEnemy constructor. Later reads just return the stored reference without
	/// rebuilding anything.
	/// </summary>
	public static TextEnemy Instance { get { return NestedTextEnemy.instance; } }

	/// <summary>
	/// The row keys as strings, in the same order as the enum, so rowNames[i] is the name of rowIds
	/// member i. For example, rowNames[4] is "STR_banditA" and rowNames[375] is "STR_warriorCBoss".
	/// It is a public mutable array on a shared instance, so a write through any reference changes
	/// it for every user.
	/// </summary>
	public string[] rowNames = {"STR_acidBlobA", "STR_acidBlobB", "STR_assassinA", "STR_assassinB", "STR_banditA", "STR_banditB", "STR_banditC", "STR_banditD", "STR_banditE", "STR_banditF", "STR_banditG", "STR_banditH", "STR_bardA", "STR_bardB", "STR_bardC", "STR_batA", "STR_batB", "STR_batC", "STR_bearA", "STR_bearB", "STR_bearC", "STR_bearmanA", "STR_bearmanB", "STR_beastmanA", "STR_beastmanB", "STR_beastmanC", "STR_beastmanD", "STR_beeA", "STR_beeB", "STR_beholderA", "STR_beholderB", "STR_birdA", "STR_bisonA", "STR_bisonB", "STR_bisonUndead", "STR_bisonUndeadEasy", "STR_boomerA", "STR_catmageA", "STR_catmageB", "STR_chaosBeast", "STR_chaosHound", "STR_clamA", "STR_clamB", "STR_crabA", "STR_crabB", "STR_crabC", "STR_crabD", "STR_cragFire", "STR_cragHulk", "STR_cragIce", "STR_cragLightning", "STR_crowA", "STR_crowB", "STR_crowC", "STR_cubeA", "STR_cubeB", "STR_cubeBossD", "STR_cubeC", "STR_cubeD", "STR_cubeE", "STR_cultistA", "STR_cultistA2", "STR_cultistA3", "STR_cultistB", "STR_cultistBoss1", "STR_cultistBoss2", "STR_cultistBoss2B", "STR_cultistBossA", "STR_cultistC", "STR_cultistC2", "STR_cultistC3", "STR_cultistCB", "STR_cultistCB2", "STR_cultistCB3", "STR_cultistD", "STR_cultistD2", "STR_cultistD3", "STR_cultistE", "STR_cyclopsA", "STR_cyclopsB", "STR_cyclopsC", "STR_deathknightA", "STR_deathknightB", "STR_deathknightC", "STR_deathknightDboss", "STR_demonA", "STR_demonB", "STR_demonC", "STR_demonD", "STR_demonE", "STR_devilA", "STR_devilB", "STR_dragonflyA", "STR_dragonflyB", "STR_dragonFrost", "STR_drownedCorpseA", "STR_druidA", "STR_druidB", "STR_drycorpseA", "STR_drycorpseB", "STR_drycorpseC", "STR_fairyA", "STR_fairyB", "STR_fairyC", "STR_fairyD", "STR_fairyE", "STR_fairyFountain", "STR_fishA01", "STR_fishA02", "STR_fishA03", "STR_fishB01", "STR_fishB02", "STR_fishB03", "STR_fishBossA", "STR_fishBossB", "STR_fishBossC", "STR_fishBossD", "STR_fishC01", "STR_fishC02", "STR_fishD01", "STR_fishD02", "STR_foxFighter", "STR_foxFighterB", "STR_foxshamanA", "STR_frozenCorpseA", "STR_ghostA", "STR_ghostB", "STR_ghostC", "STR_ghoulA", "STR_ghoulB", "STR_goblinA", "STR_goblinB", "STR_goblinC", "STR_goblinD", "STR_goblinE", "STR_hagA", "STR_hagB", "STR_hagC", "STR_hagD", "STR_harazuelBoss1", "STR_harazuelBoss2", "STR_harazuelBoss3", "STR_harazuelBoss4", "STR_harazuelMinionB", "STR_harazuelMinionC", "STR_harazuelMinionD", "STR_hawkA", "STR_hawkB", "STR_hellhoundA", "STR_hobgoblinA", "STR_hobgoblinB", "STR_hobgoblinC", "STR_impA", "STR_impB", "STR_impC", "STR_impD", "STR_koboldA", "STR_koboldB", "STR_koboldC", "STR_krakenHead", "STR_krakenTentacle", "STR_krakenTentacleMirror", "STR_leprechaunA", "STR_leprechaunB", "STR_lichA", "STR_lichB", "STR_lizardmanA", "STR_lizardmanB", "STR_mageImpA", "STR_mageImpB", "STR_mimicA", "STR_mimicB", "STR_mimicC", "STR_mimicClamA", "STR_mindflayerA", "STR_mindflayerB", "STR_mindflayerBossA", "STR_minionScourgeB", "STR_minionScourgeC", "STR_minionScourgeC2", "STR_minionScourgeD", "STR_minionScourgeF", "STR_minionScourgeH", "STR_minionScourgeK", "STR_monkeyA", "STR_monkeyB", "STR_monkeyC", "STR_monkeyD", "STR_mummyA", "STR_mummyB ", "STR_mummyBossA", "STR_mummyBossB", "STR_mummyBossC", "STR_ogreA", "STR_ogreB", "STR_ogreC", "STR_owlbearA", "STR_owlbearB", "STR_parrotA", "STR_parrotB", "STR_pirateA", "STR_pirateA03", "STR_pirateB", "STR_pirateB03", "STR_pirateC", "STR_pirateC02", "STR_pirateC03", "STR_pirateD", "STR_pirateD01", "STR_pirateE", "STR_pirateTavernGun", "STR_plantA", "STR_plantB", "STR_plantC", "STR_pufferA", "STR_pufferB", "STR_ratthiefA", "STR_ratthiefB", "STR_ratthiefC", "STR_rocA", "STR_rocB", "STR_scourgeA", "STR_scourgeB", "STR_scourgeC", "STR_scourgeD", "STR_scourgeE", "STR_scourgeF", "STR_scourgeG", "STR_scourgeH", "STR_scourgeI", "STR_scourgeK", "STR_seagullA", "STR_seagullB", "STR_seaKing", "STR_seaKingTentacleA", "STR_seaKingTentacleB", "STR_sharkBruteA", "STR_sharkBruteB", "STR_skellyA", "STR_skellyB", "STR_skellyBardA", "STR_skellyC", "STR_skellyD", "STR_skellyE", "STR_skellyF", "STR_skellyG", "STR_skellymageA", "STR_skellymageB", "STR_skellymageC", "STR_skellymageD", "STR_skellymageE", "STR_skellymageF", "STR_skullA", "STR_snowBeastA", "STR_snowBeastB", "STR_snowBeastC", "STR_snowGoblinA", "STR_snowGoblinB", "STR_snowGoblinC", "STR_snowGoblinD", "STR_snowGoblinE", "STR_snowmanA", "STR_snowmanB", "STR_spiderA", "STR_spiderB", "STR_spiderC", "STR_swampmonsterA", "STR_thiefA", "STR_thiefB", "STR_trollA", "STR_trollB", "STR_trollBossA", "STR_trollCaveA", "STR_trollCaveB", "STR_UnknownEnemy", "STR_vampireA", "STR_vampireB", "STR_vexor", "STR_wildmageA", "STR_wildmageB", "STR_wispA", "STR_wispB", "STR_witchA", "STR_witchB", "STR_witchC", "STR_wolfA", "STR_wolfB", "STR_wolfC", "STR_wolfD", "STR_wolfE", "STR_wolfF", "STR_wraithA", "STR_wraithB", "STR_wraithC", "STR_yetiA", "STR_yetiB", "STR_yetiBoss", "STR_vexorEasy", "STR_chaosHoundEasy", "STR_scourgeJ", "STR_koboldJungleA", "STR_koboldJungleB", "STR_koboldJungleC", "STR_banditDesertA", "STR_banditDesertB", "STR_banditDesertC", "STR_warriorE", "STR_warriorA", "STR_warriorC", "STR_warriorD", "STR_warriorB", "STR_warriorF", "STR_golemA", "STR_golemB", "STR_golemC", "STR_golemD", "STR_snakeDesertA", "STR_snakeDesertB", "STR_snakeJungleA", "STR_snakeJungleB", "STR_snakeJungleC", "STR_mosquitoA", "STR_mosquitoB", "STR_birdJungleA", "STR_birdJungleB", "STR_plantD", "STR_plantE", "STR_plantF", "STR_plantG", "STR_scarabA", "STR_scarabB", "STR_pantherA", "STR_pantherB", "STR_jaguarA", "STR_jaguarB", "STR_monkeyJungleA", "STR_golemSandA", "STR_spiderJungleA", "STR_spiderJungleB", "STR_batJungleA", "STR_rocJungleA", "STR_skellyJungleA", "STR_cubeF", "STR_zombieJungleA", "STR_zombieJungleB", "STR_trollJungleA", "STR_minionScourgeJ", "STR_minionScourgeJ2", "STR_cockatriceA", "STR_cockatriceB", "STR_cockatriceC", "STR_bossCockatrice", "STR_minionGolemA", "STR_minionGolemB", "STR_aztecBoss", "STR_aztecBossEasy", "STR_warriorE02", "STR_warriorA02", "STR_warriorC02", "STR_warriorD02", "STR_warriorB02", "STR_warriorF02", "STR_minionPanther", "STR_bossGladiator", "STR_bisonGladiator", "STR_minionHangman", "STR_golemA_Lesser", "STR_golemB_Lesser", "STR_golemC_Lesser", "STR_golemD_Lesser", "STR_warriorC02Boss", "STR_deathknightEboss", "STR_minionWraith", "STR_deathknightEbossEasy", "STR_minionWraithEasy", "STR_warriorCBoss"
	};
	/// <summary>
	/// Filled once by the constructor and never sorted or reindexed afterwards. The lookups depend
	/// on the position of each row matching its enum value. It is public, and a caller who inserts
	/// or removes a row shifts every later index, so enum lookups would then return a neighbouring
	/// row.
	/// </summary>
	public List<TextEnemyRow> Rows = new List<TextEnemyRow>();

	/// <summary>
	/// Appends all rows in enum order. Each Rows.Add puts its row at the current Count, so the n-th
	/// call, counting from zero, lands at index n. The trailing //n comment on each call records
	/// that index. Any added row must be appended after the last call, to match a member appended
	/// at the end of the enum.
	/// </summary>
	private TextEnemy() {
		// Each call passes the row key first and then twelve display names. The key repeats the
		// enum member's name, but the lookup methods here never read it. This row is found at
		// index 0 only because it is the first call.
		Rows.Add( new TextEnemyRow("STR_acidBlobA", "Gennyedző gombóc", "Blob purulent", "Ammasso marcescente", "Eitriger Blobb", "Masa supurante", "Bolha purulenta", "Гнойный пузырь", "腐烂黏液怪", "腐爛黏液怪", "Ropiejący Glut", "化膿性の塊", "고름 덩어리")); //0
		// The twelve name columns have the same order in every row. Judging by their text, they
		// are Hungarian, French, Italian, German, Spanish, Portuguese, Russian, simplified
		// Chinese, traditional Chinese, Polish, Japanese and Korean. A column moved in one row
		// would put that name under the wrong language for that row alone.
		Rows.Add( new TextEnemyRow("STR_acidBlobB", "Savócska", "Blob acide", "Ammasso acido", "Säureblobb", "Masa ácida", "Bolha ácida", "Кислотный пузырь", "强酸黏液怪", "強酸黏液怪", "Kwasowy Glut", "酸性の塊", "산성 덩어리")); //1
		Rows.Add( new TextEnemyRow("STR_assassinA", "Merénylő", "Assassin", "Assassino", "Assassine", "Asesina", "Assassina", "Убийца", "刺客", "刺客", "Skrytobójczyni", "暗殺者", "암살자")); //2
		Rows.Add( new TextEnemyRow("STR_assassinB", "Árnyék orgyilkos", "Assassin de l'ombre", "Assassino dell'ombra", "Schattenassassine", "Asesina sombría", "Assassina sombria", "Теневой убийца", "暗影刺客", "暗影刺客", "Skrytobójczyni Cieni", "闇の暗殺者", "그림자 암살자")); //3
		// STR_banditA and STR_banditB look alike but differ in the German, Spanish, Portuguese and
		// Russian columns, which use feminine and masculine forms ("Banditin" and "Bandit").
		// Merging such rows would lose those forms.
		Rows.Add( new TextEnemyRow("STR_banditA", "Bandita", "Bandit", "Bandito", "Banditin", "Bandido", "Bandida", "Разбойница", "强盗", "強盜", "Bandytka", "盗賊", "강도")); //4
		Rows.Add( new TextEnemyRow("STR_banditB", "Bandita", "Bandit", "Bandito", "Bandit", "Bandido", "Bandido", "Разбойник", "强盗", "強盜", "Bandytka", "盗賊", "강도")); //5
		Rows.Add( new TextEnemyRow("STR_banditC", "Sivatagi Raider", "Pillard du désert", "Predone del deserto", "Wüstenräuber", "Saqueadora del desierto", "Bandoleiro", "Мародер-пустынник", "沙盗", "沙盜", "Pustynna Najeźdźczyni", "略奪者", "사막 약탈자")); //6
		Rows.Add( new TextEnemyRow("STR_banditD", "Sivatagi Raider", "Pillard du désert", "Predone del deserto", "Wüstenräuberin", "Saqueadora del desierto", "Bandoleira", "Мародер-пустынница", "沙盗", "沙盜", "Pustynna Najeźdźczyni", "略奪者", "사막 약탈자")); //7
		// STR_banditE and STR_banditF are identical in every column but stay separate rows at
		// indexes 8 and 9. Both enum members need a slot, and deleting one would shift every later
		// row.
		Rows.Add( new TextEnemyRow("STR_banditE", "Bandita kapitány", "Capitaine des bandits", "Capitano dei banditi", "Banditenhauptmann", "Capitán bandido", "Capitão bandido", "Атаман бандитов", "强盗头目", "強盜頭目", "Kapitan Bandytek", "盗賊リーダー", "강도 두목")); //8
		Rows.Add( new TextEnemyRow("STR_banditF", "Bandita kapitány", "Capitaine des bandits", "Capitano dei banditi", "Banditenhauptmann", "Capitán bandido", "Capitão bandido", "Атаман бандитов", "强盗头目", "強盜頭目", "Kapitan Bandytek", "盗賊リーダー", "강도 두목")); //9
		Rows.Add( new TextEnemyRow("STR_banditG", "Bandita", "Bandit", "Bandito", "Banditin", "Bandido", "Bandida", "Разбойница", "强盗", "強盜", "Bandytka", "盗賊", "강도")); //10
		Rows.Add( new TextEnemyRow("STR_banditH", "Bandita", "Bandit", "Bandito", "Bandit", "Bandido", "Bandido", "Разбойник", "强盗", "強盜", "Bandytka", "盗賊", "강도")); //11
		Rows.Add( new TextEnemyRow("STR_bardA", "Gonosz bárd", "Barde maléfique", "Bardo malvagio", "Gemeiner Barde", "Bardo maligno", "Bardo maligno", "Злой бард", "邪恶的吟游诗人", "邪惡的吟遊詩人", "Zły Bard", "邪悪なバード", "사악한 악사")); //12
		Rows.Add( new TextEnemyRow("STR_bardB", "Nyomorult bárd", "Barde abject", "Bardo meschino", "Elender Barde", "Bardo miserable", "Bardo miserável", "Гнусный бард", "恶毒的吟游诗人", "惡毒的吟遊詩人", "Przeklęty Bard", "卑劣なバード", "비열한 악사")); //13
		// In this row the name is kept unchanged in the Latin-script columns and transliterated in
		// Russian and Korean, while the Chinese and Japanese columns carry descriptive titles
		// instead. The columns are independent strings and need not translate one another word for
		// word.
		Rows.Add( new TextEnemyRow("STR_bardC", "Cornelius", "Cornelius", "Cornelius", "Cornelius", "Cornelius", "Cornelius", "Корнелиус", "巡林诗人", "巡林詩人", "Cornelius", "悪魔のバード", "코르넬리우스")); //14
		Rows.Add( new TextEnemyRow("STR_batA", "Denevér", "Chauve-souris", "Pipistrello", "Fledermaus", "Murciélago", "Morcego", "Летучая мышь", "蝙蝠", "蝙蝠", "Nietoperz", "コウモリ", "박쥐")); //15
		Rows.Add( new TextEnemyRow("STR_batB", "Vámpír denevér", "Chauve-souris vampire", "Pipistrello vampiro", "Vampirfledermaus", "Murciélago vampiro", "Morcego vampiro", "Летучая мышь-вампир", "吸血蝙蝠", "吸血蝙蝠", "Nietoperz Wampir", "吸血コウモリ", "흡혈 박쥐")); //16
		Rows.Add( new TextEnemyRow("STR_batC", "Láva denevér", "Chauve-souris de lave", "Pipistrello della lava", "Lavafledermaus", "Murciélago de lava", "Morcego de lava", "Летучая мышь лавы", "熔岩蝙蝠", "熔岩蝙蝠", "Nietoperz Lawy", "溶岩コウモリ", "용암 박쥐")); //17
		Rows.Add( new TextEnemyRow("STR_bearA", "Grizzly medve", "Grizzli", "Orso grizzly", "Grizzlybär", "Oso pardo", "Urso cinzento", "Медведь-гризли", "棕熊", "棕熊", "Niedźwiedź Grizzly", "ハイイログマ", "회색곰")); //18
		Rows.Add( new TextEnemyRow("STR_bearB", "Jegesmedve", "Ours polaire", "Orso polare", "Eisbär", "Oso polar", "Urso polar", "Белый медведь", "北极熊", "北極熊", "Niedźwiedź Polarny", "ホッキョクグマ", "북극곰")); //19
		Rows.Add( new TextEnemyRow("STR_bearC", "Barlangi medve", "Ours des cavernes", "Orso della caverna", "Höhlenbär", "Oso de las cavernas", "Urso das Cavernas", "Пещерный медведь", "洞熊", "洞熊", "Niedźwiedź Jaskiniowy", "ホラアナグマ", "동굴곰")); //20
		Rows.Add( new TextEnemyRow("STR_bearmanA", "Harcimedve", "Ours de guerre", "Orso-guerriero", "Kriegsbär", "Oso de guerra", "Urso de guerra", "Боевой медведь", "战熊", "戰熊", "Niedźwiedź Bojowy", "戦闘グマ", "전투곰")); //21
		Rows.Add( new TextEnemyRow("STR_bearmanB", "Harcimedve bajnok", "Champion ours de guerre", "Orso-guerriero campione", "Kriegsbär-Streiter", "Oso de guerra campeón", "Campeão de urso de guerra", "Боевой медведь-чемпион", "精英战熊", "精英戰熊", "Czempion Niedźwiedzi Bojowych", "戦闘オオグマ", "전투곰 챔피언")); //22
		Rows.Add( new TextEnemyRow("STR_beastmanA", "Fenevad", "Homme-bête", "Uomo-bestia", "Bestienmensch", "Hombre-bestia", "Homem-fera", "Зверочеловек", "兽人", "獸人", "Zwierzoludź", "ケモノ", "수인")); //23
		Rows.Add( new TextEnemyRow("STR_beastmanB", "Fenevad harcos", "Guerrier homme-bête", "Uomo-bestia guerriero", "Bestienmensch-Krieger", "Hombre-bestia guerrero", "Homem-fera guerreiro", "Зверочеловек-воин", "兽人勇士", "獸人勇士", "Zwierzoludź Wojownik", "ケモノ戦士", "전사 수인")); //24
		Rows.Add( new TextEnemyRow("STR_beastmanC", "Zsoldos fenevad", "Pillard homme-bête", "Uomo-bestia predone", "Bestienmensch-Räuber", "Hombre-bestia saqueador", "Homem-fera invasor", "Зверочеловек-мародер", "兽人袭击者", "獸人襲擊者", "Zwierzoludź Najeźdźca", "ケモノ略奪者", "수인 약탈자")); //25
		Rows.Add( new TextEnemyRow("STR_beastmanD", "Bestiamágus", "Démoniste homme-bête", "Sciamano bestia", "Bestienmensch-Hexer", "Nigromante hombre-bestia", "Demonista homem-fera", "Зверочеловек-чернокнижник", "兽人术士", "獸人術士", "Zwierzoludź Czarnoksiężnik", "ケモノ魔術師", "수인 흑마법사")); //26
		Rows.Add( new TextEnemyRow("STR_beeA", "Méh", "Abeille", "Ape", "Biene", "Abeja", "Abelha", "Пчела", "毒蜂", "毒蜂", "Pszczoła", "ハチ", "벌")); //27
		Rows.Add( new TextEnemyRow("STR_beeB", "Gyilkos méh", "Abeille tueuse", "Ape assassina", "Killerbiene", "Abeja asesina", "Abelha assassina", "Пчела-убийца", "杀人蜂", "殺人蜂", "Zabójcza Pszczoła", "キラービー", "살인 벌")); //28
		Rows.Add( new TextEnemyRow("STR_beholderA", "Figyelő", "Guetteur", "Osservatore", "Beobachter", "Observador", "Vigia", "Сторож", "监视者", "監視者", "Obserwator", "ウオッチャー", "감시자")); //29
		Rows.Add( new TextEnemyRow("STR_beholderB", "Korruptor", "Corrupteur", "Corruttore", "Verderber", "Corruptor", "Corruptor", "Разрушитель", "腐化者", "腐化者", "Korupcjonista", "コラプター", "타락자")); //30
		Rows.Add( new TextEnemyRow("STR_birdA", "Vérmadár", "Oiseau-de-sang", "Uccello di sangue", "Blutvogel", "Pájaro sanguinario", "Pássaro-sangrento", "Кровоптица", "血燕", "血燕", "Krwawy Ptak", "ブラッドバード", "흡혈 새")); //31
		Rows.Add( new TextEnemyRow("STR_bisonA", "Bizontaurusz", "Bisontaure", "Bisontauro", "Bisontaure", "Bisontauro", "Bisontauro", "Бизонтавр", "牛头怪", "牛頭怪", "Bizontaur", "バイタウロス", "바이손타우로스")); //32
		Rows.Add( new TextEnemyRow("STR_bisonB", "Bizontaurusz bajnok", "Champion bisontaure", "Bisontauro campione", "Bisontauren-Streiter", "Bisontauro campeón", "Bisontauro campeão", "Бизонтавр-чемпион", "精英牛头怪", "精英牛頭怪", "Bizontaur Czempion", "オオバイタウロス", "바이손타우로스 챔피언")); //33
		Rows.Add( new TextEnemyRow("STR_bisonUndead", "Élőhalott bizontaurusz", "Bisontaure mort-vivant", "Bisontauro non-morto", "Untoter Bisontaure", "Bisontauro no muerto", "Bisontauro morto-vivo", "Бизонтавр-нежить", "亡灵牛头怪", "亡靈牛頭怪", "Nieumarły Bizontaur", "アンデッドバイタウロス", "언데드 바이손타우로스")); //34
		// The Easy row copies its base row's text column for column. Because it is a separate
		// object at index 35, a change to the text of STR_bisonUndead at index 34 does not carry
		// over to this row.
		Rows.Add( new TextEnemyRow("STR_bisonUndeadEasy", "Élőhalott bizontaurusz", "Bisontaure mort-vivant", "Bisontauro non-morto", "Untoter Bisontaure", "Bisontauro no muerto", "Bisontauro morto-vivo", "Бизонтавр-нежить", "亡灵牛头怪", "亡靈牛頭怪", "Nieumarły Bizontaur", "アンデッドバイタウロス", "언데드 바이손타우로스")); //35
		Rows.Add( new TextEnemyRow("STR_boomerA", "Boomer", "Boomeur", "Cannonossa", "Boomer", "Explotador", "Ossobum", "Взрывальщик", "炸弹魔", "炸彈魔", "Bumer", "ボンバー", "부머")); //36
		Rows.Add( new TextEnemyRow("STR_catmageA", "Erdei mágus", "Mystique sylvain", "Mistico della foresta", "Waldmystiker", "Místico del bosque", "Místico da floresta", "Лесной мистик", "森之秘灵", "森之秘靈", "Leśny Mistyk", "森の精霊", "숲의 정령")); //37
		Rows.Add( new TextEnemyRow("STR_catmageB", "Erdő őrző", "Protecteur sylvain", "Protettore della foresta", "Waldbeschützer", "Protector del bosque", "Protetor da floresta", "Защитник леса", "森之守卫", "森之守衛", "Leśny Protektor", "森の守護者", "숲의 보호자")); //38
		Rows.Add( new TextEnemyRow("STR_chaosBeast", "Káosz szörnyeteg", "Bête du chaos", "Bestia del caos", "Chaosbestie", "Bestia del Caos", "Fera do Caos", "Зверь Хаоса", "混沌野兽", "混沌野獸", "Bestia Chaosu", "カオスビースト", "카오스 비스트")); //39
		Rows.Add( new TextEnemyRow("STR_chaosHound", "Káoszkutya", "Molosse du chaos", "Segugio del caos", "Chaoshund", "Sabueso del Caos", "Cão do caos", "Гончая Хаоса", "混沌猎犬", "混沌獵犬", "Ogar Chaosu", "カオスハウンド", "카오스 사냥개")); //40
		Rows.Add( new TextEnemyRow("STR_clamA", "Kagyló", "Palourde", "Mollusco", "Muschel", "Almeja", "Marisco", "Моллюск", "蛤蜊", "蛤蜊", "Małż", "クラム", "조개")); //41
		Rows.Add( new TextEnemyRow("STR_clamB", "Dühös kagyló", "Palourde en colère", "Mollusco arrabbiato", "Wütende Muschel", "Almeja furiosa", "Marisco enfurecido", "Злой моллюск", "愤怒的蛤蜊", "憤怒的蛤蜊", "Wściekły Małż", "イカれたクラム", "화난 조개")); //42
		Rows.Add( new TextEnemyRow("STR_crabA", "Remeterák", "Bernard-l'hermite", "Paguro", "Einsiedlerkrebs", "Cangrejo ermitaño", "Caranguejo eremita", "Краб-отшельник", "寄居蟹", "寄居蟹", "Krab Pustelnik", "ヤドカリ", "소라게")); //43
		Rows.Add( new TextEnemyRow("STR_crabB", "Varázsló rák", "Crabe Sorcier", "Granchio stregone", "Zauberer-Krebs", "Cangrejo hechicero", "Caranguejo feiticeiro", "Краб-маг", "巫师蟹", "巫師蟹", "Krab czarownik", "魔術ガニ", "마법 게")); //44
		Rows.Add( new TextEnemyRow("STR_crabC", "Halálos rák", "Crabe mortel", "Granchio mortale", "Todeskrebs", "Cangrejo de la muerte", "Caranguejo da morte", "Краб смерти", "死亡蟹", "死亡蟹", "Krab Śmierci", "シノカニ", "죽음 게 ")); //45
		Rows.Add( new TextEnemyRow("STR_crabD", "Páncélos rák", "Crabe cuirassé", "Granchio con armatura", "Gepanzerter Krebs", "Cangrejo blindado", "Caranguejo blindado", "Бронированный краб", "装甲蟹", "裝甲蟹", "Opancerzony Krab", "ヨロイガニ", "갑옷게")); //46
		Rows.Add( new TextEnemyRow("STR_cragFire", "Tűzhegy", "Crag de feu", "Roccia del fuoco", "Feuerfels", "Peñasco de fuego", "Pedregulho de fogo", "Огненный булыжник", "炎怒巨像", "炎怒巨像", "Ognisty Crag", "炎のキョガン", "불의 바위 ")); //47
		Rows.Add( new TextEnemyRow("STR_cragHulk", "Szirna óriás", "Coque de crag", "Colosso di roccia", "Felshulk", "Peñasco titánico", "Casco de pedregulho", "Булыжник-громила", "岩石巨像", "岩石巨像", "Wielki Crag", "オオキョガン", "거대 바위")); //48
		Rows.Add( new TextEnemyRow("STR_cragIce", "Fagyhegy", "Crag de givre", "Roccia del ghiaccio", "Frostfels", "Peñasco de escarcha", "Pedregulho de gelo", "Морозный булыжник", "冰霜巨像", "冰霜巨像", "Mroźny Crag", "氷のキョガン", "얼어붙은 바위")); //49
		Rows.Add( new TextEnemyRow("STR_cragLightning", "Villámhegy", "Crag d'éclairs", "Roccia del fulmine", "Blitzfels", "Peñasco de relámpago", "Pedregulho de raio", "Булыжник молний", "雷鸣巨像", "雷鳴巨像", "Burzowy Crag", "電のキョガン", "번개 바위")); //50
		Rows.Add( new TextEnemyRow("STR_crowA", "Vészmadár", "Corbeau funeste", "Metacorvo", "Fatale Krähe", "Cuervo ominoso", "Corvo terrível", "Ужасная ворона", "暗魇之鸦", "暗魘之鴉", "Złowroga Wrona", "恐怖のカラス", "공포의 까마귀")); //51
		Rows.Add( new TextEnemyRow("STR_crowB", "Holló", "Corbeau", "Corvo imperiale", "Rabe", "Cuervo", "Corvo", "Ворон", "渡鸦", "渡鴉", "Kruk", "ワタリガラス", "갈까마귀")); //52
		Rows.Add( new TextEnemyRow("STR_crowC", "Nagy varjú", "Gros corbeau", "Grande Corvo", "Große Krähe", "Cuervo grande", "Corvo grande", "Большая ворона", "大乌鸦", "大烏鴉", "Wielki Kruk", "巨大カラス", "거대 까마귀")); //53
		Rows.Add( new TextEnemyRow("STR_cubeA", "Zselékocka", "Cube de gelée", "Cubo di gelatina", "Gallertwürfel", "Cubo de gelatina", "Cubo de geleca", "Желекуб", "果冻立方体", "果凍立方體", "Galareta", "ゼリーキューブ", "젤리 큐브")); //54
		Rows.Add( new TextEnemyRow("STR_cubeB", "Kék zselé", "Gelée bleue", "Gelatina blu", "Blauer Gallertwürfel", "Gelatina azul", "Geleca azul", "Голубое желе", "蓝色果冻", "藍色果凍", "Błękitna Galareta", "ブルーゼリー", "파란 젤리")); //55
		// STR_cubeBossD, at index 56, holds the same names as STR_cubeD, at index 58, two rows
		// further down. Edits must be made to both rows if the two are meant to keep reading
		// alike.
		Rows.Add( new TextEnemyRow("STR_cubeBossD", "Savas zselé", "Gelée acide", "Gelatina acida", "Saurer Gallertwürfel", "Gelatina ácida", "Geleca ácida", "Кислотное желе", "酸果冻", "酸果凍", "Kwasowa Galareta", "酸性ゼリー", "산성 젤리")); //56
		Rows.Add( new TextEnemyRow("STR_cubeC", "Vörös zselé", "Gelée rouge", "Gelatina rossa", "Roter Gallertwürfel", "Gelatina roja", "Geleca vermelha", "Красное желе", "红色果冻", "紅色果凍", "Czerwona Galareta", "レッドゼリー", "빨간 젤리")); //57
		Rows.Add( new TextEnemyRow("STR_cubeD", "Savas zselé", "Gelée acide", "Gelatina acida", "Saurer Gallertwürfel", "Gelatina ácida", "Geleca ácida", "Кислотное желе", "酸果冻", "酸果凍", "Kwasowa Galareta", "酸性ゼリー", "산성 젤리")); //58
		Rows.Add( new TextEnemyRow("STR_cubeE", "Jégkocka", "Bloc de glace", "Cubo di Ghiaccio", "Eiswürfel", "Cubo de hielo", "Cubo de gelo", "Ледяной куб", "冰块", "冰塊", "Kostka Lodu", "アイスキューブ", "얼음 큐브")); //59
		// The three STR_cultistA rows differ only in the feminine or masculine forms of the
		// German, Portuguese and Russian columns. A lookup by STR_cultistA, for example, returns
		// "Chaos-Akolythin" in German, while A2 and A3 return "Chaos-Akolyth".
		Rows.Add( new TextEnemyRow("STR_cultistA", "Káosz akolitus", "Acolyte du chaos", "Accolito del Caos", "Chaos-Akolythin", "Acólito del Caos", "Acólita do caos", "Служительница Хаоса", "混沌侍僧", "混沌侍僧", "Akolitka Chaosu", "カオス従者", "카오스 추종자")); //60
		Rows.Add( new TextEnemyRow("STR_cultistA2", "Káosz akolitus", "Acolyte du chaos", "Accolito del Caos", "Chaos-Akolyth", "Acólito del Caos", "Acólito do caos", "Служитель Хаоса", "混沌侍僧", "混沌侍僧", "Akolitka Chaosu", "カオス従者", "카오스 추종자")); //61
		Rows.Add( new TextEnemyRow("STR_cultistA3", "Káosz akolitus", "Acolyte du chaos", "Accolito del Caos", "Chaos-Akolyth", "Acólito del Caos", "Acólito do caos", "Служитель Хаоса", "混沌侍僧", "混沌侍僧", "Akolitka Chaosu", "カオス従者", "카오스 추종자")); //62
		Rows.Add( new TextEnemyRow("STR_cultistB", "Káosz katona", "Soldat du chaos", "Soldato del Caos", "Chaos-Soldatin", "Soldado del Caos", "Soldado do caos", "Солдат Хаоса", "混沌士兵", "混沌士兵", "Żołnierka Chaosu", "カオス兵士", "카오스 병사")); //63
		Rows.Add( new TextEnemyRow("STR_cultistBoss1", "Káosz papnő", "Prêtresse du chaos", "Sacerdotessa del Caos", "Chaos-Priesterin", "Sacerdotisa del Caos", "Sacerdotisa do caos", "Жрица Хаоса", "混沌女祭司", "混沌女祭司", "Kapłanka Chaosu", "カオス女司祭", "카오스 사제")); //64
		Rows.Add( new TextEnemyRow("STR_cultistBoss2", "Tűz papnő", "Prêtresse de feu", "Sacerdotessa del Fuoco", "Feuer-Priesterin", "Sacerdotisa del fuego", "Sacerdotisa do fogo", "Жрица огня", "火焰女祭司", "火焰女祭司", "Kapłanka Ognia", "炎の女司祭", "불의 사제")); //65
		Rows.Add( new TextEnemyRow("STR_cultistBoss2B", "Jég papnő", "Prêtresse de glace", "Sacerdotessa del Ghiaccio", "Eis-Priesterin", "Sacerdotisa del hielo", "Sacerdotisa de gelo", "Жрица льда", "寒冰女祭司", "寒冰女祭司", "Kapłanka Lodu", "氷の女司祭", "얼음 사제")); //66
		// Keys here carry mixed case, such as "STR_cultistBossA". The string overloads go through
		// Enum.Parse, which compares case, so callers must pass the key exactly as the enum spells
		// it.
		Rows.Add( new TextEnemyRow("STR_cultistBossA", "Káosz Vezér", "Chef du chaos", "Leader del Caos", "Chaos-Anführer", "Líder del Caos", "Líder do caos", "Предводитель Хаоса", "混沌领袖", "混沌領袖", "Liderka Chaosu", "カオスロード", "카오스 우두머리")); //67
		Rows.Add( new TextEnemyRow("STR_cultistC", "Káoszkövető", "Sbire du chaos", "Seguace del Caos", "Chaos-Scherge", "Secuaz del Caos", "Capanga do caos", "Приспешник Хаоса", "混沌侍从", "混沌侍從", "Stronniczka Chaosu", "カオス子分", "카오스 부하")); //68
		Rows.Add( new TextEnemyRow("STR_cultistC2", "Káosz mágus", "Mage du chaos", "Mago del Caos", "Chaos-Magierin", "Bruja del Caos", "Maga do caos", "Маг Хаоса", "混沌法师", "混沌法師", "Magiczka Chaosu", "カオス魔術師", "카오스 마술사")); //69
		Rows.Add( new TextEnemyRow("STR_cultistC3", "Káosz harcos", "Guerrier du chaos", "Guerriero del Caos", "Chaos-Krieger", "Guerrero del Caos", "Guerreiro do caos", "Воин Хаоса", "混沌勇士", "混沌勇士", "Wojownik Chaosu", "カオス戦士", "카오스 전사")); //70
		Rows.Add( new TextEnemyRow("STR_cultistCB", "Káoszkövető", "Sbire du chaos", "Seguace del Caos", "Chaos-Scherge", "Secuaz del Caos", "Capanga do caos", "Приспешник Хаоса", "混沌侍从", "混沌侍從", "Stronniczka Chaosu", "カオス子分", "카오스 부하")); //71
		Rows.Add( new TextEnemyRow("STR_cultistCB2", "Káosz mágus", "Mage du chaos", "Mago del Caos", "Chaos-Magierin", "Bruja del Caos", "Maga do caos", "Маг Хаоса", "混沌法师", "混沌法師", "Magiczka Chaosu", "カオス魔術師", "카오스 마술사")); //72
		Rows.Add( new TextEnemyRow("STR_cultistCB3", "Káosz harcos", "Guerrier du chaos", "Guerriero del Caos", "Chaos-Krieger", "Guerrero del Caos", "Guerreiro do caos", "Воин Хаоса", "混沌勇士", "混沌勇士", "Wojownik Chaosu", "カオス戦士", "카오스 전사")); //73
		Rows.Add( new TextEnemyRow("STR_cultistD", "Káosz Védelmező", "Protectrice du chaos", "Protettore del Caos", "Chaos-Beschützerin", "Protectora del Caos", "Protetora do caos", "Защитница Хаоса", "混沌守卫", "混沌守衛", "Protektorka Chaosu", "カオス守護者", "카오스 보호자")); //74
		Rows.Add( new TextEnemyRow("STR_cultistD2", "Káosz varázsló", "Sorcier du chaos", "Stregone del Caos", "Chaos-Zauberer", "Hechicero del Caos", "Feiticeiro do caos", "Волшебник Хаоса", "混沌巫师", "混沌巫師", "Czarodziejka Chaosu", "カオス魔法使い", "카오스 마법사")); //75
		Rows.Add( new TextEnemyRow("STR_cultistD3", "Káosz harcos", "Guerrier du chaos", "Guerriero del Caos", "Chaos-Krieger", "Guerrero del Caos", "Guerreiro do caos", "Воин Хаоса", "混沌勇士", "混沌勇士", "Wojownik Chaosu", "カオス戦士", "카오스 전사")); //76
		Rows.Add( new TextEnemyRow("STR_cultistE", "Káosz fanatikus", "Fanatique du chaos", "Fanatico del Caos", "Chaos-Fanatiker", "Fanático del Caos", "Fanático do caos", "Фанатик Хаоса", "混沌狂热者", "混沌狂熱者", "Fanatyczka Chaosu", "カオス狂信者", "카오스 광신도")); //77
		Rows.Add( new TextEnemyRow("STR_cyclopsA", "Triclops", "Tryclope", "Triclope", "Dreiauge", "Tríclope", "Triplope", "Триклопы", "三眼巨人", "三眼巨人", "Tryklop", "トリクロプス", "트라이클롭스")); //78
		Rows.Add( new TextEnemyRow("STR_cyclopsB", "Óriás", "Crag géant", "Gigante di roccia", "Felsgigant", "Gigante de peñascos", "Pedregulho gigante", "Гигантский булыжник", "峭壁巨人", "峭壁巨人", "Crag Wielkolud", "キョガン巨人", "바위 거인")); //79
		Rows.Add( new TextEnemyRow("STR_cyclopsC", "Triclops csecsemő", "Jeune enfant de Tryclope", "Triclope infante", "Dreiaug-Kleinkind", "Niño tríclope", "Triplope moço", "Маленький триклоп", "三眼巨人婴儿", "三眼巨人嬰兒", "Dziecię Tryklopa", "トリクロプスの子", "어린 트라이클롭스")); //80
		Rows.Add( new TextEnemyRow("STR_deathknightA", "Halhatatlan lovag", "Chevalier mort-vivant", "Cavaliere non-morto", "Untoter Ritter", "Caballero no muerto", "Cavaleiro morto-vivo", "Рыцарь-нежить", "亡灵骑士", "亡靈騎士", "Nieumarły Rycerz", "アンデッドナイト", "언데드 기사")); //81
		Rows.Add( new TextEnemyRow("STR_deathknightB", "Halál Lovag", "Chevalier de la mort", "Cavaliere della morte", "Todesritter", "Caballero de la muerte", "Cavaleiro da morte", "Рыцарь смерти", "死亡骑士", "死亡騎士", "Rycerz Śmierci", "デスナイト", "죽음의 기사")); //82
		Rows.Add( new TextEnemyRow("STR_deathknightC", "Halál Lovag Bajnok", "Champion chevalier de la mort", "Cavaliere della morte campione", "Todesritter-Streiter", "Caballero campeón de la muerte", "Cavaleiro da morte campeão", "Рыцарь смерти-чемпион", "精英死亡骑士", "精英死亡騎士", "Czempion Rycerzy Śmierci", "デスロード", "죽음의 기사 챔피언")); //83
		Rows.Add( new TextEnemyRow("STR_deathknightDboss", "Káosz Lovag", "Chevalier du chaos", "Cavaliere del caos", "Chaosritter", "Caballero del Caos", "Cavaleiro do caos", "Рыцарь хаоса", "混沌骑士", "混沌騎士", "Rycerka Chaosu", "カオスナイト", "카오스 기사")); //84
		Rows.Add( new TextEnemyRow("STR_demonA", "Démon", "Démon", "Demone", "Dämon", "Demonio", "Demônio", "Демон", "恶魔", "惡魔", "Demon", "デーモン", "악마")); //85
		Rows.Add( new TextEnemyRow("STR_demonB", "Ember-démon", "Démon de braise", "Demone delle braci", "Glutdämon", "Demonio de ascuas", "Demônio de brasa", "Янтарный демон", "灰烬恶魔", "灰燼惡魔", "Gorejący Demon", "エンバーデーモン", "불씨 악마")); //86
		Rows.Add( new TextEnemyRow("STR_demonC", "Démon Herceg", "Prince démon", "Principe dei demoni", "Dämonenprinz", "Príncipe demonio", "Príncipe demônio", "Принц демонов", "恶魔王子", "惡魔王子", "Książę Demonów", "デーモンプリンス", "악마 왕자")); //87
		Rows.Add( new TextEnemyRow("STR_demonD", "Démonkirály", "Roi démoniaque", "Re dei demoni", "Dämonenkönig", "Rey demoníaco", "Rei demônio", "Король демонов", "恶魔之王", "惡魔之王", "Król Demonów", "デーモンキング", "악마 왕")); //88
		Rows.Add( new TextEnemyRow("STR_demonE", "Démon Királynő", "Reine démoniaque", "Regina dei demoni", "Dämonenkönigin", "Reina demoníaca", "Rainha demonesa", "Королева демонов", "恶魔王后", "惡魔王后", "Królowa Demonów", "デーモンクイーン", "악마 여왕")); //89
		Rows.Add( new TextEnemyRow("STR_devilA", "Kisebb ördög", "Diable inférieur", "Diavolo minore", "Niederer Teufel", "Diablo menor", "Diabo inferior", "Малый дьявол", "小魔鬼", "小魔鬼", "Mniejszy Diabeł", "小オニ", "하급 악마")); //90
		Rows.Add( new TextEnemyRow("STR_devilB", "Ördög", "Diable", "Diavolo", "Teufel", "Diablo", "Diabo", "Дьявол", "魔鬼", "魔鬼", "Diabeł", "オニ", "악마")); //91
		Rows.Add( new TextEnemyRow("STR_dragonflyA", "Mocsári légy", "Mouche des marais", "Mosca della palude", "Sumpffliege", "Mosca de ciénaga", "Mosca-do-pântano", "Болотная муха", "沼泽苍蝇", "沼澤蒼蠅", "Bagienna Mucha", "沼地のハエ", "늪지대 파리")); //92
		Rows.Add( new TextEnemyRow("STR_dragonflyB", "Nagy mocsári légy", "Grosse mouche des marais", "Grande mosca della palude", "Große Sumpffliege", "Mosca de ciénaga grande", "Mosca-do-pântano enorme", "Большая болотная муха", "巨型沼泽苍蝇", "巨型沼澤蒼蠅", "Wielka Bagienna Mucha", "沼地の巨大バエ", "거대 늪지대 파리")); //93
		Rows.Add( new TextEnemyRow("STR_dragonFrost", "Fehérhold", "Luneblanche", "Lunabianca", "Weißmond", "Lunablanca", "Luabranca", "Белая луна", "白月", "白月", "Biały Księżyc", "ホワイトムーン", "화이트문")); //94
		Rows.Add( new TextEnemyRow("STR_drownedCorpseA", "Vízbe veszett hulla", "Cadavre noyé", "Cadavere annegato", "Ertrunkener", "Cadáver ahogado", "Cadáver afundado", "Утопленник", "溺毙的尸体", "溺斃的屍體", "Topielec", "溺れた屍", "익사한 시체")); //95
		Rows.Add( new TextEnemyRow("STR_druidA", "Druida", "Druide", "Druido", "Druidin", "Druida", "Druidesa", "Друид", "德鲁伊", "德魯伊", "Druidka", "ドルイド", "드루이드")); //96
		Rows.Add( new TextEnemyRow("STR_druidB", "Druida", "Druide", "Druido", "Druidin", "Druida", "Druidesa", "Друид", "德鲁伊", "德魯伊", "Druidka", "ドルイド", "드루이드")); //97
		Rows.Add( new TextEnemyRow("STR_drycorpseA", "Száraz hulla", "Dépouille desséchée", "Cadavere secco", "Trockene Leiche", "Cadáver sediento", "Cadáver seco", "Иссохший труп", "干尸", "乾屍", "Suchy Trup", "乾いた屍", "메마른 시체")); //98
		Rows.Add( new TextEnemyRow("STR_drycorpseB", "Kiszáradt hulla", "Cadavre assoiffé", "Cadavere rinsecchito", "Verdorrte Leiche", "Cadáver seco", "Cadáver encarquilhado", "Полуистлевший труп", "焦干尸体", "焦乾屍體", "Spiekły Trup", "干からびた屍", "말라 비틀어진 시체")); //99
		Rows.Add( new TextEnemyRow("STR_drycorpseC", "Elátkozott holttest", "Dépouille maudite", "Cadavere maledetto", "Verfluchte Leiche", "Cadáver maldito", "Cadáver maldito", "Проклятый труп", "咒缚干尸", "咒縛乾屍", "Przeklęty Trup", "呪われた屍", "저주받은 시체")); //100
		Rows.Add( new TextEnemyRow("STR_fairyA", "Tündér", "Fée", "Fatina", "Elfe", "Hada", "Fada", "Пикси", "小精灵", "小精靈", "Wróżka", "ピクシー", "픽시")); //101
		Rows.Add( new TextEnemyRow("STR_fairyB", "Jég tündér", "Fée de glace", "Fatina di ghiaccio", "Eiselfe", "Hada de hielo", "Fada de Gelo", "Ледяной пикси", "冰之小精灵", "冰之小精靈", "Wróżka Lodu", "氷のピクシー", "얼음 픽시")); //102
		Rows.Add( new TextEnemyRow("STR_fairyC", "Káosz Tündér", "Fée du chaos", "Fata del caos", "Chaosfee", "Hada del caos", "Fada do Caos", "Фея Хаоса", "混沌小精灵", "混沌小精靈", "Wróżka Chaosu", "カオス妖精", "카오스 요정")); //103
		Rows.Add( new TextEnemyRow("STR_fairyD", "Villám tündér", "Fée d'éclairs", "Fatina di luce", "Blitzelfe", "Hada de relámpago", "Fada de Raio", "Грозовой пикси", "雷之小精灵", "雷之小精靈", "Wróżka Błyskawic", "電のピクシー", "번개 픽시")); //104
		Rows.Add( new TextEnemyRow("STR_fairyE", "Tűz tündér", "Fée de feu", "Fatina di fuoco", "Feuerelfe", "Hada de fuego", "Fada de Fogo", "Огненный пикси", "火之小精灵", "火之小精靈", "Wróżka Ognia", "炎のピクシー", "불의 픽시")); //105
		Rows.Add( new TextEnemyRow("STR_fairyFountain", "Szökőkút tündér", "Fée des fontaines", "Fata della fontana", "Brunnenfee", "Hada de la fuente", "Fada da fonte", "Фея фонтана", "泉中仙女", "泉中仙女", "Wróżka z Fontanny", "泉の妖精", "분수 요정")); //106
		// The "Merling" name is kept in most Latin-script columns and changed in Portuguese and
		// the Asian columns. Each cell is returned as stored, and nothing falls back to another
		// column when one looks untranslated.
		Rows.Add( new TextEnemyRow("STR_fishA01", "Merling", "Merling", "Merling", "Merling", "Merling", "Tritão", "Мерлинг", "海人", "海人", "Merling", "アンコウ", "멀링")); //107
		Rows.Add( new TextEnemyRow("STR_fishA02", "Merling toborzás", "Recrue Merling", "Recluta merling", "Merling-Rekrute", "Recluta merling", "Recruta tritão", "Мерлинг-новобранец", "海人新兵", "海人新兵", "Merling Rekrut", "アンコウ新人", "멀링 신병")); //108
		Rows.Add( new TextEnemyRow("STR_fishA03", "Merling tanonc", "Apprenti Merling", "Apprendista merling", "Merling-Lehrling", "Aprendiz merling", "Aprendiz tritão", "Мерлинг-ученик", "海人学徒", "海人學徒", "Merling Uczeń", "アンコウ見習い", "멀링 견습생")); //109
		Rows.Add( new TextEnemyRow("STR_fishB01", "Merling vadászgép", "Combattant Merling", "Combattente merling", "Merling-Kämpfer", "Luchador merling", "Combatente tritão", "Мерлинг-боец", "海人战士", "海人戰士", "Merling Bojownik", "アンコウ闘士", "멀링 격투가")); //110
		Rows.Add( new TextEnemyRow("STR_fishB02", "Merling katona", "Soldat Merling", "Soldato merling", "Merling-Soldat", "Soldado merling", "Soldado tritão", "Мерлинг-солдат", "海人士兵", "海人士兵", "Merling Żołnierz", "アンコウ兵士", "멀링 병사")); //111
		Rows.Add( new TextEnemyRow("STR_fishB03", "Merling sámán", "Chaman Merling", "Sacerdote merling", "Merling-Schamane", "Chamán merling", "Xamã tritão", "Мерлинг-шаман", "海人萨满", "海人薩滿", "Merling Szaman", "アンコウシャーマン", "멀링 샤먼")); //112
		// The four STR_fishBoss rows, at indexes 113 to 116, are identical. A lookup by any of the
		// four members returns a different object with the same text.
		Rows.Add( new TextEnemyRow("STR_fishBossA", "Merling főnök", "Boss Merling", "Boss merling", "Merling-Boss", "Jefe merling", "Chefe tritão", "Мерлинг-босс", "海人首领", "海人首領", "Merling Boss", "アンコウロード", "멀링 우두머리")); //113
		Rows.Add( new TextEnemyRow("STR_fishBossB", "Merling főnök", "Boss Merling", "Boss merling", "Merling-Boss", "Jefe merling", "Chefe tritão", "Мерлинг-босс", "海人首领", "海人首領", "Merling Boss", "アンコウロード", "멀링 우두머리")); //114
		Rows.Add( new TextEnemyRow("STR_fishBossC", "Merling főnök", "Boss Merling", "Boss merling", "Merling-Boss", "Jefe merling", "Chefe tritão", "Мерлинг-босс", "海人首领", "海人首領", "Merling Boss", "アンコウロード", "멀링 우두머리")); //115
		Rows.Add( new TextEnemyRow("STR_fishBossD", "Merling főnök", "Boss Merling", "Boss merling", "Merling-Boss", "Jefe merling", "Chefe tritão", "Мерлинг-босс", "海人首领", "海人首領", "Merling Boss", "アンコウロード", "멀링 우두머리")); //116
		Rows.Add( new TextEnemyRow("STR_fishC01", "Merling harcos", "Guerrier Merling", "Guerriero merling", "Merling-Krieger", "Guerrero merling", "Guerreiro tritão", "Мерлинг-воин", "海人勇士", "海人勇士", "Merling Wojownik", "アンコウ戦士", "멀링 전사")); //117
		Rows.Add( new TextEnemyRow("STR_fishC02", "Merling varázsló", "Enchanteur Merling", "Stregone merling", "Merling-Verzauberer", "Mago merling", "Feiticeiro tritão", "Мерлинг-колдун", "海人妖术师", "海人妖術師", "Merling Zaklinacz", "アンコウ妖術師", "멀링 인챈터")); //118
		Rows.Add( new TextEnemyRow("STR_fishD01", "Merling őrző", "Gardien Merling", "Guardia scelta merling", "Merling-Hochwächter", "Guardia superior merling", "Alto-guarda tritão", "Мерлинг-страж", "海人高等护卫", "海人高等護衛", "Merling Gwardzista", "アンコウガーディアン", "멀링 고위 경비")); //119
		Rows.Add( new TextEnemyRow("STR_fishD02", "Merling varázsló", "Sorcier Merling", "Stregone merling", "Merling-Zauberer", "Hechicero merling", "Feiticeiro tritão", "Мерлинг-маг", "海人巫师", "海人巫師", "Merling Czarownik", "アンコウ魔法使い", "멀링 마법사")); //120
		Rows.Add( new TextEnemyRow("STR_foxFighter", "Erdei gnoll", "Gnoll sylvain", "Gnoll della foresta", "Waldgnoll", "Gnoll del bosque", "Gnoll da floresta", "Лесной гнолл", "森林豺狼人", "森林豺狼人", "Leśny Gnoll", "森のノール", "숲의 놀")); //121
		// STR_foxFighterB repeats STR_foxFighter's text at index 122. The B suffix marks a
		// separate member and not a different name.
		Rows.Add( new TextEnemyRow("STR_foxFighterB", "Erdei gnoll", "Gnoll sylvain", "Gnoll della foresta", "Waldgnoll", "Gnoll del bosque", "Gnoll da floresta", "Лесной гнолл", "森林豺狼人", "森林豺狼人", "Leśny Gnoll", "森のノール", "숲의 놀")); //122
		Rows.Add( new TextEnemyRow("STR_foxshamanA", "Erdei sámán", "Chaman sylvain", "Sciamano della foresta", "Waldschamane", "Chamán del bosque", "Xamã da floresta", "Лесной шаман", "森林萨满", "森林薩滿", "Leśny Szaman", "森のシャーマン", "숲의 샤먼")); //123
		Rows.Add( new TextEnemyRow("STR_frozenCorpseA", "Fagyasztott hulla", "Cadavre gelé", "Cadavere congelato", "Gefrorene Leiche", "Cadáver congelado", "Cadáver congelado", "Замерзший труп", "冰冻僵尸", "冰凍殭屍", "Zimny Trup", "凍った屍", "얼어버린 시체")); //124
		Rows.Add( new TextEnemyRow("STR_ghostA", "Szellem", "Fantôme", "Fantasma", "Geist", "Fantasma", "Fantasma", "Привидение", "鬼魅", "鬼魅", "Duch", "ゴースト", "유령")); //125
		Rows.Add( new TextEnemyRow("STR_ghostB", "Ijesztő szellem", "Fantôme effrayant", "Fantasma spaventoso", "Furchterregender Geist", "Fantasma temible", "Fantasma assustador", "Страшное привидение", "骇人鬼魅", "駭人鬼魅", "Straszny Duch", "恐怖のゴースト", "무서운 유령")); //126
		Rows.Add( new TextEnemyRow("STR_ghostC", "Banshee", "Banshee", "Banshee", "Todesfee", "Banshee", "Banshee", "Банши", "女妖", "女妖", "Zjawa", "バンシー", "밴시")); //127
		Rows.Add( new TextEnemyRow("STR_ghoulA", "Ghoul", "Goule", "Ghoul", "Ghul", "Gul", "Carniçal", "Упырь", "食尸鬼", "食屍鬼", "Ghoul", "グール", "구울")); //128
		Rows.Add( new TextEnemyRow("STR_ghoulB", "Dühös Ghoul", "Goule enragée", "Ghoul furioso", "Zorniger Ghul", "Gul enfurecido", "Carniçal enfurecido", "Разъяренный упырь", "暴怒食尸鬼", "暴怒食屍鬼", "Oszalały Ghoul", "イカれたグール", "분노한 구울")); //129
		Rows.Add( new TextEnemyRow("STR_goblinA", "Goblin harcos", "Combattant gobelin", "Combattente goblin", "Koboldkämpfer", "Luchador duende", "Combatente goblin", "Гоблин-боец", "地精战士", "地精戰士", "Gobliński Bojownik", "ゴブリン", "고블린 격투가")); //130
		Rows.Add( new TextEnemyRow("STR_goblinB", "Goblin íjász", "Archer gobelin", "Arciere goblin", "Koboldbogenschütze", "Arquero duende", "Arqueiro goblin", "Гоблин-лучник", "地精弓箭手", "地精弓箭手", "Gobliński Łucznik", "ゴブリンアーチャー", "고블린 궁수")); //131
		Rows.Add( new TextEnemyRow("STR_goblinC", "Goblin sámán", "Chaman gobelin", "Sciamano goblin", "Koboldschamane", "Chamán duende", "Xamã goblin", "Гоблин-шаман", "地精萨满", "地精薩滿", "Gobliński Szaman", "ゴブリンシャーマン", "고블린 샤먼")); //132
		Rows.Add( new TextEnemyRow("STR_goblinD", "Goblin harcos", "Guerrier gobelin", "Guerriero goblin", "Koboldkrieger", "Guerrero duende", "Guerreiro goblin", "Гоблин-воин", "地精勇士", "地精勇士", "Gobliński Wojownik", "ゴブリン戦士", "고블린 전사")); //133
		Rows.Add( new TextEnemyRow("STR_goblinE", "Goblin bérgyilkos", "Assassin gobelin", "Assassino goblin", "Koboldassassine", "Asesino duende", "Assassino goblin", "Гоблин-убийца", "地精刺客", "地精刺客", "Gobliński Skrytobójca", "ゴブリン暗殺者", "고블린 암살자")); //134
		Rows.Add( new TextEnemyRow("STR_hagA", "Mogorva", "Harpie", "Megera", "Hexe", "Hechicera", "Bruxa", "Колдунья", "女巫", "女巫", "Wiedźma", "老魔女", "노파")); //135
		Rows.Add( new TextEnemyRow("STR_hagB", "Tengeri boszorkány", "Harpie des mers", "Megera di mare", "Seehexe", "Hechicera de mar", "Bruxa do mar", "Морская колдунья", "海女巫", "海女巫", "Morska Wiedźma", "海の老魔女", "바다의 노파")); //136
		Rows.Add( new TextEnemyRow("STR_hagC", "Fekete banya", "Harpie noire", "Megera nera", "Schwarze Hexe", "Hechicera negra", "Bruxa negra", "Черная колдунья", "黑女巫", "黑女巫", "Czarna Wiedźma", "黒の老魔女", "검은 노파")); //137
		Rows.Add( new TextEnemyRow("STR_hagD", "Frost Hag", "Harpie de givre", "Megera del gelo", "Frosthexe", "Arpía de escarcha", "Bruxa gelada", "Морозная колдунья", "冰霜女巫", "冰霜女巫", "Wiedźma Mrozu", "氷の老魔女", "얼어붙은 노파")); //138
		// The four Harazuel boss rows, at indexes 139 to 142, each have different names, even
		// though their keys differ only in the trailing digit. The digit is part of the key and is
		// not used as an index.
		Rows.Add( new TextEnemyRow("STR_harazuelBoss1", "Harazuel Főgárda", "Haute garde d'Harazuel", "Guardia di alto grado di Harazuel", "Hohewächterin von Harazuel", "Guardia superior de Harazuel", "Guarda superiora de Harazuel", "Высшая стражница Харазула", "哈拉泽埃尔精英护卫", "哈拉澤埃爾精英護衛", "Najwyższa Strażniczka Harazuel", "魔術者の亡霊", "하라주엘 고위 경비")); //139
		Rows.Add( new TextEnemyRow("STR_harazuelBoss2", "Jég visszavágó", "Revenant de glace", "Redivivo di ghiaccio", "Eis-Wiedergänger", "Aparición de hielo", "Aparição de gelo", "Дух льда", "复生冰魂", "重生冰魂", "Lodowy Upiór", "氷の亡霊", "얼음 망령")); //140
		Rows.Add( new TextEnemyRow("STR_harazuelBoss3", "Tűz visszatérő", "Revenant de feu", "Redivivo di fuoco", "Feuer-Wiedergänger", "Aparición de fuego", "Aparição de fogo", "Дух огня", "复生焰魂", "重生焰魂", "Ognisty Upiór", "炎の亡霊", "불의 망령")); //141
		Rows.Add( new TextEnemyRow("STR_harazuelBoss4", "Villám Bosszúálló", "Revenant d'éclairs", "Redivivo del fulmine", "Blitz-Wiedergänger", "Aparición de relámpago", "Aparição de raio", "Дух молнии", "复生电魂", "重生電魂", "Burzowy Upiór", "電の亡霊", "번개 망령")); //142
		Rows.Add( new TextEnemyRow("STR_harazuelMinionB", "Frost Knight", "Chevalier de givre", "Cavaliere del gelo", "Frostritter", "Caballero de escarcha", "Cavaleiro gélido", "Ледяной рыцарь", "冰霜骑士", "冰霜騎士", "Rycerz Mrozu", "フロストナイト", "얼어붙은 기사")); //143
		Rows.Add( new TextEnemyRow("STR_harazuelMinionC", "Deadeye", "Œil de lynx", "Tiratore", "Todesauge", "Tirador certero", "Cegueta", "Меткий глаз", "神枪手", "神槍手", "Snajper", "デッドアイ", "데드아이")); //144
		Rows.Add( new TextEnemyRow("STR_harazuelMinionD", "Corrupted Mystic", "Mystique corrompu", "Mistico corrotto", "Verdorbener Mystiker", "Místico corrupto", "Místico corrompido", "Извращенный мистик", "腐化之灵", "腐化之靈", "Spaczony Mistyk", "邪悪な精霊", "타락한 정령")); //145
		Rows.Add( new TextEnemyRow("STR_hawkA", "Villámsas", "Faucon de tonnerre", "Falco del tuono", "Donnerfalke", "Halcón de trueno", "Águia-do-trovão", "Сокол грома", "雷鸣之鹰", "雷鳴之鷹", "Gromowy Jastrząb", "雷のタカ", "천둥 매")); //146
		Rows.Add( new TextEnemyRow("STR_hawkB", "Villám Sólyom", "Faucon d'éclairs", "Falco del fulmine", "Blitzfalke", "Halcón de relámpago", "Águia-do-raio", "Сокол молнии", "闪电之鹰", "閃電之鷹", "Burzowy Jastrząb", "電のタカ", "번개 매")); //147
		Rows.Add( new TextEnemyRow("STR_hellhoundA", "Pokolkutya", "Molosse infernal", "Segugio dell'inferno", "Höllenhund", "Sabueso infernal", "Cão do inferno", "Адская гончая", "地狱猎犬", "地獄獵犬", "Piekielny Ogar", "ヘルハウンド", "지옥 사냥개")); //148
		// Three hobgoblin rows, at indexes 149 to 151, carry the same text. Which one a caller
		// gets depends only on the member it passes.
		Rows.Add( new TextEnemyRow("STR_hobgoblinA", "Hobgoblin", "Farfadet", "Hobgoblin", "Hobgoblin", "Trasgo", "Hobgoblin", "Хобгоблин", "妖怪", "妖怪", "Hobgoblin", "ホブゴブリン", "홉고블린")); //149
		Rows.Add( new TextEnemyRow("STR_hobgoblinB", "Hobgoblin", "Farfadet", "Hobgoblin", "Hobgoblin", "Trasgo", "Hobgoblin", "Хобгоблин", "妖怪", "妖怪", "Hobgoblin", "ホブゴブリン", "홉고블린")); //150
		Rows.Add( new TextEnemyRow("STR_hobgoblinC", "Hobgoblin", "Farfadet", "Hobgoblin", "Hobgoblin", "Trasgo", "Hobgoblin", "Хобгоблин", "妖怪", "妖怪", "Hobgoblin", "ホブゴブリン", "홉고블린")); //151
		Rows.Add( new TextEnemyRow("STR_impA", "Völgyi Imp", "Lutin du vallon", "Imp della valle", "Talkobold", "Duende del valle", "Diabrete do vale", "Бес из канавы", "山谷小妖", "山谷小妖", "Chowaniec z Doliny", "ベールインプ", "골짜기 임프")); //152
		Rows.Add( new TextEnemyRow("STR_impB", "Fattyú Imp", "Lutin bâtard", "Imp bastardo", "Bastardkobold", "Duende bastardo", "Diabrete bastardo", "Бес-бастард", "杂种小妖", "雜種小妖", "Chowaniec Bękart", "イカれたインプ", "잡종 임프")); //153
		Rows.Add( new TextEnemyRow("STR_impC", "Bone Imp", "Lutin d'os", "Imp d'ossa", "Knochenkobold", "Duende de hueso", "Diabrete de osso", "Костяной бес", "骨头小妖", "骨頭小妖", "Kościany Chowaniec", "ガイコツインプ", "해골 임프")); //154
		Rows.Add( new TextEnemyRow("STR_impD", "Tünde Imp", "Lutin féérique", "Imp fatato", "Feenkobold", "Duende de las hadas", "Diabrete-fada", "Волшебный бес", "仙境小妖", "仙境小妖", "Chowaniec Wróżka", "フェアリーインプ", "요정 임프")); //155
		// The three kobold rows, at indexes 156 to 158, are identical. They are separate from the
		// STR_koboldJungle rows appended near the end at 300 to 302, which use different names.
		Rows.Add( new TextEnemyRow("STR_koboldA", "Kobold", "Kobold", "Coboldo", "Wichtel", "Kobold", "Kobold", "Кобольд", "小妖", "小妖", "Kobold", "コボルト", "코볼트")); //156
		Rows.Add( new TextEnemyRow("STR_koboldB", "Kobold", "Kobold", "Coboldo", "Wichtel", "Kobold", "Kobold", "Кобольд", "小妖", "小妖", "Kobold", "コボルト", "코볼트")); //157
		Rows.Add( new TextEnemyRow("STR_koboldC", "Kobold", "Kobold", "Coboldo", "Wichtel", "Kobold", "Kobold", "Кобольд", "小妖", "小妖", "Kobold", "コボルト", "코볼트")); //158
		Rows.Add( new TextEnemyRow("STR_krakenHead", "A hatalmas Kraken", "Le tout-puissant Kraken", "Il potente Kraken", "Der Mächtige Krake", "El Poderoso Kraken", "O poderoso Kraken", "Могучий кракен", "凶猛海怪", "兇猛海怪", "Potężny Kraken", "クラーケン", "강력한 크라켄")); //159
		Rows.Add( new TextEnemyRow("STR_krakenTentacle", "Csáp", "Tentacule", "Tentacolo", "Tentakel", "Tentáculo", "Tentáculo", "Щупальце", "触须怪", "觸鬚怪", "Macka", "触手", "촉수")); //160
		// This mirror row reuses the tentacle text of the row before it. The STR_seaKingTentacle
		// rows further down carry the same text again under their own keys.
		Rows.Add( new TextEnemyRow("STR_krakenTentacleMirror", "Csáp", "Tentacule", "Tentacolo", "Tentakel", "Tentáculo", "Tentáculo", "Щупальце", "触须怪", "觸鬚怪", "Macka", "触手", "촉수")); //161
		Rows.Add( new TextEnemyRow("STR_leprechaunA", "Kobold", "Farfadet", "Leprecauno", "Leprechaun", "Leprechaun", "Duende", "Лепрекон", "小妖精", "小妖精", "Leprechaun", "レプレコン", "레프러콘")); //162
		Rows.Add( new TextEnemyRow("STR_leprechaunB", "Arany kobold", "Farfadet doré", "Leprecauno d'oro", "Gold-Leprechaun", "Leprechaun de oro", "Duende do ouro", "Золотой лепрекон", "盗宝小妖精", "黃金小妖精", "Złoty Leprechaun", "ゴールドレプレコン", "황금 레프러콘")); //163
		Rows.Add( new TextEnemyRow("STR_lichA", "Lich", "Liche", "Lich", "Lich", "Liche", "Lich", "Лич", "巫妖", "巫妖", "Liczka", "イカれたレプレコン", "리치")); //164
		Rows.Add( new TextEnemyRow("STR_lichB", "Lich Lord", "Seigneur liche", "Signore dei Lich", "Lichlord", "Señor liche", "Senhor Lich", "Лорд личей", "巫妖王", "巫妖王", "Liczka Władczyni", "リッチロード", "리치 군주")); //165
		Rows.Add( new TextEnemyRow("STR_lizardmanA", "Bogling", "Mauvais esprit", "Bogling", "Moorling", "Criatura del pantano", "Pantaneiro", "Бесенок", "蜥蜴妖", "蜥蜴妖", "Bogling", "トカゲ", "도마뱀 괴물")); //166
		Rows.Add( new TextEnemyRow("STR_lizardmanB", "Bogling", "Mauvais esprit", "Bogling", "Moorling", "Criatura del pantano", "Pantaneiro", "Бесенок", "蜥蜴妖", "蜥蜴妖", "Bogling", "トカゲ", "도마뱀 괴물")); //167
		Rows.Add( new TextEnemyRow("STR_mageImpA", "Imp Magi", "Magi lutin", "Imp mago", "Koboldmagus", "Duende brujo", "Diabrete mago", "Бес-чародей", "小妖法师", "小妖法師", "Chowaniec Mag", "インプ賢者", "임프 현자")); //168
		Rows.Add( new TextEnemyRow("STR_mageImpB", "Imp próféta", "Prophète lutin", "Imp profeta", "Koboldprophet", "Duende profeta", "Diabrete profeta", "Бес-пророк", "小妖先知", "小妖先知", "Chowaniec Prorok", "インプ預言者", "임프 예언가")); //169
		Rows.Add( new TextEnemyRow("STR_mimicA", "Mimic", "Coffre piégé", "Replica", "Mimik", "Imitación", "Imitação", "Мимик", "宝箱怪", "寶箱怪", "Mimik", "ミミック", "흉내 상자")); //170
		Rows.Add( new TextEnemyRow("STR_mimicB", "Ezüst Mimic", "Coffre piégé en argent", "Replica d'argento", "Silbermimik", "Imitación de plata", "Imitação de prata", "Серебряный мимик", "银质宝箱怪", "銀質\u200B\u200B寶箱怪", "Srebrny Mimik", "銀のミミック", "은색 흉내 상자")); //171
		Rows.Add( new TextEnemyRow("STR_mimicC", "Arany Mimic", "Coffre piégé en or", "Replica d'oro", "Goldmimik", "Imitación de oro", "Imitação de ouro", "Золотой мимик", "黄金宝箱怪", "黃金寶箱怪", "Złoty Mimik", "金のミミック", "금색 흉내 상자")); //172
		Rows.Add( new TextEnemyRow("STR_mimicClamA", "Clam Mimic", "Palourde piégée", "Replica mollusco", "Muschelimitat", "Imitación de almeja", "Imitação de marisco", "Мимик-моллюск", "蛤蜊模拟宝箱", "蛤蜊模擬寶箱", "Małż Mimik", "クラムミミック", "조개 흉내 상자")); //173
		Rows.Add( new TextEnemyRow("STR_mindflayerA", "Mind Bender", "Torve-esprit", "Manipolatore delle menti", "Geistbeuger", "Perturbador de la mente", "Dominador mental", "Поработитель разума", "心灵扭曲者", "心靈扭曲者", "Zaginacz Umysłu", "マインドベンダー", "정신 왜곡자")); //174
		Rows.Add( new TextEnemyRow("STR_mindflayerB", "Mind Melter", "Fondeur de l'esprit", "Scioglitore delle menti", "Geistschmelzer", "Derritementes", "Derretedor mental", "Омрачитель разума", "心灵融化者", "心靈融化者", "Stapiacz Umysłu", "マインドメルター", "정신 붕괴자")); //175
		Rows.Add( new TextEnemyRow("STR_mindflayerBossA", "Mind Lord", "Seigneur de l'esprit", "Padrone delle menti", "Geistlord", "Señor de la mente", "Lorde mental", "Властитель разума", "心灵领主", "心靈領主", "Władca Umysłu", "マインドロード", "정신 군주")); //176
		Rows.Add( new TextEnemyRow("STR_minionScourgeB", "Bandita csatlós", "Sbire des bandits", "Seguace bandito", "Banditenscherge", "Secuaz de bandido", "Capanga bandido", "Прихвостень разбойников", "强盗副手", "強盜副手", "Stronnik Bandytek", "盗賊子分", "강도 부하")); //177
		Rows.Add( new TextEnemyRow("STR_minionScourgeC", "Backup zenekar", "Groupe de secours", "Banda di riserva", "Begleitband", "Banda de acompañamiento", "Bando de reforço", "Группа «На подхвате»", "后援乐队", "後援樂隊", "Posiłki", "骨々バンド", "지원 악단")); //178
		Rows.Add( new TextEnemyRow("STR_minionScourgeC2", "Backup zenekar", "Groupe de secours", "Banda di riserva", "Begleitband", "Banda de acompañamiento", "Bando de reforço", "Группа «На подхвате»", "后援乐队", "後援樂隊", "Posiłki", "骨々バンド", "지원 악단")); //179
		Rows.Add( new TextEnemyRow("STR_minionScourgeD", "Foul szolga", "Serviteur fétide", "Servo folle", "Garstiger Diener", "Sirviente infame", "Servo Horrendo", "Порочный слуга", "邪恶仆人", "邪惡僕人", "Nieczysty Sługa", "悪のしもべ", "사악한 종")); //180
		Rows.Add( new TextEnemyRow("STR_minionScourgeF", "Rabszolga lélek", "Âme asservie", "Anima asservita", "Versklavte Seele", "Alma esclavizada", "Alma escravizada", "Порабощенный дух", "奴役灵魂", "奴役靈魂", "Zniewolona Dusza", "囚われの魂", "노예 영혼")); //181
		Rows.Add( new TextEnemyRow("STR_minionScourgeH", "Láva gólem", "Golem de lave", "Golem di lava", "Lavagolem", "Gólem de lava", "Golem de lava", "Лавовый голем", "熔火魔像", "熔火魔像", "Golem Lawy", "溶岩ゴーレム", "라바 골렘")); //182
		Rows.Add( new TextEnemyRow("STR_minionScourgeK", "Drowned Corpse", "Cadavre noyé", "Cadavere annegato", "Ertrunkener", "Cadáver ahogado", "Cadáver afundado", "Утопленник", "溺毙的尸体", "溺斃的屍體", "Topielec", "溺れた屍", "익사한 시체")); //183
		// Four powder-monkey rows with identical text sit at indexes 184 to 187. Keeping all four
		// preserves the index of every later row.
		Rows.Add( new TextEnemyRow("STR_monkeyA", "Powder Monkey", "Commis à la poudre", "Polveriere", "Pulveraffe", "Chico de la pólvora", "Macaco da pólvora", "Подрывник", "火药猴", "火藥猴", "Małpa Prochowa", "爆薬ザル", "화약 원숭이")); //184
		Rows.Add( new TextEnemyRow("STR_monkeyB", "Powder Monkey", "Commis à la poudre", "Polveriere", "Pulveraffe", "Chico de la pólvora", "Macaco da pólvora", "Подрывник", "火药猴", "火藥猴", "Małpa Prochowa", "爆薬ザル", "화약 원숭이")); //185
		Rows.Add( new TextEnemyRow("STR_monkeyC", "Powder Monkey", "Commis à la poudre", "Polveriere", "Pulveraffe", "Chico de la pólvora", "Macaco da pólvora", "Подрывник", "火药猴", "火藥猴", "Małpa Prochowa", "爆薬ザル", "화약 원숭이")); //186
		Rows.Add( new TextEnemyRow("STR_monkeyD", "Powder Monkey", "Commis à la poudre", "Polveriere", "Pulveraffe", "Chico de la pólvora", "Macaco da pólvora", "Подрывник", "火药猴", "火藥猴", "Małpa Prochowa", "爆薬ザル", "화약 원숭이")); //187
		Rows.Add( new TextEnemyRow("STR_mummyA", "Mami", "Momie", "Mummia", "Mumie", "Momia", "Múmia", "Мумия", "木乃伊", "木乃伊", "Mumia", "ミイラ", "미이라")); //188
		Rows.Add( new TextEnemyRow("STR_mummyB ", "Pszichotikus múmia", "Momie psychotique", "Mummia psicotica", "Psychotische Mumie", "Momia psicótica", "Múmia psicótica", "Безумная мумия", "通灵木乃伊", "通靈木乃伊", "Psychotyczna Mumia", "イカれたミイラ", "정신병 미이라")); //189
		Rows.Add( new TextEnemyRow("STR_mummyBossA", "Mummy Lord", "Seigneur momie", "Lord mummia", "Mumienlord", "Señor de las momias", "Lorde múmia", "Мумия правителя", "木乃伊领主", "木乃伊領主", "Władca Mumii", "ファラオ", "미이라 군주")); //190
		Rows.Add( new TextEnemyRow("STR_mummyBossB", "Mummy Lord", "Seigneur momie", "Lord mummia", "Mumienlord", "Señor de las momias", "Lorde múmia", "Мумия правителя", "木乃伊领主", "木乃伊領主", "Władca Mumii", "ファラオ", "미이라 군주")); //191
		Rows.Add( new TextEnemyRow("STR_mummyBossC", "Mummy Lord", "Seigneur momie", "Lord mummia", "Mumienlord", "Señor de las momias", "Lorde múmia", "Мумия правителя", "木乃伊领主", "木乃伊領主", "Władca Mumii", "ファラオ", "미이라 군주")); //192
		Rows.Add( new TextEnemyRow("STR_ogreA", "Ogre", "Ogre", "Orco", "Oger", "Ogro", "Ogro", "Огр", "食人魔", "食人魔", "Ogr", "オーガ", "오거")); //193
		Rows.Add( new TextEnemyRow("STR_ogreB", "Ogre Brute", "Brute ogre", "Orco bruto", "Ogerbrutalo", "Ogro salvaje", "Ogro bruto", "Огр-дикарь", "狂暴食人魔", "狂暴食人魔", "Ogr Brutal", "オーガブルート", "난폭한 오거 ")); //194
		Rows.Add( new TextEnemyRow("STR_ogreC", "Ogre Hadúr", "Ogre seigneur", "Orco Signore della guerra", "Oger-Kriegsherr", "Ogro señor de la guerra", "Chefe de Guerra Ogro", "Огр-командир", "食人魔军阀", "食人魔軍閥", "Ogr Watażka", "オーガウォーロード", "대장 오거")); //195
		Rows.Add( new TextEnemyRow("STR_owlbearA", "Fiatal bagolymedve", "Jeune ours-hibou", "Giovane guforso", "Junger Eulenbär", "Buhoso joven", "Ursoruja jovem", "Молодой совомедведь", "幼年枭兽", "幼年梟獸", "Młody Sowoniedźwiedź", "オウルベアの子", "어린 아울베어")); //196
		Rows.Add( new TextEnemyRow("STR_owlbearB", "Bagolymedve", "Ours-hibou", "Guforso", "Eulenbär", "Buhoso", "Ursoruja", "Совомедведь", "枭兽", "梟獸", "Sowoniedźwiedź", "オウルベア", "아울베어")); //197
		Rows.Add( new TextEnemyRow("STR_parrotA", "Papagáj", "Perroquet", "Parrocchetto", "Sittich", "Periquito", "Periquito", "Попугайчик", "长尾鹦鹉", "長尾鸚鵡", "Papużka", "インコ", "잉꼬")); //198
		Rows.Add( new TextEnemyRow("STR_parrotB", "Ara", "Ara", "Ara", "Ara", "Guacamayo", "Arara", "Попугай-ара", "金刚鹦鹉", "金剛鸚鵡", "Ara", "コンゴウインコ", "마코 앵무새")); //199
		Rows.Add( new TextEnemyRow("STR_pirateA", "Swashbuckler", "Fieffé forban", "Smargiasso", "Freibeuter", "Espadachín", "Marujo", "Головорез", "亡命海盗", "亡命海盜", "Rębajło", "海賊ローグ", "난폭한 검사")); //200
		Rows.Add( new TextEnemyRow("STR_pirateA03", "Részeges kalóz", "Pirate pompette", "Pirata alticcio", "Beschwipster Pirat", "Pirata achispado", "Pirata bêbado", "Пьяный пират", "醉海盗", "醉海盜", "Podchmielona Piratka", "海賊", "술 취한 해적")); //201
		Rows.Add( new TextEnemyRow("STR_pirateB", "Swashbuckler", "Fieffé forban", "Smargiasso", "Freibeuter", "Espadachín", "Marujo", "Головорез", "亡命海盗", "亡命海盜", "Rębajło", "海賊ローグ", "난폭한 검사")); //202
		Rows.Add( new TextEnemyRow("STR_pirateB03", "Buccaneer", "Boucanière", "Bucaniere", "Freibeuterin", "Bucanera", "Bucaneira", "Пиратка", "皇家海盗", "皇家海盜", "Piratka", "バッカニア", "해적")); //203
		Rows.Add( new TextEnemyRow("STR_pirateC", "Muskétás", "Mousquetaire", "Moschettiere", "Musketier", "Mosquetero", "Mosqueteiro", "Мушкетер", "毛瑟枪手", "毛瑟槍手", "Muszkieter", "銃士", "머스킷총 사수")); //204
		Rows.Add( new TextEnemyRow("STR_pirateC02", "Gunner", "Artilleur", "Cannoniere", "Kanonier", "Cañonero", "Atirador", "Артиллерист", "枪手", "槍手", "Artylerzysta", "ガンナー", "포수")); //205
		Rows.Add( new TextEnemyRow("STR_pirateC03", "Quartermaster", "Quartier-maître", "Timoniere", "Quartiermeister", "Contramaestre", "Quartel-mestre", "Квартирмейстер", "舵手", "舵手", "Kwatermistrz", "クォーターマスター", "갑판수")); //206
		Rows.Add( new TextEnemyRow("STR_pirateD", "Részeges kalóz", "Pirate pompette", "Pirata alticcio", "Beschwipster Pirat", "Pirata achispado", "Pirata bêbado", "Пьяный пират", "醉海盗", "醉海盜", "Podchmielona Piratka", "海賊", "술 취한 해적")); //207
		Rows.Add( new TextEnemyRow("STR_pirateD01", "Kalóz kapitány", "Capitaine des pirates", "Capitano dei pirati", "Piratenkapitän", "Capitán pirata", "Capitão pirata", "Капитан пиратов", "海盗船长", "海盜船長", "Kapitan Piratów", "海賊船長", "해적 선장")); //208
		Rows.Add( new TextEnemyRow("STR_pirateE", "Részeges kalóz", "Pirate pompette", "Pirata alticcio", "Beschwipster Pirat", "Pirata achispado", "Pirata bêbado", "Пьяный пират", "醉海盗", "醉海盜", "Podchmielona Piratka", "海賊", "술 취한 해적")); //209
		// STR_pirateTavernGun holds the same names as STR_pirateA03, STR_pirateD and STR_pirateE.
		// Four keys lead to one visible name, but each key still has its own row and index.
		Rows.Add( new TextEnemyRow("STR_pirateTavernGun", "Részeges kalóz", "Pirate pompette", "Pirata alticcio", "Beschwipster Pirat", "Pirata achispado", "Pirata bêbado", "Пьяный пират", "醉海盗", "醉海盜", "Podchmielona Piratka", "海賊", "술 취한 해적")); //210
		Rows.Add( new TextEnemyRow("STR_plantA", "Erdei szaggató", "Rogneuse sylvaine", "Morsicatore della foresta", "Waldnager", "Mordisqueador del bosque", "Mordedor da floresta", "Лесной зубастик", "森林食人花", "森林食人花", "Leśny Przeżuwacz", "森のキラープラント", "숲의 식인식물")); //211
		Rows.Add( new TextEnemyRow("STR_plantB", "Mocsár Chomper", "Mâchouilleuse des marais", "Masticatore della palude", "Sumpffresser", "Mascador de la ciénaga", "Serrador do pântano", "Болотный чавкун", "沼泽食人花", "沼澤食人花", "Bagienny Zębol", "沼のキラープラント", "늪의 식인식물")); //212
		Rows.Add( new TextEnemyRow("STR_plantC", "Poison Nibbler", "Rogneuse vénéneuse", "Morsicatore velenoso", "Giftnager", "Mordisqueador venenoso", "Cortador envenenado", "Ядовитый зубастик", "有毒的切片者", "有毒的切片者", "Trujący Przeżuwacz", "有毒のキラープラント", "독성 식인식물")); //213
		Rows.Add( new TextEnemyRow("STR_pufferA", "Puff Puff", "Boursoufleur", "Pesce palla sbuffante", "Kügelchen", "Pez globo", "Baia baia", "Иглобрюх", "河豚鱼", "河豚魚", "Powiew", "フグ", "복어")); //214
		Rows.Add( new TextEnemyRow("STR_pufferB", "Poison Puff", "Boursoufleur venimeux", "Pesce palla velenoso", "Giftkugel", "Pez globo venenoso", "Baia venenoso", "Ядовитый иглобрюх", "剧毒河豚", "劇毒河豚", "Trujący Powiew", "毒フグ", "독 복어")); //215
		Rows.Add( new TextEnemyRow("STR_ratthiefA", "Zsebtolvaj", "Vide-gousset", "Borsaiolo", "Beutelschneider", "Ratero", "Punguista", "Карманник", "扒手", "扒手", "Kieszonkowiec", "スリ", "소매치기")); //216
		Rows.Add( new TextEnemyRow("STR_ratthiefB", "Scamp", "Fripon", "Peste", "Schuft", "Bribón", "Brincalhão", "Негодяй", "流氓", "流氓", "Łapserdak", "ならず者", "불량배")); //217
		Rows.Add( new TextEnemyRow("STR_ratthiefC", "Patkány betörő", "Vide-gousset", "Borsaiolo", "Beutelschneider", "Ratero", "Punguista", "Карманник", "扒手", "扒手", "Kieszonkowiec", "泥棒ネズミ", "도둑 쥐")); //218
		Rows.Add( new TextEnemyRow("STR_rocA", "Roc", "Roc", "Roc", "Vogel Rock", "Rocho", "Roca", "Птица Рух", "大鹏", "大鵬", "Rok", "ロック鳥", "대괴조")); //219
		Rows.Add( new TextEnemyRow("STR_rocB", "Fire Roc", "Roc de feu", "Roc del fuoco", "Feuervogel Rock", "Rocho de fuego", "Roca de fogo", "Огненная птица Рух", "火焰大鹏", "火焰大鵬", "Ognisty Rok", "炎のロック鳥", "불의 대괴조")); //220
		Rows.Add( new TextEnemyRow("STR_scourgeA", "Tanítvány", "Disciple", "Discepolo", "Jünger", "Discípulo", "Discípulo", "Послушник", "信徒", "信徒", "Nowicjusz", "使徒", "신봉자")); //221
		Rows.Add( new TextEnemyRow("STR_scourgeB", "A bandita király", "Le Roi des bandits", "Il re dei banditi", "Der Banditenkönig", "El rey de los bandidos", "Rei bandido", "Король разбойников", "强盗之王", "強盜之王", "Król Bandytów", "盗賊王", "강도 왕")); //222
		Rows.Add( new TextEnemyRow("STR_scourgeC", "A Királyi Droll", "Le Bouffon royal", "Il buffone reale", "Der Königliche Hanswurst", "El bufón real", "Folgazão real", "Королевский паяц", "皇家小丑", "皇家小丑", "Królewski Trefniś", "ロイヤルジェスター", "왕실 광대")); //223
		Rows.Add( new TextEnemyRow("STR_scourgeD", "A bűnöző papnő", "L'ignoble Prêtresse", "La sacerdotessa folle", "Die Garstige Priesterin", "La sacerdotisa infame", "A sacerdotisa maligna", "Порочная жрица", "邪秽祭司", "邪穢祭司", "Nieczysta Kapłanka", "悪の女司教", "악취나는 사제")); //224
		Rows.Add( new TextEnemyRow("STR_scourgeE", "Az Öreg", "L'Ancien", "Il vecchio", "Der Alte", "La más vieja", "O Antigo", "Древний", "时间长者", "時間長者", "Prastary", "時の老人", "늙은이")); //225
		Rows.Add( new TextEnemyRow("STR_scourgeF", "A hóhér", "Le Bourreau", "Il boia", "Der Henker", "El verdugo", "Carrasco", "Палач", "绞刑酷吏", "絞刑酷吏", "Kat", "ハングマン", "사형 집행자")); //226
		Rows.Add( new TextEnemyRow("STR_scourgeG", "Fergus az őrült", "Fergus le Fou", "Fergus il pazzo", "Fergus der Irre", "Fergus el Loco", "Fergus, o louco", "Безумный Фергюс", "疯子费格斯", "瘋子費格斯", "Fergus Szalony", "変人ファーガス", "미친 퍼거스")); //227
		Rows.Add( new TextEnemyRow("STR_scourgeH", "Szénszív", "Cœur de charbon", "Cuore di carbone", "Kohleherz", "Corazón de carbón", "Coração de Carvão", "Черное сердце", "煤炭之心", "煤炭之心", "Węglowe Serce", "ガンドン", "석탄 심장")); //228
		Rows.Add( new TextEnemyRow("STR_scourgeI", "Deimos", "Deimos", "Deimos", "Deimos", "Deimos", "Deimos", "Демис", "德米斯", "德米斯", "Deimos", "デイモス", "데이모스")); //229
		Rows.Add( new TextEnemyRow("STR_scourgeK", "Az énekesnő", "La Chanteuse", "La Cantante", "Die Sängerin", "La cantarina", "A cantora", "Певунья", "女歌手", "女歌手", "Pieśniarka", "歌姫", "가수")); //230
		Rows.Add( new TextEnemyRow("STR_seagullA", "Sirály", "Mouette funeste", "Metagabbiano", "Fatale Möwe", "Gaviota ominosa", "Gaivota-terrível", "Ужасная чайка", "恐怖海鸥", "恐怖海鷗", "Złowrogi Gull", "カモメ", "끔찍한 갈매기")); //231
		Rows.Add( new TextEnemyRow("STR_seagullB", "Dühös sirály", "Mouette en colère", "Gabbiano arrabbiato", "Wütende Möwe", "Gaviota furiosa", "Gaivota enfurecida", "Злобная чайка", "愤怒的海鸥", "憤怒的海鷗", "Wściekły Gull", "イカれたカモメ", "화난 갈매기")); //232
		Rows.Add( new TextEnemyRow("STR_seaKing", "Sea King", "Roi des mers", "Re del mare", "Seekönig", "Rey del Mar", "Rei do Mar", "Морской король", "海王", "海王", "Król Morza", "海の王", "바다의 왕")); //233
		// The sea-king tentacle rows, at indexes 234 and 235, copy the kraken tentacle text
		// exactly. Renaming tentacles in one place leaves the others as they are.
		Rows.Add( new TextEnemyRow("STR_seaKingTentacleA", "Csáp", "Tentacule", "Tentacolo", "Tentakel", "Tentáculo", "Tentáculo", "Щупальце", "触须怪", "觸鬚怪", "Macka", "触手", "촉수")); //234
		Rows.Add( new TextEnemyRow("STR_seaKingTentacleB", "Csáp", "Tentacule", "Tentacolo", "Tentakel", "Tentáculo", "Tentáculo", "Щупальце", "触须怪", "觸鬚怪", "Macka", "触手", "촉수")); //235
		Rows.Add( new TextEnemyRow("STR_sharkBruteA", "Wereshark", "Requin-garou", "Squalo mannaro", "Werhai", "Hombretiburón", "Homem-tubarão", "Акула-оборотень", "鲨鱼人", "鯊魚人", "Rekinołak", "サメ", "상어 괴물")); //236
		Rows.Add( new TextEnemyRow("STR_sharkBruteB", "Nagy Wereshark", "Grand requin-garou", "Grande squalo mannaro", "Großer Werhai", "Gran hombretiburón", "Homem-tubarão superior", "Большая акула-оборотень", "大鲨鱼人", "大鯊魚人", "Wielki Rekinołak", "巨大サメ", "대형 상어 괴물")); //237
		Rows.Add( new TextEnemyRow("STR_skellyA", "Csont harcos", "Combattant d'os", "Combattente d'ossa", "Knochenkämpfer", "Luchador de hueso", "Combatente de osso", "Костяной боец", "骸骨战士", "骸骨戰士", "Kościany Bojownik", "スケレトン", "해골 격투가")); //238
		Rows.Add( new TextEnemyRow("STR_skellyB", "Csont íjász", "Archer d'os", "Arciere d'ossa", "Knochenbogenschütze", "Arquero de hueso", "Arqueiro de osso", "Костяной лучник", "骸骨弓手", "骸骨弓手", "Kościany Łucznik", "スケレトンアーチャー", "해골 궁수")); //239
		Rows.Add( new TextEnemyRow("STR_skellyBardA", "Bone Bard", "Barde d'os", "Bardo d'ossa", "Knochenbarde", "Bardo de hueso", "Bardo de osso", "Костяной бард", "骸骨吟游诗人", "骸骨吟遊詩人", "Kościany Bard", "スケレトンバード", "해골 악사")); //240
		Rows.Add( new TextEnemyRow("STR_skellyC", "Bone Soldier", "Soldat d'os", "Soldato d'ossa", "Knochensoldat", "Soldado de hueso", "Soldado de osso", "Костяной солдат", "骸骨军士", "骸骨軍士", "Kościany Żołnierz", "スケレトンソルジャー", "해골 병사")); //241
		Rows.Add( new TextEnemyRow("STR_skellyD", "Csont harcos", "Guerrier d'os", "Guerriero d'ossa", "Knochenkrieger", "Guerrero de hueso", "Guerreiro de osso", "Костяной воин", "骸骨勇士", "骸骨勇士", "Kościany Wojownik", "スケレトンウォーリアー", "해골 전사")); //242
		Rows.Add( new TextEnemyRow("STR_skellyE", "Boner", "Osseux", "Pelleossa", "Knochiger", "Deshuesador", "Osseiro", "Костяшка", "骸骨斗士", "骸骨鬥士", "Kościec", "巨大スケレトン", "해골")); //243
		Rows.Add( new TextEnemyRow("STR_skellyF", "Bone Lord", "Seigneur d'os", "Lord d'ossa", "Knochenlord", "Señor del hueso", "Lorde de osso", "Костяной король", "骸骨领主", "骸骨領主", "Kościany Władca", "スケレトンロード", "해골 군주")); //244
		Rows.Add( new TextEnemyRow("STR_skellyG", "Bog Skelly", "Squelette des marais", "Scheletro della Palude", "Moorskelett", "Esqueleto del pantano", "Esqueleto do pântano", "Болотный скелет", "沼泽史凯利", "沼澤史凱利", "Szkielet z Grzęzawiska", "沼のスケレトン", "늪지 해골")); //245
		Rows.Add( new TextEnemyRow("STR_skellymageA", "Trükkös csonti", "Entourloupeur d'os", "Prestigiatore d'ossa", "Knochengauner", "Embaucador de hueso", "Ladino de osso", "Костяной трикстер", "骸骨欺诈师", "骸骨欺詐師", "Kościany Spryciarz", "アイススケレトン", "해골 사기꾼")); //246
		Rows.Add( new TextEnemyRow("STR_skellymageB", "Bone Charmer", "Charmeur d'os", "Incantatore d'ossa", "Knochencharmeur", "Encantador de hueso", "Encantador de osso", "Костяной заклинатель", "骸骨术士", "骸骨術士", "Kościany Czaruś", "ファイアースケレトン", "해골 환각사")); //247
		Rows.Add( new TextEnemyRow("STR_skellymageC", "Csont mágus", "Magicien d'os", "Illusionista d'ossa", "Knochenzauberer", "Hechicero de hueso", "Bruxo de osso", "Костяной колдун", "骸骨幻术师", "骸骨幻術師", "Kościany Magik", "イナズマスケレトン", "해골 환술사")); //248
		Rows.Add( new TextEnemyRow("STR_skellymageD", "Csont mágus", "Mage d'os", "Mago d'ossa", "Knochenmagier", "Brujo de hueso", "Mago de osso", "Костяной маг", "骸骨法师", "骸骨法師", "Kościany Mag", "ウォータースケレトン", "해골 마술사")); //249
		Rows.Add( new TextEnemyRow("STR_skellymageE", "Csont varázsló", "Sorcier d'os", "Stregone d'ossa", "Knochenzauberer", "Hechicero de hueso", "Feiticeiro de osso", "Костяной волшебник", "骸骨巫师", "骸骨巫師", "Kościany Czarodziej", "フレームスケレトン", "해골 마법사")); //250
		Rows.Add( new TextEnemyRow("STR_skellymageF", "Bone Warlock", "Démoniste d'os", "Stregone d'ossa", "Knochenhexer", "Nigromante huesudo", "Demonista de osso", "Костяной колдун", "骨术士", "骨術士", "Kościany Czarnoksiężnik", "ライトニングスケレトン", "해골 흑마법사")); //251
		Rows.Add( new TextEnemyRow("STR_skullA", "Káosz koponya", "Crâne chaotique", "Scheletro Caotico", "Chaotischer Schädel", "Calavera caótica", "Caveira do caos", "Череп Хаоса", "混沌骷髅", "混沌骷髏", "Chaotyczna Czaszka", "カオススカル", "카오스 해골")); //252
		Rows.Add( new TextEnemyRow("STR_snowBeastA", "Snow Beast", "Bête des neiges", "Bestia della Neve", "Schneebestie", "Bestia de nieve", "Fera da neve", "Снежный зверь", "雪兽", "雪獸", "Śnieżna Bestia", "スノービースト", "눈 짐승")); //253
		Rows.Add( new TextEnemyRow("STR_snowBeastB", "Snow Beast", "Bête des neiges", "Bestia della Neve", "Schneebestie", "Bestia de nieve", "Fera da neve", "Снежный зверь", "雪兽", "雪獸", "Śnieżna Bestia", "スノービースト", "눈 짐승")); //254
		Rows.Add( new TextEnemyRow("STR_snowBeastC", "Snow Beast", "Bête des neiges", "Bestia della Neve", "Schneebestie", "Bestia de nieve", "Fera da neve", "Снежный зверь", "雪兽", "雪獸", "Śnieżna Bestia", "スノービースト", "눈 짐승")); //255
		Rows.Add( new TextEnemyRow("STR_snowGoblinA", "Hó goblin", "Gobelin des neiges", "Goblin della Neve", "Schneekobold", "Duende de nieve", "Goblin da neve", "Снежный гоблин", "雪哥布林", "雪哥布林", "Śnieżny Goblin", "スノーゴブリン", "눈 고블린")); //256
		Rows.Add( new TextEnemyRow("STR_snowGoblinB", "Hó goblin", "Gobelin des neiges", "Goblin della Neve", "Schneekobold", "Duende de nieve", "Goblin da neve", "Снежный гоблин", "雪哥布林", "雪哥布林", "Śnieżny Goblin", "スノーゴブリン", "눈 고블린")); //257
		Rows.Add( new TextEnemyRow("STR_snowGoblinC", "Hó goblin", "Gobelin des neiges", "Goblin della Neve", "Schneekobold", "Duende de nieve", "Goblin da neve", "Снежный гоблин", "雪哥布林", "雪哥布林", "Śnieżny Goblin", "スノーゴブリン", "눈 고블린")); //258
		Rows.Add( new TextEnemyRow("STR_snowGoblinD", "Hó goblin sámán", "Chaman gobelin des neiges", "Sacerdote Goblin della Neve", "Schneekobold-Schamane", "Chamán duende de nieve", "Xamã goblin da neve", "Шаман снежных гоблинов", "雪哥布林萨满", "雪哥布林薩滿", "Śnieżny Goblin Szaman", "スノーゴブリンシャーマン", "눈 고블린 샤먼")); //259
		Rows.Add( new TextEnemyRow("STR_snowGoblinE", "Hó goblin bérgyilkos", "Assassin gobelin des neiges", "Assassino Goblin della Neve", "Schneekobold-Assassine", "Asesino duende de nieve", "Assassino goblin da neve", "Снежный гоблин-убийца", "雪哥布林刺客", "雪哥布林刺客", "Śnieżny Goblin Skrytobójca", "スノーゴブリンアサシン", "눈 고블린 암살자")); //260
		Rows.Add( new TextEnemyRow("STR_snowmanA", "Hóember", "Bonhomme de neige", "Uomo delle Nevi", "Schneemann", "Muñeco de nieve", "Homem das neves", "Снеговик", "雪人", "雪人", "Bałwan", "スノーマン", "눈사람")); //261
		Rows.Add( new TextEnemyRow("STR_snowmanB", "Elátkozott hóember", "Bonhomme de neige maudit", "Uomo delle Nevi maledetto", "Verfluchter Schneemann", "Muñeco de nieve maldito", "Homem das neves amaldiçoado", "Проклятый снеговик", "被诅咒的雪人", "被詛咒的雪人", "Przeklęty Bałwan", "呪われたスノーマン", "저주받은 눈사람")); //262
		Rows.Add( new TextEnemyRow("STR_spiderA", "Barlangi pók", "Araignée des cavernes", "Ragno della caverna", "Höhlenspinne", "Araña de cueva", "Aranha da caverna", "Пещерный паук", "洞穴蜘蛛", "洞穴蜘蛛", "Pająk Jaskiniowy", "ケイブスパイダー", "동굴 거미")); //263
		Rows.Add( new TextEnemyRow("STR_spiderB", "Óriás pók", "Araignée géante", "Ragno gigante", "Riesenspinne", "Araña gigante", "Aranha gigante", "Гигантский паук", "巨型蜘蛛", "巨型蜘蛛", "Wielki Pająk", "巨大スパイダー", "거대 거미")); //264
		Rows.Add( new TextEnemyRow("STR_spiderC", "Frost Spider", "Araignée de givre", "Ragno del gelo", "Frostspinne", "Araña de escarcha", "Aranha gélida", "Морозный паук", "冰霜蜘蛛", "冰霜蜘蛛", "Mroźny Pająk", "フロストスパイダー", "얼어붙은 거미")); //265
		Rows.Add( new TextEnemyRow("STR_swampmonsterA", "Mocsári szörny", "Monstre des tourbières", "Mostro della palude", "Moormonster", "Monstruo del pantano", "Monstro do pântano", "Болотный монстр", "沼泽怪物", "沼澤怪物", "Potwór z Bagien", "沼の怪物", "늪지 괴물")); //266
		Rows.Add( new TextEnemyRow("STR_thiefA", "Tolvaj", "Voleur", "Ladro", "Dieb", "Ladrón", "Ladrão", "Вор", "窃贼", "竊賊", "Złodziej", "泥棒", "도둑")); //267
		Rows.Add( new TextEnemyRow("STR_thiefB", "Mester tolvaj", "Maître voleur", "Ladro maestro", "Meisterdieb", "Maestro ladrón", "Mestre ladrão", "Вор-профессионал", "窃贼大师", "竊賊大師", "Doświadczony Złodziej", "大泥棒", "우두머리 도둑")); //268
		Rows.Add( new TextEnemyRow("STR_trollA", "Erdei troll", "Troll sylvain", "Troll della foresta", "Waldtroll", "Trol del bosque", "Troll da floresta", "Лесной тролль", "森林巨魔", "森林巨魔", "Leśny Troll", "森のトロール", "숲 트롤")); //269
		Rows.Add( new TextEnemyRow("STR_trollB", "Híd Troll", "Troll de pont", "Troll del ponte", "Brückentroll", "Trol del puente", "Troll da ponte", "Тролль из-под моста", "守桥巨魔", "守橋巨魔", "Troll z Mostu", "橋のトロール", "다리 트롤")); //270
		Rows.Add( new TextEnemyRow("STR_trollBossA", "Dühös Troll", "Troll en colère", "Troll arrabbiato", "Wütender Troll", "Trol furioso", "Troll enfurecido", "Злой тролль", "暴怒巨魔", "暴怒巨魔", "Wściekły Troll", "イカれたトロール", "화난 트롤")); //271
		Rows.Add( new TextEnemyRow("STR_trollCaveA", "Barlangi troll", "Troll des cavernes", "Troll delle caverne", "Höhlentroll", "Trol de las cavernas", "Troll das cavernas", "Пещерный тролль", "洞穴巨魔", "洞穴巨魔", "Jaskiniowy Troll", "ケーブトロール", "동굴 트롤")); //272
		Rows.Add( new TextEnemyRow("STR_trollCaveB", "Elveszett troll", "Troll perdu", "Troll perduto", "Verlorener Troll", "Trol perdido", "Troll perdido", "Потерявшийся тролль", "迷失巨魔", "迷失巨魔", "Zagubiony Troll", "巨大トロール", "길 잃은 트롤")); //273
		// The row for STR_UnknownEnemy sits at index 274, and a caller can request it explicitly
		// like any other row. The lookups do not substitute it automatically: an unknown string
		// key returns null, not this row.
		Rows.Add( new TextEnemyRow("STR_UnknownEnemy", "Ismeretlen életforma", "Forme de vie inconnue", "Forma di vita sconosciuta", "Unbekannte Lebensform", "Forma de vida desconocida", "Forma de vida desconhecida", "Неизвестная форма жизни", "未知生物", "未知生物", "Nieznana Forma Życia", "謎の敵", "알 수 없는 생명체")); //274
		Rows.Add( new TextEnemyRow("STR_vampireA", "Vámpír", "Vampire", "Vampiro", "Vampir", "Vampiro", "Vampiro", "Вампир", "吸血鬼", "吸血鬼", "Wampir", "ヴァンパイア", "흡혈귀")); //275
		Rows.Add( new TextEnemyRow("STR_vampireB", "Vámpír királynő", "Reine des vampires", "Regina Vampiro", "Vampirkönigin", "Reina vampira", "Rainha vampira", "Королева вампиров", "吸血鬼女王", "吸血鬼女王", "Królowa Wampirów", "ヴァンパイアクイーン", "흡혈귀 여왕")); //276
		Rows.Add( new TextEnemyRow("STR_vexor", "Vexor", "Vexor", "Vexor", "Vexor", "Vexor", "Vexor", "Вексор", "狂怒者", "狂怒者", "Vexor", "ベクサー", "벡서")); //277
		Rows.Add( new TextEnemyRow("STR_wildmageA", "Feral Mage", "Mage sauvage", "Mago selvaggio", "Wilder Magier", "Brujo fiero", "Mago feral", "Маг-зверь", "狂暴法师", "狂暴法師", "Dziki Mag", "イカれた魔術師", "치명적인 마술사")); //278
		Rows.Add( new TextEnemyRow("STR_wildmageB", "Feral Warlock", "Démoniste sauvage", "Sciamano selvaggio", "Wilder Hexer", "Nigromante fiero", "Demonista feral", "Воин-зверь", "狂暴术士", "狂暴術士", "Dziki Czarnoksiężnik", "イカれた黒魔術師", "치명적인 흑마법사")); //279
		Rows.Add( new TextEnemyRow("STR_wispA", "Wisp", "Feu follet", "Sfera di luce", "Irrlicht", "Fuego fatuo", "Fogo-fátuo", "Висп", "小精灵", "小精靈", "Ognik", "火の玉", "위습")); //280
		Rows.Add( new TextEnemyRow("STR_wispB", "Wisp", "Feu follet", "Sfera di luce", "Irrlicht", "Fuego fatuo", "Fogo-fátuo", "Висп", "小精灵", "小精靈", "Ognik", "火の玉", "위습")); //281
		Rows.Add( new TextEnemyRow("STR_witchA", "Fiatal boszorkány", "Jeune sorcière", "Strega giovane", "Junge Hexe", "Bruja joven", "Bruxa jovem", "Молодая ведьма", "魔女学徒", "魔女學徒", "Młoda Wiedźma", "若い魔女", "어린 마녀")); //282
		Rows.Add( new TextEnemyRow("STR_witchB", "Elátkozott boszorkány", "Sorcière maudite", "Strega maledetta", "Verfluchte Hexe", "Bruja maldita", "Bruxa maldita", "Проклятая ведьма", "咒缚魔女", "咒縛魔女", "Przeklęta Wiedźma", "呪われた魔女", "저주받은 마녀")); //283
		Rows.Add( new TextEnemyRow("STR_witchC", "Fekete boszorkány", "Sorcière noire", "Strega corvino", "Schwarze Hexe", "Bruja negra", "Bruxa negra", "Черная ведьма", "黑女巫", "黑女巫", "Czarna Wiedźma", "黒魔女", "검은 마녀")); //284
		Rows.Add( new TextEnemyRow("STR_wolfA", "Farkas", "Loup des bois", "Lupo della foresta", "Timberwolf", "Lobo gris", "Lobo-cinzento", "Древесный волк", "森林狼", "森林狼", "Leśny Wilk", "ウルフ", "얼룩 늑대")); //285
		Rows.Add( new TextEnemyRow("STR_wolfB", "Dire Wolf", "Loup redoutable", "Metalupo", "Schreckenswolf", "Lobo gigante", "Lobo-terrível", "Ужасный волк", "恐怖之狼", "恐怖之狼", "Złowrogi Wilk", "ダイアウルフ", "끔찍한 늑대")); //286
		Rows.Add( new TextEnemyRow("STR_wolfC", "Crag Wolf", "Loup crag", "Lupo di roccia", "Felswolf", "Lobo de los peñascos", "Lobo-pedregulho", "Каменный волк", "巨岩之狼", "巨岩之狼", "Crag Wilk", "キョガンのウルフ", "바위 늑대")); //287
		Rows.Add( new TextEnemyRow("STR_wolfD", "Frost Wolf", "Loup de givre", "Lupo del gelo", "Frostwolf", "Lobo de escarcha", "Lobo gélido", "Морозный волк", "冰霜之狼", "冰霜之狼", "Mroźny Wilk", "アイスウルフ", "얼어붙은 늑대")); //288
		Rows.Add( new TextEnemyRow("STR_wolfE", "Páncélozott farkas", "Loup cuirassé", "Lupo con armatura", "Gepanzerter Wolf", "Lobo blindado", "Lobo blindado", "Бронированный волк", "装甲狼", "裝甲狼", "Opancerzony Wilk", "アーマーウルフ", "갑옷 늑대")); //289
		Rows.Add( new TextEnemyRow("STR_wolfF", "Bone Wolf", "Loup d'os", "Lupo d'ossa", "Knochenwolf", "Lobo de hueso", "Lobo do osso", "Костяной волк", "骨狼", "骨狼", "Kościany Wilk", "スケレトンウルフ", "뼈 늑대")); //290
		Rows.Add( new TextEnemyRow("STR_wraithA", "Wraith", "Spectre", "Spettro", "Gespenst", "Ira", "Assombração", "Дух", "幽灵", "幽靈", "Zjawa", "レイス", "원령")); //291
		Rows.Add( new TextEnemyRow("STR_wraithB", "Sötét lidérc", "Spectre sombre", "Spettro oscuro", "Dunkelgespenst", "Ira oscura", "Assombração negra", "Темный дух", "黑暗幽灵", "黑暗幽靈", "Mroczna Zjawa", "ダークレイス", "어둠의 원령")); //292
		Rows.Add( new TextEnemyRow("STR_wraithC", "Halál Lidérc", "Spectre mortel", "Spettro della morte", "Todesgespenst", "Ira mortífera", "Assombração da morte", "Дух смерти", "死亡幽灵", "死亡幽靈", "Zjawa Śmierci", "デスレイス", "죽음의 원령")); //293
		Rows.Add( new TextEnemyRow("STR_yetiA", "Förtelmes hóember", "Abominable homme des neiges", "Abominevole uomo delle nevi", "Abscheulicher Schneemann", "Abominable hombre de las nieves", "Pé grande", "Омерзительный снеговик", "凶恶雪人", "兇惡雪人", "Obmierzły Bałwan", "イエティ", "끔찍한 눈사람")); //294
		Rows.Add( new TextEnemyRow("STR_yetiB", "Yeti", "Yéti", "Yeti", "Yeti", "Yeti", "Yeti", "Йети", "雪人", "雪人", "Yeti", "呪われたイエティ", "설인")); //295
		Rows.Add( new TextEnemyRow("STR_yetiBoss", "Magányos Yeti", "Yéti Solitaire", "Yeti solitario", "Einsamer Yeti", "Yeti solitario", "Yeti solitário", "Одинокий йети", "孤独的雪人", "獨的雪人", "Samotny Yeti", "巨大イエティ", "외로운 설인")); //296
		// STR_vexorEasy, the first appended member at index 297, copies STR_vexor's text from
		// index 277. Rows from here on are appended in the same out-of-alphabetical order as their
		// enum members.
		Rows.Add( new TextEnemyRow("STR_vexorEasy", "Vexor", "Vexor", "Vexor", "Vexor", "Vexor", "Vexor", "Вексор", "狂怒者", "狂怒者", "Vexor", "ベクサー", "벡서")); //297
		// STR_chaosHoundEasy, at index 298, matches STR_chaosHound at index 40 column for column.
		// The two entries are far apart only because this one was appended after the sorted block.
		Rows.Add( new TextEnemyRow("STR_chaosHoundEasy", "Káoszkutya", "Molosse du chaos", "Segugio del caos", "Chaoshund", "Sabueso del Caos", "Cão do caos", "Гончая Хаоса", "混沌猎犬", "混沌獵犬", "Ogar Chaosu", "カオスハウンド", "카오스 사냥개")); //298
		Rows.Add( new TextEnemyRow("STR_scourgeJ", "A boszorkánydoktor", "La guérisseuse", "La stregona", "Die Hexendoktorin", "La médica bruja", "A mandingueira", "Ведунья", "巫医", "巫醫", "Znachor", "ウィッチドクター", "마녀 의사")); //299
		// The jungle kobold rows, at indexes 300 to 302, are identical to one another. Like the
		// other appended rows, they must stay in this position relative to the members that come
		// after them.
		Rows.Add( new TextEnemyRow("STR_koboldJungleA", "Dzsungel Kobold", "Kobold de la jungle", "Coboldo della giungla", "Dschungelwichtel", "Kobold selvático", "Kobold selvagem", "Кобольд из джунглей", "丛林小妖", "叢林小妖", "Dżunglowy Kobold", "ジャングルコボルド", "정글 코볼트")); //300
		Rows.Add( new TextEnemyRow("STR_koboldJungleB", "Dzsungel Kobold", "Kobold de la jungle", "Coboldo della giungla", "Dschungelwichtel", "Kobold selvático", "Kobold selvagem", "Кобольд из джунглей", "丛林小妖", "叢林小妖", "Dżunglowy Kobold", "ジャングルコボルド", "정글 코볼트")); //301
		Rows.Add( new TextEnemyRow("STR_koboldJungleC", "Dzsungel Kobold", "Kobold de la jungle", "Coboldo della giungla", "Dschungelwichtel", "Kobold selvático", "Kobold selvagem", "Кобольд из джунглей", "丛林小妖", "叢林小妖", "Dżunglowy Kobold", "ジャングルコボルド", "정글 코볼트")); //302
		Rows.Add( new TextEnemyRow("STR_banditDesertA", "Highwayman", "Malandrin", "Bandito", "Wegelagerer", "Bandolero", "Bandido de estrada", "Грабитель", "拦路强盗", "攔路強盜", "Rozbójnik", "追い剝ぎ", "노상강도")); //303
		Rows.Add( new TextEnemyRow("STR_banditDesertB", "Highwayman", "Malandrin", "Bandito", "Wegelagerer", "Bandolero", "Bandido de estrada", "Грабитель", "拦路强盗", "攔路強盜", "Rozbójnik", "追い剝ぎ", "노상강도")); //304
		Rows.Add( new TextEnemyRow("STR_banditDesertC", "Highwayman", "Malandrin", "Bandito", "Wegelagerer", "Bandolero", "Bandido de estrada", "Грабитель", "拦路强盗", "攔路強盜", "Rozbójnik", "追い剝ぎ", "노상강도")); //305
		// The first warrior row is placed at index 306 to match STR_warriorE. The six warrior
		// calls follow the E, A, C, D, B, F order of the enum, so reordering them alphabetically
		// would swap the names returned for five of the six members.
		Rows.Add( new TextEnemyRow("STR_warriorE", "Kígyó harcos", "Guerrier serpent", "Guerriero serpente", "Schlangenkrieger", "Guerrero serpiente", "Guerreiro serpente", "Воин-змея", "蝰蛇战士", "蝰蛇戰士", "Wężowy Wojownik", "スネーク戦士", "뱀 전사")); //306
		Rows.Add( new TextEnemyRow("STR_warriorA", "Monkey Warrior", "Guerrier singe", "Guerriero scimmia", "Affenkrieger", "Guerrero mono", "Guerreiro macaco", "Воин-обезьяна", "灵猴战士", "靈猴戰士", "Małpi Wojownik", "モンキー戦士", "원숭이 전사")); //307
		Rows.Add( new TextEnemyRow("STR_warriorC", "Ősi sámán", "Ancien chaman", "Antico sacerdote", "Uralter Schamane", "Chamán antiguo", "Xamã ancião", "Древний шаман", "古代萨满", "古代薩滿", "Starożytny Szaman", "古代の祈祷師", "고대 주술사")); //308
		Rows.Add( new TextEnemyRow("STR_warriorD", "Jaguár harcos", "Guerrier jaguar", "Guerriero giaguaro", "Jaguarkrieger", "Guerrero jaguar", "Guerreiro jaguar", "Воин-ягуар", "美洲豹战士", "美洲虎戰士", "Jaguarzy Wojownik", "ジャガー戦士", "재규어 전사")); //309
		Rows.Add( new TextEnemyRow("STR_warriorB", "Madár harcos", "Guerrier oiseau", "Guerriero uccello", "Vogelkrieger", "Guerrero pájaro", "Guerreiro pássaro", "Воин-птица", "翔鸟战士", "翔鳥戰士", "Ptasi Wojownik", "バード戦士", "새 전사")); //310
		Rows.Add( new TextEnemyRow("STR_warriorF", "Ősi varázsló", "Ancien sorcier", "Antico stregone", "Uralter Zauberer", "Hechicero antiguo", "Feiticeiro ancião", "Древний маг", "古代巫师", "古代巫師", "Starożytny Czarownik", "古代の魔法使い", "고대 마법사")); //311
		Rows.Add( new TextEnemyRow("STR_golemA", "Tűz gólem", "Golem de feu", "Golem di fuoco", "Feuergolem", "Gólem de fuego", "Golem de fogo", "Огненный голем", "火焰魔像", "火焰魔像", "Ognisty Golem", "ファイアゴーレム", "화염 골렘")); //312
		Rows.Add( new TextEnemyRow("STR_golemB", "Jég gólem", "Golem de glace", "Golem di ghiaccio", "Eisgolem", "Gólem de hielo", "Golem de gelo", "Ледяной голем", "冰冻魔像", "冰凍魔像", "Lodowy Golem", "アイスゴーレム", "빙결 골렘")); //313
		Rows.Add( new TextEnemyRow("STR_golemC", "Víz gólem", "Golem d'eau", "Golem d'acqua", "Wassergolem", "Gólem de agua", "Golem de água", "Водный голем", "流水魔像", "流水魔像", "Wodny Golem", "ウォーターゴーレム", "물 골렘")); //314
		Rows.Add( new TextEnemyRow("STR_golemD", "Villám gólem", "Golem d'éclairs", "Golem di fulmine", "Blitzgolem", "Gólem de relámpagos", "Golem de raio", "Голем молний", "闪电魔像", "閃電魔像", "Burzowy Golem", "ライトニングゴーレム", "번개 골렘")); //315
		Rows.Add( new TextEnemyRow("STR_snakeDesertA", "Rattler", "Crotale", "Serpente a sonagli", "Klapperschlange", "Cascabel", "Cascavel", "Гремучая змея", "响尾蛇", "響尾蛇", "Grzechotnik", "ガラガラ", "방울뱀")); //316
		Rows.Add( new TextEnemyRow("STR_snakeDesertB", "King Cobra", "Cobra royal", "Cobra reale", "Königskobra", "Cobra real", "Rei cobra", "Король-кобра", "眼镜王蛇", "眼鏡王蛇", "Kobra Królewska", "キングコブラ", "킹 코브라")); //317
		Rows.Add( new TextEnemyRow("STR_snakeJungleA", "Nagy Boa", "Boa géant", "Grande boa", "Große Boa", "Gran boa", "Grande jiboia", "Большой питон", "大蟒蛇", "大蟒蛇", "Wielka Boa", "ビッグボア", "큰 보아뱀")); //318
		Rows.Add( new TextEnemyRow("STR_snakeJungleB", "Dzsungel Kobra", "Cobra de la jungle", "Cobra della giungla", "Dschungelkobra", "Cobra selvática", "Cobra selvagem", "Кобра из джунглей", "丛林眼镜蛇", "叢林眼鏡蛇", "Dżunglowa Kobra", "ジャングルコブラ", "정글 코브라")); //319
		Rows.Add( new TextEnemyRow("STR_snakeJungleC", "Stone Quetzal", "Quetzal de pierre", "Quetzal di pietra", "Stein-Quetzal", "Quetzal de piedra", "Quetzal de pedra", "Каменный кецалькоатль", "石绿咬鹃", "石綠咬鵑", "Kamienny Kwezal", "ストーンケツァル", "석조 케찰")); //320
		Rows.Add( new TextEnemyRow("STR_mosquitoA", "Beteg szúnyog", "Moustique malade", "Zanzara inferma", "Erkrankter Moskito", "Mosquito infectado", "Mosquito empesteado", "Зараженный москит", "染疫蚊子", "帶菌蚊", "Schorowany Komar", "病んだ蚊", "감염된 모기")); //321
		Rows.Add( new TextEnemyRow("STR_mosquitoB", "Gyilkos szúnyog", "Moustique tueur", "Zanzara assassina", "Killermoskito", "Mosquito asesino", "Mosquito assassino", "Москит-убийца", "杀手蚊子", "殺手蚊子", "Zabójczy Komar", "殺人モスキート", "살인 모기")); //322
		Rows.Add( new TextEnemyRow("STR_birdJungleA", "Veszett tukán", "Toucan enragé", "Tucano rabbioso", "Wilder Tukan", "Tucán rabioso", "Tucano raivoso", "Бешеный тукан", "狂暴巨嘴鸟", "狂暴巨嘴鳥", "Wściekły Tukan", "狂気オオハシ", "과격한 큰부리새")); //323
		Rows.Add( new TextEnemyRow("STR_birdJungleB", "Gyilkos tukán", "Toucan tueur", "Tucano assassino", "Killer-Tukan", "Tucán asesino", "Tucano assassino", "Тукан-убийца", "杀人巨嘴鸟", "殺人巨嘴鳥", "Zabójczy Tukan", "殺人オオハシ", "살인 큰부리새")); //324
		Rows.Add( new TextEnemyRow("STR_plantD", "Night Nibbler", "Rogneuse nocturne", "Morsicatore notturno", "Nachtnager", "Mordisqueador nocturno", "Cortador noturno", "Ночной зубастик", "月夜贪食蛇", "月夜貪食蛇", "Nocny Przeżuwacz", "ナイトニブラー", "나이트 니블러")); //325
		Rows.Add( new TextEnemyRow("STR_plantE", "Kúszónövény csemete", "Plant grimpant", "Piantina rampicante", "Klettersämling", "Plantón de enredadera", "Muda rastejante", "Росток-ползун", "匍匐幼苗", "匍匐幼苗", "Sadzonka Pnącza", "クリーパーの苗木", "덩굴 묘목")); //326
		Rows.Add( new TextEnemyRow("STR_plantF", "Maneater", "Mangeur d'hommes", "Mangiauomini", "Menschenfresser", "Comehombres", "Comedor de gente", "Людоед", "食人者", "食人者", "Ludojad", "マンイーター", "식인 식물")); //327
		Rows.Add( new TextEnemyRow("STR_plantG", "Kúszómászó", "Grimpeur", "Rampicante", "Kletterpflanze", "Enredadera", "Rastejador", "Ползун", "爬行者", "爬行者", "Pnącze", "クリーパー", "덩굴 식물")); //328
		Rows.Add( new TextEnemyRow("STR_scarabA", "Szkarabeusz", "Scarabée", "Scarabeo", "Skarabäus", "Escarabajo", "Escaravelho", "Скарабей", "圣甲虫", "聖甲蟲", "Skarabeusz", "スカラベ", "풍뎅이")); //329
		Rows.Add( new TextEnemyRow("STR_scarabB", "Jáde szkarabeusz", "Scarabée de jade", "Scarabeo di giada", "Jade-Skarabäus", "Escarabajo de jade", "Escaravelho de jade", "Нефритовый скарабей", "翡翠圣甲虫", "翡翠聖甲蟲", "Jadeitowy Skarabeusz", "翡翠スカラベ", "비취 풍뎅이")); //330
		Rows.Add( new TextEnemyRow("STR_pantherA", "Párduc cica", "Bébé panthère", "Cucciolo di pantera", "Panther-Kätzchen", "Cría de pantera", "Filhote de pantera", "Котенок пантеры", "幼年豹", "幼年豹", "Kociak Pantery", "パンサーの子供", "아기 흑표범")); //331
		Rows.Add( new TextEnemyRow("STR_pantherB", "Párduc", "Panthère", "Pantera", "Panther", "Pantera", "Pantera", "Пантера", "豹", "豹", "Pantera", "パンサー", "흑표범")); //332
		Rows.Add( new TextEnemyRow("STR_jaguarA", "Jaguár cica", "Bébé jaguar", "Cucciolo di giaguaro", "Jaguar-Kätzchen", "Cría de jaguar", "Filhote de jaguar", "Котенок ягуара", "幼年美洲豹", "幼年美洲虎", "Kociak Jaguara", "ジャガーの子供", "아기 재규어")); //333
		Rows.Add( new TextEnemyRow("STR_jaguarB", "Jaguar", "Jaguar", "Giaguaro", "Jaguar", "Jaguar", "Jaguar", "Ягуар", "美洲豹", "美洲虎", "Jaguar", "ジャガー", "재규어")); //334
		Rows.Add( new TextEnemyRow("STR_monkeyJungleA", "Dzsungel majom", "Singe de la jungle", "Scimmia della giungla", "Dschungelaffe", "Mono selvático", "Macaco da selva", "Обезьяна из джунглей", "丛林灵猴", "叢林靈猴", "Dżunglowa Małpa", "ジャングルモンキー", "정글 원숭이")); //335
		Rows.Add( new TextEnemyRow("STR_golemSandA", "Sand Crag", "Crag de sable", "Rupe della sabbia", "Sandfels", "Peñasco de arena", "Pedregulho de areia", "Песчаный булыжник", "沙石峭壁", "沙石峭壁", "Piaskowy Crag", "サンドクラグ", "모래 바위")); //336
		Rows.Add( new TextEnemyRow("STR_spiderJungleA", "Vízipók", "Araignée d'eau", "Ragno d'acqua", "Wasserspinne", "Araña de agua", "Aranha de água", "Водяной паук", "水蜘蛛", "水蜘蛛", "Wodny Pająk", "ウォータースパイダー", "물 거미")); //337
		Rows.Add( new TextEnemyRow("STR_spiderJungleB", "Beteg pók", "Araignée malade", "Ragno infermo", "Erkrankte Spinne", "Araña infectada", "Aranha empesteada", "Зараженный паук", "染疫蜘蛛", "染疫蜘蛛", "Schorowany Pająk", "病原クモ", "질병 거미")); //338
		Rows.Add( new TextEnemyRow("STR_batJungleA", "Albínó denevér", "Chauve-souris albinos", "Pipistrello albino", "Albino-Fledermaus", "Murciélago albino", "Morcego albino", "Летучая мышь-альбинос", "白化蝙蝠", "白化蝙蝠", "Nietoperz Albinos", "アルビノコウモリ", "알비노 박쥐")); //339
		Rows.Add( new TextEnemyRow("STR_rocJungleA", "Jungle Roc", "Roc de la jungle", "Roc della giungla", "Dschungelvogel Rock", "Roc selvático", "Roca da selva", "Рух джунглей", "丛林大鹏", "叢林大鵬", "Dżunglowy Rok", "ジャングル怪鳥", "정글 로크")); //340
		Rows.Add( new TextEnemyRow("STR_skellyJungleA", "Beteg Skelly", "Squelette malade", "Scheletro infermo", "Erkranktes Skelett", "Esqueleto infectado", "Esqueleto empesteado", "Зараженный скелет", "染疫司凯利", "染疫司凱利", "Schorowany Szkielet", "病原スケリー", "감염된 스켈리")); //341
		Rows.Add( new TextEnemyRow("STR_cubeF", "Beteg kocka", "Cube malade", "Cubo infermo", "Erkrankter Würfel", "Cubo infectado", "Cubo empesteado", "Зараженный куб", "染疫方块", "染疫方塊", "Schorowana Kostka", "病原キューブ", "감염된 큐브")); //342
		Rows.Add( new TextEnemyRow("STR_zombieJungleA", "Beteg hulla", "Cadavre malade", "Cadavere infermo", "Erkrankte Leiche", "Cadáver infectado", "Cadáver empesteado", "Зараженный труп", "染疫死尸", "染疫死屍", "Schorowany Trup", "病原死体", "병에 걸린 시체")); //343
		Rows.Add( new TextEnemyRow("STR_zombieJungleB", "Beteg hulla", "Cadavre malade", "Cadavere infermo", "Erkrankte Leiche", "Cadáver infectado", "Cadáver empesteado", "Зараженный труп", "染疫死尸", "染疫死屍", "Schorowany Trup", "病原死体", "병에 걸린 시체")); //344
		Rows.Add( new TextEnemyRow("STR_trollJungleA", "Dzsungel troll", "Troll de la jungle", "Troll della giungla", "Dschungeltroll", "Trol selvático", "Troll da selva", "Тролль из джунглей", "丛林巨魔", "叢林巨魔", "Dżunglowy Troll", "ジャングルトロル", "정글 트롤")); //345
		// This row and the next, at indexes 346 and 347, share a key prefix. The trailing J2 is
		// simply a different key and does not point to a second column or index.
		Rows.Add( new TextEnemyRow("STR_minionScourgeJ", "Zéró beteg", "Patient zéro", "Paziente zero", "Patient null", "Paciente cero", "Paciente zero", "Нулевой пациент", "零号病人", "零號病人", "Pacjent Zero", "患者ゼロ号", "페이션트 제로")); //346
		Rows.Add( new TextEnemyRow("STR_minionScourgeJ2", "Egyes beteg", "Patient un", "Paziente uno", "Patient eins", "Paciente uno", "Paciente um", "Пациент № 1", "一号病人", "一號病人", "Pacjent Jeden", "患者一号", "페이션트 원")); //347
		Rows.Add( new TextEnemyRow("STR_cockatriceA", "Gondterhelt csirke", "Poulet grognon (?)", "Gallina infuriata", "Wildes Huhn", "Pollo intratable", "Galinha geniosa", "Безумная курица", "暴躁鸡", "暴躁雞", "Wściekły Kurczak", "怒れるニワトリ", "성질 나쁜 닭")); //348
		Rows.Add( new TextEnemyRow("STR_cockatriceB", "A nagy dobás", "Le gros", "Il pezzo grosso", "Der Große", "La más grande", "O grandalhão", "Здоровяк", "大家伙", "大傢伙", "Ten Duży", "デカブツ", "큰 것")); //349
		Rows.Add( new TextEnemyRow("STR_cockatriceC", "Cockatrice", "Cocatrix", "Coccatrice", "Basilisk", "Cocatriz", "Cocatriz", "Кокатрис", "鸡蛇", "貔貅", "Kuroliszek", "コカトリス", "바실리스크")); //350
		Rows.Add( new TextEnemyRow("STR_bossCockatrice", "Nagy Kokatrice", "Grande cocatrix", "Grande coccatrice", "Großer Basilisk", "Gran cocatriz", "Grande cocatriz", "Большой кокатрис", "大鸡蛇", "大貔貅", "Wielki Kuroliszek", "大型コカトリス", "거대한 바실리스크")); //351
		// STR_minionGolemA repeats STR_golemC's names and STR_minionGolemB repeats STR_golemD's,
		// so the lesser and minion variants are looked up separately even where the text is the
		// same.
		Rows.Add( new TextEnemyRow("STR_minionGolemA", "Víz gólem", "Golem d'eau", "Golem d'acqua", "Wassergolem", "Gólem de agua", "Golem de água", "Водный голем", "流水魔像", "流水魔像", "Wodny Golem", "ウォーターゴーレム", "물 골렘")); //352
		Rows.Add( new TextEnemyRow("STR_minionGolemB", "Villám gólem", "Golem d'éclairs", "Golem di fulmine", "Blitzgolem", "Gólem de relámpagos", "Golem de raio", "Голем молний", "闪电魔像", "閃電魔像", "Burzowy Golem", "ライトニングゴーレム", "번개 골렘")); //353
		Rows.Add( new TextEnemyRow("STR_aztecBoss", "Törzsi fősámán", "Grand chaman tribal", "Sommo sacerdote tribale", "Stammes-Hochschamane", "Chamán supremo tribal", "Xamã superior tribal", "Верховный шаман племени", "部落高阶萨满", "部落高階薩滿", "Plemienny starszy szaman", "部族の高位祈祷師", "부족 최고 주술사")); //354
		// The Easy row, at index 355, is identical to the aztec boss row before it. As with the
		// other Easy entries, it exists so that its own member has a row.
		Rows.Add( new TextEnemyRow("STR_aztecBossEasy", "Törzsi fősámán", "Grand chaman tribal", "Sommo sacerdote tribale", "Stammes-Hochschamane", "Chamán supremo tribal", "Xamã superior tribal", "Верховный шаман племени", "部落高阶萨满", "部落高階薩滿", "Plemienny starszy szaman", "部族の高位祈祷師", "부족 최고 주술사")); //355
		// The elite warrior rows repeat the E, A, C, D, B, F order of the first warrior block at
		// indexes 356 to 361. A lookup by STR_warriorE02 reads index 356 and returns the elite
		// snake-warrior names.
		Rows.Add( new TextEnemyRow("STR_warriorE02", "Elit kígyó harcos", "Guerrier serpent d'élite", "Guerriero serpente Elite", "Elite-Schlangenkrieger", "Guerrero serpiente de élite", "Guerreiro serpente de elite", "Элитный воин-змея", "精英蝰蛇战士", "精英蝰蛇戰士", "Elitarny Wężowy Wojownik", "エリートスネーク戦士", "정예 뱀 전사")); //356
		Rows.Add( new TextEnemyRow("STR_warriorA02", "Elit majom harcos", "Guerrier singe d'élite", "Guerriero scimmia Elite", "Elite-Affenkrieger", "Guerrero mono de élite", "Guerreiro macaco de elite", "Элитный воин-обезьяна", "精英灵猴战士", "精英靈猴戰士", "Elitarny Małpi Wojownik", "エリートモンキー戦士", "정예 원숭이 전사")); //357
		Rows.Add( new TextEnemyRow("STR_warriorC02", "Elit ősi sámán", "Ancien chaman d'élite", "Antico sacerdote Elite", "Uralter Elite-Schamane", "Chamán antiguo de élite", "Xamã ancião de elite", "Элитный древний шаман", "精英古代萨满", "精英古代薩滿", "Elitarny Starożytny Szaman", "エリート古代の祈祷師", "정예 고대 주술사")); //358
		Rows.Add( new TextEnemyRow("STR_warriorD02", "Elit Jaguár harcos", "Guerrier jaguar d'élite", "Guerriero giaguaro Elite", "Elite-Jaguarkrieger", "Guerrero jaguar de élite", "Guerreiro jaguar de elite", "Элитный воин-ягуар", "精英美洲豹战士", "精英美洲虎戰士", "Elitarny Jaguarzy Wojownik", "エリートジャガー戦士", "정예 재규어 전사")); //359
		Rows.Add( new TextEnemyRow("STR_warriorB02", "Elit madár harcos", "Guerrier oiseau d'élite", "Guerriero uccello Elite", "Elite-Vogelkrieger", "Guerrero pájaro de élite", "Guerreiro pássaro de elite", "Элитный воин-птица", "精英翔鸟战士", "精英翔鳥戰士", "Elitarny Ptasi Wojownik", "エリートバード戦士", "정예 새 전사")); //360
		Rows.Add( new TextEnemyRow("STR_warriorF02", "Elit ősi varázsló", "Ancien sorcier d'élite", "Antico stregone Elite", "Uralter Elite-Zauberer", "Hechicero antiguo de élite", "Feiticeiro ancião de elite", "Элитный древний маг", "精英古代巫师", "精英古代巫師", "Elitarny Starożytny Czarownik", "エリート古代の魔法使い", "정예 고대 마법사")); //361
		Rows.Add( new TextEnemyRow("STR_minionPanther", "Házi párduc", "Panthère apprivoisée", "Pantera domestica", "Haustierpanther", "Pantera (mascota)", "Pantera de estimação", "Питомец-пантера", "宠物豹", "寵物豹", "Oswojona pantera", "エリートペットのパンサー", "애완 흑표범")); //362
		Rows.Add( new TextEnemyRow("STR_bossGladiator", "A bajnok", "Le champion", "Il Campione", "Der Champ", "El campeón", "O campeão", "Чемпион", "冠军", "冠軍", "Mistrz", "チャンピオン", "챔피언")); //363
		Rows.Add( new TextEnemyRow("STR_bisonGladiator", "Bizontaurusz gladiátor", "Gladiateur bisontaure", "Bisontauro gladiatore", "Bisontaurus-Gladiator", "Gladiador bisontauro", "Bisontauro gladiador", "Бизонтавр-гладиатор", "牛头怪角斗士", "牛頭怪角斗士", "Bizontaur-gladiator", "バイソンタウルス剣闘士", "바이슨타우르스 검투사")); //364
		Rows.Add( new TextEnemyRow("STR_minionHangman", "Akasztott lelkek", "Âmes de pendus", "Anime appese", "Erhängte Seelen", "Almas ahorcadas", "Almas de enforcados", "Души повешенных", "绞死的灵魂", "絞死的靈魂", "Wiszące Dusze", "吊るされた魂", "목 매달린 영혼")); //365
		// The four lesser golem rows, at indexes 366 to 369, take the fire, ice, water and
		// lightning order of the full golem rows at 312 to 315. A letter in a key maps to the same
		// element in both groups.
		Rows.Add( new TextEnemyRow("STR_golemA_Lesser", "Kisebb tűz gólem", "Golem de feu inférieur", "Golem di fuoco minore", "Niederer Feuergolem", "Gólem de fuego menor", "Golem de fogo inferior", "Малый огненный голем", "小火焰魔像", "小火焰魔像", "Mniejszy Ognisty Golem", "弱いファイアゴーレム", "하급 화염 골렘")); //366
		Rows.Add( new TextEnemyRow("STR_golemB_Lesser", "Kisebb jéggólem", "Golem de glace inférieur", "Golem di ghiaccio minore", "Niederer Eisgolem", "Gólem de hielo menor", "Golem de gelo inferior", "Малый ледяной голем", "小冰冻魔像", "小冰凍魔像", "Mniejszy Lodowy Golem", "弱いアイスゴーレム", "하급 빙결 골렘")); //367
		Rows.Add( new TextEnemyRow("STR_golemC_Lesser", "Kisebb víz gólem", "Golem d'eau inférieur", "Golem d'acqua minore", "Niederer Wassergolem", "Gólem de agua menor", "Golem de água inferior", "Малый водный голем", "小流水魔像", "小流水魔像", "Mniejszy Wodny Golem", "弱いウォーターゴーレム", "하급 물 골렘")); //368
		Rows.Add( new TextEnemyRow("STR_golemD_Lesser", "Kisebb villám gólem", "Golem d'éclairs inférieur", "Golem di fulmine minore", "Niederer Blitzgolem", "Gólem de relámpagos menor", "Golem de raio inferior", "Малый голем молний", "小闪电魔像", "小閃電魔像", "Mniejszy Burzowy Golem", "弱いライトニングゴーレム", "하급 번개 골렘")); //369
		// STR_warriorC02Boss, at index 370, and STR_warriorCBoss, at index 375, carry the same
		// names. Both must remain, since the last of them fixes the table's final index.
		Rows.Add( new TextEnemyRow("STR_warriorC02Boss", "Rituális vezető", "Chef du rituel", "Guida del rituale", "Ritual-Leiter", "Líder del ritual", "Líder do ritual", "Главный жрец ритуала", "仪式领导者", "儀式領導者", "Prowadzący rytuału", "儀式先導者", "의식 지도자")); //370
		Rows.Add( new TextEnemyRow("STR_deathknightEboss", "Bukott bajnok", "Champion déchu", "Campione caduto", "Gefallener Champion", "Campeón caído", "Campeão caído", "Павший чемпион", "堕落精英", "墮落精英", "Poległy Czempion", "堕落したチャンピオン", "타락한 챔피언")); //371
		Rows.Add( new TextEnemyRow("STR_minionWraith", "Bukott lidérc", "Spectre déchu", "Spettro caduto", "Gefallenes Gespenst", "Ira caída", "Assombração decaída", "Павший призрак", "堕落幽灵", "墮落幽靈", "Poległa Zjawa", "堕落したレイス", "타락한 악령")); //372
		Rows.Add( new TextEnemyRow("STR_deathknightEbossEasy", "Bukott bajnok", "Champion déchu", "Campione caduto", "Gefallener Champion", "Campeón caído", "Campeão decaído", "Павший чемпион", "堕落精英", "墮落精英", "Poległy Czempion", "堕落したチャンピオン", "타락한 챔피언")); //373
		Rows.Add( new TextEnemyRow("STR_minionWraithEasy", "Bukott lidérc", "Spectre déchu", "Spettro caduto", "Gefallenes Gespenst", "Ira caída", "Assombração decaída", "Павший призрак", "堕落幽灵", "墮落幽靈", "Poległa Zjawa", "堕落したレイス", "타락한 악령")); //374
		// The last call, putting STR_warriorCBoss at index 375. After it Rows.Count is 376, which
		// equals the number of enum members, so every defined member indexes a real row.
		Rows.Add( new TextEnemyRow("STR_warriorCBoss", "Rituális vezető", "Chef du rituel", "Guida del rituale", "Ritual-Leiter", "Líder del ritual", "Líder do ritual", "Главный жрец ритуала", "仪式领导者", "儀式領導者", "Prowadzący rytuału", "儀式先導者", "의식 지도자")); //375
	}

	/// <summary>
	/// Looks up a row by key string and returns it through the IGoogle2uRow interface. Enum.Parse
	/// turns the string into a rowIds member, the member is cast to int, and that number indexes
	/// Rows. For example, "STR_crabB" parses to 44 and returns the row at Rows[44].
	/// </summary>
	public IGoogle2uRow GetGenRow( string in_RowString ) {
		// Stays null unless the indexing succeeds, so any exception caught below leaves null as
		// the result.
		IGoogle2uRow t_row = null;
		try {
			// Enum.Parse throws ArgumentException for a name that is not a member, and
			// ArgumentNullException, which is a subclass of it, for null. Both end up in the
			// handler. A numeric string such as "4" also parses, to the member valued 4, and
			// returns STR_banditA's row. A number past the end, such as "999", parses too, but
			// indexing then throws ArgumentOutOfRangeException, another ArgumentException
			// subclass, so it also returns null.
			t_row = Rows[ ( int ) Enum.Parse( typeof( rowIds ), in_RowString ) ];
		} catch ( ArgumentException ) {
			// Returns null, so callers must check for null before using the result of a string
			// lookup.
			return t_row;
		}

		return t_row;
	}
	/// <summary>
	/// Enum overload returning the interface type. No parsing takes place: the member's integer
	/// value is used directly as the index into Rows. The caller must pass a defined member, valued
	/// 0 to 375, so that the index lands inside the list.
	/// </summary>
	public IGoogle2uRow GetGenRow( rowIds in_RowID ) {
		IGoogle2uRow t_row = null;
		try {
			// For example, rowIds.STR_vexor is 277, so this reads Rows[277], whose first argument
			// was "STR_vexor".
			t_row = Rows[ ( int ) in_RowID ];
		} catch ( KeyNotFoundException e ) {
			Debug.LogError( in_RowID + " not found: " + e.Message ); return t_row;
		}

		return t_row;
	}
	/// <summary>
	/// Typed twin of the enum GetGenRow overload. It indexes Rows the same way but returns
	/// TextEnemyRow, so callers can read the row's own members without casting. The same 0 to 375
	/// range applies.
	/// </summary>
	public TextEnemyRow GetRow( rowIds in_RowID ) {
		TextEnemyRow t_row = null;
		try {
			// For example, rowIds.STR_warriorCBoss is 375 and returns the last row added. Any
			// value cast into rowIds from outside that range does not name a row.
			t_row = Rows[ ( int ) in_RowID ];
		} catch ( KeyNotFoundException e ) {
			Debug.LogError( in_RowID + " not found: " + e.Message ); return t_row;
		}

		return t_row;
	}
	/// <summary>
	/// Typed twin of the string GetGenRow overload. It goes through the same steps: Enum.Parse, a
	/// cast to int, then indexing Rows. The argument must spell a member exactly, with matching
	/// case, or be a numeric string within 0 to 375.
	/// </summary>
	public TextEnemyRow GetRow( string in_RowString ) {
		TextEnemyRow t_row = null;
		try {
			// An unknown name, a null string or a numeric string beyond the last index all raise
			// ArgumentException or one of its subclasses, which the handler below turns into a
			// null result. For example, "STR_crabb" with a lower-case b returns null.
			t_row = Rows[ ( int ) Enum.Parse( typeof( rowIds ), in_RowString ) ];
		} catch ( ArgumentException ) {
			// Returns null in every caught case, so the return value cannot tell a missing key
			// apart from a malformed one.
			return t_row;
		}

		return t_row;
	}
}
}
