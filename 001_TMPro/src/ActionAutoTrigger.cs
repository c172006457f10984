/*
 * Trigger type that LevelActionSequenceManager collects and fires in DoAutoTriggers.
 */
using UnityEngine;

public class ActionAutoTrigger : ActionSimpleTrigger
{

}
