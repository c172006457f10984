/*
 * Drives one battle character's scene visuals: animators, material and particle status effects,
 * movement and rotation tweens, and weapon views. The constructor subscribes StatusesUpdated to
 * the game character's visual update event, and Disable removes that subscription. SetBattleVisual
 * must run before any animator or effect call, because it assigns the visual character and the
 * particle manager. Only the calls that touch m_battleVisual are guarded by HasVisuals. Completion
 * of a stance move reaches listeners through OnVisualCompletedEvent, which fires once and is then
 * cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterVisualManager {

    /// <summary>
    /// Tracks at most one applied constant particle effect. An effect being replaced moves to
    /// currentEndingEffect and is destroyed once its stop callback fires.
    /// </summary>
    private class ParticleEffectManager {
        private ConstantEffect currentConstantEffect;
        private VisualEffect currentAppliedEffect;
        private VisualEffect currentEndingEffect;

        public ParticleEffectManager() { }

        /// <summary>
        /// Any current effect starts stopping before the new one is spawned. The new effect sits at
        /// the socket origin, facing forward. If PlayConstantEffect returns nothing, both fields
        /// are cleared so IsEffect reports false.
        /// </summary>
        public void SetParticleEffect(int effectID, Transform socket, Vector3 forward) {

            if(currentAppliedEffect) {
                StopParticleEffect();
            }

            VisualEffect effect = VisualEffect.PlayConstantEffect(effectID, socket);

            if(effect) {
                effect.transform.localPosition = Vector3.zero;
                effect.transform.rotation = Quaternion.LookRotation(forward, Vector3.up);
                currentConstantEffect = DatabaseLoader.ConstantEffects.GetAsset(effectID);
                currentAppliedEffect = effect;
            }
            else {
                currentConstantEffect = null;
                currentAppliedEffect = null;
            }
        }

        /// <summary>
        /// The stopping effect is kept apart from currentAppliedEffect, so a new effect can be
        /// assigned while the old one fades out.
        /// </summary>
        void StopParticleEffect() {
            currentEndingEffect = currentAppliedEffect;
            currentEndingEffect.StopEffect(ParticleEffectStopped);
        }

        /// <summary>
        /// Stop callback: destroys the faded effect's GameObject and drops the reference.
        /// </summary>
        void ParticleEffectStopped() {

            if(currentEndingEffect) {
                UnityEngine.Object.Destroy(currentEndingEffect.gameObject);
                currentEndingEffect = null;
            }
        }

        public void DisableParticleEffect() {

            if(currentAppliedEffect) {
                StopParticleEffect();
                currentConstantEffect = null;
                currentAppliedEffect = null;
            }
        }

        /// <summary>
        /// Returns false when no effect is applied, so any requested ID counts as different.
        /// </summary>
        public bool IsEffect(int id) {
            return currentConstantEffect && FoMGUID.IsID(id, currentConstantEffect.ID);
        }
    }

    public delegate void ActionCompleted();
	public delegate void VisualCompleted(BattleCharacter character);

    /// <summary>
    /// Both start at Normal. InitNewBattle only starts an idle when currentIdleAnimation is not
    /// None.
    /// </summary>
    public AnimationManager.AnimationSpeed currentAnimationSpeed = AnimationManager.AnimationSpeed.Normal;
    public AnimationManager.AnimationIdleType currentIdleAnimation = AnimationManager.AnimationIdleType.Normal;


    ParticleEffectManager   particleEffectManager;

    BattleCharacter         m_battleCharacter;
    GameCharacter           m_gameCharacter;
    VisualCharacter         m_visualCharacter;
    BattleCharacterVisual   m_battleVisual;
    VisualCompleted         OnVisualCompletedEvent;

    /// <summary>
    /// Set when a true weapon toggle fires during a stance transition, so StanceMovementComplete
    /// knows the weapon view was already refreshed.
    /// </summary>
    bool                    m_weaponChanged;
    /// <summary>
    /// Set by ForceDead. Once true, SetNewIdle refuses every later idle change.
    /// </summary>
    bool                    m_freezeIdleChange;

    public VisualCharacter VisualCharacter { get { return m_visualCharacter; } }
    public BattleCharacterVisual BattleVisual { get { return m_battleVisual; } }

    /// <summary>
    /// The event subscription keeps this manager responding to status changes until Disable removes
    /// it.
    /// </summary>
    public CharacterVisualManager(BattleCharacter character) {
        m_battleCharacter = character;
        m_gameCharacter = character.gameCharacter;
        m_gameCharacter.OnVisualUpdateEvent += StatusesUpdated;
    }

    /// <summary>
    /// Also initialises every VisualCharacterUtility under the new visual with the game character.
    /// </summary>
    public void SetBattleVisual(BattleCharacterVisual battleVisual) {
		 
        m_battleVisual = battleVisual;
        SetVisualCharacter(battleVisual.VisualCharacter);

        foreach(VisualCharacterUtility utility in battleVisual.GetComponentsInChildren<VisualCharacterUtility>()) {
            utility.Init(m_gameCharacter);
        }
    }

    /// <summary>
    /// Creates a fresh particle manager, then starts the idle and reapplies the current statuses
    /// through InitNewBattle.
    /// </summary>
    void SetVisualCharacter(VisualCharacter visualCharacter) {

        m_visualCharacter = visualCharacter;

        particleEffectManager = new ParticleEffectManager();
        InitNewBattle();
    }

    /// <summary>
    /// A random speed offset of ±0.1 and a start delay of 0.5–3 s stop characters from idling in
    /// lockstep. Current statuses are then reapplied.
    /// </summary>
    public void InitNewBattle() {

        if(currentIdleAnimation != AnimationManager.AnimationIdleType.None) {

            float speedOffset = UnityEngine.Random.Range(-0.1f, 0.1f);
            float startDelay = UnityEngine.Random.Range(0.5f, 3.0f);

            m_visualCharacter.CharacterAnimators.PlayBattleIdle(currentIdleAnimation, currentAnimationSpeed, speedOffset, startDelay);
        }

        StatusesUpdated();
    }

    public void DestroyCorpse() {

        if(HasVisuals) {
            UnityEngine.Object.Destroy(BattleVisual.gameObject);
        }
    }

    public void Disable() {
        m_battleCharacter.gameCharacter.OnVisualUpdateEvent -= StatusesUpdated;
    }

    /// <summary>
    /// Reads the status system's current visual effect and passes it, with this character, to the
    /// battle manager's visual manager.
    /// </summary>
    void StatusesUpdated() {

        GameStatuses.ActiveVisualEffect visualEffect = m_battleCharacter.gameCharacter.statuses.GetVisualEffect();

        GameManager.BattleManager.visualManager.ApplyVisualStatusEffect(m_battleCharacter, visualEffect);
    }

    /// <summary>
    /// Each part is changed only when it differs from what is already shown, so repeated status
    /// updates don't restart animations or respawn effects.
    /// </summary>
    public void ApplyStatusVisualEffect(GameStatuses.ActiveVisualEffect visualEffect) {

        if(currentAnimationSpeed != visualEffect.animationSpeed) {
            SetNewAnimationSpeed(visualEffect.animationSpeed);
        }

        if(currentIdleAnimation != visualEffect.idleAnimation) {
            SetNewIdle(visualEffect.idleAnimation);
        }

        if(!m_visualCharacter.VisualPart.IsEffect(visualEffect.materialEffectID)) {
            SetMaterialEffect(visualEffect.materialEffectID);
        }

        if(!particleEffectManager.IsEffect(visualEffect.particleEffectID)) {
            SetParticleEffect(visualEffect.particleEffectID, visualEffect.particleEffectSocket);
        }
    }

    /// <summary>
    /// None is mapped to Normal first. It returns true only when the idle actually changes. For
    /// example, a request for None while the idle is already Normal returns false, and any request
    /// after ForceDead returns false.
    /// </summary>
    public bool SetNewIdle(AnimationManager.AnimationIdleType newIdle) {

        if(newIdle == AnimationManager.AnimationIdleType.None) {
            newIdle = AnimationManager.AnimationIdleType.Normal;
        }

        if(newIdle != AnimationManager.AnimationIdleType.None && !m_freezeIdleChange && newIdle != currentIdleAnimation) {
            m_visualCharacter.CharacterAnimators.SetIdle(newIdle);
            currentIdleAnimation = newIdle;
            return true;
        }

        return false;
    }

    /// <summary>
    /// A non-None speed is applied and returns true only if it differs from the current one. None
    /// resets to Normal and pushes Normal to the animators even when it was already Normal, yet
    /// still returns false.
    /// </summary>
    public bool SetNewAnimationSpeed(AnimationManager.AnimationSpeed speed) {

        if(speed != AnimationManager.AnimationSpeed.None) {

            if(speed != currentAnimationSpeed) {

                m_visualCharacter.CharacterAnimators.SetNewSpeed(speed);
                currentAnimationSpeed = speed;
                return true;
            }
        }
        else {
            currentAnimationSpeed = AnimationManager.AnimationSpeed.Normal;
            m_visualCharacter.CharacterAnimators.SetNewSpeed(currentAnimationSpeed);
        }

        return false;
    }

    public void SetMaterialEffect(int effectID) {
        m_visualCharacter.VisualPart.MeshesSetMaterialEffect(effectID);
    }

    /// <summary>
    /// The socket transform comes from the visual character, and the effect faces along the forward
    /// direction of the character's current slot.
    /// </summary>
    public void SetParticleEffect(int effectID, CharacterSocketInfo.Socket socket) {

        if(HasVisuals) {
            particleEffectManager.SetParticleEffect(effectID, m_visualCharacter.Sockets.GetSocket(socket), m_battleCharacter.currentSlot.transform.forward);
        }
    }

    public bool PlayActionAnimation(AnimationManager.ActionAnimation action) {
        return m_visualCharacter.CharacterAnimators.PlayActionAnimation(action);
    }

    public void RegisterActionHandlers(CharacterAnimation.AnimationEvent completeHandler = null, CharacterAnimation.AnimationEvent hitHandler = null, CharacterAnimation.AnimationEvent simpleHitHandler = null) {

        //register hit event before complete because the complete event could fire on an animator that complete instantly
        m_visualCharacter.CharacterAnimators.SubscribeToSimpleHitEvent(simpleHitHandler);
        m_visualCharacter.CharacterAnimators.SubscribeToHitEvent(hitHandler);
        m_visualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(completeHandler);
    }

    /// <summary>
    /// Characters at Freeze speed do not play hit reactions.
    /// </summary>
    public void PlayHitReactionAnimation(AnimationManager.GetHitAnimation hitReaction, AnimationManager.GetHitType hitReactionType) {

        if(currentAnimationSpeed != AnimationManager.AnimationSpeed.Freeze) {
            m_visualCharacter.CharacterAnimators.ApplyHitAnimation(hitReaction, hitReactionType);
        }
    }

    public void RegisterHitreactionCompleteHandlers(CharacterAnimation.AnimationEvent completeHandler) {
        m_visualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(completeHandler);
    }

    /// <summary>
    /// Plays only when not frozen and the animators have a HitReaction_Fall animation.
    /// </summary>
    public void PlaySwarmDeathAnimation(List<VisualCharacterPart> swarm) {

        if(currentAnimationSpeed != AnimationManager.AnimationSpeed.Freeze && m_visualCharacter.CharacterAnimators.HasAnimation(AnimationManager.BattleAnimation.HitReaction_Fall)) {
            m_visualCharacter.CharacterAnimators.PlaySwarmDeath(swarm);
        }
    }

    /// <summary>
    /// The weapon toggle handler is subscribed only when the victory animation actually started.
    /// </summary>
    public void PlayVictoryAnimation() {

        if(m_visualCharacter.CharacterAnimators.PlayVictoryAnimation() ){
            m_visualCharacter.CharacterAnimators.SubscribeToWeaponToggleEvent(ToggleWeapon, false);
        }
    }

    public void PlayFleeAnimation() {
        m_visualCharacter.CharacterAnimators.PlayFleeAnimation();
    }

    public void PlaySpawnAnimation() {
        m_visualCharacter.CharacterAnimators.PlaySpawnAnimation();
    }

    public void PlayEmote(EmoteSystem.EmoteType type) {
        if (m_visualCharacter.EmoteSystem) {
            m_visualCharacter.PlayActorEmote(type, EmoteSystem.Emoting.Texture);
        }
    }

    public bool IsActive() {
        return m_visualCharacter.CharacterAnimators.IsPlaying();
    }

    /// <summary>
    /// Always tweens the visual to the slot position using the stance's transition settings and
    /// clears m_weaponChanged. Only when doTransition is true does it play the weapon-set
    /// transition and listen for the weapon toggle and for completion, which then leads to
    /// StanceMovementComplete.
    /// </summary>
    public void MoveToStance(CharacterWeaponSets.WeaponSet weaponSet, bool doTransition) {

        AnimateCharacterMovement(m_battleCharacter.GetSlotPosition(), m_battleCharacter.gameCharacter.Stance.stanceInfo.m_stanceTransition);
        m_weaponChanged = false;

        if(doTransition) {
            m_visualCharacter.CharacterAnimators.TransitionTo(weaponSet, currentIdleAnimation);
            m_visualCharacter.CharacterAnimators.SubscribeToWeaponToggleEvent(ToggleWeapon, false);
            m_visualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(StanceMovementComplete);
        }
    }

    public void RegisterStanceMoveCompleteHandler(CharacterAnimation.AnimationEvent completeHandler) {
        m_visualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(completeHandler);
    }

    /// <summary>
    /// Builds an iTween options table with position, duration and ease taken from the transition.
    /// Nothing happens when there is no battle visual.
    /// </summary>
    public void AnimateCharacterMovement(Vector3 position, StanceTransition transition) {
        
        if(HasVisuals) {
            Hashtable options = new Hashtable();
            options.Add(iTween.TweenArgument.Position, position);
            options.Add(iTween.TweenArgument.Time, transition.m_time);
            options.Add(iTween.TweenArgument.EaseType, transition.m_easeType);
            iTween.MoveTo(m_battleVisual.gameObject, options);
        }
    }

    /// <summary>
    /// A true toggle refreshes the weapon view with Vector3.zero and sets m_weaponChanged. That
    /// stops StanceMovementComplete from refreshing it again with Vector3.one.
    /// </summary>
    void ToggleWeapon(bool toggle, float scaleTime = 1.0f) {

        if(toggle) {
            m_weaponChanged = true;
            GameManager.BattleManager.visualManager.DoUpdateWeaponView(m_battleCharacter, Vector3.zero);
        }

        if(HasVisuals) {
            m_battleVisual.ToggleWeapon(toggle, scaleTime);
        }
    }

    /// <summary>
    /// Refreshes the weapon view only if no toggle already did, removes the toggle handler so later
    /// animations don't trigger it, and then notifies completion listeners.
    /// </summary>
    void StanceMovementComplete() {

        if(!m_weaponChanged) {
            GameManager.BattleManager.visualManager.DoUpdateWeaponView(m_battleCharacter, Vector3.one);
        }

        m_visualCharacter.CharacterAnimators.UnSubscribeFromWeaponToggleEvent(ToggleWeapon);
        AnimationComplete();
    }

    public void SubscribeToCompletedEvent(VisualCompleted visualCompleteHandler) {
        OnVisualCompletedEvent += visualCompleteHandler;
    }

    public void UnSubscribeFromCompletedEvent(VisualCompleted visualCompleteHandler) {
        OnVisualCompletedEvent -= visualCompleteHandler;
    }

    public void DoMovement(float delay, Vector3 targetPosition, float time, iTween.EaseType easeType) {
        
        if(HasVisuals) {
            m_battleVisual.DoMovement(delay, targetPosition, time, easeType);
        }
    }

    /// <summary>
    /// Without a battle visual, the handler runs at once so callers waiting for movement to finish
    /// are not left hanging. The rotate and look registrations below follow the same pattern.
    /// </summary>
    public void RegisterMovementCompleteHandler(ActionCompleted movementCompletedHandler) {

        if(HasVisuals) {
            m_battleVisual.RegisterMovementCompleteHandler(movementCompletedHandler);
        }
        else if(movementCompletedHandler != null) {
            movementCompletedHandler();
        }
    }

    public void LookTo(Vector3 target, float time) {

        if(HasVisuals) {
            m_battleVisual.LookTo(target, time);
        }
    }

    public void RotateTo(Vector3 target, float time) {

        if(HasVisuals) {
            m_battleVisual.RotateTo(target, time);
        }
    }

    public void RegisterRotateCompleteHandler(ActionCompleted rotateCompletedHandler) {

        if(HasVisuals) {
            m_battleVisual.RegisterRotateCompleteHandler(rotateCompletedHandler);
        }
        else if(rotateCompletedHandler != null) {
            rotateCompletedHandler();
        }
    }

    public void RegisterLookCompleteHandler(ActionCompleted lookCompletedHandler) {

        if(HasVisuals) {
            m_battleVisual.RegisterLookCompleteHandler(lookCompletedHandler);
        }
        else if(lookCompletedHandler != null) {
            lookCompletedHandler();
        }
    }

    /// <summary>
    /// Uses Unity's object truth test, so a missing or destroyed visual character gives an empty
    /// list instead of throwing.
    /// </summary>
    public List<VisualCharacterPart> DestroyRemainingParts() {

        if(m_visualCharacter) {
            return m_visualCharacter.DestroyRemainingParts();
        }

        return new List<VisualCharacterPart>();
    }

    /// <summary>
    /// Fires once. Every subscriber is called with this character and then all are cleared, so
    /// listeners must subscribe again for the next action.
    /// </summary>
    public void AnimationComplete() {

        if(OnVisualCompletedEvent != null) {
            OnVisualCompletedEvent(m_battleCharacter);
            OnVisualCompletedEvent = null;
        }
    }

    public void RegisterWeapon(DatabaseSocketWeapon socketWeapon, WeaponView weaponView, Vector3 startScale, int stanceIndex) {

        if(HasVisuals) {
            m_battleVisual.RegisterWeapon(socketWeapon, weaponView, startScale, stanceIndex);
        }
    }

    public void UpdateWeapon(int stanceIndex) {
                    
        if(HasVisuals) {
            m_battleVisual.UpdateWeapon(stanceIndex);
        }
    }

    /// <summary>
    /// Checks only the battle visual, not the visual character.
    /// </summary>
    public bool HasVisuals { get { return m_battleVisual != null; } }

    /// <summary>
    /// Stops every VisualCharacterEffect found under the battle visual.
    /// </summary>
    public void DeactivateCharacterEffects() {

        foreach(VisualCharacterEffect effect in m_battleVisual.GetComponentsInChildren<VisualCharacterEffect>()) {
            effect.Deactivate();
        }
    }

    /// <summary>
    /// The idle is switched to Dead before the freeze is set. In the opposite order SetNewIdle
    /// would refuse the Dead idle.
    /// </summary>
    public void ForceDead() {
        SetNewIdle(AnimationManager.AnimationIdleType.Dead);
        m_freezeIdleChange = true;
    }
}
