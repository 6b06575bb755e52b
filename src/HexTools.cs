/*
 * Converts between world positions and the 81 × 81 axial hex grid, whose axial origin sits at
 * index 40 so both signs fit, and supplies the distance and easing helpers used when cells move.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class HexTools {
	public const int arraySize = 81, arrayDelta = arraySize / 2;
	public const float deltaX = 0.04f, deltaY = 0.14f, hexSize = 0.565f, hexRadius = 0.514f;
	public static readonly int[] neighborsQ = new int[] { 1, 1, 0, -1, -1, 0 };
	public static readonly int[] neighborsR = new int[] { 0, -1, -1, 0, 1, 1 };
	public static readonly int[] neighborsInnerQ = new int[] { 1, 1, 0, -1, -1, 0 };
	public static readonly int[] neighborsInnerR = new int[] { -1, 0, 1, 1, 0, -1 };

	public const float top = 2f, bottom = -2f;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2 PosToQR(Vector2 pos) {
		var q = 2f / 3 * (pos.x - deltaX) / hexSize;
		var r = (Mathf.Sqrt(3f) / 3 * -(pos.y - deltaY) - 1f / 3 * (pos.x - deltaX)) / hexSize;
		var s = -q - r;

		var q_int = Mathf.Floor(q + 0.5f);
		var s_int = Mathf.Floor(s + 0.5f);
		var r_int = Mathf.Floor(r + 0.5f);

		var q_diff = Mathf.Abs(q - q_int);
		var s_diff = Mathf.Abs(s - s_int);
		var r_diff = Mathf.Abs(r - r_int);

		return q_diff > s_diff && q_diff > r_diff ? new Vector2(-s_int - r_int + arrayDelta, r_int + arrayDelta) :
			s_diff > r_diff ? new Vector2(q_int + arrayDelta, r_int + arrayDelta) :
			new Vector2(q_int + arrayDelta, -q_int - s_int + arrayDelta);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2 QRtoPos(uint q, uint r) {
		var x = (int)(q - arrayDelta);
		var y = (int)(r - arrayDelta) + x / 2f;
		return new Vector2(deltaX + 3f / 2 * hexSize * x, deltaY - Mathf.Sqrt(3f) * hexSize * y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void AlignPosToHex(ref Vector2 pos) {
		var itpos = HexTools.PosToQR(pos);
		pos = HexTools.QRtoPos((uint)itpos.x, (uint)itpos.y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static uint QRDistance(int q1, int r1, int q2, int r2) => 
		(uint)((Mathf.Abs(q1 - q2) + Mathf.Abs(r1 - r2) + Mathf.Abs(q1 + r1 - q2 - r2)) / 2f);
	
	public static float EasingLinear (float t, float b, float c, float d) {
		if (t >= d) return c + b;
		return b + c * t / d;
	}
	
    /// <summary>
    /// The polynomial's coefficients sum to 1, so the curve reaches b + c at t = d, and the early
    /// return gives that value exactly.
    /// </summary>
    public static float EasingUp (float t, float b, float c, float d) {
		if (t >= d) return c + b;
		var ts = (t /= d) * t;
		var tc = ts * t;
        return b + c * (-2.5f * tc * ts + 4.5f * ts * ts + -3.7f * tc + 1.2f * ts + 1.5f * t);
    }
}
