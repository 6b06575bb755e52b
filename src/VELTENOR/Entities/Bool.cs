/*
 * Int-backed true/false; False is 0, so default(Bool) is False.
 */
namespace VELTENOR.Entities
{
    public enum Bool
    {
        False,
        True
    }
}
