/*
 * Builds and drives an in-game bestiary screen: a grid of rune nodes, one per bestiary enemy entry
 * and one per boss ID, laid out in two stacked sections under a mover transform and viewed through
 * its own camera. CreateGrid instantiates the nodes once; Init then refreshes each cell's rune,
 * new marker and boss visibility from defeat statistics, selects the top-left enemy and pauses the
 * main camera. Menu actions come in through HandleAction and walk the selection with wrapping,
 * while mouse hover selects a node directly. Leaving a cell clears its new mark, and Update eases
 * the mover along z so the selected node comes into view.
 */
using UnityEngine;
using System.Collections.Generic;

public class BestiaryVisualManager : BaseGameManager
{
	public delegate void OnSelected();

	/// <summary>
	/// Section that the current x/y indices refer to; both grids start at row 0, so the same
	/// coordinates name different cells in each section.
	/// </summary>
	private BestiaryVisualManager.Section m_currentSection;

	/// <summary>
	/// Section at the previous Select, compared with the current one so that moving into the other
	/// section at the same coordinates still counts as a change.
	/// </summary>
	private BestiaryVisualManager.Section m_lastSection;

	[SerializeField]
	private Camera m_gridCamera;

	[SerializeField]
	private float m_moveSpeed = 2f;

	[SerializeField]
	private Vector2 m_nodeSize;

	[SerializeField]
	private int m_gridWidth;

	[SerializeField]
	private RuneNodeObject m_nodePrefab;

	[SerializeField]
	private VisualRune m_enemyFramePrefab;

	[SerializeField]
	private VisualRune m_bossFramePrefab;

	[SerializeField]
	private RectTransform m_newIndicatorPrefab;

	[SerializeField]
	private Transform m_gridRoot;

	[SerializeField]
	private Transform m_gridMover;

	[SerializeField]
	private float m_separatorHeight = 0.5f;

	/// <summary>
	/// Grid coordinates of the previously and currently selected nodes, kept by Select to tell
	/// whether the selection really moved.
	/// </summary>
	private RuneGridPosition m_lastPosition;

	private RuneGridPosition m_currentPosition;

	private BestiaryVisualManager.CharacterInfo m_currentSelected;

	/// <summary>
	/// Column and row of the selection inside m_currentSection's grid; MoveX and MoveY leave them
	/// on a cell that is set and not hidden.
	/// </summary>
	private int m_currentXIndex;

	private int m_currentYIndex;

	/// <summary>
	/// Jagged arrays indexed [row][column], each row m_gridWidth long; cells past the last entry in
	/// the final row stay null.
	/// </summary>
	private BestiaryVisualManager.CharacterInfo[][] m_enemiesGrid;

	private BestiaryVisualManager.CharacterInfo[][] m_bossGrid;

	/// <summary>
	/// Guards CreateGrid so nodes are instantiated only on the first Init.
	/// </summary>
	private bool m_gridCreated;

	private int m_enemyRows;

	private int m_bossRows;

	private bool m_active;

	/// <summary>
	/// Set by UpdateRunes when any boss has been defeated; MaxPosition uses it to decide whether
	/// the boss rows extend the scroll range.
	/// </summary>
	private bool m_bossesVisible;

	/// <summary>
	/// Cleared on every Init, so listeners have to subscribe after Init; Select raises it only when
	/// the selection changed.
	/// </summary>
	public BestiaryVisualManager.OnSelected m_onSelected;

	private Transform m_newEntriesRoot;

	public bool BestiaryEnabled()
	{
		return DatabaseLoader.GlobalSettings.gui.m_bestiaryRequirement.IsRequirementMet();
	}

