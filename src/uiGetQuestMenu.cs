/*
 * Shows the side-quest board of a town. It builds one list row and one hidden detail panel per
 * quest ID in the town's quest list, or a message when the list is empty. The instance is stored
 * in Awake, and Instance searches the scene only if nothing has been stored yet. Opening the board
 * for real, rather than peeping, clears the town's new-quest marker and sets the remote info text
 * for a local player. Peeping also hides each quest's accept button.
 */
using System;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

public class uiGetQuestMenu : GeneralMenuBase
{
    public QuestListItem m_QuestItemPrefab;
    public uiQuestDetail m_QuestDetailPrefab;
    public Button m_BackButton;

    private static uiGetQuestMenu guiGetQuestMenu;

    public Text m_NoQuestDisplay;

    public static uiGetQuestMenu Instance
    {
        get
        {
            if (guiGetQuestMenu == null)
            {
                guiGetQuestMenu = FindObjectOfType<uiGetQuestMenu>();
            }
            return guiGetQuestMenu;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        guiGetQuestMenu = this;

        // Cancelling closes the menu.
        m_Cancel = DisableMenu;
    }

    public override void EnableMenu(string _header, ContinueFSM _cfsm, MiniHexInfo _hex, FTKPlayerID _fid)
    {
        base.EnableMenu(_header, _cfsm, _hex, _fid);
        if (!uiLocationMenuDisplay.Instance.m_IsPeep)
        {
            if (m_CurrentCow.m_FTKPlayerID.IsLocal())
            {
                m_CurrentCow.UpdateRemoteInfoText(CharacterOverworld.RemoteInfoText.GetQuest);
            }
        }

        // Only a real visit clears the "new quests" marker; peeping leaves it for the player to
        // see later.
        if (!uiLocationMenuDisplay.Instance.m_IsPeep && _hex.m_MiniHexType == MiniHexInfo.MiniHexType.Town)
        {
            MiniHexTown hexTown = (MiniHexTown) _hex;
            hexTown.m_NewQuestCounter = 0;
        }
        // Clears the previous rows and panels but keeps the prefab template if it sits under the
        // list root.
        foreach (Transform entry in m_ListRoot)
        {
            if (entry.gameObject != m_QuestItemPrefab.gameObject)
            {
                Destroy(entry.gameObject);
            }
        }

        m_NoQuestDisplay.text = String.Empty;
        // _hex must be a MiniHexTown; this cast throws InvalidCastException for any other point of
        // interest.
        MiniHexTown town = (MiniHexTown) _hex;
        if (town.m_QuestList.Count == 0)
            SetNoQuestMessage(_hex);
        else
        {
            foreach (var id in town.m_QuestList)
            {
                QuestLogicBase quest = GameLogic.Instance.GetQuestByID(id);
                QuestListItem instantiatedQuestListItem = Instantiate(m_QuestItemPrefab);
                uiQuestDetail instantiatedQuestDetail = Instantiate(m_QuestDetailPrefab);

                if (uiLocationMenuDisplay.Instance.m_IsPeep)
                {
                    instantiatedQuestDetail.m_AcceptButton.gameObject.SetActive(false);
                }

                instantiatedQuestListItem.m_Quest = quest;
                instantiatedQuestListItem.m_Town = (MiniHexTown) _hex;

                instantiatedQuestListItem.m_Text.text = quest.GetTypeString();
                instantiatedQuestListItem.m_RewardText.text = quest.GetRewardTypeString();

                instantiatedQuestListItem.transform.SetParent(m_ListRoot, false);
                instantiatedQuestListItem.gameObject.SetActive(true);

                // Quest detail window, for when you select the quest.
                instantiatedQuestListItem.m_QuestDetail = instantiatedQuestDetail;
                // The row and its detail panel reference each other, and the panel starts hidden
                // until its row is selected.
                instantiatedQuestDetail.m_QuestListItem = instantiatedQuestListItem;
                instantiatedQuestDetail.transform.SetParent(m_ListRoot, false);
                instantiatedQuestDetail.gameObject.SetActive(false);

                string message = FTKHub.Localized<TextQuest>(instantiatedQuestListItem.m_Quest.m_SideQuestDescriptionID);
                string objective = FTKHub.Localized<TextMisc>(FTK.TextMisc.STR_QuestObjectives);
                string line = instantiatedQuestListItem.m_Quest.GetLocalizedOneLineDesc();
                if (quest.IsQuestType(QuestLogicBase.Type.Fetch, QuestLogicBase.Type.Fetch2,
                    QuestLogicBase.Type.Delivery, QuestLogicBase.Type.Visit))
                {
                    // For quest types with destinations, the one-line objective gets a hidden tag
                    // if either destination's point of interest is hidden.
                    if (quest.m_Destination.GetHexLand().m_POI.m_Hidden ||
                        quest.m_Destination2.GetHexLand().m_POI.m_Hidden)
                        line += $" ({FTKHub.Localized<TextMenu>(FTK.TextMenu.STR_hidden)})";
                }

                message = FTKUI.GetPortraitMessageObjectiveString(message, objective, line);

                // The quest parameters are formatted into the text before the reward text is
                // appended, so braces in the reward string are not treated as format items.
                message = string.Format(message, quest.GetMessageParams(false));

                message = message + "\r\n\r\n<b>" + FTKHub.Localized<TextMenu>(FTK.TextMenu.STR_Reward) + "</b>\r\n" + instantiatedQuestListItem.m_Quest.GetRewardString();
                instantiatedQuestDetail.m_Text.text = message;
            }
        }
    }

    private void SetNoQuestMessage(MiniHexInfo _hex)
    {
        MiniHexTown town = (MiniHexTown) _hex;
        string message = String.Empty;
        GameStage realmStage = GameLogic.Instance.GetGameDef()
            .GetRealmStage(town.m_HexLand.m_HexInfo.m_Realm, town.m_HexLand.m_HexInfo.m_StageIndex);
        GameStage currentStage = GameLogic.Instance.GetGameDef().GetGameStage();
        // If no side quests remain anywhere, the message is NoMoreQuests when the town's realm
        // stage is behind the current stage, and NoQuestCurrently otherwise.
        if (GameEventManager.Instance.m_SideQuestIDs.Count == 0)
        {
            if (realmStage.GetMyStageIndex() < currentStage.GetMyStageIndex())
                message = FTKHub.Localized<TextMenu>(FTK.TextMenu.STR_NoMoreQuests);
            else
                message = FTKHub.Localized<TextMenu>(FTK.TextMenu.STR_NoQuestCurrently);
        }
        else if (realmStage.GetMyStageIndex() < currentStage.GetMyStageIndex() || town.m_QuestList.Count == 0)
            message = FTKHub.Localized<TextMenu>(FTK.TextMenu.STR_NoMoreQuests);
        else
            message = FTKHub.Localized<TextMenu>(FTK.TextMenu.STR_PartyHasQuest);
        m_NoQuestDisplay.text = message;
    }

    public override void OnClose()
    {
        base.OnClose();

        uiInventoryItemDisplay instance = FTKUI.Instance.m_ItemCardDisplay;
        // The item card is closed only if this menu's list opened it last and it is still showing.
        if (instance.m_LastOwner == m_ListRoot && instance.gameObject.activeInHierarchy)
        {
            instance.CloseImmediately();
        }
    }
}
