/// <summary>
/// Provides manager components with overridable lifecycle hooks: build, staged init, level loading
/// and unloading, activation, pause, reset and terminate. It also ties the component's enabled flag
/// to that lifecycle, with Build and Reset switching it off and PreInit switching it back on. Each
/// state hook passes its ManagerState to LogState.
/// </summary>
public abstract class BaseGameManager : BaseManager
{
	private enum ManagerState
	{
		PreInit,
		InitStart,
		InitLoad,
		LateInit,
		LevelLoaded,
		LevelLoading,
		LevelUnloading,
		Activate,
		Deactivate,
		Pause,
		UnPause,
	}

	protected BaseGameManager()
	{
	}

	public virtual void Build()
	{
		// Stays disabled until PreInit, so Unity sends no Update calls to the component in
		// between.
		enabled = false;
	}

	public virtual void StartManager()
	{
	}

	public virtual void PreInit()
	{
		enabled = true;

		LogState(ManagerState.PreInit);
	}

	public virtual void InitStart()
	{
		LogState(ManagerState.InitStart);
	}

	public virtual void InitLoadSettings()
	{
	}

	public virtual void InitLoad()
	{
		LogState(ManagerState.InitLoad);
	}

	public virtual void LateInit()
	{
		LogState(ManagerState.LateInit);
	}

	public virtual void LevelLoading()
	{
		LogState(ManagerState.LevelLoading);
	}

	public virtual void LevelLoaded()
	{
		LogState(ManagerState.LevelLoaded);
	}

	public virtual void LevelUnloading()
	{
		LogState(ManagerState.LevelUnloading);
	}

	public virtual void Activate()
	{
		LogState(ManagerState.Activate);
	}

	public virtual void Deactivate()
	{
		LogState(ManagerState.Deactivate);
	}

	protected override void Pause()
	{
		base.Pause();

		LogState(ManagerState.Pause);
	}

	protected override void UnPause()
	{
		base.UnPause();

		LogState(ManagerState.UnPause);
	}

	public virtual void GameStateChanged()
	{
	}

	public virtual void Reset()
	{
		// Calls BaseManager.UnPause directly, so the paused flag clears without passing through
		// this class's UnPause override or any subclass override.
		base.UnPause();

		enabled = false;
	}

	public virtual void Terminate()
	{
	}

	private void LogState(ManagerState state)
	{
	}
}
