/*
 * A hero variant that ignores all damage, reports high target priority, and reserves a hex area
 * around its start position from PrepareToStart until PrepareToFinish frees it.
 */
using VELTENOR.Entities;
using UnityEngine;

public class ScareBombController : HeroController {
    #region PROPERTIES

    private HexUsedArea usedArea;

    public HeroController SourcePlayerHeroController {
        get;
        set;
    }

    #endregion

    #region METHODS

    public override void TakeDamage(ref DamageData damageData) {
    }

    #endregion

    #region HeroController METHODS

    public override ZombieTargetPriority Priority => ZombieTargetPriority.Hight;

    public override void PrepareToStart(Vector2 position) {
        base.PrepareToStart(position);

        // The radius is rounded up to a whole number, so 2.3 gives 3.
        usedArea = HexManager.Instance.AddUsedArea(position, (uint)Mathf.CeilToInt(config.Radius));
    }

    public override void PrepareToFinish() {
        base.PrepareToFinish();

        HexManager.Instance.RemoveUsedArea(usedArea);
        usedArea = null;
    }

    #endregion
}
