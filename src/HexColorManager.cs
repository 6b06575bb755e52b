using System;
using UnityEngine;

/// <summary>
/// Keeps an 81x81 colour grid for the board, pushes every change to the renderer and runs pooled
/// colour and drawing waves that paint rings over several frames.
/// </summary>
public sealed class HexColorManager
{
	private class HexColorWave
	{
		public HexColorWaveConfig config;

		public Color color;

		public float passed;

		public float intensity;

		public uint coloringWidth;

		public uint q;

		public uint r;

		public int lastWidth;

		public bool started;

		public bool random;
	}
	private class HexDrawingWave
	{
		public HexDrawingWaveConfig config;

		public HexagonsDrawing drawing;

		public float passed;

		public uint q;

		public uint r;

		public int lastWidth;

		public int lastResourceIndex;
	}
	/// <summary>
	/// These constants restate the literals used in AddBlood (0.2, 3, 4) and circle waves (5);
	/// changing them alone has no effect.
	/// </summary>
	private const float bloodColorIncrement = 0.2f;
	private const int bloodCircleRadius = 3;

	private const int bloodCircleRadiusPlusOne = 4;

	/// <summary>
	/// Round waves step in fifths of a hex, so a Width of 4 becomes 20 sub-steps and radius grows
	/// by 0.2 per step.
	/// </summary>
	private const float circleWaveMultiplier = 5f;

	private HexagonArrayData hexes;

	private Color[,] hexColors;

	private Color maxBloodColor = new Color(0.7f, 0.25f, 0.25f);

	private IMeshRenderer renderer;

	private SimplePool<HexColorWave> waves;

	private SimplePool<HexDrawingWave> drawingWaves;

	private Color[] colors = new Color[6]
	{
		new Color(0.8f, 0f, 0.8f),
		new Color(0.8f, 0f, 0f),
		new Color(0f, 0.8f, 0f),
		new Color(0f, 0f, 0.8f),
		new Color(0.8f, 0.8f, 0f),
		new Color(0f, 0.8f, 0.8f)
	};

	public HexColorManager(HexagonArrayData hexes, IMeshRenderer renderer)
	{
		this.hexes = hexes;
		this.renderer = renderer;
		// Axial q and r both index 0..80; every public entry point checks against 81 before
		// touching this grid.
		hexColors = new Color[81, 81];
		for (int i = 0; i < 81; i++)
		{
			for (int j = 0; j < 81; j++)
			{
				hexColors[i, j] = Color.white;
			}
		}
		waves = new SimplePool<HexColorWave>(1);
		drawingWaves = new SimplePool<HexDrawingWave>(1);
	}

	public void Clear()
	{
		waves.ReleaseAll();
		drawingWaves.ReleaseAll();
	}

	/// <summary>
	/// Out-of-range coordinates read as white, including negatives that wrapped to large values
	/// when cast to uint.
	/// </summary>
	public Color GetColor(uint q, uint r)
	{
		if (q < 81 && r < 81)
		{
			return hexColors[q, r];
		}
		return Color.white;
	}

	/// <summary>
	/// Only enabled hexes change; disabled or out-of-range ones are silently ignored, so the grid
	/// and renderer stay in step.
	/// </summary>
	public void SetColor(uint q, uint r, Color color, bool multiply)
	{
		if (q < 81 && r < 81 && hexes.GetEnabled((int)q, (int)r) == VELTENOR.Entities.Bool.True)
		{
			if (multiply)
			{
				hexColors[q, r] = hexColors[q, r] * color;
			}
			else
			{
				hexColors[q, r] = color;
			}
			renderer.SetColor(hexes.GetRendererIndex((int)q, (int)r), hexColors[q, r]);
		}
	}

	/// <summary>
	/// Moves the hit hex 20% toward the blood colour and rings 1..3 by less: ring 1 by 15%, ring 2
	/// by 10%, ring 3 by 5% (0.2 × (1 − i/4)).
	/// </summary>
	public void AddBlood(Vector2 position)
	{
		Vector2 vector = HexTools.PosToQR(position);
		int q = (int)vector.x;
		int r = (int)vector.y;
		Color color = GetColor((uint)q, (uint)r);
		SetColor((uint)q, (uint)r, color + (maxBloodColor - color) * 0.2f, false);
		for (int i = 1; i <= 3; i++)
		{
			// Each ring starts at the corner q−i, r+i and walks six sides of i steps, visiting 6·i
			// hexes.
			int num = q - i;
			int num2 = r + i;
			for (int j = 0; j < 6; j++)
			{
				for (int k = 0; k < i; k++)
				{
					// Negative neighbour coordinates wrap to huge uints here and are then rejected
					// by the bounds checks.
					color = GetColor((uint)num, (uint)num2);
					SetColor((uint)num, (uint)num2, color + (maxBloodColor - color) * 0.2f * (1f - (float)i / 4f), false);
					num += HexTools.neighborsQ[j];
					num2 += HexTools.neighborsR[j];
				}
			}
		}
	}

