/*
 * Screen where the player tunes the current difficulty's customizable rules with sliders. Awake
 * builds the slider pool and the table of change handlers. SetGameDefPreview must be called before
 * Show, which resolves the difficulty from the game config, spawns one pooled row per customizable
 * rule and wires each row to its handler. ResetSliderValue then pushes the current GameFlow rules
 * through those same handlers. Each handler writes the value back into GameFlow.Instance.m_Rules,
 * updates the label and tint against the difficulty's default, and refreshes the config's
 * difficulty display. OnBack returns the rows to the pool and gives focus back to the game config.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using EventType = GameLogic.EventType;

namespace StartGameFE
{
    public class HouseRule : uiScreen
    {
        public uiFTKButton m_BackBtn;
        public uiFTKButton m_ResetBtn;

        public HouseRuleSlider m_DefaultSlider;
        public Color m_HarderColor;
        public Color m_EasierColor;

        /// <summary>
        /// Rows are cloned from m_DefaultSlider under its parent; Awake replaces any inspector
        /// value.
        /// </summary>
        public ObjectBuffer<HouseRuleSlider> m_SliderPools;

        /// <summary>
        /// The defaults that the handlers compare against to choose the harder or easier tint; set
        /// on each Show.
        /// </summary>
        private GameDifficulty m_GameDifficulty;

        /// <summary>
        /// Rows keyed by rule ID and rebuilt on each Show; each handler looks up its row here, so
        /// it throws if that ID has no row.
        /// </summary>
        private Dictionary<FTK_gameParams.ID, HouseRuleSlider> m_Sliders = new Dictionary<FTK_gameParams.ID, HouseRuleSlider>();

        /// <summary>
        /// Show throws KeyNotFoundException for any customizable rule ID missing from this table.
        /// </summary>
        private Dictionary<FTK_gameParams.ID, Action<float>> m_OnChange;

        private GameDefinitionPreview _gameDefinitionPreview { get; set; }
        
        private void Awake()
        {
            m_SliderPools = new ObjectBuffer<HouseRuleSlider>(m_DefaultSlider, this.m_DefaultSlider.transform.parent, 4);
            // The template is hidden so only spawned copies appear.
            this.m_DefaultSlider.gameObject.SetActive(false);

            this.m_OnChange = new Dictionary<FTK_gameParams.ID, Action<float>>
            {
                { FTK_gameParams.ID.chaos, UpdateChaos },
                { FTK_gameParams.ID.lifepool, UpdateLife },
                { FTK_gameParams.ID.inflation, UpdateInflation },
                { FTK_gameParams.ID.deliver_gold, UpdateGold },
            };
        }

        public void SetGameDefPreview(GameDefinitionPreview pGameDefPreview)
        {
            _gameDefinitionPreview = pGameDefPreview;
        }

        private void _toggleBlinder(bool pOn = true)
        {
            if (pOn)
            {
                uiModalBlinder.Show(this.transform);
            }
            else
            {
                uiModalBlinder.Hide();
            }
        }

        public override void Show()
        {
            base.Show();
            this._toggleBlinder();
            
            // The config's difficulty dropdown index is mapped to a difficulty type by the
            // preview.
            GameDifficulty.DifficultyType diffType = this._gameDefinitionPreview.GetDiffTypeByIndex(uiStartGame.Instance.m_GameConfig.m_Difficulty.value);
            this.m_GameDifficulty = this._gameDefinitionPreview.m_GameDifficulties[diffType];

            Transform pre_container = null;
            // Cleared first because Add below throws on a key left from an earlier Show.
            this.m_Sliders.Clear();
            int ctr = 0;
            foreach (FTK_gameParams.ID id in this.m_GameDifficulty.m_CustomizableRules.GetParams().Keys)
            {
                HouseRuleSlider slider = this.m_SliderPools.Spawn();
                slider.transform.localScale = Vector3.one;
                // Rows are ordered at the top of the parent in the order the rules are enumerated.
                slider.transform.SetSiblingIndex(ctr++);
                
                this.m_Sliders.Add(id, slider);
                
                FTK_gameParams param = FTK_gameParamsDB.Get(id);
                if (id == FTK_gameParams.ID.chaos && this.m_GameDifficulty.m_ChaosType == EventType.Kraken)
                {
                    slider.m_TitleText.text = FTKHub.Localized<Google2u.TextMenu>("STR_floodFrequency");
                    slider.m_InfoText.text = FTKHub.Localized<Google2u.TextMenu>("STR_floodFrequencyInfo");
                }
                else
                {
                    slider.m_TitleText.text = FTKHub.Localized<Google2u.TextMenu>(param.m_Title);
                    slider.m_InfoText.text = FTKHub.Localized<Google2u.TextMenu>(param.m_Info);
                }
                slider.m_Slider.onValueChanged.RemoveAllListeners();
                // Rule bounds are converted to slider units; for example a min of 0, a max of 1
                // and a scale of 100 give a 0 to 100 slider.
                slider.m_Slider.minValue = param.m_Min * param.m_SliderScale;
                slider.m_Slider.maxValue = param.m_Max * param.m_SliderScale;
                // Handlers also assign slider.value, so a direct call with a changed value fires
                // this listener once more with the same value.
                slider.m_Slider.onValueChanged.AddListener(this.m_OnChange[id].Invoke);
                // Chains up and down navigation between consecutive sliders; the first call passes
                // null.
                uiItemIcon.SetNavigatePairUpDown(pre_container, slider.m_Slider.transform);
                pre_container = slider.m_Slider.transform;
            }

            // This must run after the loop, because the handlers need every row in m_Sliders.
            this.ResetSliderValue();
            // The last slider links down to both the Reset and Back buttons.
            uiItemIcon.SetNavigatePairUpDown(pre_container, m_ResetBtn.transform);
            uiItemIcon.SetNavigatePairUpDown(pre_container, m_BackBtn.transform);
        }

        private void ResetSliderValue()
        {
            foreach(KeyValuePair<FTK_gameParams.ID, HouseRuleSlider> pair in this.m_Sliders)
            {
                FTK_gameParams param = FTK_gameParamsDB.Get(pair.Key);
                // The stored rule value is scaled into slider units, for example 0.25 times 100
                // gives 25, and then passed to the same handler the slider uses.
                this.m_OnChange[pair.Key](GameFlow.Instance.m_Rules.GetParams()[pair.Key] * param.m_SliderScale);
            }
        }

        public void OnReset()
        {
            // Defaults come from a new definition instance, indexed by GameFlow's current
            // difficulty type rather than by m_GameDifficulty.
            GameDifficulty game_diff = this._gameDefinitionPreview.GetNewGameDefInstance()
                .m_GameDifficulties[GameFlow.Instance.m_GameDifficultyType];

            // Rules are replaced first, so the slider reset reads the defaults.
            GameFlow.Instance.SetRulesFromGameDifficulty(game_diff.m_CustomizableRules);
            this.ResetSliderValue();
            uiStartGame.Instance.m_GameConfig.RefreshDiff();
        }

        public void OnBack()
        {
            // After retiring, each pooled row's m_OnChangeEvent listeners are cleared; the
            // slider's own onValueChanged listeners are cleared in Show.
            this.m_SliderPools.RetireAll();
            foreach (HouseRuleSlider slider in this.m_SliderPools.GetUnused())
            {
                slider.m_OnChangeEvent.RemoveAllListeners();
            }

            uiScreen.CloseCurrent();
            this._toggleBlinder(false);
            uiStartGame.Instance.m_GameConfig.m_CanvasGroup.interactable = true;
            uiStartGame.Instance.m_GameConfig.enabled = true;
            
            FTKInput.Instance.SetFocus(uiStartGame.Instance.m_GameConfig);
        }

        public void UpdateChaos(float _f)
        {
            HouseRuleSlider slider = this.m_Sliders[FTK_gameParams.ID.chaos];
            slider.m_Slider.value = _f;

            // A difficulty with no default chaos forces the value to 0 and locks the slider.
            bool has_chaos = this.m_GameDifficulty.ChaosFrequency > 0;
            this.m_Sliders[FTK_gameParams.ID.chaos].m_Slider.interactable = has_chaos;

            // The value is truncated, so 3.7 becomes 3.
            int val = (int)_f;
            if (!has_chaos)
            {
                val = 0;
            }

            slider.m_ValueText.text = val.ToString();
            GameFlow.Instance.m_Rules.m_ChaosFrequency = val;

            // Fewer chaos events count as harder; for example a default of 5 and a value of 3 give
            // the harder tint.
            if (GameFlow.Instance.m_Rules.m_ChaosFrequency < this.m_GameDifficulty.ChaosFrequency)
            {
                slider.m_DifficultyColor.color = this.m_HarderColor;
            }
            else if (GameFlow.Instance.m_Rules.m_ChaosFrequency > this.m_GameDifficulty.ChaosFrequency)
            {
                slider.m_DifficultyColor.color = this.m_EasierColor;
            }
            else
            {
                slider.m_DifficultyColor.color = Color.white;
            }
            uiStartGame.Instance.m_GameConfig.RefreshDiff();
        }

        public void UpdateLife(float _f)
        {
            HouseRuleSlider slider = this.m_Sliders[FTK_gameParams.ID.lifepool];
            slider.m_Slider.value = _f;

            // With infinite lives the slider is locked, shows ∞ and writes no rule value.
            if (this.m_GameDifficulty.IsInfiniteLives())
            {
                slider.m_Slider.interactable = false;
                slider.m_DifficultyColor.color = Color.white;
                slider.m_ValueText.text = "∞";
            }
            else
            {
                slider.m_Slider.interactable = true;
                slider.m_ValueText.text = _f.ToString();
                GameFlow.Instance.m_Rules.m_StartLifePool = (int)_f;

                // Fewer starting lives than the default count as harder.
                if (GameFlow.Instance.m_Rules.m_StartLifePool < this.m_GameDifficulty.StartLifePool)
                {
                    slider.m_DifficultyColor.color = this.m_HarderColor;
                }
                else if (GameFlow.Instance.m_Rules.m_StartLifePool > this.m_GameDifficulty.StartLifePool)
                {
                    slider.m_DifficultyColor.color = this.m_EasierColor;
                }
                else
                {
                    slider.m_DifficultyColor.color = Color.white;
                }
            }

            uiStartGame.Instance.m_GameConfig.RefreshDiff();
        }

        public void UpdateInflation(float _f)
        {
            HouseRuleSlider slider = this.m_Sliders[FTK_gameParams.ID.inflation];
            slider.m_Slider.value = _f;

            FTK_gameParams param = FTK_gameParamsDB.Get(FTK_gameParams.ID.inflation);

            // The value is converted back to rule units; for example 25 with a slider scale of 100
            // stores 0.25, and a display scale of 100 shows "25".
            float fract_part = _f / param.m_SliderScale;
            slider.m_ValueText.text = (fract_part * param.m_DisplayScale).ToString();
            GameFlow.Instance.m_Rules.m_Inflation = fract_part;

            // Here a higher value counts as harder, the opposite of chaos and lives.
            if (GameFlow.Instance.m_Rules.m_Inflation > this.m_GameDifficulty.Inflation)
            {
                slider.m_DifficultyColor.color = this.m_HarderColor;
            }
            else if (GameFlow.Instance.m_Rules.m_Inflation < this.m_GameDifficulty.Inflation)
            {
                slider.m_DifficultyColor.color = this.m_EasierColor;
            }
            else
            {
                slider.m_DifficultyColor.color = Color.white;
            }
            uiStartGame.Instance.m_GameConfig.RefreshDiff();
        }

        public void UpdateGold(float _f)
        {
            HouseRuleSlider slider = this.m_Sliders[FTK_gameParams.ID.deliver_gold];
            slider.m_Slider.value = _f;

            FTK_gameParams param = FTK_gameParamsDB.Get(FTK_gameParams.ID.deliver_gold);

            float fract_part = _f / param.m_SliderScale;
            slider.m_ValueText.text = (fract_part * param.m_DisplayScale).ToString();
            // Gold is written through the params dictionary and gets no tint update.
            GameFlow.Instance.m_Rules.GetParams()[FTK_gameParams.ID.deliver_gold] = fract_part;
            
            uiStartGame.Instance.m_GameConfig.RefreshDiff();
        }
    }
}
