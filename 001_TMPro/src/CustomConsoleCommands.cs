/*
 * Adds debug commands to the Minibuffer console. Start registers the class, and each static method
 * marked with Command under the FOM group can then be called by name with typed arguments. Many
 * commands pass straight through to a GameManager subsystem after checking that the manager
 * exists, so with nothing loaded they do nothing. The activator commands search the live scene on
 * every call instead of caching results. The DLC, character and item commands match names against
 * database or party lists, ignoring case.
 */
using System.Collections.Generic;
using System.Linq;
using QuavoMex.MinibufferConsole;

[Group("FOM")]
public class CustomConsoleCommands : UnityEngine.MonoBehaviour
{
    public MinibufferListing miniBufferExtensions;

    public void Start()
    {
        // Registering the type lets Minibuffer find the static Command methods; none of the
        // commands below can be used until this Start has run.
        Minibuffer.Register(typeof(CustomConsoleCommands));
    }

    [Command(name="SetPlatform", briefDescription="Sets the the current platform to define what platform settings the game is using")]
    public static void SetPlatform(FoMPlatformSettings.Platforms platform)
    {
        if(GameManager.Instance){
            GameManager.Instance.CurrentPlatform = platform;
        }
    }

    [Command(briefDescription="List all activators in the scene")]
    public static string ListActivators(){

        // Builds one "#index: name" line for each ActionActivateMultipleActions in the scene. The
        // index is the position in this freshly found array, which ActivateActivator expects. A
        // scene with none returns an empty string.
        ActionActivateMultipleActions[] activators = UnityEngine.Object.FindObjectsOfType<ActionActivateMultipleActions>();
        string callbackMsg = string.Empty;
        for(int i = 0; i < activators.Length; i++){
            callbackMsg += string.Format("#{0}: {1}\n", i, activators[i].Name);
        }

        return callbackMsg;
    }

    [Command(briefDescription="Activate activator with index (Use ListActivators to find the index)")]
    public static void ActivateActivator(int index){
        // The scene is searched again on every call, and the index picks from that array; an index
        // below 0 or at or past Length is ignored with no message.
        ActionActivateMultipleActions[] activators = UnityEngine.Object.FindObjectsOfType<ActionActivateMultipleActions>();

        if(index >= 0 && index < activators.Length){
            GameManager.ActionManager.ActivateActivator(activators[index].ID, null);
        }
    }

    [Command(briefDescription="Activate activator with index (Use ListActivators or the Editor to find the name)")]
    public static void ActivateActivatorByName(string name){
        ActionActivateMultipleActions[] activators = UnityEngine.Object.FindObjectsOfType<ActionActivateMultipleActions>();

        // Unlike the DLC commands, this loop does not stop at the first hit, so every activator
        // whose name equals the argument, ignoring case, is activated.
        for(int i = 0; i < activators.Length; i++){
            if(activators[i].Name.Equals(name, System.StringComparison.OrdinalIgnoreCase)){
                GameManager.ActionManager.ActivateActivator(activators[i].ID, null);
            }
        }
    }

    [Command(name="SetCharge", briefDescription="Sets the charge of the player crystal")]
    public static void SetBatteryCharge(CrystalActivator.ChargeType type){
        // The charge changes only when a GameManager exists and the player's crystal is active;
        // otherwise the command does nothing.
        if(GameManager.Instance && GameManager.PlayerManager.IsCrystalActive()){
            GameManager.PlayerManager.SetCharge(type);
        }
    }

    [Command("ResetGame", briefDescription="Resets the gamemanager and loads the start menu (basically resetting the entire game)")]
    public static void ResetGame(){
        if(GameManager.Instance){
            GameManager.Instance.ResetGame(true, false);
        }
    }

    [Command("OpenConfirm", briefDescription="Open Confirm Window")]
    public static void OpenConfirm(){
        if(GameManager.Instance){
            // PlaceHolder, an empty method, is passed as both callbacks, so the prompt's callbacks
            // have no effect.
            GameManager.SystemPromptsManager.DisplayUserSignedOutPrompt(PlaceHolder,PlaceHolder);
        }
    }

    public static void PlaceHolder(){
    }

    [Command("SetStateGodMode", briefDescription = "Sets if actions which require specific states/substates always return true or not")]
    public static void SetStateGodMode(bool on)
    {
        if (GameManager.StateManager)
        {
            GameManager.StateManager.SetGodMode(on);
        }
    }

