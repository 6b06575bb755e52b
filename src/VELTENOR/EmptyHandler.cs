/*
 * An IInputHandler that reports no input at all: zero move and aim vectors and Bool.False for
 * every action. A player slot that uses it stands still and triggers nothing.
 */
using UnityEngine;
using VELTENOR.Entities;

namespace VELTENOR
{
    public sealed class EmptyHandler : IInputHandler
    {
        Vector2 IInputHandler.AimDirection(int playerIndex)
        {
            return Vector2.zero;
        }

        Vector2 IInputHandler.MoveDirection(int playerIndex)
        {
            return Vector2.zero;
        }

        Bool IInputHandler.BuyTurret(int playerIndex)
        {
            return Bool.False;
        }

        Bool IInputHandler.SwapTurretWeapon(int playerIndex)
        {
            return Bool.False;
        }

        Bool IInputHandler.UseMelee(int playerIndex)
        {
            return Bool.False;
        }

        Bool IInputHandler.UsePerk(int playerIndex)
        {
            return Bool.False;
        }

        Bool IInputHandler.UseReload(int playerIndex)
        {
            return Bool.False;
        }

        Bool IInputHandler.UseResurrect(int playerIndex)
        {
            return Bool.False;
        }

        /// <summary>
        /// Keeps no per-frame state, so there is nothing to refresh here, unlike the mouse handler,
        /// which caches its aim.
        /// </summary>
        void IInputHandler.Update(int playerIndex, Vector2 heroPosition)
        {

        }
    }
}
