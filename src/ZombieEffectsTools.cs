/*
 * Applies tint and dissolve shader effects to a zombie, with overloads for a SkinnedMeshRenderer
 * material and for an AnimationInstancing component. Each update fades the tint toward zero until
 * its alpha drops to tintAlphaMin, and a reset clears the tint outright.
 */
using AniInstancing;
using UnityEngine;

public static class ZombieEffectsTools
{
	public static readonly int parameterTintID = Shader.PropertyToID("_Tint");
	public static readonly Vector4 parameterTintValuePoison = new Vector4(20.0f, 200.0f, 0.0f, 1.0f);
	public static readonly Vector4 parameterTintValueFreeze = new Vector4(0.0f, 35.0f, 1250.0f, 1.0f);
	public static readonly Vector4 parameterTintValueDinosaurRage = new Vector4(200.0f, 0.0f, 0.0f, 1.0f);

	public static readonly int parameterDissolveID = Shader.PropertyToID("_Dissolve");

	public const float tintAlphaMin = 0.5f;
	public const float tintSpeed = 2.0f;

	public const float disapearDuration = 5.0f;

	public static void UpdateTintColor(SkinnedMeshRenderer meshRenderer, ref Vector4 tintColor)
	{
		// Fading stops once alpha is 0.5 or less; for example, alpha 1 with deltaTime 0.02 lerps
		// by 0.04 to 0.96 this frame.
		if (tintColor.w > tintAlphaMin)
		{
			tintColor = Vector4.Lerp(tintColor, Vector4.zero, tintSpeed * Time.deltaTime);
			// Reading material gives this renderer its own material instance, so other zombies are
			// not tinted.
			meshRenderer.material.SetVector(parameterTintID, tintColor);
		}
	}

	public static void ResetTintColor(SkinnedMeshRenderer meshRenderer, ref Vector4 tintColor)
	{
		tintColor = Vector4.zero;
		meshRenderer.material.SetVector(parameterTintID, tintColor);
	}

	public static void SetDissolve(SkinnedMeshRenderer meshRenderer, float value)
	{
		meshRenderer.material.SetFloat(parameterDissolveID, value);
	}

	public static void UpdateTintColor(AnimationInstancing aniInstancing, ref Vector4 tintColor)
	{
		if (tintColor.w > tintAlphaMin)
		{
			tintColor = Vector4.Lerp(tintColor, Vector4.zero, tintSpeed * Time.deltaTime);
			aniInstancing.tintColor = tintColor;
		}
	}

	public static void ResetTintColor(AnimationInstancing aniInstancing, ref Vector4 tintColor)
	{
		tintColor = Vector4.zero;
		aniInstancing.tintColor = tintColor;
	}

	public static void SetDissolve(AnimationInstancing aniInstancing, float value)
	{
		aniInstancing.dissolve = value;
	}
}
