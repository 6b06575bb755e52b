/*
 * Drives a die-shaped unit: on start it rolls a face from 1 to 6, turns the model to show it and
 * drops it from FallingHeight. On landing it makes a hex wave and holes, registers its obstacles
 * and kills whatever stands under it, then bobs up and back down. With a finite Duration it
 * explodes after standing and gives every living player hero a perk chosen by the rolled face.
 * Hits tilt the model briefly before the base damage runs.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;
using Tools = VELTENOR.Entities.Tools;

public class D6ArenaUnitController : BaseArenaUnitController
{
    [Header("Wave configs")]
    [SerializeField]
    protected HexWaveConfig bumpWaveConfig;

    [Header("Hit settings")]
    [SerializeField]
    protected float hitDuration = 0.1f;
    [SerializeField]
    protected float hitAngle = 1f;

    /// <summary>
    /// The rolled face, read both for the model rotation and for the perk given when the unit ends.
    /// </summary>
    protected int diceValue = 1;


    // base //

    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        // Unity's integer Random.Range excludes the upper bound, so this gives 1 to 6.
        diceValue = Random.Range(1, 7);

        Quaternion diceRotation;
        switch (diceValue) {
            case 1:
                diceRotation = Quaternion.identity;
                break;
            case 2:
                diceRotation = Quaternion.LookRotation(Vector3.forward, Vector3.down);
                break;
            case 3:
                diceRotation = Quaternion.LookRotation(Vector3.forward, Vector3.right);
                break;
            case 4:
                diceRotation = Quaternion.LookRotation(Vector3.forward, Vector3.left);
                break;
            case 5:
                diceRotation = Quaternion.LookRotation(Vector3.up);
                break;
            case 6:
                diceRotation = Quaternion.LookRotation(Vector3.down);
                break;
            default:
                diceRotation = Quaternion.identity;
                break;
        }

        // The face rotation is applied on top of the base rotation, and the result is stored so
        // hit tilts return to it.
        rotation = rotation * diceRotation;
        transformToAnimate.localRotation = rotation;

        Vector3 localPosition = transformToAnimate.localPosition;
        // The model starts at FallingHeight and the sequence tweens it down to 0.
        localPosition.y = FallingHeight;
        transformToAnimate.localPosition = localPosition;

        sequence = DOTween.Sequence();
        sequence.Append(transformToAnimate.DOLocalMoveY(0f, FallingDuration).SetEase(Ease.OutQuad));
        // The landing callback runs between the fall and the bob, so obstacles and used areas are
        // only registered once the die has touched down.
        sequence.AppendCallback(() => {
            Vector2 position = transformToAnimate.position.XZ();

            HexManager.Instance.CreateWave(position, ref bumpWaveConfig);
            foreach (Obstacle obstacle in obstacles.Obstacles)
                HexManager.Instance.CreateHole(obstacle.Position, 0, (uint)Mathf.RoundToInt(obstacle.Radius), 
				                               bumpWaveConfig.Height, 0f, bumpWaveConfig.MovingDuration);

            StartBumpEffect();
            AddObstaclesAndUsedArea();

            // Kills anything within Radius of the landing point, without the extra 0.1 used by the
            // base kill zone.
            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllFlesh, position, Radius, Tools.killingDamage);
        });
        // Rises to the bump wave height and falls back, each over MovingDuration, to move with the
        // wave.
        sequence.Append(transformToAnimate.DOLocalMoveY(bumpWaveConfig.Height, bumpWaveConfig.MovingDuration)
                        .SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0f, 1f, duration)));
        sequence.Append(transformToAnimate.DOLocalMoveY(0f, bumpWaveConfig.MovingDuration)
                        .SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0f, 1f, duration)));

        if (!float.IsInfinity(Duration)) {
            sequence.AppendInterval(Duration);
            sequence.AppendCallback(() => {
                // Kill runs first, so the explosion, the statistics and the removal timer are set
                // up before the perk is handed out.
                Kill();

				PerkType perkType;
                switch (diceValue) { // who is the winner ?!
                    case 1:
                        perkType = PerkType.RainbowBlast;
                        break;
                    case 2:
                        perkType = PerkType.NoFate;
                        break;
                    case 3:
                        perkType = PerkType.NukeDamage;
                        break;
                    case 4:
                        perkType = PerkType.BarrelGreaser;
                        break;
                    case 5:
                        perkType = PerkType.ExtendedAmmobox;
                        break;
                    case 6:
                        perkType = PerkType.FastLoader;
                        break;
                    default:
                        perkType = PerkType.FastLoader;
                        Debug.LogWarning("Invalid diceValue");
                        break;
                }

                // Every hero alive at that moment gets the same perk.
                foreach (HeroController hero in HeroesManager.Instance.AlivePlayerHeroes)
                    PerksManager.Instance.UsePerk(hero, perkType, true);
            });
        }
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        // A new tilt starts only when no tilt is running, so hits within hitDuration of each other
        // do not stack.
        if (hitTweener == null) {
            Vector3 axis = MathTools.Left(damageData.direction).XAY(0f);

            // Tilts by hitAngle degrees about the axis left of the hit direction, then tweens back
            // to the stored rotation.
            transformToAnimate.localRotation = Quaternion.AngleAxis(hitAngle, axis) * rotation;

            hitTweener = transformToAnimate.DOLocalRotateQuaternion(rotation, hitDuration)
                             .SetEase(Ease.OutQuad)
                             .OnComplete(() => { hitTweener = null; });
        }

        base.TakeDamage(ref damageData);
    }
}
