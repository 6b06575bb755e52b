/*
 * Serializable list of game actions, each paired with the value it is applied with.
 */
using System;
using CustomAttributes;
using UnityEngine;

[Serializable]
public class GameActions
{
    [Expand(false, "action", "value")]
    [SerializeField]
    private ActionInfo[] actions;

    public GameActions(ActionInfo[] actions)
    {
        this.actions = actions;

        // A null array becomes empty, so ApplyActions then loops over nothing.
        if(this.actions == null)
        {
            this.actions = new ActionInfo[] { };
        }
    }

    /// <summary>
    /// Runs the actions in array order, each with its own value.
    /// </summary>
    public void ApplyActions()
    {
        foreach (ActionInfo info in actions)
        {
            info.action.Apply(info.value);
        }
    }

    [Serializable]
    public struct ActionInfo
    {
        public BaseGameAction action;
        public float value;
    }
}
