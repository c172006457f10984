/*
 * Holds the level's start position; its Activate method does nothing.
 */
using UnityEngine;

public class LevelUtilityManager : MonoBehaviour
{
    public StartPosition startPosition;

    public void Activate()
    {
    }
}
