/*
 * Item behaviour base: Get hands out one cached instance per item ID, built by reflection from a
 * class in this namespace named after the ID, or a plain FTKItem when no such class exists. The
 * CanUse family decides from turn, combat, movement state and vote type whether the local owner
 * may use an item. A use runs as OnUse, which opens a UsingHandle, then UsingFinished, which
 * applies the item, refreshes UI or movement, lets the handle play the sound and remove the item,
 * and clears the handle. Because instances are shared per ID, the handle is shared by every user
 * of that item type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;
using Newtonsoft.Json;

namespace FTKItemName
{
    public class FTKItem
    {
        /// <summary>
        /// Assigned by Get right after creation. It feeds the localization key, the log text and
        /// the handle.
        /// </summary>
        protected FTK_itembase.ID m_ItemID;

        /// <summary>
        /// Non-null only between OnUse and UsingFinished. UsingFinished and InventoryClose
        /// dereference it, so calling either without a prior OnUse throws.
        /// </summary>
        protected FTKItem.UsingHandle m_UsingHandle;

        /// <summary>
        /// Remembers who used which item from which container, so the item can be consumed once the
        /// use completes.
        /// </summary>
        public class UsingHandle
        {
            public CharacterOverworld m_Cow;

            private PlayerInventory.ContainerID m_ContainerID;

            private FTK_itembase.ID m_Item;

            public UsingHandle(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID, FTK_itembase.ID _item)
            {
                m_ContainerID = _containerID;
                m_Item = _item;
                m_Cow = _cow;
            }

            /// <summary>
            /// Unless the item suppresses it, the use sound plays on the overworld avatar when the
            /// overworld camera is enabled, otherwise on the combat dummy. The item is then taken
            /// out of its container, except a town teleport, which is never removed here.
            /// </summary>
            public void UsingFinished()
            {
                FTK_itembase itemBase = FTK_itembase.GetItemBase(m_Item);
                if (!itemBase.m_SuppressUseSound)
                {
                    if (OverworldCamera.Instance.m_Camera.enabled)
                    {
                        m_Cow.m_Avatar.PlayUseItemSound(itemBase.m_ObjectType);
                    }
                    else
                    {
                        m_Cow.m_CurrentDummy.m_EventListener.PlayUseItemSound(itemBase.m_ObjectType);
                    }
                }
                bool flag = true;
                if (m_Item == FTK_itembase.ID.townTeleport)
                {
                    flag = false;
                }
                if (flag)
                {
                    m_Cow.RemoveItem(m_ContainerID, m_Item, true);
                }
            }

            /// <summary>
            /// Cancelling consumes nothing, so the item stays in its container.
            /// </summary>
            public void UsingCancel()
            {
            }
        }

        /// <summary>
        /// Created lazily and holds one instance per ID, shared by all characters.
        /// </summary>
        private static Dictionary<FTK_itembase.ID, FTKItem> gItemDictionary;

        /// <summary>
        /// Returns the cached instance or builds one. Example: for ID x it looks up the type
        /// FTKItemName.x, which Type.GetType searches for only in this assembly and mscorlib. If
        /// found, the type is created with its parameterless constructor and must derive from
        /// FTKItem. Otherwise a warning is logged and a plain FTKItem with the base behaviour
        /// stands in. Either way the result is cached, so the reflection runs once per ID.
        /// </summary>
        public static FTKItem Get(FTK_itembase.ID _id)
        {
            if (FTKItem.gItemDictionary == null)
            {
                FTKItem.gItemDictionary = new Dictionary<FTK_itembase.ID, FTKItem>();
            }
            FTKItem fTKItem = null;
            if (FTKItem.gItemDictionary.ContainsKey(_id))
            {
                fTKItem = FTKItem.gItemDictionary[_id];
            }
            if (fTKItem == null)
            {
                Type type = Type.GetType("FTKItemName." + _id.ToString());
                if (type == null)
                {
                    UnityEngine.Debug.Log("warning: Item class " + _id + " does not exist.");
                    fTKItem = new FTKItem();
                    fTKItem.m_ItemID = _id;
                }
                else
                {
                    fTKItem = (FTKItem)Activator.CreateInstance(type);
                    fTKItem.m_ItemID = _id;
                }
                FTKItem.gItemDictionary[_id] = fTKItem;
            }
            return fTKItem;
        }
        /// <summary>
        /// Non-empty text means the item cannot be used now, and GetDescription then shows this
        /// text in place of the description.
        /// </summary>
        public virtual string GetCannotUseReason(CharacterOverworld _cow)
        {
            return string.Empty;
        }
        /// <summary>
        /// Returns localized text keyed STR_&lt;ID&gt;, with {0} filled by GetValue. A negative
        /// value is shown as positive unless DisplayPositiveValue returns false. Example: a
        /// GetValue of -5 shows 5 by default.
        /// </summary>
        public virtual string GetDescription(CharacterOverworld _cow)
        {
            if (!string.IsNullOrEmpty(this.GetCannotUseReason(_cow)))
            {
                return this.GetCannotUseReason(_cow);
            }
            string text = FTKHub.Localized<Google2u.TextItemsDescription>("STR_" + this.m_ItemID.ToString());
            int num = this.GetValue(_cow);
            if (num < 0 && this.DisplayPositiveValue())
            {
                num *= -1;
            }
            text = string.Format(text, num);
            return text;
        }
        public virtual bool DisplayPositiveValue()
        {
            return true;
        }
        /// <summary>
        /// Base items have no value, so {0} reads 0.
        /// </summary>
        public virtual int GetValue(CharacterOverworld _cow)
        {
            return 0;
        }


        /// <summary>
        /// Starts a use. It logs an error if a handle is already open but replaces it anyway, adds
        /// a combat log line when in combat, and clears planned movement paths. UsingFinished must
        /// follow to consume the item and clear the handle.
        /// </summary>
        public virtual void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
        {
            if (this.m_UsingHandle != null)
            {
                UnityEngine.Debug.LogError("FTKItem OnUse Error");
            }
            if (_cow.m_CharacterStats.m_IsInCombat)
            {
                EncounterSession.Instance.AddCombatEventToActiveLogEntry(_cow.m_CurrentDummy.GameLogID + " is going to use " + this.m_ItemID, false);
            }
            this.m_UsingHandle = new FTKItem.UsingHandle(_cow, _containerID, this.m_ItemID);
            Movement.Instance.ClearAllPaths();
        }
        /// <summary>
        /// Checks run in order and the first match decides: fundamental rights, no hex picking,
        /// combat rules when in combat (unless called from the vote button), overworld turn, stop
        /// at a hex, the vote button itself, and finally a HUD vote that is neither None nor Loot.
        /// Example: in combat with _voteButton true, the combat rules are skipped and the overworld
        /// checks apply.
        /// </summary>
        public virtual bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
        {
            if (!this.CanUseFundamental(_cow))
            {
                return false;
            }
            if (Movement.Instance.m_Mode == Movement.TrackingMode.PickHex)
            {
                return false;
            }
            if (_cow.m_CharacterStats.m_IsInCombat && !_voteButton)
            {
                return this.CanUseCombat(_cow);
            }
            if (this.CanUseOverworld(_cow))
            {
                return true;
            }
            if (this.CanUseOverworldInPoi(_cow))
            {
                return true;
            }
            if (_voteButton)
            {
                return true;
            }
            bool flag = _cow.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteType != EncounterSessionMC.VoteType.None && _cow.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteType != EncounterSessionMC.VoteType.Loot;
            return flag;
        }
        /// <summary>
        /// Completes the use opened by OnUse. On success the character applies the item, passing
        /// false as the second argument for item attacks, and the quick items are repopulated.
        /// </summary>
        public virtual void UsingFinished(bool _success, bool _leaveCombat = false, bool _itemUseAttack = false)
        {
            if (_success)
            {
                this.m_UsingHandle.m_Cow.CharacterUseItem(this.m_ItemID, !_itemUseAttack);
                this.m_UsingHandle.m_Cow.m_UIPlayMainHud.RepopQuickItems();
            }
            // "Wait For Stance" marks a combat turn. The flag set here is what CanUseCombat reads,
            // so a character uses at most one item per combat turn, and the flag is set even when
            // the use failed.
            if (this.m_UsingHandle.m_Cow.m_CurrentDummy.m_CharacterDummyFSM.ActiveStateName == "Wait For Stance")
            {
                this.m_UsingHandle.m_Cow.m_UsedItemThisCombatTurn = true;
                EncounterSession.Instance.AddCombatEventToActiveLogEntry(this.m_UsingHandle.m_Cow.m_CurrentDummy.GameLogID + " finished using " + this.m_ItemID, false);
            }
            else if (_success)
            {
                // Outside combat, an open inventory only needs the location menu refreshed, and
                // movement is left alone.
                if (FTKUI.Instance.m_PlayerInventory.gameObject.activeSelf)
                {
                    if (uiLocationMenuDisplay.Instance.IsShowing())
                    {
                        uiLocationMenuDisplay.Instance.Refresh();
                    }
                }
                else if (FTKHub.Instance.m_Movement.ActiveStateName == "Tracking")
                {
                    // Movement's action points are resynced from the character's stats.
                    Movement.Instance.m_ActionPoints = this.m_UsingHandle.m_Cow.m_CharacterStats.m_ActionPoints;
                    // The tinderbox and the portal scroll make the character treat the current hex
                    // as newly entered and send movement to wait for a point of interest instead
                    // of resuming.
                    if (this.m_ItemID == FTK_itembase.ID.conTinderbox || this.m_ItemID == FTK_itembase.ID.scrollportal)
                    {
                        this.m_UsingHandle.m_Cow.m_JustEnterHex = true;
                        Movement.Instance.ClearAllPaths();
                        Movement.Instance.m_MovementFSM.SendEvent("waitForPoi");
                    }
                    else
                    {
                        if (FTKUI.Instance.m_EncounterMenu.m_MenuOn)
                        {
                            // The revival submenu refreshes with true, any other submenu with
                            // false.
                            if (FTKUI.Instance.m_EncounterMenu.m_ActiveSubPanel is uiRevivalMenu)
                            {
                                FTKUI.Instance.m_EncounterMenu.MenuRefresh(true);
                            }
                            else
                            {
                                FTKUI.Instance.m_EncounterMenu.MenuRefresh(false);
                            }
                        }
                        else if (uiLocationMenuDisplay.Instance.IsShowing())
                        {
                            uiLocationMenuDisplay.Instance.Refresh();
                        }
                        Movement.Instance.m_MovementFSM.SendEvent("reengageMovement");
                    }
                }
            }
            // The handle call runs after the UI updates and is what removes the item. The handle
            // is then dropped so the next OnUse starts clean.
            if (_success)
            {
                this.m_UsingHandle.UsingFinished();
            }
            else
            {
                this.m_UsingHandle.UsingCancel();
            }
            this.m_UsingHandle = null;
        }
        /// <summary>
        /// Pairs with PickHexFinishedHud: it hides the tracker HUD and shows the two-line static
        /// prompt while a hex is being picked.
        /// </summary>
        public void PickHexStartHud(string _message1, string _message2)
        {
            uiGameTrackerHUD.Instance.ToggleCanvasGroupAlpha(false);
            uiStaticMessageHud.Instance.ShowStaticMessage(_message1, _message2);
        }
        public void PickHexFinishedHud()
        {
            uiGameTrackerHUD.Instance.ToggleCanvasGroupAlpha(true);
            uiStaticMessageHud.Instance.DisableStaticMessage();
        }
        /// <summary>
        /// Closes the inventory only if it is open and belongs to the character using the item. It
        /// needs an open handle.
        /// </summary>
        public void InventoryClose()
        {
            if (FTKUI.Instance.m_PlayerInventory.m_InventoryOwner == this.m_UsingHandle.m_Cow && FTKUI.Instance.m_PlayerInventory.gameObject.activeSelf)
            {
                FTKUI.Instance.m_PlayerInventory.OnClose();
            }
        }
        /// <summary>
        /// The base right to use anything: the local client owns the character, and the character
        /// is not waiting to respawn.
        /// </summary>
        public bool CanUseFundamental(CharacterOverworld _cow)
        {
            return _cow.IsOwner && !_cow.m_WaitForRespawn;
        }
        /// <summary>
        /// Combat use needs the dummy coherent and in "Wait For Stance", with no item used yet this
        /// turn.
        /// </summary>
        public bool CanUseCombat(CharacterOverworld _cow)
        {
            return this.CanUseFundamental(_cow) && _cow.m_CharacterStats.m_IsInCombat && !_cow.m_UsedItemThisCombatTurn && _cow.m_CurrentDummy.IsCoherent() && _cow.m_CurrentDummy.m_CharacterDummyFSM.ActiveStateName == "Wait For Stance";
        }
        /// <summary>
        /// True only in a dungeon when both the session vote and this character's HUD vote are
        /// active, meaning neither None nor Loot.
        /// </summary>
        public bool CanUseDungeon(CharacterOverworld _cow)
        {
            if (!this.CanUseFundamental(_cow))
            {
                return false;
            }
            if (!_cow.IsInDungeon())
            {
                return false;
            }
            bool flag = EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.None && EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.Loot;
            bool flag2 = _cow.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteType != EncounterSessionMC.VoteType.None && _cow.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteType != EncounterSessionMC.VoteType.Loot;
            return flag && flag2;
        }
        /// <summary>
        /// Overworld use requires the owner's own turn while movement is in the Tracking state.
        /// </summary>
        public bool CanUseOverworld(CharacterOverworld _cow)
        {
            return this.CanUseFundamental(_cow) && _cow.m_CharacterStats.m_IsMyTurn && Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking";
        }
        public bool CanUseInBoat(CharacterOverworld _cow)
        {
            return this.CanUseFundamental(_cow) && this.CanUseOverworld(_cow) && _cow.IsInBoat();
        }
        public bool CanUseInBoatCombat(CharacterOverworld _cow)
        {
            return this.CanUseFundamental(_cow) && this.CanUseCombat(_cow) && _cow.IsInBoat();
        }
        /// <summary>
        /// While stopped at a hex, the owner may use items on their own turn, or off-turn if both
        /// the session vote and the HUD vote are active (neither None nor Loot).
        /// </summary>
        public bool CanUseOverworldInPoi(CharacterOverworld _cow)
        {
            if (this.CanUseFundamental(_cow) && Movement.Instance.m_MovementFSM.ActiveStateName == "OnStopAtHex")
            {
                bool flag = EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.None && EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.Loot;
                bool flag2 = flag && _cow.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteType != EncounterSessionMC.VoteType.None && _cow.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteType != EncounterSessionMC.VoteType.Loot;
                return _cow.m_CharacterStats.m_IsMyTurn || flag2;
            }
            return false;
        }
    }
}
