using UnityEngine;
using System.Collections;

public class GameLevel : BaseLevel 
{
	LevelConnectorManager m_levelConnectors = null;
	CritterManager m_critterManager = null;
	StartPosition m_startPosition = null;
	LevelActionSequenceManager m_actionManager = null;
	LevelInteractiveObjectsManager m_interactiveManager = null;
	
	public LevelConnectorManager LevelConnectors { get { return m_levelConnectors; } }
	public CritterManager CritterManager { get { return m_critterManager; } }
	public StartPosition StartPosition { get { return m_startPosition; } }
	public LevelActionSequenceManager ActionManager { get { return m_actionManager; } }
	public LevelInteractiveObjectsManager InteractiveManager { get { return m_interactiveManager; } }

	protected override void Awake()
	{
		base.Awake();

		m_levelConnectors = GetComponentInChildren<LevelConnectorManager>();
		m_critterManager = GetComponentInChildren<CritterManager>();
		m_startPosition = GetComponentInChildren<StartPosition>();
		m_actionManager = GetComponentInChildren<LevelActionSequenceManager>();
		m_interactiveManager = GetComponentInChildren<LevelInteractiveObjectsManager>();

		// in editor if the game manager is not found and we are NOT loading manually
		// then load the manager automatically
		// This prevents exceptions in the console when the manager is referenced and not up
		if (UnityEngine.Application.isEditor &&
			!GameManager.Instance &&
			!GameManager.initializedFromLevel &&
			!GameManager.initializedFromStart &&
			!GameManager.initializedFromArena)
			GameManager.InitializeFromLevel();
	}

	public override void Activate()
	{
		base.Activate();

		StartCoroutine(DelayActivateMusic());
	}

	IEnumerator DelayActivateMusic()
	{
		// It looks like the Resources.UnloadUnusedAssets call in 
		//   LoadingScreenManager.PostLoadingCleanup 
		//	can happen after this call.  By adding two WaitForEndOfFrame calls
		//	we avoid this problem.
		yield return new WaitForEndOfFrame();
		// The second frame wait is needed; with one, the unused-asset cleanup can run after the
		// music starts.
		yield return new WaitForEndOfFrame();

		LevelInfo level = DatabaseLoader.Levels.GetAsset(info.level);
		GameManager.MusicManager.PlayLevel(level);
	}

	[ContextMenu("Remove Component")]
	void Remove()
	{
	}
}
