/*
 * Per-player input: IInputHandler answers each query for a player index, and InputData holds one
 * field per query, using the Bool enum rather than bool for buttons.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct InputData
    {
        public Vector2 moveDirection;
        public Vector2 aimDirection;
        public Bool usePerk;
        public Bool useMelee;
        public Bool useReload;
        public Bool useResurrect;
        public Bool buyTurret;
        public Bool swapTurretWeapon;
    }

    public interface IInputHandler
    {
        Vector2 MoveDirection(int playerIndex);
        Vector2 AimDirection(int playerIndex);
        Bool UsePerk(int playerIndex);
        Bool UseMelee(int playerIndex);
        Bool UseReload(int playerIndex);
        Bool UseResurrect(int playerIndex);
        Bool BuyTurret(int playerIndex);
        Bool SwapTurretWeapon(int playerIndex);

        /// <summary>
        /// Takes the hero's position along with the player index; every query method is keyed by
        /// the same index, so one handler can answer for several players.
        /// </summary>
        void Update(int playerIndex, Vector2 heroPosition);
    }
}