	/// <summary>
	/// Reopens the screen: builds the grid on first use, refreshes runes from current progress,
	/// resets the selection to column 0, row 0 of the enemy section and snaps the view there. The
	/// reset needs at least one enemy entry, since Select reads m_enemiesGrid[0][0].
	/// </summary>
	public void Init(Transform newEntryRoot)
	{
		this.m_newEntriesRoot = newEntryRoot;
		this.m_onSelected = null;
		if (!this.m_gridCreated)
		{
			this.m_gridCreated = true;
			this.CreateGrid();
		}
		this.UpdateRunes();
		this.m_currentXIndex = 0;
		this.m_currentYIndex = 0;
		this.m_currentSection = BestiaryVisualManager.Section.Enemies;
		this.Select();
		// The main camera is paused and the grid camera enabled here; EndBestiary reverses both.
		GameManager.CameraManager.PauseCamera();
		this.m_gridCamera.enabled = true;
		this.m_active = true;
		// Without lerp the mover jumps straight to the target, so the screen doesn't scroll in
		// from where it was last left.
		this.UpdatePosition(false);
	}

	/// <summary>
	/// Refreshes every cell from defeat statistics: a defeated enemy gets a rune and possibly a new
	/// marker, an undefeated enemy loses its rune but stays visible, and an undefeated boss is
	/// hidden entirely so navigation skips it.
	/// </summary>
	private void UpdateRunes()
	{
		this.m_bossesVisible = false;
		for (int i = 0; i < this.m_gridWidth; i++)
		{
			for (int j = 0; j < this.m_enemyRows; j++)
			{
				if (this.m_enemiesGrid[j][i] != null)
				{
					if (this.m_enemiesGrid[j][i].Exists)
					{
						this.m_enemiesGrid[j][i].SetVisualRune(this.CreateRune());
						if (this.m_enemiesGrid[j][i].IsNew())
						{
							this.m_enemiesGrid[j][i].SetNew(this.m_newIndicatorPrefab, this.m_newEntriesRoot, this.m_gridCamera);
						}
						else
						{
							this.m_enemiesGrid[j][i].UnSetNew();
						}
					}
					else
					{
						this.m_enemiesGrid[j][i].UnSetRune();
					}
				}
			}
			for (int k = 0; k < this.m_bossRows; k++)
			{
				if (this.m_bossGrid[k][i] != null)
				{
					if (this.m_bossGrid[k][i].Exists)
					{
						this.m_bossesVisible = true;
						this.m_bossGrid[k][i].SetVisualRune(this.CreateRune());
						// Bosses are checked for newness by the character's own ID, as each boss
						// cell wraps a single ID, whereas enemy cells check every ID in their
						// entry through IsNew.
						if (GameManager.NewEntryManager.IsEnemyNew(this.m_bossGrid[k][i].Character.ID))
						{
							this.m_bossGrid[k][i].SetNew(this.m_newIndicatorPrefab, this.m_newEntriesRoot, this.m_gridCamera);
						}
						else
						{
							this.m_bossGrid[k][i].UnSetNew();
						}
						this.m_bossGrid[k][i].Hidden = false;
					}
					else
					{
						this.m_bossGrid[k][i].UnSetRune();
						this.m_bossGrid[k][i].Hidden = true;
					}
				}
			}
		}
	}

	private VisualRune CreateRune()
	{
		return UnityEngine.Object.Instantiate<VisualRune>(this.m_enemyFramePrefab);
	}

	/// <summary>
	/// Scrolls only along z. The offset cancels the mover's own position, so target works out to
	/// minus the node's local position: a node at local z -3 gives target z 3. That value is then
	/// clamped between MinPosition.y and MaxPosition.y so the view stays over the grid.
	/// </summary>
	private void UpdatePosition(bool lerp = true)
	{
		Vector3 localPosition = this.m_currentSelected.Node.transform.localPosition;
		Vector3 offset = -(this.m_gridMover.localPosition + localPosition);
		Vector3 target = this.m_gridMover.localPosition + offset;
		target.z = Mathf.Clamp(target.z, this.MinPosition.y, this.MaxPosition.y);
		if (lerp)
		{
			// Covers a fraction Time.deltaTime * m_moveSpeed of the remaining gap each frame; with
			// a speed of 2 at 60 fps that is about 3.3% per frame, an ease-out rather than a fixed
			// speed.
			Vector3 lerped = Vector3.Lerp(this.m_gridMover.localPosition, target, Time.deltaTime * this.m_moveSpeed);
			this.m_gridMover.localPosition = new Vector3(this.m_gridMover.localPosition.x, this.m_gridMover.localPosition.y, lerped.z);
		}
		else
		{
			this.m_gridMover.localPosition = new Vector3(this.m_gridMover.localPosition.x, this.m_gridMover.localPosition.y, target.z);
		}
	}

