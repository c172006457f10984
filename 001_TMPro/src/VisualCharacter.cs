/*
 * Holds the runtime components of a character's visual model and the offsets used to place HUD
 * elements, dialog bubbles and the camera's look target. InitCreation runs first: it stores the
 * database character, finds or adds the parts root, animators, look-at system, audio and sockets,
 * and then sets up a shadow renderer. Init then sets the layer and starts audio and emotes from
 * that character's data. The other methods work on these cached components: they remove swarm
 * parts by health, play emotes, compute HUD positions, hide and show renderers, and fade the
 * shadow.
 */
using System.Collections.Generic;
using UnityEngine;
using static Extensions;

public class VisualCharacter : MonoBehaviour
{
    #region Vars
    //Shadow
    [SerializeField] private bool m_customShadowSize;
    [SerializeField] public float height = 2f;
    [SerializeField] public float m_shadowSize = 2f;

    //Sockets
    [SerializeField] private CharacterSocketInfo.Socket m_damageNumberSocket;
    #region Cursor
    [SerializeField] private Vector3 m_cursorOffset = Vector3.up;
	#endregion
	#region LifeBar
	[SerializeField, Range(1, 5)] public float lifebarScale = 1;
    #endregion
    #region DamageNumber
    [SerializeField] private Vector3 m_damageNumberOffset = new Vector3(0, 1, 0);
    #endregion

    #region Camera
    [SerializeField] public Vector3 m_cameraLookOffset = new Vector3(0, 1.8F, 0);
	#endregion

	#region Status
	[SerializeField] public float m_statusOffset;
	#endregion

	#endregion

	#region Private Vars
	//Main
	private DatabaseCharacter character = null;
    #region Components
    private CharacterAnimators m_animators;
    private CharacterSocketInfo m_socketInfo;
    private VisualCharacterPart m_partsRoot;
    private CharacterAudio characterAudio;
    private EmoteSystem emoteSystem;

    //Look At
    private CharacterLookAtSystem m_lookAtSystem;
    #endregion

    //Shadow
    private DynamicShadowProjector.DrawTargetObject m_shadowRenderer;

    //Object
    private GameObject m_gameObject;
	#endregion

	#region Getter/Setters
	public Vector3 CameraLookOffset { get { return m_cameraLookOffset; } }
    public float Height { get { return height; } }

    //Shadow
    public bool CustomShadowSize { get { return m_customShadowSize; } }
    public float ShadowSize { get { return m_shadowSize; } }
    public Vector3 CursorOffset { get { return m_cursorOffset; } }

    //Character
    public DatabaseCharacter Character { get { return character; } }
    public CharacterAnimators CharacterAnimators { get { return m_animators; } }
    public bool HasValidAnimators { get { return m_animators != null; } }
    public CharacterSocketInfo Sockets { get { return m_socketInfo; } }
    public VisualCharacterPart VisualPart { get { return m_partsRoot; } }
    public CharacterAudio CharacterAudio { get { return characterAudio; } }
    public EmoteSystem EmoteSystem { get { return emoteSystem; } }

    //Access Functions
    public CharacterLookAtSystem LookAtSystem { get { return m_lookAtSystem; } }
    public Transform HeadSocket { get { return Sockets.GetSocket(CharacterSocketInfo.Socket.Head); } }
    public HeadLookAnimator HeadLook { get { if (HasValidAnimators && VisualPart.AnimationMain) { return VisualPart.AnimationMain.HeadLook; } return null; } }
    #endregion

    #region Public Functions
    //Initialize
    public void InitCreation(DatabaseCharacter databaseCharacter, bool shadowActive=true){
        character = databaseCharacter;

        //Get/Add visual character parts
        GameObject obj = gameObject;
        // GetComponentGuaranteed keeps a reference that is already set, or else takes the
        // component already on this object, or else adds one, so these fields end up non-null.
        m_partsRoot = GetComponentGuaranteed<VisualCharacterPart>(m_partsRoot, obj);

        //Get/Add animator
        m_animators = GetComponentGuaranteed<CharacterAnimators>(m_animators, obj);
        // The animators are initialised before the look-at system, and both receive this same
        // VisualCharacter.
        m_animators.Init(this);

        //Get/Add look at system
        if (m_partsRoot.AnimationMain)
        {
            // A look-at system is created only when the parts root has a main animation; otherwise
            // the field is left untouched.
            m_lookAtSystem = GetComponentGuaranteed<CharacterLookAtSystem>(m_lookAtSystem, obj);
            m_lookAtSystem.Init(this);
        }

        //Get/Add character audio
        characterAudio = GetComponentGuaranteed<CharacterAudio>(characterAudio, obj);

		//Emotes
		emoteSystem = GetComponent<EmoteSystem>();

        //Get/Add Retarget info
        m_socketInfo = GetComponentGuaranteed<CharacterSocketInfo>(m_socketInfo, obj);

		//Shadow
		if (shadowActive)
			InitShadowProjector();
	}

