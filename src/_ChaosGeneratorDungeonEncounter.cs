/*
 * Drives the chaos generator dungeon encounter. Success starts the destroy animation and sounds.
 * The public CameraShake, WhiteFade and ClearDungeon steps then shake the camera and show the
 * destruction effect, fade the screen to white, clear the dungeon and fade back. The master client
 * waits on a named sync point, which ClearDungeon reports ready, before EncounterFinished runs.
 */
using UnityEngine;

public class ChaosGeneratorDungeonEncounter : DungeonEncounterBase
{
    public GameObject m_DestructionFX;
	static string DungeonGeneratorSync = "DungeonGeneratorSync";

	public override void AttemptSuccess(CharacterOverworld _cow)
	{
		if (EncounterSessionMC.Instance.IsMasterClient)
		{
			// Only the master registers the wait. EncounterFinished runs once the sync key is
			// reported ready, which ClearDungeon does at its end.
			EncounterSessionMC.Instance.WaitForClientReady(DungeonGeneratorSync, this.EncounterFinished);
		}

		GetComponent<Animator>().SetTrigger("destroy");
		AudioManager.Instance.AudioEvent("Stop_sfx_chaos_gen_lp", m_EncounterReceiver.gameObject);
		AudioManager.Instance.AudioEvent("Play_sfx_chaos_gen_destroy", m_EncounterReceiver.gameObject);
	}

	public override void AttemptFail(CharacterOverworld _cow)
	{
		AudioManager.Instance.AudioEvent("Play_sfx_chaos_gen_imp", m_EncounterReceiver.gameObject);
	}

    public void CameraShake(int _lvl)
    {
        FTKHub.Instance.m_CameraShakeManager.CameraShake(_lvl, FTKHub.Instance.m_OverlayCamera);
        m_DestructionFX.SetActive(true);
    }

    public void WhiteFade()
    {
		AudioManager.Instance.AudioEvent("Play_sfx_chaos_gen_explode", m_EncounterReceiver.gameObject);
        float fadeTime = VisualParams.Instance.m_DungeonGeneratorFadeTime;
        FTKUI.ScreenFadeInfo[] fadeIn =
        {
            new FTKUI.ScreenFadeInfo(0, 1, fadeTime, null)
        };

        FTKUI.Instance.ScreenFade(Color.white, fadeIn, false);
    }

    public void ClearDungeon()
    {
        MiniHexDungeon dungeon = m_POI as MiniHexDungeon;
        if (dungeon)
        {
            dungeon.SetAllEnteredDungeon(false);
            dungeon.SetClear();
        }
        float fadeTime = VisualParams.Instance.m_DungeonGeneratorFadeTime;
        float transitionTime = VisualParams.Instance.m_DungeonGeneratorTransitionTime;
        // The screen holds at full white for the transition time, then fades out over the fade
        // time. WhiteFade brought it to white first.
        FTKUI.ScreenFadeInfo[] fadeIn =
        {
            new FTKUI.ScreenFadeInfo(1, 1, transitionTime, null),
            new FTKUI.ScreenFadeInfo(1, 0, fadeTime, null)
        };
        FTKUI.Instance.ScreenFade(Color.white, fadeIn, true);

		EncounterSessionMC.Instance.ClientReady(DungeonGeneratorSync);
    }
}
