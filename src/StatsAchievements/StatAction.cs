/*
 * Pairs an action type with a statistic and an integer value, and Execute hands the whole action
 * to StatsAchievements.ExecuteStatAction, which applies it.
 */
using GridEditor;
using QuestMaker.Attributes;
using System;
using UnityEngine;

namespace StatsAchievements
{
    public class StatAction
    {
        public enum eType { None, SET, ADD }
        [Label("Type", "The action to take with the players stat")]
        public eType Type;
        [Label("Statistic", "The players stat to alter in this action")]
        public FTK_statistic.ID Statistic;
        [Label("Value", "The value to apply to the players stat")]
        public int Value;

        public void Execute()
        {
            StatsAchievements.ExecuteStatAction(this);
        }
    }
}
