/*
 * Sound event ids held as static uint fields. CharacterEventListener casts PLAY_VO_AMB_APPEAR to
 * int and hands it to AudioManager.AudioEvent in PlayOverworldAppearSound.
 */
namespace AK {
	public class EVENTS {
		public static uint PLAY_AMB_EX_SPC_RAIN = 2678163296;
		public static uint PLAY_AMB_INT_DUNGEON_INT_LP_ST = 633377334;
		public static uint PLAY_VO_AMB_APPEAR = 338965738;
		public static uint PLAY_VO_ATTACK = 3893732486;
		public static uint PLAY_VO_DAMAGE = 3409713201;
		public static uint PLAY_VO_DEATH = 2043034684;
		public static uint PLAY_VO_SPECIAL = 3786381815;
		public static uint PLAY_VO_TAUNT = 2141739230;
		public static uint STOP_AMB_EX_SPC_RAIN = 3178313026;
		public static uint STOP_AMB_INT_DUNGEON_INT_LP_ST = 2587756564;
	}
}
