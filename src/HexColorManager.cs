/*
 * Keeps a colour for every hex in a q,r grid, starting white, and sends each change to the mesh
 * renderer. Hexes can be coloured directly, tinted around a point by AddBlood, or painted as
 * sampled circles or hex rings. Colour waves and drawing waves sit in two pools that Update
 * advances by dt. On each step a wave turns its elapsed time into an eased width and paints only
 * the rings between its last width and the new one. When its time is up, it paints any rings still
 * left and is released. Colour waves also spawn fainter echo waves that trail behind, and drawing
 * waves take their colours from a HexagonsDrawing's position list.
 */
using System;
using UnityEngine;

public sealed class HexColorManager
{
	/// <summary>
	/// Pooled state of one colour wave around centre q,r. lastWidth is the last painted width,
	/// counted in rings for hex waves and in fifths of a unit for circle waves. coloringWidth
	/// counts the echoes still to spawn, and started stays false until the first painting step so
	/// that step spawns no echo.
	/// </summary>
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
	/// <summary>
	/// Pooled state of one drawing wave. lastResourceIndex is the index of the last matched entry
	/// in drawing.Positions and is carried from ring to ring.
	/// </summary>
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
	/// AddBlood's tint step and ring count, and the count plus one that its rings' tint fades
	/// toward.
	/// </summary>
	private const float bloodColorIncrement = 0.2f;
	private const int bloodCircleRadius = 3;

	private const int bloodCircleRadiusPlusOne = 4;

	/// <summary>
	/// Circle waves count width in fifths: a wave of Width 2 steps through 10 values, and each step
	/// adds a circle 0.2 units further out.
	/// </summary>
	private const float circleWaveMultiplier = 5f;

	private HexagonArrayData hexes;

	/// <summary>
	/// The stored copy of every hex colour, indexed [q, r]; the renderer only receives values, so
	/// tints and multiplies read from here.
	/// </summary>
	private Color[,] hexColors;

	private Color maxBloodColor = new Color(0.7f, 0.25f, 0.25f);

	private IMeshRenderer renderer;

	private SimplePool<HexColorWave> waves;

	private SimplePool<HexDrawingWave> drawingWaves;

