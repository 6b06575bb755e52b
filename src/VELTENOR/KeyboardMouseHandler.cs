/*
 * Player 0 aims with the mouse, other players use aim axes, and moves and buttons go through
 * Unity's Input manager. Aim is computed in Update and cached in a field, so Update must run
 * before AimDirection each frame. For player 0, the mouse ray is cast onto a horizontal plane at
 * height 1.5 while shoot is held, and the aim points from the hero toward the hit point.
 */
using UnityEngine;
using VELTENOR.Entities;

namespace VELTENOR
{
    public class KeyboardMouseHandler : IInputHandler
    {
        /// <summary>
        /// Upward-facing plane at y = 1.5 that catches the mouse ray.
        /// </summary>
        private Plane plane = new Plane(Vector3.up, new Vector3(0.0f, 1.5f, 0.0f));
        private Vector2 aimDirection = Vector2.zero;

        public Vector2 MoveDirection(int playerIndex)
        {
            return new Vector2(Input.GetAxis(InputTools.MoveHorizontalName(playerIndex)), Input.GetAxis(InputTools.MoveVerticalName(playerIndex)));
        }

        public Vector2 AimDirection(int playerIndex)
        {
            return aimDirection;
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
            bool shoot = Input.GetButton(InputTools.ShootName(playerIndex));

            // The cached aim is cleared every frame, so releasing shoot or a missed raycast leaves
            // zero aim.
            aimDirection = Vector2.zero;

            if (playerIndex == 0)
            {
                if (shoot)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    // Plane.Raycast returns false when the ray runs parallel to the plane or
                    // points away from it, and then the aim stays zero.
                    if (plane.Raycast(ray, out float distanceToPlane))
                    {
                        Vector3 target = ray.GetPoint(distanceToPlane);

                        // Uses the hit point's x and z as the 2D ground coordinates and normalizes
                        // the direction, so aim has length 1.
                        aimDirection = (new Vector2(target.x, target.z) - heroPosition).normalized;
                    }
                }
            }
            else
            {
                aimDirection = new Vector2(Input.GetAxis(InputTools.AimHorizontalName(playerIndex)), Input.GetAxis(InputTools.AimVerticalVerticalName(playerIndex)));
            }
        }
    }
}
