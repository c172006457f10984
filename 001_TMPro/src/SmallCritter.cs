/*
 * Declares a critter type with no members of its own, so all its behaviour comes from BaseCritter.
 */
using UnityEngine;

public class SmallCritter : BaseCritter {
}
