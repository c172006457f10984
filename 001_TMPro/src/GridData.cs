using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor layout that places each level or arena scene in its own cell of a 3D grid, with one grid
/// per size.
/// </summary>
public class GridData : ScriptableObject
{
    #region CLASSES

    [System.Serializable]
    public class Grid
    {
        #region VARIABLES

        //our direction we grow these floors
        [SerializeField]
        private Vector3 direction;

        //the size of the levels held by this grid
        [SerializeField]
        private LevelBounds.SizeType size;

        // our floors, which each hold verticles of rows and cells
        [SerializeField]
        private List<Floor> floors;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// The grid is a cube with quantity floors, rows and cells, so 5 gives 125 slots.
        /// </summary>
        public Grid(Vector3 direction, int quantity, LevelBounds.SizeType size)
        {
            this.direction = direction;
            this.size = size;
            this.floors = new List<Floor>(quantity);

            // add X amount of floors
            for (int floors = 0; floors < quantity; floors++)
            {
                this.floors.Add(new Floor(quantity));
            }
        }

        #endregion

        #region FUNCTIONS

        // try to add a level to the grid
        public bool Add(Transform transform, int category, int scene, GridData.LevelType type)
        {
            // get the cell position, where it can go
            CellPosition cell = GetCellPosition(-1, -1, LevelType.Any);

            // the level is being added to the grid
            if (cell.cell >= 0)
            {
                // add it to the 3d x y z grid
                floors[cell.floor].Add(cell, category, scene, type);

                // update this transform
                transform.position = new Vector3(direction.x * cell.floor * (int)size + direction.x * (int)size * 0.5f,
                                        direction.y * cell.row * (int)size + direction.y * (int)size * 0.5f,
                                        direction.z * cell.cell * (int)size + direction.z * (int)size * 0.5f);

                // no longer a test asset
                return true;
            }

            // no space, so we leave it testing
            transform.position = Vector3.zero;
            return false;
        }

        // clear the grid position back up
        public bool Remove(int category, int scene, GridData.LevelType type)
        {
            // get the cell position, where it can go
            CellPosition cell = GetCellPosition(category, scene, type);

            // format the cell back up
            if (cell.cell >= 0)
            {
                floors[cell.floor].Remove(cell);

                // back up
                return true;
            }

            // not backed up
            return false;
        }

        // returns the current cell position of this category scene tuple
        public CellPosition GetCellPosition(int category, int scene, GridData.LevelType type)
        {
            CellPosition position = new CellPosition();

            // get the floor based on the category and scene index
            position.floor = floors.FindIndex(x => x.GetRowPosition(ref position, category, scene, type));

            return position;
        }

        #endregion
    }

    [System.Serializable]
    public class Floor
    {
        #region VARIABLES

        // the rows from the floor within this grid
        [SerializeField]
        private List<Row> rows;

        #endregion

        #region CONSTRUCTORS
        public Floor(int quantity)
        {
            rows = new List<Row>(quantity);

            for (int currRow = 0; currRow < quantity; currRow++)
            {
                rows.Add(new Row(quantity));
            }
        }

        #endregion

        #region FUNCTIONS