	//Shadow
	private void InitShadowProjector(){
		//Get/Create Shadow renderer and init
		if (Character.m_useShadowRenderer)
		{
			// found records whether a shadow renderer already exists among the children. Only a
			// newly created one gets its draw target configured, so an existing one keeps its
			// prefab setup.
			bool found = true;
			DynamicShadowProjector.ShadowTextureRenderer shadowRenderer = GetComponentInChildren<DynamicShadowProjector.ShadowTextureRenderer>();
			if (!shadowRenderer)
			{
				found = false;
				shadowRenderer = CreateShadowRenderer();
			}

			if (shadowRenderer)
			{
				//Set Rendering
				m_shadowRenderer = shadowRenderer.GetComponent<DynamicShadowProjector.DrawTargetObject>();
				//Don't modify prefabs
				if (!found)
					InitDrawTarget();
			}
		}
	}

	/// <summary>
	/// Sizing is skipped when the character has a shadow renderer override, so that prefab keeps
	/// its own values. Otherwise a custom shadow size wins over sizing from Height and the large
	/// flag.
	/// </summary>
	private void InitDrawTarget(){
		if(m_shadowRenderer){
			//Don't modify other peoples values
			if (!Character.m_shadowRendererOverride)
			{
				//Set Shadow ball length
				if (CustomShadowSize){
					m_shadowRenderer.SetSize(ShadowSize);
				}else{
					m_shadowRenderer.SetHeight(Height, Character.m_large);
				}
			}

			// Init, the root target and the hips look target are set for every newly created
			// renderer, whether or not it came from an override.
			m_shadowRenderer.Init();
			m_shadowRenderer.target = Sockets.Root;
			m_shadowRenderer.LookTarget = Sockets.GetSocket(CharacterSocketInfo.Socket.Hips);
		}
	}