	/// <summary>
	/// Palette for random waves; each painted hex draws one entry independently.
	/// </summary>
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
		hexColors = new Color[HexTools.arraySize, HexTools.arraySize];
		for (int i = 0; i < HexTools.arraySize; i++)
		{
			for (int j = 0; j < HexTools.arraySize; j++)
			{
				hexColors[i, j] = Color.white;
			}
		}
		waves = new SimplePool<HexColorWave>(1);
		drawingWaves = new SimplePool<HexDrawingWave>(1);
	}

	/// <summary>
	/// Drops all pending waves without resetting hexColors, so colours already painted stay.
	/// </summary>
	public void Clear()
	{
		waves.ReleaseAll();
		drawingWaves.ReleaseAll();
	}

	public Color GetColor(uint q, uint r)
	{
		if (q < HexTools.arraySize && r < HexTools.arraySize)
		{
			return hexColors[q, r];
		}
		return Color.white;
	}

	/// <summary>
	/// Out-of-range or disabled hexes are ignored completely, so their stored colour does not
	/// change either. With multiply, white leaves a colour unchanged.
	/// </summary>
	public void SetColor(uint q, uint r, Color color, bool multiply)
	{
		if (q < HexTools.arraySize && r < HexTools.arraySize && hexes.GetEnabled((int)q, (int)r) == VELTENOR.Entities.Bool.True)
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
	/// Moves the hit hex 20% of the way toward maxBloodColor; for a white hex, red becomes 1 + (0.7
	/// - 1) * 0.2 = 0.94. Negative q or r wrap to large uint values and fail the range checks.
	/// </summary>
	public void AddBlood(Vector2 position)
	{
		Vector2 qr = HexTools.PosToQR(position);
		int q = (int)qr.x;
		int r = (int)qr.y;
		Color color = GetColor((uint)q, (uint)r);
		SetColor((uint)q, (uint)r, color + (maxBloodColor - color) * bloodColorIncrement, false);
		// Ring i starts at (q - i, r + i) and takes i steps along each of the six neighbour
		// directions, so it visits 6i hexes. Its pull is 0.2 * (1 - i/4): 0.15, 0.1 and 0.05 for
		// rings 1 to 3.
		for (int i = 1; i <= bloodCircleRadius; i++)
		{
			int hexQ = q - i;
			int hexR = r + i;
			for (int j = 0; j < 6; j++)
			{
				for (int k = 0; k < i; k++)
				{
					color = GetColor((uint)hexQ, (uint)hexR);
					SetColor((uint)hexQ, (uint)hexR, color + (maxBloodColor - color) * bloodColorIncrement * (1f - (float)i / bloodCircleRadiusPlusOne), false);
					hexQ += HexTools.neighborsQ[j];
					hexR += HexTools.neighborsR[j];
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
		Vector2 qr = HexTools.PosToQR(origin);
		// Paints circles of radius 0, 1, 2 and so on up to floor(radius).
		for (float circleRadius = 0f; circleRadius <= radius; circleRadius += 1f)
		{
			CreateColorCircle((uint)qr.x, (uint)qr.y, circleRadius, 1f, color, false);
		}
	}

	public void HexialСolor(Vector2 origin, uint radius, uint width, Color color)
	{
		Vector2 qr = HexTools.PosToQR(origin);
		// Paints rings radius - width through radius inclusive: radius 5 and width 2 paint rings
		// 3, 4 and 5.
		for (uint ringRadius = radius - width; ringRadius <= radius; ringRadius++)
		{
			CreateHexColorCircle((uint)qr.x, (uint)qr.y, ringRadius, 1f, color, false);
		}
	}

	public void HexialColorCheckered(Vector2 origin, uint radius, uint width, Color color1, Color color2)
	{
		Vector2 qr = HexTools.PosToQR(origin);
		for (uint ringRadius = radius - width; ringRadius <= radius; ringRadius++)
		{
			CreateHexColorCircleCheckered((uint)qr.x, (uint)qr.y, ringRadius, 1f, color1, color2, false);
		}
	}

	/// <summary>
	/// Samples (int)radius * 8 points around the centre. A radius of 2.6 gives 16 samples, 22.5
	/// degrees apart. Below radius 1 there are no samples, and only the centre hex is painted.
	/// </summary>
	private void CreateColorCircle(uint q, uint r, float radius, float intensity, Color color, bool random)
	{
		Vector2 centre = HexTools.QRtoPos(q, r);
		int samples = (int)radius * 8;
		if (samples > 1)
		{
			float angleStep = (float)Math.PI * 2f / samples;
			for (int i = 0; i < samples; i++)
			{
				float angle = angleStep * i;
				Vector2 qr = HexTools.PosToQR(new Vector2(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius) + centre);
				uint hexQ = (uint)qr.x;
				uint hexR = (uint)qr.y;
				if (hexQ < HexTools.arraySize && hexR < HexTools.arraySize)
				{
					// intensity blends the colour toward mid grey: at 1 it is the pure colour, at
					// 0.5 halfway to grey, and at 0 it is grey.
					Color hexColor = ((!random) ? color : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
					SetColor(hexQ, hexR, hexColor, false);
				}
			}
		}
		else if (q < HexTools.arraySize && r < HexTools.arraySize)
		{
			Color hexColor = ((!random) ? color : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
			SetColor(q, r, hexColor, false);
		}
	}

	private void CreateHexColorCircle(uint q, uint r, uint radius, float intensity, Color color, bool random)
	{
		// The walk starts at the ring corner (q - radius, r + radius). Coordinates that fall
		// outside the grid, negative ones included, are stepped over but not painted.
		int hexQ = (int)(q - radius);
		int hexR = (int)(r + radius);
		if (radius == 0)
		{
			if (hexQ >= 0 && hexQ < HexTools.arraySize && hexR >= 0 && hexR < HexTools.arraySize)
			{
				Color hexColor = ((!random) ? color : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
				SetColor((uint)hexQ, (uint)hexR, hexColor, false);
			}
			return;
		}
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < (int)radius; j++)
			{
				if (hexQ >= 0 && hexQ < HexTools.arraySize && hexR >= 0 && hexR < HexTools.arraySize)
				{
					Color hexColor = ((!random) ? color : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
					SetColor((uint)hexQ, (uint)hexR, hexColor, false);
				}
				hexQ += HexTools.neighborsQ[i];
				hexR += HexTools.neighborsR[i];
			}
		}
	}

	private void CreateHexColorCircleCheckered(uint q, uint r, uint radius, float intensity, Color color1, Color color2, bool random)
	{
		int hexQ = (int)(q - radius);
		int hexR = (int)(r + radius);
		// The colours only alternate on in-range hexes, so clipped rings keep their pattern
		// alternating along the visible part.
		bool firstColor = true;
		if (radius == 0)
		{
			if (hexQ >= 0 && hexQ < HexTools.arraySize && hexR >= 0 && hexR < HexTools.arraySize)
			{
				Color hexColor = ((!random) ? (firstColor ? color1 : color2) : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
				SetColor((uint)hexQ, (uint)hexR, hexColor, false);
				firstColor = !firstColor;
			}
			return;
		}
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < (int)radius; j++)
			{
				if (hexQ >= 0 && hexQ < HexTools.arraySize && hexR >= 0 && hexR < HexTools.arraySize)
				{
					Color hexColor = ((!random) ? (firstColor ? color1 : color2) : colors[UnityEngine.Random.Range(0, colors.Length)]) * intensity + new Color(0.5f, 0.5f, 0.5f) * (1f - intensity);
					SetColor((uint)hexQ, (uint)hexR, hexColor, false);
					firstColor = !firstColor;
				}
				hexQ += HexTools.neighborsQ[i];
				hexR += HexTools.neighborsR[i];
			}
		}
	}

	/// <summary>
	/// Ignored when the position falls outside the grid.
	/// </summary>
	public void CreateColorWave(Vector2 position, Color color, bool random, ref HexColorWaveConfig config)
	{
		Vector2 qr = HexTools.PosToQR(position);
		uint waveQ = (uint)qr.x;
		uint waveR = (uint)qr.y;
		if (waveQ < HexTools.arraySize && waveR < HexTools.arraySize)
		{
			HexColorWave wave = waves.GetNewObject();
			wave.config = config;
			wave.color = color;
			wave.passed = 0f;
			wave.intensity = 1f;
			wave.coloringWidth = config.MaxColoringWidth;
			wave.q = waveQ;
			wave.r = waveR;
			// An outer wave starts one ring beyond Width, times five for circle waves, so its
			// first shrinking step paints the outermost ring. An inner wave starts below zero, so
			// its first step paints ring zero.
			wave.lastWidth = (int)(config.InnerWave ? uint.MaxValue : (config.Width + 1)) * (config.Hex ? 1 : 5);
			wave.started = false;
			wave.random = random;
		}
	}

	private void UpdateColorWaves(float dt)
	{
		// Count is cached so that echo waves added during this pass wait until the next frame;
		// releasing decrements index and count to revisit the same slot.
		int count = waves.Count;
		int index = 0;
		while (index < count)
		{
			HexColorWave wave = waves[index];
			// The wave still animates on the frame where passed equals ActionDuration.
			if (!(wave.passed > wave.config.ActionDuration))
			{
				if (wave.config.Hex)
				{
					// An inner wave's width grows with passed; an outer wave's width is eased from
					// the remaining time, so it shrinks toward the centre.
					int width = Mathf.FloorToInt(HexTools.EasingLinear(wave.config.InnerWave ? wave.passed : (wave.config.ActionDuration - wave.passed), 0f, wave.config.Width, wave.config.ActionDuration) + 0.5f);
					if (width != wave.lastWidth)
					{
						// The number of rings crossed since the last step. Each ring sits at
						// Radius + width - i, so a jump of several rings in one frame still paints
						// every ring in between.
						int rings = ((!wave.config.InnerWave) ? (wave.lastWidth - width) : (width - wave.lastWidth));
						for (int i = 0; i < rings; i++)
						{
							CreateHexColorCircle(wave.q, wave.r, (uint)((int)wave.config.Radius + width - i), wave.intensity, wave.color, wave.random);
						}
						wave.lastWidth = width;
						// After the first step, each step that paints spends one of coloringWidth
						// on a new echo. The echo starts again from passed 0 and has no echoes of
						// its own, so it trails behind the main wave.
						if (wave.started && wave.coloringWidth > 0)
						{
							wave.coloringWidth--;
							HexColorWave echo = waves.GetNewObject();
							echo.config = wave.config;
							echo.color = wave.color;
							echo.passed = 0f;
							echo.coloringWidth = 0u;
							// The echo's intensity is taken after the decrement: with
							// MaxColoringWidth 4, echoes get 3/4, 2/4, 1/4 and 0, and the last one
							// paints plain grey.
							echo.intensity = (float)wave.coloringWidth / (float)wave.config.MaxColoringWidth;
							echo.q = wave.q;
							echo.r = wave.r;
							echo.lastWidth = (int)(wave.config.InnerWave ? uint.MaxValue : (wave.config.Width + 1)) * (wave.config.Hex ? 1 : 5);
							echo.started = false;
							echo.random = wave.random;
						}
						wave.started = true;
					}
				}
				else
				{
					// Scaled by five, so one unit of Width becomes five circle steps.
					int width = Mathf.FloorToInt(HexTools.EasingLinear(wave.config.InnerWave ? wave.passed : (wave.config.ActionDuration - wave.passed), 0f, wave.config.Width, wave.config.ActionDuration) * circleWaveMultiplier + 0.5f);
					if (width != wave.lastWidth)
					{
						int rings = ((!wave.config.InnerWave) ? (wave.lastWidth - width) : (width - wave.lastWidth));
						for (int j = 0; j < rings; j++)
						{
							// Step k of width is a circle at Radius + k/5. For example, width 7
							// draws a circle at Radius + 1.4.
							CreateColorCircle(wave.q, wave.r, wave.config.Radius + (width - j) / circleWaveMultiplier, wave.intensity, wave.color, wave.random);
						}
						wave.lastWidth = width;
						if (wave.started && wave.coloringWidth > 0)
						{
							wave.coloringWidth--;
							HexColorWave echo = waves.GetNewObject();
							echo.config = wave.config;
							echo.color = wave.color;
							echo.passed = 0f;
							echo.coloringWidth = 0u;
							echo.intensity = (float)wave.coloringWidth / (float)wave.config.MaxColoringWidth;
							echo.q = wave.q;
							echo.r = wave.r;
							echo.lastWidth = (int)(wave.config.InnerWave ? uint.MaxValue : (wave.config.Width + 1)) * 5;
							echo.started = false;
							echo.random = wave.random;
						}
						wave.started = true;
					}
				}
				wave.passed += dt;
			}
			else
			{
				// Finishing: paints up to the final width (Width for inner waves, 0 for outer
				// ones) and then releases the wave.
				if (wave.config.Hex)
				{
					int width = (wave.config.InnerWave ? ((int)wave.config.Width) : 0);
					if (width != wave.lastWidth)
					{
						int rings = ((!wave.config.InnerWave) ? (wave.lastWidth - width) : (width - wave.lastWidth));
						for (int k = 0; k < rings; k++)
						{
							CreateHexColorCircle(wave.q, wave.r, (uint)((int)wave.config.Radius + width - k), wave.intensity, wave.color, wave.random);
						}
						if (wave.started && wave.coloringWidth > 0)
						{
							wave.coloringWidth--;
							HexColorWave echo = waves.GetNewObject();
							echo.config = wave.config;
							echo.color = wave.color;
							echo.passed = 0f;
							echo.coloringWidth = 0u;
							echo.intensity = (float)wave.coloringWidth / (float)wave.config.MaxColoringWidth;
							echo.q = wave.q;
							echo.r = wave.r;
							echo.lastWidth = (int)(wave.config.InnerWave ? uint.MaxValue : (wave.config.Width + 1)) * (wave.config.Hex ? 1 : 5);
							echo.started = false;
							echo.random = wave.random;
						}
						wave.started = true;
					}
				}
				else
				{
					int width = (wave.config.InnerWave ? ((int)wave.config.Width) : 0) * 5;
					if (width != wave.lastWidth)
					{
						int rings = ((!wave.config.InnerWave) ? (wave.lastWidth - width) : (width - wave.lastWidth));
						for (int l = 0; l < rings; l++)
						{
							CreateColorCircle(wave.q, wave.r, wave.config.Radius + (width - l) / circleWaveMultiplier, wave.intensity, wave.color, wave.random);
						}
						if (wave.started && wave.coloringWidth > 0)
						{
							wave.coloringWidth--;
							HexColorWave echo = waves.GetNewObject();
							echo.config = wave.config;
							echo.color = wave.color;
							echo.passed = 0f;
							echo.coloringWidth = 0u;
							echo.intensity = (float)wave.coloringWidth / (float)wave.config.MaxColoringWidth;
							echo.q = wave.q;
							echo.r = wave.r;
							echo.lastWidth = (int)(wave.config.InnerWave ? uint.MaxValue : (wave.config.Width + 1)) * 5;
							echo.started = false;
							echo.random = wave.random;
						}
						wave.started = true;
					}
				}
				waves.Release(wave);
				index--;
				count--;
			}
			index++;
		}
	}

	public void CreateDrawingWave(Vector2 position, ref HexDrawingWaveConfig config, HexagonsDrawing drawing)
	{
		Vector2 qr = HexTools.PosToQR(position);
		uint waveQ = (uint)qr.x;
		uint waveR = (uint)qr.y;
		if (waveQ < HexTools.arraySize && waveR < HexTools.arraySize)
		{
			HexDrawingWave wave = drawingWaves.GetNewObject();
			wave.config = config;
			wave.drawing = drawing;
			wave.passed = 0f;
			wave.q = waveQ;
			wave.r = waveR;
			// Both start at -1: the first update paints ring 0, and the first match is tested
			// against Positions[0].
			wave.lastResourceIndex = -1;
			wave.lastWidth = -1;
		}
	}

	private void UpdateDrawingWaves(float dt)
	{
		int count = drawingWaves.Count;
		int index = 0;
		while (index < count)
		{
			HexDrawingWave wave = drawingWaves[index];
			if (!(wave.passed > wave.config.ActionDuration))
			{
				// Drawing waves only grow outward from the centre.
				int width = Mathf.FloorToInt(HexTools.EasingLinear(wave.passed, 0f, wave.config.Width, wave.config.ActionDuration) + 0.5f);
				if (width != wave.lastWidth)
				{
					int rings = width - wave.lastWidth;
					// Within one step, rings are visited from the widest down. The position cursor
					// is shared across them, so it keeps its place between rings and frames.
					for (int i = 0; i < rings; i++)
					{
						wave.lastResourceIndex = CreateHexDrawingCircle(wave.q, wave.r, (uint)(width - i), wave.lastResourceIndex, wave.drawing);
					}
					wave.lastWidth = width;
				}
				wave.passed += dt;
			}
			else
			{
				int width = (int)wave.config.Width;
				if (width != wave.lastWidth)
				{
					int rings = width - wave.lastWidth;
					for (int j = 0; j < rings; j++)
					{
						wave.lastResourceIndex = CreateHexDrawingCircle(wave.q, wave.r, (uint)(width - j), wave.lastResourceIndex, wave.drawing);
					}
				}
				drawingWaves.Release(wave);
				index--;
				count--;
			}
			index++;
		}
	}

	/// <summary>
	/// Walks the ring that starts at (q - radius, r) along the inner neighbour directions and
	/// returns the index of the last matched position. A hex is coloured only if the next unused
	/// entry in Positions, offset by the centre, lands on it. Otherwise the cursor stays put, so
	/// entries must be listed in walk order.
	/// </summary>
	private int CreateHexDrawingCircle(uint q, uint r, uint radius, int lastId, HexagonsDrawing drawing)
	{
		int hexQ = (int)(q - radius);
		int hexR = (int)r;
		int positionIndex = lastId;
		if (radius == 0)
		{
			if (hexQ >= 0 && hexQ < HexTools.arraySize && hexR >= 0 && hexR < HexTools.arraySize && positionIndex + 1 < drawing.Positions.Count)
			{
				positionIndex++;
				if (drawing.Positions[positionIndex].Q + q == hexQ && drawing.Positions[positionIndex].R + r == hexR)
				{
					SetColor(q, r, drawing.Positions[positionIndex].Color, false);
				}
				else
				{
					positionIndex--;
				}
			}
			return positionIndex;
		}
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < (int)radius; j++)
			{
				if (hexQ >= 0 && hexQ < HexTools.arraySize && hexR >= 0 && hexR < HexTools.arraySize && positionIndex + 1 < drawing.Positions.Count)
				{
					positionIndex++;
					if (drawing.Positions[positionIndex].Q + q == hexQ && drawing.Positions[positionIndex].R + r == hexR)
					{
						SetColor((uint)hexQ, (uint)hexR, drawing.Positions[positionIndex].Color, false);
					}
					else
					{
						positionIndex--;
					}
				}
				hexQ += HexTools.neighborsInnerQ[i];
				hexR += HexTools.neighborsInnerR[i];
			}
		}
		return positionIndex;
	}
}