    [Command("SaveGame", briefDescription="Opens savegame debug menu")]
    public static void SaveGame(){
        GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Saving);
    }

    [Command("PreloadBattle", briefDescription="Set preloading of assets for battle on or off")]
    public static void PreloadBattle(bool on){
        if(GameManager.BattleManager){
            GameManager.BattleManager.preloading = on;
        }
    }

    [Command("InstallDLC", briefDescription="Installs a database DLC")]
    public static void InstallDLC(string dlcName){
        var dlcs = DatabaseLoader.DLCs; 
        // Stops at the first DLC whose name matches, ignoring case; an unknown name installs
        // nothing.
        for(int i = 0; i < dlcs.Count; i++)
        { 
            if (string.Equals(dlcName, dlcs[i].Name, System.StringComparison.OrdinalIgnoreCase))
            {
                GameManager.DLCManager.DebugInstallDLC(dlcs[i]);
                break;
            }
        }
	}

    [Command("UnInstallDLC", briefDescription="UnInstalls a database DLC")]
    public static void UnInstallDLC(string dlcName){
        var dlcs = DatabaseLoader.DLCs; 
        // Uses the same first-match lookup as InstallDLC but calls the uninstall hook.
        for(int i = 0; i < dlcs.Count; i++)
        { 
            if (string.Equals(dlcName, dlcs[i].Name, System.StringComparison.OrdinalIgnoreCase))
            { 
				GameManager.DLCManager.DebugUnInstallDLC(dlcs[i]);
				break;
            }
        }
	}

	[Command("AddCharacter", briefDescription="Adds a target to the party by ID")]
    public static void AddCharacter(string characterName){
        if(GameManager.PartyManager){
           // Takes the first player character whose name contains the argument as a substring,
           // ignoring case, so a short fragment can match an unintended character. The new member
           // joins with the Melee stance and slot Non.
           BaseAsset target = DatabaseLoader.PlayerCharacters.assets.Find(x => x.Name.ToLower().Contains(characterName.ToLower()));
            
            if(target != null){
                GameManager.PartyManager.AddPartyMember(target.ID, BattleCharacter.BattleStance.Melee, false, SlotManager.Slots.Non);
            }
        }
    }

    [Command("AddSkillPoints", briefDescription="Adds skill points to the specified target")]
    public static void AddSkillPoints(string characterName, int points){
        if(GameManager.PartyManager){
            // Searches only the current ordered main party and needs the whole name to match,
            // ignoring case, unlike the substring search in AddCharacter.
            GameCharacter target = GameManager.PartyManager.GetOrderedMainParty().Find(x => x.Name.ToLower() == characterName.ToLower());
            
            if(target != null){
                target.ModifyStat(Stats.Utility.SkillPoints, points, Stats.Range.Current);
            }
        }
    }

    [Command("SetLevel", briefDescription="Sets level for the specified target")]
    public static void SetLevel(string characterName, int level){
        if(GameManager.PartyManager){
            GameCharacter target = GameManager.PartyManager.GetOrderedMainParty().Find(x => x.Name.ToLower() == characterName.ToLower());
            
            if(target != null){
                // Turns the target level into an XP difference. With 500 XP now and
                // XPForLevel(level) = 1200, AwardXP receives 700. A level whose threshold is below
                // the current XP produces a negative amount.
                int currentXP = target.GetStat(Stats.Static.Experience, Stats.Range.Normal);
                int targetXP = target.character.XPForLevel(level);
                int gainXP = targetXP - currentXP;

                target.AwardXP(gainXP);
            }
        }
    }

    [Command("AddMoney", briefDescription="Adds money (daler) to your inventory")]
    public static void AddMoney(int amount){
        GameManager.InventoryManager.AddMoney(amount);
    }

    [Command("AddItem", briefDescription="Adds an item (use quotes if the item has a space in the name)")]
    public static void AddItem(string itemName){
        if(GameManager.PartyManager){
            itemName = itemName.ToLower();
            BaseItem possibleItem = null;
            // Searches every item type from Non to Rune in enum order, adds one of the first exact
            // name match (ignoring case), then stops.
            for(InventoryManager.ItemType i = InventoryManager.ItemType.Non; i <= InventoryManager.ItemType.Rune; i++){
                possibleItem = DatabaseItems.ItemList(i).assets.Find(x => x.Name.ToLower() == itemName) as BaseItem;
                if(possibleItem != null){
                    GameManager.InventoryManager.AddItem(i, possibleItem.ID, 1, true, InventoryManager.InventoryType.Current);
                    break;
                }
            }
        }
    }

    [Command("OverworldMap", briefDescription="Opens the overworld map")]
    public static void OverworldMap()
    {
        if (GameManager.GUIManager)
        {
            GameManager.GUIManager.OpenMenu(MenuID.WorldMap);
        }
    }
    [Command("Crafting", briefDescription = "Opens the crafting menu")]
    public static void Crafting()
    {
        if (GameManager.GUIManager)
        {
            GameManager.GUIManager.OpenMenu(MenuID.Crafting);
        }
    }

    [Command("Runeing", briefDescription = "Begins rune upgrading")]
    public static void BeginRuneUpgrading()
    {
        GameManager.RuneManager.BeginRuneing();
    }

    [Command("SetLanguage", briefDescription = "Sets the current language being used by all text")]
    public static void SetLanguage(FoMLanguage language)
    {
        GameManager.Localization.SetLanguage(language);
    }

    [Command("God", briefDescription="All combat auto-resolves, critters will die if you touch them")]
    public static void ToggleGodMode(bool enabled)
    {
        GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.Godmode);
    }

    [Command("Regen", briefDescription="Regenerate all damage taken")]
    public static void ToggleRegen()
    {
        GameManager.DebugManager.ToggleBattleMode(DebugManager.BattleModes.Immune);
    }

    [Command("Tutorial", briefDescription = "Enable or disable tutorials")]
    public static void Tutorial(bool enable)
    {
        GameManager.TutorialRenderer.enabled = enable;
    }
	
    [Command("BattlePrompts", briefDescription = "Enable or disable the announcements during battle")]
	public static void BattlePrompts(bool enable)
	{
		// showPrompts is set only when the battle manager currently has a prompt manager.
		if (GameManager.BattleManager.promptManager != null)
		{
			GameManager.BattleManager.promptManager.showPrompts = enable;
		}
	}

    [Command("BattleGUI", briefDescription = "Enable or disable the Battle GUI")]
    public static void BattleGUI(int setting)
    {
        if (GameManager.GUIManager.battleCanvas != null)
        {
            // Any positive setting shows the battle canvas; zero or a negative value hides it.
            GameManager.GUIManager.battleCanvas.gameObject.SetActive(setting > 0);
        }
    }
}
