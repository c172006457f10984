/*
 * Tracks the active cutscene, the active conversation scene and an explicit list of actors. It
 * resolves a character ID or a localization ID to a live BaseActor. Lookups try each source in a
 * fixed order: specified actors, then battle characters during a battle, the cutscene, the
 * conversation scene, the level's NPCs, and finally players. Starting and finishing a cutscene
 * also switches the game state, while conversation scenes only register and unregister. Finishing
 * either kind of scene, and Reset, empty the specified actor list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorManager : BaseGameManager
{
    private FoMCutscene _currentCutscene;
    private ConversationScene currentConversationScene;
    /// <summary>
    /// Checked first by both lookup methods, so its entries override any other actor with the same
    /// ID.
    /// </summary>
    List<BaseActor> m_specifiedActors=new List<BaseActor>();
    public FoMCutscene CurrentCutscene
    { get { return _currentCutscene; } }

    public override void PreInit()
    {
        base.PreInit();
    }

    public void ActivateCutscene(FoMCutscene cutscene)
    {
        // The state changes to Cutscene before the cutscene is stored.
        GameManager.Instance.StateChange(GameManager.GameState.Cutscene);
        _currentCutscene = cutscene;
    }

    public void CutsceneFinished()
    {
        GameManager.Instance.StateChange(GameManager.GameState.Playing);
        _currentCutscene = null;
        // Clears the list object most recently passed to SetSpecifiedActors, because that list was
        // stored by reference.
        m_specifiedActors.Clear();
    }

    public void ActivateConversationScene(ConversationScene conversationScene)
    {
        currentConversationScene = conversationScene;
    }

    public void ConversationSceneFinished()
    {
        currentConversationScene = null;
        m_specifiedActors.Clear();
    }

    public BaseActor FindActor(int characterID)
    {
        GameLevel level = GameManager.LevelManager.GetCurrentLevel();
        // Without a current level nothing is searched, so lookups return null even when a cutscene
        // or battle holds the actor.
        if (level == null)
            return null;

        for (int i = 0; i < m_specifiedActors.Count; i++)
        {
            // Match on the character's ID through FoMGUID.IsID; the first match in list order is
            // returned.
            if (FoMGUID.IsID(m_specifiedActors[i].VisualCharacter.Character.ID, characterID))
            {
                return m_specifiedActors[i];
            }
        }

        // Battle characters are only searched while a battle is active.
        if (GameManager.BattleManager.IsBattleActive())
        {
            BattleCharacterVisual entity = GameManager.BattleManager.characterManager.GetActor(characterID);
            if (entity)
            {
                return entity;
            }
        }

        if (_currentCutscene != null)
        {
            CutsceneActor cutsceneActor = _currentCutscene.GetActor(characterID);
            if (cutsceneActor)
            {
                return cutsceneActor;
            }
        }

        if (currentConversationScene)
        {
            CutsceneActor conversationActor = currentConversationScene.GetActor(characterID);
            if (conversationActor)
            {
                return conversationActor;
            }
        }

        // NPCs come from the current level's CritterManager.
        NPCEntity npc = level.CritterManager.GetNPC(characterID);
        if (npc)
        {
            return npc;
        }

        FoMPlayerController fomPlayerController = GameManager.PlayerManager.GetPlayer(characterID);
        if (fomPlayerController)
        {
            return fomPlayerController;
        }

        // null means no source had a match.
        return null;

    }

    public BaseActor FindActorWithLocalizationID(int localizationID)
    {
        GameLevel level = GameManager.LevelManager.GetCurrentLevel();
        if (level == null)
            return null;

        for (int i = 0; i < m_specifiedActors.Count; i++)
        {
            // Null or destroyed entries are skipped before their character is read.
            if (m_specifiedActors[i] && FoMGUID.IsID(m_specifiedActors[i].VisualCharacter.Character.m_localizationID, localizationID))
            {
                return m_specifiedActors[i];
            }
        }

        if (GameManager.BattleManager.IsBattleActive())
        {
            BattleCharacterVisual entity = GameManager.BattleManager.characterManager.GetActorWithLocalizationID(localizationID);
            if (entity)
            {
                return entity;
            }
        }

        if (_currentCutscene != null)
        {
            CutsceneActor cutsceneActor = _currentCutscene.GetActorWithLocalizationID(localizationID);
            if (cutsceneActor)
            {
                return cutsceneActor;
            }
        }

        if (currentConversationScene)
        {
            CutsceneActor conversationActor = currentConversationScene.GetActorWithLocalizationID(localizationID);
            if (conversationActor)
            {
                return conversationActor;
            }
        }

        NPCEntity npc = level.CritterManager.GetNPCWithLocalizationID(localizationID);
        if (npc)
        {
            return npc;
        }

        FoMPlayerController fomPlayerController = GameManager.PlayerManager.GetPlayerWithLocalizationID(localizationID);
        if (fomPlayerController)
        {
            return fomPlayerController;
        }

        return null;
    }

    public void SetSpecifiedActors(List<ActorNode> actorNodes)
    {
        List<BaseActor> actors = new List<BaseActor>();
        for (int i = 0; i < actorNodes.Count; i++)
        {
            // Nodes with no Actor are dropped, so the stored list holds only existing actors.
            if (actorNodes[i].Actor)
            {
                actors.Add(actorNodes[i].Actor);
            }
        }
        SetSpecifiedActors(actors);
    }

    public void SetSpecifiedActors(List<BaseActor> actors)
    {
        // The caller's list is kept, not copied, so later Clear calls empty that same list.
        m_specifiedActors = actors;
    }

    public override void Reset ()
    {
        base.Reset();
        m_specifiedActors.Clear();
        _currentCutscene = null;
        currentConversationScene = null;
    }
}
