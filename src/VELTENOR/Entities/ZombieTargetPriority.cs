/*
 * Priorities stored as ints; Invisible at -1001 ranks just below Low, and Normal is 0.
 */
namespace VELTENOR.Entities
{
    public enum ZombieTargetPriority
    {
        Invisible = -1001,
        Low = -1000,
        Normal = 0,
        Hight = 1000
    }
}
