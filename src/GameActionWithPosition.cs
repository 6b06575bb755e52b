/*
 * Game action that can also be applied at a given 2D position.
 */
using UnityEngine;

public abstract class GameActionWithPosition : BaseGameAction
{
    public abstract void Apply(Vector2 position);
}
