/*
 * An empty MonoBehaviour whose only constructor calls the base constructor.
 */
using UnityEngine;

public class BaseBattleView : MonoBehaviour 
{
    public BaseBattleView() : base()
    {
    }
}
