/*
 * Value type for a grid cell coordinate, compared field by field through the == and != operators
 * and checked against the RuneManager bounds. Moving up lowers Y and moving down raises it.
 */
using System;
using UnityEngine;

[Serializable]
public struct RuneGridPosition
{
    [SerializeField]
    private int m_x;
    [SerializeField]
    private int m_y;

    public RuneGridPosition(int x, int y)
    {
        m_x = x;
        m_y = y;
    }

    public int X
    {
        get { return m_x; }
    }

    public int Y
    {
        get { return m_y; }
    }

    public static bool operator ==(RuneGridPosition position1, RuneGridPosition position2)
    {
        return position1.X == position2.X && position1.Y == position2.Y;
    }

    public static bool operator !=(RuneGridPosition position1, RuneGridPosition position2)
    {
        return position1.X != position2.X || position1.Y != position2.Y;
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Each move returns a new position one step away without checking bounds. Callers reject
    /// off-grid cells through IsValid or GetNode.
    /// </summary>
    public RuneGridPosition MoveLeft()
    {
        return new RuneGridPosition(m_x - 1, m_y);
    }

    public RuneGridPosition MoveRight()
    {
        return new RuneGridPosition(m_x + 1, m_y);
    }

    public RuneGridPosition MoveUp()
    {
        return new RuneGridPosition(m_x, m_y - 1);
    }

    public RuneGridPosition MoveDown()
    {
        return new RuneGridPosition(m_x, m_y + 1);
    }

    /// <summary>
    /// Bounds are half-open: with a minimum of 0 and a maximum of 5, X from 0 to 4 is valid and 5
    /// is not.
    /// </summary>
    public bool IsValid
    {
        get { return m_x >= RuneManager.m_gridPositionMin.X && m_x < RuneManager.m_gridPositionMax.X && m_y >= RuneManager.m_gridPositionMin.Y && m_y < RuneManager.m_gridPositionMax.Y; }
    }
}
