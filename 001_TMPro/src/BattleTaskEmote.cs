/*
 * Battle task that plays an emote on a character's visuals and completes immediately, without
 * waiting for the emote to end.
 */
using System.Xml.Serialization;

public class BattleTaskEmote : BaseBattleTask
{
    BattleCharacter character;
    EmoteSystem.EmoteType emote;
    
    public BattleTaskEmote( BattleCharacter character, EmoteSystem.EmoteType emote ) : base()
    {
        this.character = character;
        this.emote = emote;
    }

    protected override void ExecuteTask()
    {
        character.VisualManager.PlayEmote( emote );
        TaskComplete();
    }
}
