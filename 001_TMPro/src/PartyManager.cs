/*
 * Keeps the player's party state for the current era and for eras played earlier, and passes
 * party, friendship, XP, rest and save requests on to the current GameEra and its gameParty.
 * InitLoad reads the party section of the save and either rebuilds the current and inactive eras
 * from it or builds a default era from the database. LateInit then validates the current era's
 * characters and, when the battle manager is preloading, loads party assets. Switching era moves
 * the outgoing era into the inactive list and takes a matching inactive era back out, or builds a
 * new one, so each era keeps its state while another is active. Most methods dereference
 * currentEra, so Init must have run, and again after Reset, before they are called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartyManager : BaseGameManager {
    /// <summary>
    /// Tabs of the debug window; the control field holds the tab that is shown.
    /// </summary>
    private enum PartyControl { Info, PartySetup, AbilitySetup }

    private PartyControl control = PartyControl.Info;
    /// <summary>
    /// Character picked in the debug window; the slot buttons there act on it, and only the debug
    /// GUI and Reset change it.
    /// </summary>
    private GameCharacter characterSelected = null;

    public GameEra CurrentEra { get { return currentEra; } }

    // ================================================================
    // Setup functions
    #region Initialization

    private GameEra currentEra = null;
    /// <summary>
    /// Eras not currently active, kept so that switching back to one restores its characters and
    /// friendships instead of building a fresh era.
    /// </summary>
    private List<GameEra> inactiveEras = null;    // all previously played eras

    public override void InitLoad() {
        base.InitLoad();
        Init(GameManager.SaveGame.CurrentSave.PartySave);
    }

    public void Init(GameSave save) {
        // A null save, or one whose HasContent is false, falls back to the database's default era
        // and party.
        if (save != null && save.HasContent) {
            LoadSavedEras(save);
        } else {
            CreateDefaultEra();
        }
    }

    public override void LateInit() {
        base.LateInit();

        // Needs currentEra from Init; after Reset it is null until Init runs again.
        currentEra.ValidateCharacters();

        // Asset loading here happens only when the battle manager's preloading flag is set.
        if (GameManager.BattleManager.preloading) {
            Preload();
        }
    }

    private void CreateDefaultEra() {
        PlayerParty.PartyEraConfiguration eraConfig = DatabaseLoader.PlayerParty.GetDefaultPartyEra();
        int defaultParty = DatabaseLoader.PlayerParty.GetDefaultParty();
        currentEra = new GameEra(eraConfig, defaultParty);
        // Starts an empty list so that SetEra can later add the outgoing era to it.
        inactiveEras = new List<GameEra>();
    }

    private void LoadSavedEras(GameSave save) {
        // Each saved era is rebuilt as a GameEra, and the inactive ones keep their saved order.
        currentEra = new GameEra(save.CurrentEra);
        inactiveEras = new List<GameEra>();

        for (int i = 0; i < save.InactiveEras.Length; ++i) {
            inactiveEras.Add(new GameEra(save.InactiveEras[i]));
        }
    }
    #endregion
    #region Era/Group Settings

    /// <summary>
    /// Returns true only when the requested era differs from the current one and LoadNewEra finds
    /// or builds it; otherwise nothing changes and it returns false.
    /// </summary>
    public bool SetEra(int era, int party) {
        if (currentEra.eraID != era) {
            GameEra oldEra = LoadNewEra(era, party);
            if (oldEra != null) {
                // The outgoing era is stored before the switch, so GetExistingEra can find it when
                // the player returns to it.
                inactiveEras.Add(currentEra);
                currentEra = oldEra;
                // DLC validity is checked again after the era change.
                GameManager.DLCManager.ValidateDLCs();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Prefers a stored inactive era with a matching id and takes it out of the inactive list, so
    /// that it is not held there and as current at once. Otherwise it builds a new era from the
    /// database configuration with the given party. It returns null when no configuration exists
    /// for that id. The local named currentEra hides the field, and the field is not changed here.
    /// </summary>
    private GameEra LoadNewEra(int era, int party) {
        GameEra currentEra = GetExistingEra(era);
        GameEra newEra = null;
        if (currentEra != null) {
            inactiveEras.Remove(currentEra);
            newEra = currentEra;
        } else {
            PlayerParty.PartyEraConfiguration eraConfig = DatabaseLoader.PlayerParty.GetPartyEra(era);
            if (eraConfig != null) {
                newEra = new GameEra(eraConfig, party);
            }
        }

        return newEra;
    }

    private GameEra GetExistingEra(int era) {
        for (int i = 0; i < inactiveEras.Count; ++i) {
            // The first matching inactive era wins.
            if (FoMGUID.IsID(inactiveEras[i].eraID, era)) {
                return inactiveEras[i];
            }
        }
        return null;
    }

    /// <summary>
    /// For the current era, it changes the party in place, validates DLCs and returns false. For
    /// another era it returns SetEra's result, which also switches the era.
    /// </summary>
    public bool SetParty(int era, int party) {
        if (FoMGUID.IsID(currentEra.eraID, era)) {
            currentEra.SetParty(party);
            GameManager.DLCManager.ValidateDLCs();
        } else {
            return SetEra(era, party);
        }

        return false;
    }

    /// <summary>
    /// Integer average over non-null main slots; for example, levels 5, 6 and 8 with one empty slot
    /// give 19 / 3 = 6.
    /// </summary>
    public int GetPartyLevel() {
        List<GameCharacter> party = GetMainParty();
        int levelTotal = 0;
        int count = 0;
        for (int i = 0; i < party.Count; ++i) {
            if (party[i] != null) {
                ++count;
                levelTotal += party[i].gameStats.level;
            }
        }
        return levelTotal / count;
    }
    #endregion
    #region Character Functions

    /// <summary>
    /// Passes false to the friendship update, while the battle variant below passes true.
    /// </summary>
    public void SwapCharacters(GameCharacter char1, GameCharacter char2) {
        currentEra.gameParty.SwapCharacters(char1, char2);
        currentEra.UpdateConnectedFriendships(false);
    }

    public void SwapCharactersDuringBattle(GameCharacter char1, GameCharacter char2) {
        currentEra.gameParty.SwapCharacters(char1, char2);
        currentEra.UpdateConnectedFriendships(true);
    }

    public void SetCharacterAtSlot(GameCharacter character, SlotManager.Slots slot) {
        currentEra.gameParty.SetCharacterAtSlot(character, slot);
        currentEra.UpdateConnectedFriendships(false);
    }

    public void SetCharacterAtSlotIndex(GameCharacter character, int index) {
        currentEra.gameParty.SetCharacterAtSlotIndex(character, index);
        currentEra.UpdateConnectedFriendships(false);
    }

    /// <summary>
    /// Maps a position to a slot through the default slot order in global settings; an index below
    /// zero or past the end gives Slots.Non instead of throwing.
    /// </summary>
    public SlotManager.Slots GetSlotAtIndex(int index) {
        var OrderedSlots = DatabaseLoader.GlobalSettings.playerSettings.defaultPlayerPartySlots;
        if(index < 0 || index >= OrderedSlots.Count) {
            return SlotManager.Slots.Non;
        }
        return OrderedSlots[index];
    }

    public GameCharacter GetCharacterAtSlot(SlotManager.Slots slot) {
        return currentEra.gameParty.GetCharacterAtSlot(slot);
    }

    public GameCharacter GetCharacter(int id) {
        GameCharacter c = currentEra.gameParty.GetCharacter(id);
        return c;
    }

    public List<GameCharacter> GetMainParty() {
        return currentEra.gameParty.mainCharacters;
    }

    public List<GameCharacter> GetOrderedMainParty() {
        return currentEra.gameParty.GetOrderedMainParty();
    }

    /// <summary>
    /// Builds a two-entry array from the friendships of ordered characters 0 and 2. An entry stays
    /// null when its position is empty, and the ordered list must hold at least three entries.
    /// </summary>
    public GameFriendship[] GetOrderedCurrentFriendships() {
        List<GameCharacter> OrderedChars = GetOrderedMainParty();
        GameFriendship[] Friendships = new GameFriendship[2];
        if(OrderedChars[0] != null) {
            Friendships[0] = OrderedChars[0].GetFriendship();
        }
        if (OrderedChars[2] != null) {
            Friendships[1] = OrderedChars[2].GetFriendship();
        }

        return Friendships;
    }

    public List<GameCharacter> GetReserveParty() {
        return currentEra.gameParty.reserveCharacters;
    }

    public List<GameCharacter> GetEntireParty() {
        return currentEra.gameParty.m_allCharacters;
    }

    /// <summary>
    /// Adds the reserve characters after the list GetOrderedMainParty returns, so main characters
    /// in slot order come first.
    /// </summary>
    public List<GameCharacter> GetEntireOrderedParty() {
        var OrderedMain = GameManager.PartyManager.GetOrderedMainParty();
        var Reserve = GameManager.PartyManager.GetReserveParty();
        for (int i = 0; i < Reserve.Count; ++i) {
            OrderedMain.Add(Reserve[i]);
        }

        return OrderedMain;
    }
    #endregion
    #region Friendship functions

    public List<GameFriendship> GetFriendships() {
        return currentEra.friendships;
    }
    #endregion
    #region Character functions

    /// <summary>
    /// Checks CurrentEra for null, unlike most methods here, and returns null when no era is
    /// loaded.
    /// </summary>
    public GameCharacter GetAndRemoveCharacter(int id) {
        if (CurrentEra != null) {
            return CurrentEra.GetAndRemoveCharacter(id);
        }
        return null;
    }

    public void AddPartyMember(int characterID, int stanceIndex, bool averageOutLevel = false, SlotManager.Slots desiredSlot = SlotManager.Slots.Non) {
        currentEra.AddPartyMember(characterID, stanceIndex, averageOutLevel, desiredSlot);
    }

    /// <summary>
    /// If the removed character's visualActor matches the player's id, player control moves to the
    /// first non-null ordered main character. For example, removing the character in front hands
    /// control to the next filled slot.
    /// </summary>
    public GameCharacter RemovePartyMember(int characterID) {
        int PlayerID = GameManager.PlayerManager.GetPlayerID();
        GameCharacter character = currentEra.RemovePartyMember(characterID);
        if(character != null) {
            if(FoMGUID.IsID(character.character.visualActor, PlayerID)) {
                GameCharacter NewPlayer = GetMainCharacter();
                GameManager.PlayerManager.SetCharacter(NewPlayer.character.visualActor, true);
            }
        }
        return character;
    }
    #endregion
    #region Friendship Functions

    /// <summary>
    /// An id with no friendship asset is ignored.
    /// </summary>
    public void AddFriendship(int friendshipID) {
        var fs = DatabaseLoader.Friendships.GetAsset(friendshipID);
        if(fs != null) {
            currentEra.AddFriendship(fs);
        }
    }
    #endregion
    #region Rest Functions

    public void RestCharacters(ActionRecoverHealth.RestoreInfo restoreInfo) {
        currentEra.gameParty.RestCharacters(restoreInfo);
    }

    /// <summary>
    /// Uses a default-constructed RestoreInfo instead of one supplied by the caller.
    /// </summary>
    public void RestAllCharacters() {
        ActionRecoverHealth.RestoreInfo restoreInfo = new ActionRecoverHealth.RestoreInfo();
        currentEra.gameParty.RestCharacters(restoreInfo);

    }
    #endregion

    #region XP functions

    /// <summary>
    /// Adds the same BattleBond amount to the FP of every friendship in the current era.
    /// </summary>
    public void FillBattleBonds(int BattleBond) {
        var FriendshipsList = GameManager.PartyManager.GetFriendships();
        for (int i = 0; i < FriendshipsList.Count; ++i) {
            FriendshipsList[i].ModifyFP(BattleBond);
        }
    }

    /// <summary>
    /// characterIndex is an index into the friendship list, not the party. Any negative value,
    /// including the default -1, levels every friendship.
    /// </summary>
    public void LevelFriendships(int characterIndex = -1) {
        List<GameFriendship> friendships = GetFriendships();
        if (characterIndex >= 0) {
            friendships[characterIndex].LevelUp();
        }
        else {
            for (int i = 0; i < friendships.Count; ++i) {
                friendships[i].LevelUp();
            }
        }
    }

    /// <summary>
    /// Only main characters gain XP, and the entries are not null-checked as they are in
    /// GetPartyLevel.
    /// </summary>
    public void AwardXPAll(int xp) {
        List<GameCharacter> party = GetMainParty();
        for (int i = 0; i < party.Count; ++i) {
            party[i].AwardXP(xp);
        }
    }

    /// <summary>
    /// Levels every character in m_allCharacters, reserve included, unlike AwardXPAll.
    /// </summary>
    public void LevelAll() {
        List<GameCharacter> party = GetEntireParty();
        for(int i = 0; i < party.Count; ++i) {
            party[i].LevelUpCharacter();
        }
    }
    #endregion
    #region Character functions

    /// <summary>
    /// Returns the first non-null character in slot order, or null when every slot is empty;
    /// RemovePartyMember and LevelMainCharacter depend on this.
    /// </summary>
    public GameCharacter GetMainCharacter() {
        var OrderedParty = GetOrderedMainParty();
        for (int i = 0; i < OrderedParty.Count; ++i) {
            if(OrderedParty[i] != null) {
                return OrderedParty[i];
            }
        }
        return null;
    }

    public GameCharacter GetOrderedCharacter(int index) {
        return currentEra.gameParty.GetOrderedMainCharacter(index);
    }

    public void LevelMainCharacter() {
        GameCharacter c = GetMainCharacter();
        c.LevelUpCharacter();
    }

    /// <summary>
    /// Unlocks ammo abilities for the item on every character in m_allCharacters.
    /// </summary>
    public void UnlockAmmoAbilities(GameItem item) {
        List<GameCharacter> party = GetEntireParty();
        for (int i = 0; i < party.Count; ++i) {
            party[i].UnlockAmmoAbilities(item);
        }
    }

    public void UnlockAll() {
        List<GameCharacter> party = GetMainParty();
        for (int i = 0; i < party.Count; ++i) {
            party[i].UnlockAllAbilities();
        }
    }

    /// <summary>
    /// Sums rune quantities over m_allCharacters and then over the era's m_reserveCharacters,
    /// adding both loops into one count.
    /// </summary>
    public int GetTalentQuantity(int id) {
        int count = 0;
        List<GameCharacter> party = GetEntireParty();
        for (int i = 0; i < party.Count; ++i) {
            count += party[i].GetRuneQuantity(id);
        }
        party = CurrentEra.m_reserveCharacters;
        for (int i = 0; i < party.Count; ++i) {
            count += party[i].GetRuneQuantity(id);
        }
        return count;
    }
    #endregion
    #region Save functions

    /// <summary>
    /// Copies the inactive eras into an array next to the current era for the save.
    /// </summary>
    public GameSave Save() {
        return new GameSave(currentEra, inactiveEras.ToArray());
    }
    #endregion
    #region Checks

    /// <summary>
    /// Are there any friendships in the current party?
    /// </summary>
    public bool HasFriendships() {
        // Returns true at the first non-null main character that has at least one friendship.
        var OrderedChars = GameManager.PartyManager.GetOrderedMainParty();
        for (int i = 0; i < OrderedChars.Count; ++i) {
            if(OrderedChars[i] != null) {
                var FriendList = GameManager.PartyManager.CurrentEra.GetFriendships(OrderedChars[i].character.ID);
                if(FriendList.Count > 0) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Matches ids through FoMGUID.IsID against each character in m_allCharacters.
    /// </summary>
    public bool HasCharacter(int id) {
        List<GameCharacter> party = GetEntireParty();
        for (int i = 0; i < party.Count; ++i) {
            if (FoMGUID.IsID(id, party[i].character.ID)) {
                return true;
            }
        }
        return false;
    }

    public bool EquipmentEnabled() {
        return DatabaseLoader.GlobalSettings.gui.m_equipmentRequirement.IsRequirementMet();
    }

    #endregion

    /// <summary>
    /// Preloads all party members
    /// </summary>
    public void Preload() {
        // Loads every character's assets, then each friendship's asset, then consumable database
        // items, then the default dissolve settings.
        List<GameCharacter> party = GetEntireParty();
        for (int i = 0; i < party.Count; ++i) {
            party[i].LoadCharacter();
        }
        var FriendshipsList = GameManager.PartyManager.GetFriendships();
        for (int i = 0; i < FriendshipsList.Count; ++i) {
            FriendshipsList[i].friendship.Load();
        }

        InventoryManager.ItemList list = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Consumable);
        for (int i = 0; i < list.items.Count; ++i) {
            // Uses Unity's object truth test, so consumables with no database item are skipped.
            if (list.items[i].DatabaseItem) {
                list.items[i].DatabaseItem.Load();
            }
        }

        DatabaseLoader.GlobalSettings.battle.m_defaultDissolveSettings.Load();
    }

    #region Reset

    /// <summary>
    /// Puts the manager back to its initial state; the inactive list is cleared rather than nulled,
    /// and currentEra is null until Init runs again.
    /// </summary>
    public override void Reset() {
        base.Reset();
        control = PartyControl.Info;
        characterSelected = null;
        currentEra = null;
        if (inactiveEras != null) {
            inactiveEras.Clear();
        }
    }
    #endregion
    #region Debug information

    /// <summary>
    /// Starts 700 pixels left of the right screen edge at the top, at 450 by 400, using
    /// Screen.width at the time the field is created.
    /// </summary>
    Rect debugWindow = new Rect(Screen.width - 700, 0f, 450f, 400f);

    public void OnDebugGUI() {
        // Window id 16. The returned rect is stored so that dragging moves the window between
        // frames.
        debugWindow = GUI.Window(16, debugWindow, OnDebugGUIHandler, "Party Manager");
    }

    public void OnDebugGUIHandler(int id) {
        // Only the top strip, 400 by 20, drags the window.
        GUI.DragWindow(new Rect(0f, 0f, 400f, 20f));

        // The X button toggles the Party debug mode instead of closing the window directly.
        if (GUILayout.Button("X", GUILayout.Width(25f))) GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Party);

        control = FoMUtility.EnumToolbar<PartyControl>(control);
        if(control == PartyControl.Info) {
            if(currentEra != null) {
                currentEra.Debug();
            } else {
                GUILayout.Label("No Era Loaded");
            }
        } else if(control == PartyControl.PartySetup) {
            List<GameCharacter> mainParty = GetMainParty();
            List<GameCharacter> reserveParty = GetReserveParty();
            var OrderedSlots = DatabaseLoader.GlobalSettings.playerSettings.defaultPlayerPartySlots;

            GUILayout.BeginHorizontal();
            // One box per slot in the default order, showing the slot, its character and that
            // character's friend if there is one.
            for(int i = 0; i < OrderedSlots.Count; ++i) {
                GUILayout.BeginVertical(GUI.skin.box);
                var slot = OrderedSlots[i];
                GUILayout.Label(slot.ToString());
                GameCharacter character = GetCharacterAtSlot(OrderedSlots[i]);
                if (character != null) {
                    GUILayout.Label(character.character.Name);
                    if (character.HasFriend()) {
                        GUILayout.Label("Friend: " + character.GetFriend().character.Name);
                    }
                }
                GUILayout.EndVertical();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            if (characterSelected != null) {
                GUILayout.Label("Current Character: " + characterSelected.character.Name);
                for (int i = 0; i < OrderedSlots.Count; ++i) {
                    // Each button places the selected character in that slot through
                    // SetCharacterAtSlot, which also updates friendships.
                    if (GUILayout.Button(OrderedSlots[i].ToString())) {
                        SetCharacterAtSlot(characterSelected, OrderedSlots[i]);
                    }
                }
                // Passes Slots.Non to take the selected character out of the slots.
                if (GUILayout.Button("NoN")) {
                    SetCharacterAtSlot(characterSelected, SlotManager.Slots.Non);
                }
            } else {
                GUILayout.Label("Current Character: NON");
            }
            GUILayout.EndVertical();

            GUILayout.BeginVertical();
            GUILayout.Label("Main Characters");
            for (int i = 0; i < mainParty.Count; ++i) {
                // Picking a character from either list sets the target for the slot buttons.
                if (GUILayout.Button(mainParty[i].character.Name)) {
                    characterSelected = mainParty[i];
                }
            }
            GUILayout.Space(10f);
            GUILayout.Label("Reserve Characters");
            for (int i = 0; i < reserveParty.Count; ++i) {
                if (GUILayout.Button(reserveParty[i].character.Name)) {
                    characterSelected = reserveParty[i];
                }
            }
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
        }
        else if(control == PartyControl.AbilitySetup) {
            List<GameCharacter> mainParty = GetMainParty();
            List<GameCharacter> reserveParty = GetReserveParty();

            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            GUILayout.Label("Main Characters");
            for (int i = 0; i < mainParty.Count; ++i) {
                if (GUILayout.Button(mainParty[i].character.Name)) {
                    characterSelected = mainParty[i];
                }
            }
            GUILayout.EndVertical();

            GUILayout.BeginVertical();
            GUILayout.Label("Reserve Characters");
            for (int i = 0; i < reserveParty.Count; ++i) {
                if (GUILayout.Button(reserveParty[i].character.Name)) {
                    characterSelected = reserveParty[i];
                }
            }
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
            GUILayout.Space(10f);
            // Shows only the selected character's name; this tab has no ability controls.
            if(characterSelected != null) {
                GUILayout.Label("Current: " + characterSelected.character.Name);
                GUILayout.Space(10f);


            }
        }
    }
    #endregion
}