	/// <summary>
	/// Maps the camera's top-centre viewport point, taken at the grid root's depth, into grid-root
	/// space; the y component is the lowest z the mover may take.
	/// </summary>
	private Vector2 MinPosition
	{
		get
		{
			float distance = this.m_gridRoot.position.z - this.m_gridCamera.transform.position.z;
			Vector3 topEdge = this.m_gridCamera.ViewportToWorldPoint(new Vector3(0.5f, 1f, distance));
			topEdge = this.m_gridRoot.InverseTransformPoint(topEdge);
			return new Vector2(0f * this.m_nodeSize.x - topEdge.x, 0f * this.m_nodeSize.y + topEdge.z - this.m_nodeSize.y * 1f);
		}
	}

	/// <summary>
	/// Same mapping for the bottom edge; the y component is the highest z the mover may take,
	/// growing with the enemy rows and, once any boss is shown, the boss rows and the separator.
	/// </summary>
	private Vector3 MaxPosition
	{
		get
		{
			float distance = this.m_gridRoot.position.z - this.m_gridCamera.transform.position.z;
			Vector3 bottomEdge = this.m_gridCamera.ViewportToWorldPoint(new Vector3(0.5f, 0f, distance));
			bottomEdge = this.m_gridRoot.InverseTransformPoint(bottomEdge);
			if (this.m_bossesVisible)
			{
				return new Vector2((float)this.m_gridWidth * this.m_nodeSize.x - bottomEdge.x, (float)(this.m_enemyRows + this.m_bossRows) * this.m_nodeSize.y + this.m_separatorHeight + bottomEdge.z + this.m_nodeSize.y * 0f);
			}
			return new Vector2((float)this.m_gridWidth * this.m_nodeSize.x - bottomEdge.x, (float)this.m_enemyRows * this.m_nodeSize.y + bottomEdge.z + this.m_nodeSize.y * 0f);
		}
	}

	/// <summary>
	/// Distance from the top of the enemy section to the first boss row; for example 4 enemy rows
	/// of height 1 plus a 0.5 separator gives 4.5.
	/// </summary>
	private float BossHeightOffset
	{
		get
		{
			float enemyRowsHeight = (float)this.m_enemyRows * this.m_nodeSize.y;
			return enemyRowsHeight + this.m_separatorHeight;
		}
	}

	/// <summary>
	/// Lays entries out row-major, m_gridWidth per row, with the row count rounded up, so
	/// m_gridWidth has to be above zero. For example 10 enemies at width 4 give 3 rows: entry 9
	/// lands at row 2, column 1, and columns 2 and 3 of row 2 stay null.
	/// </summary>
	private void CreateGrid()
	{
		AchievementSettings.BestiaryList enemies = DatabaseLoader.AchievementSettings.m_enemies;
		this.m_enemyRows = enemies.Count / this.m_gridWidth;
		if (enemies.Count % this.m_gridWidth != 0)
		{
			this.m_enemyRows++;
		}
		this.m_enemiesGrid = new BestiaryVisualManager.CharacterInfo[this.m_enemyRows][];
		for (int i = 0; i < enemies.Count; i++)
		{
			int row = i / this.m_gridWidth;
			if (this.m_enemiesGrid[row] == null)
			{
				this.m_enemiesGrid[row] = new BestiaryVisualManager.CharacterInfo[this.m_gridWidth];
			}
			// Same as i % m_gridWidth.
			int column = i - this.m_gridWidth * row;
			this.m_enemiesGrid[row][column] = new BestiaryVisualManager.CharacterInfo(this.CreateNode(column, row), enemies[i]);
		}
		// Bosses are plain character IDs, so each cell uses the single-ID CharacterInfo
		// constructor and a node placed below the enemy section.
		List<int> bosses = DatabaseLoader.AchievementSettings.m_bosses;
		this.m_bossRows = bosses.Count / this.m_gridWidth;
		if (bosses.Count % this.m_gridWidth != 0)
		{
			this.m_bossRows++;
		}
		this.m_bossGrid = new BestiaryVisualManager.CharacterInfo[this.m_bossRows][];
		for (int j = 0; j < bosses.Count; j++)
		{
			int row = j / this.m_gridWidth;
			if (this.m_bossGrid[row] == null)
			{
				this.m_bossGrid[row] = new BestiaryVisualManager.CharacterInfo[this.m_gridWidth];
			}
			int column = j - this.m_gridWidth * row;
			this.m_bossGrid[row][column] = new BestiaryVisualManager.CharacterInfo(this.CreateBossNode(column, row), bosses[j]);
		}
	}