        // gets the cell position and row
        public bool GetRowPosition(ref CellPosition position, int category, int scene, GridData.LevelType type)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].GetCell(ref position, category, scene, type))
                {
                    position.row = i;
                    return true;
                }
            }

            return false;
        }

        // clear a position
        public void Remove(CellPosition position)
        {
            rows[position.row].Remove(position);
        }

        // add into a position
        public void Add(CellPosition pos, int category, int scene, GridData.LevelType type)
        {
            rows[pos.row].Add(pos, category, scene, type);
        }

        #endregion
    }

    [System.Serializable]
    public class Row
    {
        #region VARIABLES

        // the cells we get in this verticle
        [SerializeField]
        private List<Cell> cells;

        #endregion

        #region CONSTRUCTORS

        //CREaTES the cells based on the quantity
        public Row(int quantity)
        {
            cells = new List<Cell>(quantity);

            for (int i = 0; i < quantity; i++)
            {
                cells.Add(new Cell());
            }
        }
        #endregion

        #region FUNCTIONS

        //searches through the cell to see if this exists
        public bool GetCell(ref CellPosition position, int category, int scene, GridData.LevelType type)
        {
            // The cell index is overwritten on every row searched, so after a miss it ends as -1.
            position.cell = cells.FindIndex(x => x.IsCell(category, scene, type));

            return position.cell >= 0;
        }

        //removes the cell's literal position in the grid
        public void Remove(CellPosition position)
        {
            cells[position.cell].Remove();
        }

        // updates the cell's literal position
        public void Add(CellPosition pos, int category, int scene, GridData.LevelType type)
        {
            cells[pos.cell].Add(type, category, scene);
        }

        #endregion
    }

    [System.Serializable]
    public class Cell
    {
        #region VARIABLES
        /// <summary>
        /// the type of level the category scene tuple is
        /// </summary>
        [SerializeField]
        private GridData.LevelType type;

        // the categories this information should be on
        [SerializeField]
        private int categoryIndex;
        [SerializeField]
        private int sceneIndex;

        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// New cells start empty by using the same -1 markers that Remove writes.
        /// </summary>
        public Cell()
        {
            Remove();
        }

        #endregion
        #region FUNCTIONS

        // determines whether this cell holds the category scene tuple
        public bool IsCell(int category, int scene, GridData.LevelType type)
        {
            // Any as the query type matches a cell of any type; the cell's stored type is never
            // Any in this code.
            return categoryIndex == category && sceneIndex == scene && (this.type == type || type == GridData.LevelType.Any);
        }

        // puts this position info back up
        public void Remove()
        {
            // -1 marks the cell free; Add searches for this exact pair.
            categoryIndex = -1;
            sceneIndex = -1;
        }

        // updates the position info for this cell
        public void Add(GridData.LevelType type, int category, int scene)
        {
            this.type = type;
            this.categoryIndex = category;
            this.sceneIndex = scene;
        }

        #endregion
    }

    // returns the cell position of the floor, row, and cell
    public class CellPosition
    {
        public int cell;
        public int row;
        public int floor;
    }

    /// <summary>
    /// the type of a level within our grid
    /// </summary>
    public enum LevelType
    {
        Level,
        Arena,
        Any,
    }

    #endregion

    #region VARIABLES

    /// <summary>
    /// tells us where to update the different transforms, in directional space...
    /// so up, left, forward basically
    /// </summary>
    public Grid smallLevels;
    public Grid mediumLevels;
    public Grid largeLevels;

    #endregion

    /// <summary>
    /// Each size gets a 5x5x5 grid pointing in its own direction so the three grids do not overlap.
    /// </summary>
    public void Init()
    {
        smallLevels = new Grid(new Vector3(1, 1, 1), 5, LevelBounds.SizeType.Small);
        mediumLevels = new Grid(new Vector3(1, 1, -1), 5, LevelBounds.SizeType.Medium);
        largeLevels = new Grid(new Vector3(-1, 1, 1), 5, LevelBounds.SizeType.Large);
    }

    #region ARENA

    /// <summary>
    /// Removes the arena from its old size grid, then places it in the first free cell of the new
    /// one. If the new grid is full, the transform is moved to the origin.
    /// </summary>
    public void UpdateArenaPosition(Transform transform, int category, int scene, LevelBounds.SizeType oldSize, LevelBounds.SizeType newSize)
    {
        // remove the arena from it's grid position
        if (GetGrid(oldSize).Remove(category, scene, LevelType.Arena)) { }

        // add the new arena
        if (GetGrid(newSize).Add(transform, category, scene, LevelType.Arena)) { }
    }
    #endregion

    #region LEVEL

    /// <summary>
    /// Does the same as the arena version, but for level scenes.
    /// </summary>
    public void UpdateLevelPosition(Transform transform, int category, int scene, LevelBounds.SizeType oldSize, LevelBounds.SizeType newSize)
    {
        // remove our different previous grid position, no longer being a test level
        if (GetGrid(oldSize).Remove(category, scene, LevelType.Level)) { }

        // add the level information to the new grid
        if (GetGrid(newSize).Add(transform, category, scene, LevelType.Level)) { }
    }

    #endregion

    #region GETTERS

    /// <summary>
    /// Any size not listed falls back to the small grid.
    /// </summary>
    private Grid GetGrid(LevelBounds.SizeType size)
    {
        switch (size)
        {
            // small level grid
            case LevelBounds.SizeType.Small:
                return smallLevels;

            // medium level grid
            case LevelBounds.SizeType.Medium:
                return mediumLevels;

            // large level grid
            case LevelBounds.SizeType.Large:
                return largeLevels;
        }
        return smallLevels;
    }

    #endregion
}
