/*
 * Fills an encounter portrait slot either with an enemy snapshot or with a player's HUD portrait.
 * Both Initialize overloads lazily create one active-time portrait from the enemy panel prefab
 * under m_PortraitTarget, then reuse it on later calls. The enemy overload renders the enemy
 * through an offscreen camera into a fresh texture. It shows the unknown-encounter image instead
 * when the id is None, or when the Deimos scourge hides a randomizable enemy.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiEnemyEncounterPortrait : MonoBehaviour
{
    public Transform m_PortraitTarget;
    public GameObject m_EnemyLevelParent;
    public Text m_EnemyLevel;

    /// <summary>
    /// Created on the first Initialize and kept for reuse.
    /// </summary>
    uiActiveTimePortrait m_Portrait;

    public void Initialize(string _enemyId)
    {
        GridEditor.FTK_enemyCombat.ID enemyCombatID = GridEditor.FTK_enemyCombat.GetEnum(_enemyId);

        gameObject.SetActive(true);
        if (!m_Portrait)
        {
            m_Portrait = Instantiate(FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_ActiveTimePortraitPrefab);
            m_Portrait.transform.SetParent(m_PortraitTarget);
            m_Portrait.transform.localPosition = new Vector3(0f, 0f, 0f);
            m_Portrait.transform.localScale = Vector3.one;
        }
        RawImage m_PortraitImage = m_Portrait.m_RawImage;
        // Texture size is the image rect times the AA factor, truncated before multiplying: a
        // 100.6 x 120 rect with factor 2 gives 200 x 240. Mipmaps are on and wrap is clamped.
        m_PortraitImage.texture = new Texture2D((int)m_PortraitImage.rectTransform.rect.width * uiActiveTime.Instance.m_OffscreenEnemyPortraitAA
                                                , (int)m_PortraitImage.rectTransform.rect.height * uiActiveTime.Instance.m_OffscreenEnemyPortraitAA
                                                , TextureFormat.ARGB32, true);
        m_PortraitImage.texture.wrapMode = TextureWrapMode.Clamp;

        // Under the Deimos scourge a randomizable enemy is shown as unknown, hiding its portrait
        // and level.
        if(enemyCombatID != GridEditor.FTK_enemyCombat.ID.None && HauntManager.IsScourgeActive(HauntManager.Scourge.Deimos) 
            && GridEditor.FTK_enemyCombatDB.Get(GridEditor.FTK_enemyCombat.GetEnum(_enemyId)).CanBeRandomized())
        {
            enemyCombatID = GridEditor.FTK_enemyCombat.ID.None;
        }

        if (enemyCombatID == GridEditor.FTK_enemyCombat.ID.None)
        {
            m_EnemyLevelParent.SetActive(false);
            m_PortraitImage.texture = FTKUI.Instance.m_EncounterUnknown.texture;
        }
        else
        {
            m_EnemyLevelParent.SetActive(true);
            GridEditor.FTK_enemyCombat d = GridEditor.FTK_enemyCombatDB.Get(enemyCombatID);
            m_EnemyLevel.text = d.GetEnemyLevelDisplay().ToString();

            // The offscreen camera is requested at the same size as the texture the snapshot
            // writes into.
            OffscreenCamera osc = OffscreenCamManager.Instance.GetOSC("Portrait"
                                                    , (int)m_PortraitImage.rectTransform.rect.width * uiActiveTime.Instance.m_OffscreenEnemyPortraitAA
                                                    , (int)m_PortraitImage.rectTransform.rect.height * uiActiveTime.Instance.m_OffscreenEnemyPortraitAA);

            osc.Snapshot(d, (Texture2D)m_PortraitImage.texture, "PortraitCam", null, CharacterEventListener.DisplayLayer.Encounter);
        }
        m_Portrait.SetBG(true, FTKPlayerID.Null);//active time battle portrait BG must be always on
    }

    public void Initialize(FTKPlayerID _pid)
    {
        gameObject.SetActive(true);
        // Players show no level, so the level text's parent is hidden.
        m_EnemyLevel.transform.parent.gameObject.SetActive(false);

        CharacterOverworld co = FTKHub.Instance.GetCharacterOverworldByFID(_pid);

        if (!m_Portrait)
        {
            m_Portrait = Instantiate(FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_ActiveTimePortraitPrefab);
            m_Portrait.transform.SetParent(m_PortraitTarget);
            m_Portrait.transform.localPosition = new Vector3(0f, 0f, 0f);
            m_Portrait.transform.localScale = Vector3.one;
        }
        RawImage m_PortraitImage = m_Portrait.m_RawImage;
        // Uses the player's HUD portrait texture directly instead of rendering a new one.
        m_PortraitImage.texture = co.m_UIPlayMainHud.m_Portrait.texture;

        m_Portrait.SetBG(true, FTKPlayerID.Null);//active time battle portrait BG must be always on
    }
}
