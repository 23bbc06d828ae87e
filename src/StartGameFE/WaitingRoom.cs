using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
    // The online room before the game starts: the players who joined, which of them the host takes
    // along (up to the character count), and the host's start button.
    public class WaitingRoom : uiScreen
    {
        public Text m_RoomName;
        public Text[] m_PlayerNames;
        public Toggle[] m_PlayerIncluded;
        public Button m_StartButton;

        public override void Show()
        {
            base.Show();
            m_Cancel = OnBack;
            m_RoomName.text = (string)PhotonNetwork.room.CustomProperties["roomid"];
            m_StartButton.gameObject.SetActive(uiStartGame.Instance.IsMasterClient);
            uiStartGame.Instance.m_RefreshListTimer.StartCountdown();
        }

        // One row per player; only the host may include or leave out the others.
        public void RefreshPlayerList(int[] _photonIDs, string[] _playerNames, bool[] _included)
        {
            for (int i = 0; i < m_PlayerNames.Length; i++)
            {
                bool used = i < _photonIDs.Length;
                m_PlayerNames[i].transform.parent.gameObject.SetActive(used);
                if (used)
                {
                    m_PlayerNames[i].text = _playerNames[i];
                    m_PlayerIncluded[i].isOn = _included[i];
                    m_PlayerIncluded[i].interactable = uiStartGame.Instance.IsMasterClient && _photonIDs[i] != PhotonNetwork.player.ID;
                }
            }
        }

        // Host only: takes the toggles, in list order, until the room's character count is reached.
        public void OnIncludeChanged()
        {
            List<uiStartGame.PotentialPlayers> players = uiStartGame.Instance.m_PotentialPlayers;
            int included = 0;
            for (int i = 0; i < players.Count && i < m_PlayerIncluded.Length; i++)
            {
                players[i].m_Include = m_PlayerIncluded[i].isOn && included < uiStartGame.Instance.m_ActualMaxCharCount;
                if (players[i].m_Include)
                {
                    included++;
                }
            }
            uiStartGame.Instance.RefreshPlayerList();
        }

        // Players left out are disconnected first; uiStartGame continues once they have all gone.
        public void OnStartGame()
        {
            FTKInput.Instance.Close(this);
            if (uiStartGame.Instance.TrimPotentialPlayers() == 0)
            {
                uiStartGame.Instance.m_FSM.SendEvent("Continue");
            }
        }

        public void OnBack()
        {
            FTKInput.Instance.Close(this);
            uiStartGame.Instance.CharacterBackToMain();
        }
    }
}
