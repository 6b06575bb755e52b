/*
 * Looks up, for each game action, the input name bound for a given player in the
 * ButtonBindingsManager singleton. The gamepad and keyboard-mouse handlers pass these names to
 * Unity's Input.GetAxis, GetButton and GetButtonDown.
 */
namespace VELTENOR
{
    internal static class InputTools
    {
        public static string AimHorizontalName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameAimHorizontalAxis, playerIndex);
        }

        /// <summary>
        /// Both handlers pair this with AimHorizontalName to read the two aim axes.
        /// </summary>
        public static string AimVerticalVerticalName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameAimVerticalAxis, playerIndex);
        }

        public static string MoveHorizontalName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameMoveHorizontalAxis, playerIndex);
        }

        public static string MoveVerticalName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameMoveVerticalAxis, playerIndex);
        }

        public static string MeleeName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameMelee, playerIndex);
        }

        /// <summary>
        /// Gives the reload binding that both handlers check with GetButtonDown.
        /// </summary>
        public static string RelaodName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameReload, playerIndex);
        }

        public static string ShowPerksName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameShowPerks, playerIndex);
        }

        /// <summary>
        /// Used by the keyboard-mouse handler with GetButton, so mouse aiming holds while the shoot
        /// binding stays held.
        /// </summary>
        public static string ShootName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameShoot, playerIndex);
        }

        public static string ResurrectName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameResurrect, playerIndex);
        }

        /// <summary>
        /// Bound to the GameBuy binding type, which feeds the turret buy action.
        /// </summary>
        public static string BuyTurretName(int playerIndex)
        {
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameBuy, playerIndex);
        }

        public static string SwapTurretWeaponName(int playerIndex)
        {
            // Bound to the GameSwap binding type, which feeds the turret weapon swap action.
            return AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(ButtonBindingsType.GameSwap, playerIndex);
        }
    }
}
