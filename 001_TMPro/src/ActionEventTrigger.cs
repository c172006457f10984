/*
 * A plain ActionSimpleTrigger under its own type name, with no added behaviour.
 */
using UnityEngine;

public class ActionEventTrigger : ActionSimpleTrigger {}
