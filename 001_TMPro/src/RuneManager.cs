/*
 * Game-level entry point for runes. It holds the grid bounds shared with the board view, the
 * visual manager itself and the error prefabs that nodes and the board spawn. Its methods open the
 * skill tree menu, unlock every party grid and swap a given origin rune for each character's
 * default one.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuneManager : BaseGameManager
{
	/// <summary>
	/// When the board is generated, the lower bound is inclusive and the upper bound exclusive: 5
	/// columns by 8 rows.
	/// </summary>
	public static readonly RuneGridPosition m_gridPositionMin = new RuneGridPosition(0, 0);

	public static readonly RuneGridPosition m_gridPositionMax = new RuneGridPosition(5, 8);

	public RuneVisualManager m_runeVisualManager;

	public GameObject m_errorEffectPrefab;

	public GameObject m_errorCanvasPrefab;

	public void BeginRuneing()
	{
		GameManager.GUIManager.OpenMenu(MenuID.SkillTree);
	}

	public void UnlockGrids()
	{
		List<GameCharacter> entireParty = GameManager.PartyManager.GetEntireParty();
		for (int i = 0; i < entireParty.Count; i++)
		{
			entireParty[i].RuneGrid.UnlockEntireGrid();
		}
	}

	public bool RunesEnabled()
	{
		return DatabaseLoader.GlobalSettings.gui.m_talentsRequirement.IsRequirementMet();
	}

	/// <summary>
	/// Also ends the rune board view, which restores the game camera.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		m_runeVisualManager.End();
	}

	/// <summary>
	/// For each party member who may use the rune and has it placed, removes it and fills the same
	/// position with that character's default origin rune, taking one from the inventory.
	/// </summary>
	public void DisableOriginTalent(int id)
	{
		RuneItem item = DatabaseItems.GetItem<RuneItem>(id);
		if ((bool)item)
		{
			List<GameCharacter> entireParty = GameManager.PartyManager.GetEntireParty();
			for (int i = 0; i < entireParty.Count; i++)
			{
				RuneGridPosition position;
				if (item.IsValidCharacter(entireParty[i]) && entireParty[i].RuneGrid.GetRunePosition(id, out position))
				{
					entireParty[i].RuneGrid.RemoveRune(position);
					AddDefaultOriginTalent(entireParty[i], position);
				}
			}
		}
	}

	private void AddDefaultOriginTalent(GameCharacter gameCharacter, RuneGridPosition position)
	{
		DatabaseRuneNode originNode = gameCharacter.character.m_runeGrid.GetOriginNode();
		if (originNode != null)
		{
			RuneItem item = DatabaseItems.GetItem<RuneItem>(originNode.m_attachedRuneID);
			if ((bool)item)
			{
				gameCharacter.RuneGrid.ActivateRune(position, item.ID);
				GameManager.InventoryManager.RemoveItem(InventoryManager.ItemType.Rune, item.ID, 1);
			}
		}
	}
}
