using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using GridEditor;

namespace IO.WebServer.API.Methods
{
    public static class CurrentRun
    {
        [APIRoute("GET", "currentrun", true)]
        public static RunData Get()
        {
            // The request thread blocks on this event until the main-thread action has finished
            // filling r.
            var autoEvent = new AutoResetEvent(false);

            var r = new RunData();
            Exception error = null;

            // Game objects are read on the main thread, where Unity allows engine calls, not on
            // the request thread.
            FTKHub.QueueWebserverActionOnMainThread(() =>
            {
                // If any step throws, the error is kept and thrown on the request thread, so the
                // client gets its code and message instead of the partly filled data.
                try
                {
                    var g = GameLogic.Instance.GetGameDef();

                    // general stuff
                    r.Adventure = g.m_SaveFileName; // save name
                    r.Round = GameFlow.Instance.m_RoundCount;

                    // stage stuff
                    r.StagePercent = g.GetGameStage().GetStagePassedPercent();
                    r.StageProgressionTier = g.GetGameStage().GetCurrentProgressionTier();
                    r.PlayerProgressionTier = FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfParty();

                    // haunt stuff
                    r.Haunts = new List<string>();
                    var hl = FTKHex.Instance.GetPOIList(MiniHexInfo.MiniHexType.Haunt);
                    // Every entry in the haunt list is cast to MiniHexHaunt, so the list must hold
                    // only that type.
                    foreach (var hh in hl)
                    {
                        r.Haunts.Add(((MiniHexHaunt)hh).m_ID.ToString());
                    }

                    // No haunt may be left to wake, as at the start of a run; the field stays null.
                    var ch = GameLogic.Instance.m_HauntManager.GetClosestHauntToActivate();
                    r.ClosestHauntToActivate = ch != null ? ch.m_ID.ToString() : null;
                }
                catch (Exception e)
                {
                    error = new ServiceException(
                        "There was a problem getting information for the current run: " + e.Message +
                        ", this could be because we're not in a run perhaps",
                        HttpStatusCode.InternalServerError,
                        e);
                }
                finally
                {
                    // Set in finally so that WaitOne below returns even when reading the run
                    // fails.
                    autoEvent.Set();
                }
            });

            // No timeout is given, so the request waits for as long as the main thread takes to
            // run the action.
            autoEvent.WaitOne();

            if (error != null)
                throw error;

            return r;
        }

        public class RunData
        {
            public string Adventure;
            /// <summary>
            /// -1 marks a value that was never read from a run.
            /// </summary>
            public int Round = -1;

            //stages
            public float StagePercent = -1;
            public FTK_progressionTier.ID StageProgressionTier;

            // player
            public FTK_progressionTier.ID PlayerProgressionTier;

            // Haunts
            public List<string> Haunts;
            public string ClosestHauntToActivate;
        }

    }
}
