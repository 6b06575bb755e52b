/*
 * Reads one player's gamepad through Unity's Input manager, using axis and button names from the
 * per-player bindings. Axes are sampled on each call and can return fractional values. Buttons use
 * GetButtonDown, so an action reports True only on the frame the button goes down, not while it is
 * held. No state is kept, so Update does nothing.
 */
using UnityEngine;
using VELTENOR.Entities;

namespace VELTENOR
{
    public class GamepadHandler : IInputHandler
    {
        public Vector2 MoveDirection(int playerIndex)
        {
            return new Vector2(Input.GetAxis(InputTools.MoveHorizontalName(playerIndex)), Input.GetAxis(InputTools.MoveVerticalName(playerIndex)));
        }

        public Vector2 AimDirection(int playerIndex)
        {
            // The aim vector is raw axis input. It is not normalized here, and the hero update
            // normalizes it when setting the heading.
            return new Vector2(Input.GetAxis(InputTools.AimHorizontalName(playerIndex)), Input.GetAxis(InputTools.AimVerticalVerticalName(playerIndex)));
        }

        public Bool UsePerk(int playerIndex)
        {
            return VELTENORBool.From(Input.GetButtonDown(InputTools.ShowPerksName(playerIndex)));
        }

        public Bool UseMelee(int playerIndex)
        {
            return VELTENORBool.From(Input.GetButtonDown(InputTools.MeleeName(playerIndex)));
        }

        public Bool UseReload(int playerIndex)
        {
            return VELTENORBool.From(Input.GetButtonDown(InputTools.RelaodName(playerIndex)));
        }

        public Bool UseResurrect(int playerIndex)
        {
            return VELTENORBool.From(Input.GetButtonDown(InputTools.ResurrectName(playerIndex)));
        }

        public Bool BuyTurret(int playerIndex)
        {
            return VELTENORBool.From(Input.GetButtonDown(InputTools.BuyTurretName(playerIndex)));
        }

        public Bool SwapTurretWeapon(int playerIndex)
        {
            return VELTENORBool.From(Input.GetButtonDown(InputTools.SwapTurretWeaponName(playerIndex)));
        }

        public void Update(int playerIndex, Vector2 heroPosition)
        {

        }
    }
}
