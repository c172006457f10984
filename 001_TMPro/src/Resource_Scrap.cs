/*
 * Runs one scrap pile spot that is either Buried or Scavenged. With no save it starts Buried and
 * instantiates the pile prefab at the spot with the drop list and a random currency amount. When
 * the pile reports completion, the state is saved as Scavenged and the pile fades out over two
 * seconds before being destroyed. A Scavenged spot spawns nothing on load.
 */
using UnityEngine;

public class Resource_Scrap : ResourceNode
{
	private State m_state;

	public ActionScrapPileObject m_scrapPilePrefab;
	public DropList m_itemDrop = new DropList();
	public MinMaxRange m_currency = new MinMaxRange(10, 100);

	private ActionScrapPileObject m_scrapPile;
	
	protected override int GetState() { return (int)m_state; }

	public override void LoadState()
	{
		int savedState = GetSavedState();
		// -1 means no save, so a new spot starts Buried.
		if (savedState != -1)
		{
			InitState((State)savedState);
		}
		else
		{
			InitState(State.Buried);
		}
	}

	void InitState(State state)
	{
		m_state = state;
		switch (state)
		{
			case State.Buried:
				InitBuried();
				break;
			case State.Scavenged:
				InitScavenged();
				break;
			default:
				break;
		}
	}

	void InitScavenged()
	{
		
	}

	void InitBuried()
	{
		m_scrapPile = GameObject.Instantiate(m_scrapPilePrefab);
		Transform pileTransform = m_scrapPile.transform;
		pileTransform.parent = transform;
		pileTransform.localPosition = Vector3.zero;
		pileTransform.localRotation = Quaternion.identity;
		// The currency amount is rolled each time a pile is created, so it is rerolled after a
		// reload.
		m_scrapPile.InitScrap(transform, m_itemDrop, m_currency.RandomIntValue);

		m_scrapPile.RegisterToCompletedEvent(Scavenged);
	}

	void Scavenged()
	{
		FadeOutObject fadeout = m_scrapPile.gameObject.AddComponent<FadeOutObject>();
		fadeout.Init(2f, FadeFinished);
		// The state is saved at once rather than after the fade, so a reload during the fade does
		// not recreate the pile.
		m_state = State.Scavenged;
		SaveState();
	}

	void FadeFinished()
	{
		Destroy(m_scrapPile.gameObject);
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawCube(this.transform.position, Vector3.one);
	}

	enum State
	{
		Buried,
		Scavenged,
	}
}
