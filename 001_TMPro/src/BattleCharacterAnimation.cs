/*
 * MonoBehaviour that declares an animation event delegate type and an Init hook taking the battle
 * character.
 */
using UnityEngine;

public class BattleCharacterAnimation : MonoBehaviour
{
    public delegate void AnimationEvent();

    public void Init(BattleCharacter character)
    {

    }
}