	private void ClearGrid()
	{
	}

	/// <summary>
	/// Previous and Next move vertically, Left and Right horizontally; any other action is ignored.
	/// </summary>
	public void HandleAction(MenuAction action)
	{
		switch (action)
		{
		case MenuAction.Previous:
			this.Move(0, -1);
			break;
		case MenuAction.Next:
			this.Move(0, 1);
			break;
		case MenuAction.Left:
			this.Move(-1, 0);
			break;
		case MenuAction.Right:
			this.Move(1, 0);
			break;
		case MenuAction.Cancel:
			this.Cancel();
			break;
		case MenuAction.Exit:
			this.Exit();
			break;
		}
	}

	/// <summary>
	/// The vertical step runs first so a row change can pull x left onto a filled column before the
	/// horizontal step; the old node is unselected first so its new mark is cleared.
	/// </summary>
	private void Move(int xDirection, int yDirection)
	{
		this.UnSelect();
		this.MoveY(yDirection);
		this.MoveX(xDirection);
		this.Select();
	}

	/// <summary>
	/// Steps one column, wrapping past either end onto the next or previous row through MoveY. It
	/// keeps stepping in the same direction while the cell is null or hidden, so Right from the
	/// last column lands on column 0 of the row below.
	/// </summary>
	private void MoveX(int xDirection)
	{
		this.m_currentXIndex += xDirection;
		if (this.m_currentXIndex >= this.m_gridWidth)
		{
			this.m_currentXIndex = 0;
			this.MoveY(1);
		}
		else if (this.m_currentXIndex < 0)
		{
			this.m_currentXIndex = this.m_gridWidth - 1;
			this.MoveY(-1);
		}
		BestiaryVisualManager.CharacterInfo selected = this.GetSelected();
		if (selected == null || selected.Hidden)
		{
			this.MoveX(xDirection);
		}
	}

	/// <summary>
	/// Steps one row. Leaving either end of a section jumps into the other section, to its first
	/// row going down or its last row going up, so the two sections form one loop. The column is
	/// then pulled left to the nearest usable cell, and a row with none is skipped by stepping
	/// again.
	/// </summary>
	private void MoveY(int yDirection)
	{
		this.m_currentYIndex += yDirection;
		if (this.m_currentSection == BestiaryVisualManager.Section.Enemies)
		{
			if (this.m_currentYIndex >= this.m_enemyRows)
			{
				this.m_currentYIndex = 0;
				this.m_currentSection = BestiaryVisualManager.Section.Bosses;
			}
			else if (this.m_currentYIndex < 0)
			{
				this.m_currentYIndex = this.m_bossRows - 1;
				this.m_currentSection = BestiaryVisualManager.Section.Bosses;
			}
		}
		else if (this.m_currentYIndex >= this.m_bossRows)
		{
			this.m_currentYIndex = 0;
			this.m_currentSection = BestiaryVisualManager.Section.Enemies;
		}
		else if (this.m_currentYIndex < 0)
		{
			this.m_currentYIndex = this.m_enemyRows - 1;
			this.m_currentSection = BestiaryVisualManager.Section.Enemies;
		}
		int validOnRow = this.GetValidOnRow(this.m_currentYIndex, this.m_currentXIndex);
		if (validOnRow >= 0)
		{
			this.m_currentXIndex = validOnRow;
		}
		else
		{
			this.MoveY(yDirection);
		}
	}

