/*
 * Base for ScriptableObject game actions, each applied with one float value.
 */
using UnityEngine;

public abstract class BaseGameAction : ScriptableObject
{
    public abstract void Apply(float value);
}
