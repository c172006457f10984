/// <summary>
/// Interactive tree: TriggerActions grows it the first time by playing its animations, and once
/// grown, rests the party and shows the restored stats. Start snaps the tree to its serialized
/// isGrown state, and a tree that starts grown has its animations pushed to their last frame
/// instead of replayed. isGrown is updated so the next trigger rests rather than grows.
/// </summary>
public class GnartTree: ActionBaseObject
{
	public bool isGrown = false;
	public UnityEngine.Transform grownTree;
	public UnityEngine.Transform ungrownTree;

	void Start()
	{
		SwitchToTree(isGrown);
	}

	public void TriggerActions()
	{
		if(isGrown)
		{
            // RestoreInfo is filled by RestCharacters, then handed to the text window to show the
            // stat changes.
            ActionRecoverHealth.RestoreInfo restoreInfo = new ActionRecoverHealth.RestoreInfo();
            GameManager.PartyManager.RestCharacters(restoreInfo);
            GameManager.TextWindowManager.ShowStatRestoredText(restoreInfo, null, false);
		}
		else
		{
			DoGrow();
		}
	}

	void SwitchToTree(bool grown)
	{
		if(grown)
		{
			grownTree.gameObject.SetActive(true);
			UnityEngine.Animation[] anims = grownTree.GetComponentsInChildren<UnityEngine.Animation>();
			foreach(UnityEngine.Animation animation in anims)
			{
				// Puts the default clip's state at its end so the tree appears fully grown; this
				// needs a clip assigned on each Animation.
				animation[animation.clip.name].normalizedTime = 1f;
			}
			isGrown = true;
		}
		else
		{
			grownTree.gameObject.SetActive(false);
			isGrown = false;
		}
	}

	/// <summary>
	/// Plays each clip from its current state and marks the tree grown at once, not when the
	/// animation ends.
	/// </summary>
	void DoGrow()
	{
		grownTree.gameObject.SetActive(true);
		UnityEngine.Animation[] anims = grownTree.GetComponentsInChildren<UnityEngine.Animation>();
		foreach(UnityEngine.Animation animation in anims)
		{
			animation.Play();
		}
		isGrown = true;
	}
}
