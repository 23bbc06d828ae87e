using System;
using UnityEngine.UI;

namespace StartGameFE
{
    // One game definition in the game setup screen's list; clicking it makes it the chosen one.
    public class GameDefButton : uiFTKButton
    {
        public Text m_GameDefNameText;

        [NonSerialized]
        public string m_GameDefName;

        public override void Awake()
        {
            base.Awake();
            AssignButtonClickAction(OnClick);
        }

        public GameDefinitionPreview GetPreview()
        {
            return GameCache.Cache.GameDefinitions.GetPreview(m_GameDefName);
        }

        public void Select()
        {
            FTKInput.SetSelected(this);
        }

        public void OnClick()
        {
            uiStartGame.Instance.m_GameConfig.OnChangeValueGameDef(m_GameDefName);
        }
    }
}
