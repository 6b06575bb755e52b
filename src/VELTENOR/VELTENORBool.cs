/*
 * Converts a C# bool into the project's Bool.True or Bool.False.
 */
using VELTENOR.Entities;

namespace VELTENOR
{ 
    internal static class VELTENORBool
    {
        public static Bool From(bool value)
        {
            return value ? Bool.True : Bool.False;
        }
    }
}