	public void Update(float dt)
	{
		UpdateColorWaves(dt);
		UpdateDrawingWaves(dt);
	}

	public void RadialColor(Vector2 origin, float radius, Color color)
	{
		Vector2 vector = HexTools.PosToQR(origin);
		for (float num = 0f; num <= radius; num += 1f)
		{
			CreateColorCircle((uint)vector.x, (uint)vector.y, num, 1f, color, false);
		}
	}

	/// <summary>
	/// radius must be at least width; otherwise radius − width underflows as uint and the loop runs
	/// almost four billion times.
	/// </summary>
	public void HexialСolor(Vector2 origin, uint radius, uint width, Color color)
	{
		Vector2 vector = HexTools.PosToQR(origin);
		for (uint num = radius - width; num <= radius; num++)
		{
			CreateHexColorCircle((uint)vector.x, (uint)vector.y, num, 1f, color, false);
		}
	}

	public void HexialColorCheckered(Vector2 origin, uint radius, uint width, Color color1, Color color2)
	{
		Vector2 vector = HexTools.PosToQR(origin);
		for (uint num = radius - width; num <= radius; num++)
		{
			CreateHexColorCircleCheckered((uint)vector.x, (uint)vector.y, num, 1f, color1, color2, false);
		}
	}

	private void CreateColorCircle(uint q, uint r, float radius, float intensity, Color color, bool random)
	{
		Vector2 v = HexTools.QRtoPos(q, r);
		// Samples 8 points per unit of radius, so radius 2 tests 16 angles; radii under 0.25 yield
		// fewer than 2 samples and colour only the centre hex.
		int num = (int)radius * 8;
		if (num > 1)
		{
			float num2 = (float)Math.PI * 2f / (float)num;
			for (int i = 0; i < num; i++)
			{
				float f = num2 * (float)i;
				Vector2 vector = HexTools.PosToQR(new Vector2(Mathf.Sin(f) * radius, Mathf.Cos(f) * radius) + v);
				uint num3 = (uint)vector.x;
				uint num4 = (uint)vector.y;
				if (num3 < 81 && num4 < 81)
				{
					// Intensity blends the colour toward mid-grey: intensity 0.5 on red gives
					// (0.65, 0.25, 0.25).
					Color color2 = ((!random) ? color : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
					SetColor(num3, num4, color2, false);
				}
			}
		}
		else if (q < 81 && r < 81)
		{
			Color color3 = ((!random) ? color : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
			SetColor(q, r, color3, false);
		}
	}

	private void CreateHexColorCircle(uint q, uint r, uint radius, float intensity, Color color, bool random)
	{
		// Starts at the ring corner; radius 0 is just the centre hex, because the six-side walk
		// would then run zero steps.
		int num = (int)(q - radius);
		int num2 = (int)(r + radius);
		if (radius == 0)
		{
			if (num >= 0 && num < 81 && num2 >= 0 && num2 < 81)
			{
				Color color2 = ((!random) ? color : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
				SetColor((uint)num, (uint)num2, color2, false);
			}
			return;
		}
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < (int)radius; j++)
			{
				if (num >= 0 && num < 81 && num2 >= 0 && num2 < 81)
				{
					Color color3 = ((!random) ? color : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
					SetColor((uint)num, (uint)num2, color3, false);
				}
				num += HexTools.neighborsQ[i];
				num2 += HexTools.neighborsR[i];
			}
		}
	}

	private void CreateHexColorCircleCheckered(uint q, uint r, uint radius, float intensity, Color color1, Color color2, bool random)
	{
		int num = (int)(q - radius);
		int num2 = (int)(r + radius);
		// The flag only alternates on in-range hexes, so clipped rings keep their pattern
		// alternating along the visible part.
		bool flag = true;
		if (radius == 0)
		{
			if (num >= 0 && num < 81 && num2 >= 0 && num2 < 81)
			{
				Color color3 = ((!random) ? (flag ? color1 : color2) : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
				SetColor((uint)num, (uint)num2, color3, false);
				flag = !flag;
			}
			return;
		}
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < (int)radius; j++)
			{
				if (num >= 0 && num < 81 && num2 >= 0 && num2 < 81)
				{
					Color color4 = ((!random) ? (flag ? color1 : color2) : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
					SetColor((uint)num, (uint)num2, color4, false);
					flag = !flag;
				}
				num += HexTools.neighborsQ[i];
				num2 += HexTools.neighborsR[i];
			}
		}
	}

	public void CreateColorWave(Vector2 position, Color color, bool random, ref HexColorWaveConfig config)
	{
		Vector2 vector = HexTools.PosToQR(position);
		uint num = (uint)vector.x;
		uint num2 = (uint)vector.y;
		if (num < 81 && num2 < 81)
		{
			HexColorWave newObject = waves.GetNewObject();
			newObject.config = config;
			newObject.color = color;
			newObject.passed = 0f;
			newObject.intensity = 1f;
			newObject.coloringWidth = config.MaxColoringWidth;
			newObject.q = num;
			newObject.r = num2;
			// InnerWave sets lastWidth to −1 (uint.MaxValue cast to int) so the first step paints
			// from width 0 up; an outer wave starts at Width+1 and paints down. Round waves scale
			// by 5.
			newObject.lastWidth = (int)(config.InnerWave ? uint.MaxValue : (config.Width + 1)) * (config.Hex ? 1 : 5);
			newObject.started = false;
			newObject.random = random;
		}
	}

	private void UpdateColorWaves(float dt)
	{
		// Count is cached so that echo waves added during this pass wait until the next frame;
		// releasing decrements num and count to revisit the same slot.
		int count = waves.Count;
		int num = 0;
		while (num < count)
		{
			HexColorWave hexColorWave = waves[num];
			if (!(hexColorWave.passed > hexColorWave.config.ActionDuration))
			{
				if (hexColorWave.config.Hex)
				{
					int num2 = Mathf.FloorToInt(HexTools.EasingLinear(hexColorWave.config.InnerWave ? hexColorWave.passed : (hexColorWave.config.ActionDuration - hexColorWave.passed), 0f, hexColorWave.config.Width, hexColorWave.config.ActionDuration) + 0.5f);
					if (num2 != hexColorWave.lastWidth)
					{
						// Rings painted this frame equal the width change since last frame, so a
						// large dt still fills every skipped ring.
						int num3 = ((!hexColorWave.config.InnerWave) ? (hexColorWave.lastWidth - num2) : (num2 - hexColorWave.lastWidth));
						for (int i = 0; i < num3; i++)
						{
							CreateHexColorCircle(hexColorWave.q, hexColorWave.r, (uint)((int)hexColorWave.config.Radius + num2 - i), hexColorWave.intensity, hexColorWave.color, hexColorWave.random);
						}
						hexColorWave.lastWidth = num2;
						// After the first step, each step spawns one weaker echo wave; with
						// MaxColoringWidth 4 the echoes get intensities 0.75, 0.5, 0.25, 0.
						if (hexColorWave.started && hexColorWave.coloringWidth > 0)
						{
							hexColorWave.coloringWidth--;
							HexColorWave newObject = waves.GetNewObject();
							newObject.config = hexColorWave.config;
							newObject.color = hexColorWave.color;
							newObject.passed = 0f;
							newObject.coloringWidth = 0u;
							newObject.intensity = (float)hexColorWave.coloringWidth / (float)hexColorWave.config.MaxColoringWidth;
							newObject.q = hexColorWave.q;
							newObject.r = hexColorWave.r;
							newObject.lastWidth = (int)(hexColorWave.config.InnerWave ? uint.MaxValue : (hexColorWave.config.Width + 1)) * (hexColorWave.config.Hex ? 1 : 5);
							newObject.started = false;
							newObject.random = hexColorWave.random;
						}
						hexColorWave.started = true;
					}
				}
				else
				{
					int num4 = Mathf.FloorToInt(HexTools.EasingLinear(hexColorWave.config.InnerWave ? hexColorWave.passed : (hexColorWave.config.ActionDuration - hexColorWave.passed), 0f, hexColorWave.config.Width, hexColorWave.config.ActionDuration) * 5f + 0.5f);
					if (num4 != hexColorWave.lastWidth)
					{
						int num5 = ((!hexColorWave.config.InnerWave) ? (hexColorWave.lastWidth - num4) : (num4 - hexColorWave.lastWidth));
						for (int j = 0; j < num5; j++)
						{
							CreateColorCircle(hexColorWave.q, hexColorWave.r, (float)hexColorWave.config.Radius + (float)(num4 - j) / 5f, hexColorWave.intensity, hexColorWave.color, hexColorWave.random);
						}
						hexColorWave.lastWidth = num4;
						if (hexColorWave.started && hexColorWave.coloringWidth > 0)
						{
							hexColorWave.coloringWidth--;
							HexColorWave newObject2 = waves.GetNewObject();
							newObject2.config = hexColorWave.config;
							newObject2.color = hexColorWave.color;
							newObject2.passed = 0f;
							newObject2.coloringWidth = 0u;
							newObject2.intensity = (float)hexColorWave.coloringWidth / (float)hexColorWave.config.MaxColoringWidth;
							newObject2.q = hexColorWave.q;
							newObject2.r = hexColorWave.r;
							newObject2.lastWidth = (int)(hexColorWave.config.InnerWave ? uint.MaxValue : (hexColorWave.config.Width + 1)) * 5;
							newObject2.started = false;
							newObject2.random = hexColorWave.random;
						}
						hexColorWave.started = true;
					}
				}
				hexColorWave.passed += dt;
			}
			else
			{
				// Once the duration is over, any rings still unpainted up to the final width are
				// drawn before the wave is released.
				if (hexColorWave.config.Hex)
				{
					int num6 = (hexColorWave.config.InnerWave ? ((int)hexColorWave.config.Width) : 0);
					if (num6 != hexColorWave.lastWidth)
					{
						int num7 = ((!hexColorWave.config.InnerWave) ? (hexColorWave.lastWidth - num6) : (num6 - hexColorWave.lastWidth));
						for (int k = 0; k < num7; k++)
						{
							CreateHexColorCircle(hexColorWave.q, hexColorWave.r, (uint)((int)hexColorWave.config.Radius + num6 - k), hexColorWave.intensity, hexColorWave.color, hexColorWave.random);
						}
						if (hexColorWave.started && hexColorWave.coloringWidth > 0)
						{
							hexColorWave.coloringWidth--;
							HexColorWave newObject3 = waves.GetNewObject();
							newObject3.config = hexColorWave.config;
							newObject3.color = hexColorWave.color;
							newObject3.passed = 0f;
							newObject3.coloringWidth = 0u;
							newObject3.intensity = (float)hexColorWave.coloringWidth / (float)hexColorWave.config.MaxColoringWidth;
							newObject3.q = hexColorWave.q;
							newObject3.r = hexColorWave.r;
							newObject3.lastWidth = (int)(hexColorWave.config.InnerWave ? uint.MaxValue : (hexColorWave.config.Width + 1)) * (hexColorWave.config.Hex ? 1 : 5);
							newObject3.started = false;
							newObject3.random = hexColorWave.random;
						}
						hexColorWave.started = true;
					}
				}
				else
				{
					int num8 = (hexColorWave.config.InnerWave ? ((int)hexColorWave.config.Width) : 0) * 5;
					if (num8 != hexColorWave.lastWidth)
					{
						int num9 = ((!hexColorWave.config.InnerWave) ? (hexColorWave.lastWidth - num8) : (num8 - hexColorWave.lastWidth));
						for (int l = 0; l < num9; l++)
						{
							CreateColorCircle(hexColorWave.q, hexColorWave.r, (float)hexColorWave.config.Radius + (float)(num8 - l) / 5f, hexColorWave.intensity, hexColorWave.color, hexColorWave.random);
						}
						if (hexColorWave.started && hexColorWave.coloringWidth > 0)
						{
							hexColorWave.coloringWidth--;
							HexColorWave newObject4 = waves.GetNewObject();
							newObject4.config = hexColorWave.config;
							newObject4.color = hexColorWave.color;
							newObject4.passed = 0f;
							newObject4.coloringWidth = 0u;
							newObject4.intensity = (float)hexColorWave.coloringWidth / (float)hexColorWave.config.MaxColoringWidth;
							newObject4.q = hexColorWave.q;
							newObject4.r = hexColorWave.r;
							newObject4.lastWidth = (int)(hexColorWave.config.InnerWave ? uint.MaxValue : (hexColorWave.config.Width + 1)) * 5;
							newObject4.started = false;
							newObject4.random = hexColorWave.random;
						}
						hexColorWave.started = true;
					}
				}
				waves.Release(hexColorWave);
				num--;
				count--;
			}
			num++;
		}
	}

	public void CreateDrawingWave(Vector2 position, ref HexDrawingWaveConfig config, HexagonsDrawing drawing)
	{
		Vector2 vector = HexTools.PosToQR(position);
		uint num = (uint)vector.x;
		uint num2 = (uint)vector.y;
		if (num < 81 && num2 < 81)
		{
			HexDrawingWave newObject = drawingWaves.GetNewObject();
			newObject.config = config;
			newObject.drawing = drawing;
			newObject.passed = 0f;
			newObject.q = num;
			newObject.r = num2;
			newObject.lastResourceIndex = -1;
			// −1 makes the first update paint radius 0, the centre hex.
			newObject.lastWidth = -1;
		}
	}

	private void UpdateDrawingWaves(float dt)
	{
		int count = drawingWaves.Count;
		int num = 0;
		while (num < count)
		{
			HexDrawingWave hexDrawingWave = drawingWaves[num];
			if (!(hexDrawingWave.passed > hexDrawingWave.config.ActionDuration))
			{
				int num2 = Mathf.FloorToInt(HexTools.EasingLinear(hexDrawingWave.passed, 0f, hexDrawingWave.config.Width, hexDrawingWave.config.ActionDuration) + 0.5f);
				if (num2 != hexDrawingWave.lastWidth)
				{
					// Drawing waves only grow outward, painting every ring between the last and
					// current width.
					int num3 = num2 - hexDrawingWave.lastWidth;
					for (int i = 0; i < num3; i++)
					{
						hexDrawingWave.lastResourceIndex = CreateHexDrawingCircle(hexDrawingWave.q, hexDrawingWave.r, (uint)(num2 - i), hexDrawingWave.lastResourceIndex, hexDrawingWave.drawing);
					}
					hexDrawingWave.lastWidth = num2;
				}
				hexDrawingWave.passed += dt;
			}
			else
			{
				int num4 = (int)hexDrawingWave.config.Width;
				if (num4 != hexDrawingWave.lastWidth)
				{
					int num5 = num4 - hexDrawingWave.lastWidth;
					for (int j = 0; j < num5; j++)
					{
						hexDrawingWave.lastResourceIndex = CreateHexDrawingCircle(hexDrawingWave.q, hexDrawingWave.r, (uint)(num4 - j), hexDrawingWave.lastResourceIndex, hexDrawingWave.drawing);
					}
				}
				drawingWaves.Release(hexDrawingWave);
				num--;
				count--;
			}
			num++;
		}
	}

	/// <summary>
	/// Walks the ring and consumes drawing positions in order; a position is used only if its
	/// offset matches the current hex, so stored positions must be sorted in this walk order.
	/// Returns the index of the last used position.
	/// </summary>
	private int CreateHexDrawingCircle(uint q, uint r, uint radius, int lastId, HexagonsDrawing drawing)
	{
		// Starts at q−radius, r and walks with the inner neighbour table, unlike the plain hex
		// rings.
		int num = (int)(q - radius);
		int num2 = (int)r;
		int num3 = lastId;
		if (radius == 0)
		{
			if (num >= 0 && num < 81 && num2 >= 0 && num2 < 81 && num3 + 1 < drawing.Positions.Count)
			{
				num3++;
				// On a mismatch the index is rolled back so the same position is tried against the
				// next hex.
				if (drawing.Positions[num3].Q + q == num && drawing.Positions[num3].R + r == num2)
				{
					SetColor(q, r, drawing.Positions[num3].Color, false);
				}
				else
				{
					num3--;
				}
			}
			return num3;
		}
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < (int)radius; j++)
			{
				if (num >= 0 && num < 81 && num2 >= 0 && num2 < 81 && num3 + 1 < drawing.Positions.Count)
				{
					num3++;
					if (drawing.Positions[num3].Q + q == num && drawing.Positions[num3].R + r == num2)
					{
						SetColor((uint)num, (uint)num2, drawing.Positions[num3].Color, false);
					}
					else
					{
						num3--;
					}
				}
				num += HexTools.neighborsInnerQ[i];
				num2 += HexTools.neighborsInnerR[i];
			}
		}
		return num3;
	}
}