	/// <summary>
	/// Scans from startX toward column 0 and returns the first cell that is set and not hidden, or
	/// -1 if there is none; from column 3 on a row holding two entries it returns 1.
	/// </summary>
	private int GetValidOnRow(int row, int startX)
	{
		for (int i = startX; i >= 0; i--)
		{
			BestiaryVisualManager.CharacterInfo selected = this.GetSelected(i, row);
			if (selected != null && !selected.Hidden)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Shared teardown for Cancel and Exit: clears the selection's new mark, stops Update from
	/// scrolling and hands control back to the main camera.
	/// </summary>
	private void EndBestiary()
	{
		this.UnSelect();
		this.m_active = false;
		GameManager.CameraManager.UnPauseCamera();
		this.m_gridCamera.enabled = false;
		GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Menu_Back);
	}

	/// <summary>
	/// Returns the party menu to party mode, whereas Exit closes the menu.
	/// </summary>
	private void Cancel()
	{
		this.EndBestiary();
		GameManager.GUIManager.GetPartyMenu().SetMode(MenuMode.Party);
	}

	private void Exit()
	{
		this.EndBestiary();
		GameManager.GUIManager.GetPartyMenu().Close();
	}

	/// <summary>
	/// Leaving a cell that has a rune counts as having seen it: the entry's main character ID is
	/// dropped from the new-entry list and its marker is destroyed.
	/// </summary>
	private void UnSelect()
	{
		if (this.m_currentSelected.HasRune)
		{
			GameManager.NewEntryManager.UnSetEnemy(this.m_currentSelected.Character.ID);
			this.m_currentSelected.UnSetNew();
		}
		this.m_currentSelected.Node.UnSelect();
	}

	/// <summary>
	/// m_lastPosition is copied before the new cell is read so the check below compares against the
	/// previous coordinates.
	/// </summary>
	private void Select()
	{
		this.m_lastPosition = this.m_currentPosition;
		this.m_currentSelected = this.GetSelected();
		this.m_currentSelected.Node.Select();
		this.m_currentPosition = this.m_currentSelected.Node.Position;
		// The same coordinates occur in both sections, so the callback fires when either the
		// section or the position changed.
		bool sameSection = this.m_currentSection == this.m_lastSection;
		this.m_lastSection = this.m_currentSection;
		if (sameSection && this.m_lastPosition == this.m_currentPosition)
		{
			return;
		}
		if (this.m_onSelected != null)
		{
			this.m_onSelected();
		}
	}

	/// <summary>
	/// Scrolling runs only while the screen is open, between Init and EndBestiary.
	/// </summary>
	private void Update()
	{
		if (!this.m_active)
		{
			return;
		}
		this.UpdatePosition(true);
	}

	private BestiaryVisualManager.CharacterInfo GetSelected()
	{
		return this.GetSelected(this.m_currentXIndex, this.m_currentYIndex);
	}

	/// <summary>
	/// Returns null for an empty cell or for an entry with no rune, which UpdateRunes leaves on
	/// entries not yet defeated.
	/// </summary>
	public BaseCharacter GetSelectedCharacter()
	{
		BestiaryVisualManager.CharacterInfo selected = this.GetSelected();
		if (selected != null && selected.HasRune)
		{
			return selected.Character;
		}
		return null;
	}

	/// <summary>
	/// No bounds check: x and y must lie inside the current section's grid.
	/// </summary>
	private BestiaryVisualManager.CharacterInfo GetSelected(int x, int y)
	{
		if (this.m_currentSection == BestiaryVisualManager.Section.Enemies)
		{
			return this.m_enemiesGrid[y][x];
		}
		return this.m_bossGrid[y][x];
	}

	private RuneNodeObject CreateBossNode(int x, int y)
	{
		RuneNodeObject runeNodeObject = UnityEngine.Object.Instantiate<RuneNodeObject>(this.m_nodePrefab);
		runeNodeObject.Position = new RuneGridPosition(x, y);
		runeNodeObject.transform.parent = this.m_gridMover;
		// Boss nodes sit below the enemies by BossHeightOffset, and each further row goes toward
		// negative z.
		runeNodeObject.transform.localPosition = new Vector3(this.m_nodeSize.x * (float)x, 0f, -this.BossHeightOffset + this.m_nodeSize.y * -y);
		runeNodeObject.transform.localRotation = Quaternion.identity;
		runeNodeObject.m_onMouseDown += new RuneNodeObject.OnMouseAction(this.OnBossClicked);
		runeNodeObject.m_onMouseEnter += new RuneNodeObject.OnMouseAction(this.OnBossEntered);
		return runeNodeObject;
	}

	private void OnBossClicked(RuneNodeObject node)
	{
	}

	/// <summary>
	/// Hover selects only while the mouse is the active input, so a resting pointer doesn't
	/// override keyboard navigation.
	/// </summary>
	private void OnBossEntered(RuneNodeObject node)
	{
		if (!InputManager.m_mouseActive)
		{
			return;
		}
		this.Select(BestiaryVisualManager.Section.Bosses, node.Position.X, node.Position.Y);
	}

	private RuneNodeObject CreateNode(int x, int y)
	{
		RuneNodeObject runeNodeObject = UnityEngine.Object.Instantiate<RuneNodeObject>(this.m_nodePrefab);
		runeNodeObject.Position = new RuneGridPosition(x, y);
		runeNodeObject.transform.parent = this.m_gridMover;
		runeNodeObject.transform.localPosition = new Vector3(this.m_nodeSize.x * (float)x, 0f, this.m_nodeSize.y * -y);
		runeNodeObject.transform.localRotation = Quaternion.identity;
		runeNodeObject.m_onMouseDown += new RuneNodeObject.OnMouseAction(this.OnEnemyClicked);
		runeNodeObject.m_onMouseEnter += new RuneNodeObject.OnMouseAction(this.OnEnemyEntered);
		return runeNodeObject;
	}

	private void OnEnemyEntered(RuneNodeObject node)
	{
		if (!InputManager.m_mouseActive)
		{
			return;
		}
		this.Select(BestiaryVisualManager.Section.Enemies, node.Position.X, node.Position.Y);
	}

	private void OnEnemyClicked(RuneNodeObject node)
	{
	}

	/// <summary>
	/// Jumps straight to the given cell, without the skipping rules of MoveX and MoveY.
	/// </summary>
	private void Select(BestiaryVisualManager.Section type, int x, int y)
	{
		this.UnSelect();
		this.m_currentSection = type;
		this.m_currentXIndex = x;
		this.m_currentYIndex = y;
		this.Select();
	}

	/// <summary>
	/// Reports a death to the statistics manager for the main ID of each enemy entry and for each
	/// boss ID.
	/// </summary>
	public void UnlockAll()
	{
		AchievementSettings achievementSettings = DatabaseLoader.AchievementSettings;
		for (int i = 0; i < achievementSettings.m_enemies.Count; i++)
		{
			GameManager.StatisticsManager.EnemyDeath(DatabaseLoader.PlayerCharacters.GetAsset(achievementSettings.m_enemies[i].GetMainID()));
		}
		for (int j = 0; j < achievementSettings.m_bosses.Count; j++)
		{
			GameManager.StatisticsManager.EnemyDeath(DatabaseLoader.PlayerCharacters.GetAsset(achievementSettings.m_bosses[j]));
		}
	}

	public void OnMouseEnter(RuneNodeObject runeNode)
	{
	}

	public void OnMouseDown(RuneNodeObject runeNode)
	{
	}

	public override void Reset()
	{
		base.Reset();
	}

	/// <summary>
	/// Per-cell state: the node, the bestiary entry (one or more character IDs), the character
	/// shown (taken from the entry's main ID) and the new marker.
	/// </summary>
	private class CharacterInfo
	{
		private RuneNodeObject m_node;

		private BaseCharacter m_character;

		private AchievementSettings.BestiaryEntry m_entry;

		private bool m_hidden;

		private RectTransform m_newIndicator;

		public CharacterInfo()
		{
		}

		public CharacterInfo(RuneNodeObject node, AchievementSettings.BestiaryEntry entry)
		{
			this.m_node = node;
			this.m_entry = entry;
			this.m_character = DatabaseLoader.PlayerCharacters.GetAsset(entry.GetMainID());
		}

		/// <summary>
		/// Wraps a single ID in a fresh entry so boss cells answer Exists and IsNew the same way
		/// enemy cells do.
		/// </summary>
		public CharacterInfo(RuneNodeObject node, int characterID)
		{
			this.m_node = node;
			this.m_entry = new AchievementSettings.BestiaryEntry();
			this.m_entry.m_characters.Add(characterID);
			this.m_character = DatabaseLoader.PlayerCharacters.GetAsset(characterID);
		}

		public RuneNodeObject Node
		{
			get
			{
				return this.m_node;
			}
		}

		public BaseCharacter Character
		{
			get
			{
				return this.m_character;
			}
		}

		/// <summary>
		/// True once any ID in the entry appears among the defeated enemies in the game progress.
		/// </summary>
		public bool Exists
		{
			get
			{
				for (int i = 0; i < this.m_entry.Count; i++)
				{
					if (GameManager.StatisticsManager.GameProgress.EnemiesDefeated.Contains(this.m_entry[i]))
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool HasRune
		{
			get
			{
				return this.m_node.VisualRune != null;
			}
		}

		/// <summary>
		/// Setting it also deactivates or reactivates the node's GameObject, so hidden cells
		/// disappear as well as being skipped.
		/// </summary>
		public bool Hidden
		{
			get
			{
				return this.m_hidden;
			}
			set
			{
				this.m_hidden = value;
				this.m_node.gameObject.SetActive(!value);
			}
		}

		public void SetVisualRune(VisualRune rune)
		{
			this.Node.AddRune(rune);
			rune.SetIconTexture(this.Character.IconTexture);
			this.Node.Activate();
		}

		public void UnSetRune()
		{
			this.Node.RemoveRune();
			this.Node.DeActivate();
			this.UnSetNew();
		}

		public void UnSetNew()
		{
			if (this.m_newIndicator)
			{
				UnityEngine.Object.Destroy(this.m_newIndicator.gameObject);
				this.m_newIndicator = null;
			}
		}

		/// <summary>
		/// Creates the marker only once; it is parented under the given root, and its WorldToScreen
		/// is set to follow this node through the grid camera.
		/// </summary>
		public void SetNew(RectTransform newIndicatorPrefab, Transform root, Camera camera)
		{
			if (!this.m_newIndicator)
			{
				this.m_newIndicator = UnityEngine.Object.Instantiate<RectTransform>(newIndicatorPrefab);
				this.m_newIndicator.SetParent(root);
				WorldToScreen component = this.m_newIndicator.GetComponent<WorldToScreen>();
				component.m_customCamera = camera;
				component.worldParent = this.m_node.transform;
			}
		}

		/// <summary>
		/// True if any character ID in the entry is still marked new.
		/// </summary>
		public bool IsNew()
		{
			for (int i = 0; i < this.m_entry.Count; i++)
			{
				if (GameManager.NewEntryManager.IsEnemyNew(this.m_entry[i]))
				{
					return true;
				}
			}
			return false;
		}
	}

	private enum Section
	{
		Enemies,
		Bosses
	}
}
