/*
 * Lets a cutscene character equip weapon models into its sockets, and show or hide them through
 * the animator's weapon-toggle event. It can also fire a projectile at a target, timed to the
 * animation's hit event. FireAt stores the projectile, weapon index and target, plays a gesture,
 * and subscribes WeaponFire to the hit event. WeaponFire plays the weapon's effect and audio at
 * its projectile socket, then launches the projectile from there toward the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutsceneActor : BaseActor 
{
    /// <summary>
    /// Stays null until SetWeapon builds it, and holds one entry per weapon view that spawned
    /// successfully.
    /// </summary>
    List<GameSocketWeapon> m_weapons;
    int m_currentProjectileID = 0;
    int m_currentWeaponIndex = 0;
    Transform m_currentTarget = null;

    public enum AnimationType
    {
        Gesture,
        Idle
    }

    /// <summary>
    /// Members after Non = 0 take consecutive values, so inserting or reordering a member shifts
    /// every later value.
    /// </summary>
    public enum Gestures
    {
        Non = 0,
        HeadShake,
        Nod,
        Point,
        Shrug,
        Angry1,
        Angry2,
        Angry3,
        Turn90Left,
        Turn90Right,
        Turn180Left,
        Turn180Right,
        Arm,
        Disarm,
        UseItem,
        GetUp,
        Combat1,
        Combat2,
        Combat3,
        Combat_Special,
        Interact1,
        Interact2,
        Interact3,
        Interact4,
        Interact5,
        Talk,
        GetHit,
        React_Positive,
        Dodge,
        KO,
        Victory,
        Taunt,
        Walk,
        Run,
        EnterMoveBlend,
        ExitMoveBlend,
        MISCA,
        MISCB,
        MISCC,
        MISCD,
        MISCE,
        MISCF,
        Laugh,
        Nod2,
        Disagree,
        Interact6,
        Interact7,
        Interact8,
        Interact9,
        Interact10,
        EnterMoveBlend_1,
        ExitMoveBlend_1,
        EnterMoveBlend_2,
        ExitMoveBlend_2,
    }

    public enum Idles
    {
        /// <summary>
        /// Same rule as Gestures: values run consecutively from Non = 0.
        /// </summary>
        Non = 0,
        Sitting,
        Relaxed,
        Tense,
        Thoughtful,
        Afraid,
        Happy,
        Angry,
        Alerted,
        Sad,
        Normal,
        NormalWeak,
        Battle,
        BattleWeak,
        Walk,
        Run,
        Misc1,
        Misc2,
        Misc3,
        Misc4,
        Misc5,
        Misc6,
        Misc7,
        Misc8,
        Misc9,
        Misc10,
    }


    public override void Init()
    {
        VisualCharacter.CharacterAnimators.InitAsActor();
    }

    public void DespawnWeapon()
    {
        // A scale time of 0.0 hides the weapons at once.
        WeaponToggle(false, 0.0f);
    }

    public void SetWeapon(int weaponID, bool visible)
    {
        // Only the first call builds weapons, so later calls with another weaponID or visibility
        // have no effect.
        if (m_weapons == null)
        {
            m_weapons = new List<GameSocketWeapon>();
            var weapnView = DatabaseItems.GetItem<BaseWeapon>(weaponID);
            for (int i = 0; i < weapnView.m_weaponViews.Count; i++)
            {
                var wepon = CharacterSpawnSystem.SpawnWeapon(weapnView.m_weaponViews[i]);
                if (wepon != null)
                {
                    // Each view is parented to the socket named by that view, with its local
                    // position and rotation zeroed.
                    wepon.transform.parent = VisualCharacter.Sockets.GetSocket(weapnView.m_weaponViews[i].m_socket);
                    wepon.transform.localPosition = Vector3.zero;
                    wepon.transform.localEulerAngles = Vector3.zero;
                    // Hidden weapons are scaled to zero instead of being deactivated, and toggling
                    // scales them back.
                    wepon.transform.localScale = visible?Vector3.one:Vector3.zero;

                    m_weapons.Add(new GameSocketWeapon(wepon, weapnView.m_weaponViews[i]));
                }
            }
            VisualCharacter.VisualsUpdated();
            VisualCharacter.CharacterAnimators.SubscribeToWeaponToggleEvent(WeaponToggle, true);
        }
    }


    void WeaponToggle(bool toggle, float scaleTime)
    {
        if (m_weapons != null)
        {
            for (int i = 0; i < m_weapons.Count; i++)
            {
                m_weapons[i].Toggle(toggle, scaleTime);
            }
        }
    }

    public void FireAt(Transform fireTarget, int projectileID, Gestures action, int weaponIndex)
    {
        m_currentProjectileID = projectileID;
        m_currentWeaponIndex = weaponIndex;
        m_currentTarget = fireTarget;

        PlayActorAction(action);
        // The subscription happens after the gesture starts, so the shot waits for the animation's
        // hit event.
        VisualCharacter.CharacterAnimators.SubscribeToHitEvent(WeaponFire);
    }


    void WeaponFire()
    {
        // An out-of-range weapon index fires nothing at all, including no effect and no audio.
        if (m_currentWeaponIndex >= 0 && m_currentWeaponIndex < m_weapons.Count)
        {
            GameSocketWeapon gameWeapon = m_weapons[m_currentWeaponIndex];

            ActivateWeapon(gameWeapon.View.GetProjectileSocket(), gameWeapon.Info.m_activateAudioID, gameWeapon.Info.m_activateEffectID);

            // If the projectile asset is missing, the effect and audio still play but no
            // projectile is launched.
            DatabaseProjectile projectileInfo = DatabaseLoader.Projectiles.GetAsset(m_currentProjectileID);
            if (projectileInfo)
            {
                var projectile = (BaseProjectile)GameObject.Instantiate(projectileInfo.resourcePrefab.Prefab, gameWeapon.View.GetProjectileSocket().position, Quaternion.identity);

                if (projectile)
                {
                    // The target's position is read at the moment of firing, and the projectile is
                    // given that fixed point.
                    projectile.StartProjectile(gameWeapon.View.GetProjectileSocket().position, m_currentTarget.position, projectileInfo.height, projectileInfo.time,
                        projectileInfo.orientToPath, projectileInfo.m_easeType, FireComplete);
                }
            }
        }
    }

    void ActivateWeapon(Transform target, int audioID, int effectID)
    {
        VisualEffect.PlayActionEffect(effectID, target.position, target.rotation);

        GameManager.AudioManager.PlayAudio(audioID, target.gameObject);
    }

    /// <summary>
    /// Passed as the completion callback, and it does nothing when the projectile finishes.
    /// </summary>
    void FireComplete()
    {
    }

}
