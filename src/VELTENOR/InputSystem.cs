using VELTENOR.Entities;
using Unity.Jobs;
using UnityEngine;
using TiltFive;

namespace VELTENOR
{
    /// <summary>
    /// Each frame, builds InputData for every alive hero by adding TiltFive wand input from the
    /// right controller to the per-player handler's input. It then writes the result into the
    /// hero's input column, where the hero update reads it. Only heroes with a PlayerIndex of 0 or
    /// more get a write, and turret actions depend on ModeType being Td.
    /// </summary>
    public sealed class InputSystem : SystemBase
    {
        public ModeType ModeType { get; set; }

        /// <summary>
        /// These wand flags are overwritten for each hero in turn, so only the current hero's
        /// values are used when its InputData is built.
        /// </summary>
        private Bool stickButtonDown;
        private Bool triggerDown;
        private Bool oneButton;
        private Bool twoButton;

        /// <summary>
        /// One handler per player slot, indexed by PlayerIndex.
        /// </summary>
        private IInputHandler[] inputHandler = new IInputHandler[4];

        private Vector2 AimDir = new Vector2(0, 0);

        public override void OnCreateManager(int capacitys)
        {
            for (int i = 0; i < 4; i++)
            {
                inputHandler[i] = new GamepadHandler();
            }
        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            SystemsManager.Instance.HeroesSystem.GetDataArraysUnsafe(out HeroArrayData heroData);

            int maxPlayers = 3;

            for (int i = 0; i < heroData.count; i++)
            {
                int id = heroData.heroes[i].PlayerIndex;
                
                PlayerIndex playerIndex = (PlayerIndex)(id+1);

                Vector2 stickTilt ;
                // Stick tilt counts only when it is read, exceeds a magnitude of 0.15, and the id
                // is at most maxPlayers. Otherwise it is zeroed so it adds nothing to the move
                // vector.
                if (!(TiltFive.Input.TryGetStickTilt(out stickTilt, ControllerIndex.Right, playerIndex) && stickTilt.magnitude > 0.15f && id <= maxPlayers)) {
                    stickTilt = new Vector2(0, 0);
                }

                bool aUp;
                TiltFive.Input.TryGetButton(TiltFive.Input.WandButton.A, out aUp, ControllerIndex.Right, playerIndex);
                bool bUp;
                TiltFive.Input.TryGetButton(TiltFive.Input.WandButton.B, out bUp, ControllerIndex.Right, playerIndex);
                bool xUp;
                TiltFive.Input.TryGetButton(TiltFive.Input.WandButton.X, out xUp, ControllerIndex.Right, playerIndex);
                bool yUp;
                TiltFive.Input.TryGetButton(TiltFive.Input.WandButton.Y, out yUp, ControllerIndex.Right, playerIndex);

                // Face buttons form a digital aim: A gives y = -1, Y gives y = +1, with A winning
                // when both are pressed. B and X set x to +1 and -1 the same way.
                if (aUp && id <= maxPlayers)
                {
                    AimDir.y = -1;
                }
                else if (yUp && id <= maxPlayers)
                {
                    AimDir.y = 1;
                }
                else
                {
                    AimDir.y = 0;
                }

                if (bUp && id <= maxPlayers)
                {
                    AimDir.x = 1;
                }
                else if (xUp && id <= maxPlayers)
                {
                    AimDir.x = -1;
                }
                else
                {
                    AimDir.x = 0;
                }

                bool stickButton;
                TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.Stick, out stickButton, ControllerIndex.Right, playerIndex);
                // The stick click drives melee, or turret weapon swap in Td mode when the hero is
                // near a turret.
                stickButtonDown = VELTENORBool.From(stickButton && id <= maxPlayers);

                float triggerPosition;
                TiltFive.Input.TryGetTrigger(out triggerPosition, ControllerIndex.Right, playerIndex);
                // A trigger pulled past 0.3 counts as reload input.
                triggerDown = VELTENORBool.From(triggerPosition > 0.3f && id <= maxPlayers);

                bool buttonOne;
                TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.One, out buttonOne, ControllerIndex.Right, playerIndex);
                oneButton = VELTENORBool.From(buttonOne && id <= maxPlayers);
                bool buttonTwo;
                TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.Two, out buttonTwo, ControllerIndex.Right, playerIndex);
                // Button Two feeds both resurrect and, in Td mode, buy turret.
                twoButton = VELTENORBool.From(buttonTwo && id <= maxPlayers);

                // Heroes with a negative PlayerIndex still query the wand, but nothing is written
                // for them.
                if (id >= 0)
                {
                    // Update runs first so handlers that cache state, such as mouse aim, are
                    // current before their getters are called.
                    inputHandler[id].Update(id, heroData.positions[i]);

                    // Wand stick tilt is rotated to (-y, x) and added to the handler's move
                    // vector. For example, a gamepad move of (0.5,0) plus a tilt of (0,1) gives
                    // (-0.5,0). In Td mode near a turret, melee is forced to False so the stick
                    // click goes to the turret swap instead.
                    InputData playerInputData = new InputData
                    {
                        moveDirection = inputHandler[id].MoveDirection(id) + new Vector2(-stickTilt.y, stickTilt.x),
                        aimDirection = inputHandler[id].AimDirection(id) + AimDir,
                        usePerk = inputHandler[id].UsePerk(id) | oneButton,

                        useMelee = ModeType == ModeType.Td ? SceneSingletonBehaviour<TdManager>.Instance.IsHeroNearTurret(heroData.heroes[i]) ? Bool.False : inputHandler[id].UseMelee(id) | stickButtonDown : inputHandler[id].UseMelee(id) | stickButtonDown,
                        useReload = inputHandler[id].UseReload(id) | triggerDown,
                        useResurrect = inputHandler[id].UseResurrect(id) | twoButton,
                        buyTurret = ModeType == ModeType.Td ? inputHandler[id].BuyTurret(id) | twoButton : Bool.False,
                        swapTurretWeapon = ModeType == ModeType.Td && SceneSingletonBehaviour<TdManager>.Instance.IsHeroNearTurret(heroData.heroes[i]) ? inputHandler[id].SwapTurretWeapon(id) | stickButtonDown : Bool.False,
                    };

                    heroData.inputDatas[i] = playerInputData;
                }
            }

            return inputDeps;
        }

        public override void OnDestroyManager()
        {

        }
    }
}