	private DynamicShadowProjector.ShadowTextureRenderer CreateShadowRenderer(){
		// The prefab is chosen in this order: the character's override, then the large or normal
		// default from the global player settings. If none is set, no shadow is created and null
		// is returned.
		DynamicShadowProjector.ShadowTextureRenderer prefab = Character.m_shadowRendererOverride;
		//Get prefab
		if (!prefab)
		{
			if (Character.m_large)
				prefab = DatabaseLoader.GlobalSettings.playerSettings.m_shadowRendererPrefabLarge;
			else
				prefab = DatabaseLoader.GlobalSettings.playerSettings.m_shadowRendererPrefab;
		}

		//Create ShadowRenderer
		if (prefab){
			//Create and copy prefab
			DynamicShadowProjector.ShadowTextureRenderer shadowRenderer = Instantiate(prefab);
			FoMUtility.SetParent(shadowRenderer.transform, Sockets.Root, true);
			
			//Store and return component
			return shadowRenderer;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Does nothing when no shadow renderer was set up.
	/// </summary>
	public void VisualsUpdated()
    {
		if(m_shadowRenderer)
			m_shadowRenderer.UpdateCommandBuffer();
	}

	//Init helpers
	private T GetComponentGuaranteed<T>(T current, GameObject parent) where T : Component
     {
         if (!current)
         {
             current = parent.GetComponent<T>();
             if (!current)
             {
                 current = parent.AddComponent<T>();
             }
         }
         return current;
     }
	#endregion

	#region Unity Functions
	/// <summary>
	/// Depends on InitCreation having set Character; without one, only the layer changes. The emote
	/// system is added here if the character uses any form of emoting, whereas InitCreation only
	/// fetched one that already existed.
	/// </summary>
	public void Init()
    {
        //Set layers
        transform.SetLayer(Ground.CharacterLayer);

        if (Character != null)
        {
            if (characterAudio)
                characterAudio.Init(character.actorAudio);

            if(character.m_emoteInfo.m_emoting != global::EmoteSystem.Emoting.None)
            {
                if(!emoteSystem)
					emoteSystem = gameObject.AddComponent<EmoteSystem>();

				if (emoteSystem)
					emoteSystem.Init(character);
            }
        }
    }
	#endregion

	#region Particle Functions
	public List<VisualCharacterPart> DestroyRemainingParts()
	{
		// The root part is added after the parts it destroyed, so the list always ends with the
		// root.
		List<VisualCharacterPart> removed = m_partsRoot.Destroy();
		removed.Add(m_partsRoot);
		return removed;
	}

    public List<VisualCharacterPart> DestroySwarm(float healthPercentage)
    {
        List<VisualCharacterPart> removed = new List<VisualCharacterPart>();

        int subCount = m_partsRoot.SubParts.GetCurrentSubCount();
        int totalCount = m_partsRoot.SubParts.GetTotalSubCount();
        // With no sub-parts left, nothing is destroyed and an empty list is returned.
        if (subCount > 0)
        {
            // Example: 4 of 4 sub-parts left gives a percentage of 1.0 and a healthOffset of 1/5 =
            // 0.2. At health 0.5, number = (int)(0.5/0.2) = 2, so 2 parts are destroyed and 2
            // remain. Health at or above the current share destroys nothing.
            float percentage = subCount / (float)totalCount;
            float healthOffset = 1.0f / (totalCount + 1);
            if (healthPercentage < percentage)
            {
                int number = (int)(healthPercentage / healthOffset);
                int destroyCount = subCount - number;

                for (int i = 0; i < destroyCount; i++)
                    removed.Add(m_partsRoot.DestroyPart());
            }
        }

        return removed;
    }
	#endregion

	#region Emote Functions
	public void PlayActorEmote(EmoteSystem.EmoteType mood)
	{
		// (Emoting)(-1) has every bit set, so only the character's own emoting flags decide what
		// plays.
		PlayActorEmote(mood, (EmoteSystem.Emoting)(-1));
	}
	public void PlayActorEmote(EmoteSystem.EmoteType mood, EmoteSystem.Emoting type)
	{
		//Animate
		if (BitmaskHelper.IsSet(type, global::EmoteSystem.Emoting.Animation) && BitmaskHelper.IsSet(character.m_emoteInfo.m_emoting, global::EmoteSystem.Emoting.Animation))
		{

		}
		//Face
		if (BitmaskHelper.IsSet(type, global::EmoteSystem.Emoting.Texture) && BitmaskHelper.IsSet(character.m_emoteInfo.m_emoting, global::EmoteSystem.Emoting.Texture))
		{
			// The face texture changes only when both the requested type and the character's data
			// include Texture and an EmoteSystem exists.
			if (EmoteSystem)
				EmoteSystem.SetEmote(mood);
		}
	}

	public void FinishActorEmote()
	{
		if (BitmaskHelper.IsSet(character.m_emoteInfo.m_emoting, global::EmoteSystem.Emoting.Animation))
		{

		}
		// The face is reset to Normal only for characters whose emoting flags include Texture.
		if (BitmaskHelper.IsSet(character.m_emoteInfo.m_emoting, global::EmoteSystem.Emoting.Texture))
		{
			if (EmoteSystem)
				EmoteSystem.SetEmote(global::EmoteSystem.EmoteType.Normal);
		}
	}
	#endregion

	#region Sockets / HUD Functions 
	public Vector3 GetDamageNumberPosition()
    {
        Vector3 position = m_socketInfo.GetSocket(m_damageNumberSocket).position;
        // For the Root socket, the number is raised by half the Height, which is 1 unit at the
        // default height of 2; any other socket adds m_damageNumberOffset instead.
        if (m_damageNumberSocket == CharacterSocketInfo.Socket.Root)
            position.y += Height * 0.5f;
        else
            position += m_damageNumberOffset;
        return position;
    }

    public Vector3 GetDialogWindowPosition()
    {
        // Places the bubble at the head socket plus the offset stored in the character data.
        return HeadSocket.position + character.m_dialogBubbleOffset;
    }
    #endregion

    #region Look At
    public void LookAt(Transform target, float speed, float delay)
    {
        if (HasValidAnimators && LookAtSystem)
        {
            LookAtSystem.LookAt(target, delay, speed);
        }
    }
    #endregion

    #region Hide Functions
    /// <summary>
    /// Only renderers that were enabled are stored, so Show turns these back on without enabling
    /// renderers that were already off before Hide.
    /// </summary>
    List<Renderer> m_hiddenRenderers = new List<Renderer>();
    public void Hide()
    {
        if (m_shadowRenderer)
            m_shadowRenderer.gameObject.SetActive(false);

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].enabled)
            {
                m_hiddenRenderers.Add(renderers[i]);
                renderers[i].enabled = false;
            }
        }
    }
    public void Show()
    {
        if (m_shadowRenderer)
            m_shadowRenderer.gameObject.SetActive(true);

        for (int i = 0; i < m_hiddenRenderers.Count; i++)
            m_hiddenRenderers[i].enabled = true;
        // Clearing the list makes each Show undo the earlier Hide calls exactly once.
        m_hiddenRenderers.Clear();
    }
	#endregion

    #region Shadow Functions
	public void FadeOutShadow(){
		// Does nothing when no shadow renderer was set up; otherwise it starts a fade-out with a
		// fixed argument of 2.5.
		if(m_shadowRenderer)
			m_shadowRenderer.ShadowRenderer.DoFadeOut(2.5f);
	}
    #endregion
}
