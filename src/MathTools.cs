/*
 * Vector2 and Vector3 extension helpers: a 2D rotation, the two perpendiculars of a Vector2, and
 * swizzles. Each swizzle builds a new vector from the named components in that order. In XAY, XYA
 * and XAZ the parameter a, 0 by default, fills the A position.
 */
using UnityEngine;

public static class MathTools
{
    /// <summary>
    /// Angle is in radians and turns clockwise: (1, 0).Rotate(π/2) gives (0, −1).
    /// </summary>
    public static Vector2 Rotate(this Vector2 vector, float angle)
    {
        return new Vector2(vector.x * Mathf.Cos(angle) + vector.y * Mathf.Sin(angle), vector.y * Mathf.Cos(angle) - vector.x * Mathf.Sin(angle));
    }
    /// <summary>
    /// 90° clockwise, same as Rotate(π/2): (0, 1) becomes (1, 0).
    /// </summary>
    public static Vector2 Right(this Vector2 vector)
    {
        return new Vector2(vector.y, -vector.x);
    }
    /// <summary>
    /// 90° counterclockwise: (0, 1) becomes (−1, 0).
    /// </summary>
    public static Vector2 Left(this Vector2 vector)
    {
        return new Vector2(-vector.y, vector.x);
    }

    //get
    public static Vector2 XX(this Vector2 vector)
    {
        return new Vector2(vector.x, vector.x);
    }
    public static Vector2 YY(this Vector2 vector)
    {
        return new Vector2(vector.y, vector.y);
    }
    public static Vector2 YX(this Vector2 vector)
    {
        return new Vector2(vector.y, vector.x);
    }

    public static Vector3 XXX(this Vector2 vector)
    {
        return new Vector3(vector.x, vector.x, vector.x);
    }
    public static Vector3 YYY(this Vector2 vector)
    {
        return new Vector3(vector.y, vector.y, vector.y);
    }
    /// <summary>
    /// Lifts a 2D point onto the XZ plane at height a: (2, 5).XAY(1) gives (2, 1, 5). XZ reverses
    /// this.
    /// </summary>
    public static Vector3 XAY(this Vector2 vector, float a = 0)
    {
        return new Vector3(vector.x, a, vector.y);
    }
    public static Vector3 XYA(this Vector2 vector, float a = 0)
    {
        return new Vector3(vector.x, vector.y, a);
    }

    public static Vector3 XXX(this Vector3 vector)
    {
        return new Vector3(vector.x, vector.x, vector.x);
    }
    public static Vector3 YYY(this Vector3 vector)
    {
        return new Vector3(vector.y, vector.y, vector.y);
    }
    public static Vector3 ZZZ(this Vector3 vector)
    {
        return new Vector3(vector.z, vector.z, vector.z);
    }
    /// <summary>
    /// Cycles the components: (1, 2, 3) gives (3, 1, 2).
    /// </summary>
    public static Vector3 ZXY(this Vector3 vector)
    {
        return new Vector3(vector.z, vector.x, vector.y);
    }
    /// <summary>
    /// Replaces y with a, flattening the point onto height a.
    /// </summary>
    public static Vector3 XAZ(this Vector3 vector, float a = 0)
    {
        return new Vector3(vector.x, a, vector.z);
    }

    public static Vector2 XX(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.x);
    }
    public static Vector2 YY(this Vector3 vector)
    {
        return new Vector2(vector.y, vector.y);
    }
    public static Vector2 ZZ(this Vector3 vector)
    {
        return new Vector2(vector.z, vector.z);
    }
    public static Vector2 XY(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }
    public static Vector2 XZ(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.z);
    }
    public static Vector2 YZ(this Vector3 vector)
    {
        return new Vector2(vector.y, vector.z);
    }
}
