/*
 * Projectile lifecycle states; Idle is 0 and is therefore the default.
 */
namespace VELTENOR.Entities
{
    public enum ProjectileState
    {
        Idle,
        Collided,
        Finished
    }
}
