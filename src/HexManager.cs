/*
 * Keeps a fixed square grid of hexagons indexed by offset axial coordinates. It fills the grid
 * from a field layout and draws hexes through a static renderer and a dynamic renderer. Hexes from
 * the layout with E equal to zero go only to the static renderer. The others are enabled in the
 * grid and handed to the dynamic renderer. A movement manager and a color manager share the same
 * grid and dynamic renderer, and most public calls forward to one of them. Init must run before
 * any other call, because every other member uses the managers and renderers it creates.
 */
using System;
using CustomAttributes;
using VELTENOR.Entities;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-wide owner of the hex grid; every world position passed in is turned into grid q/r through
/// HexTools.PosToQR.
/// </summary>
public sealed class HexManager : SceneSingletonBehaviour<HexManager>
{
    ////////////////////////////////////////////////
    // Properties

    [Header("Assets")]
    [SerializeField] [Expand(new string[] { "type" })] private HexFieldTypeInfo field;

    /// <summary>
    /// Static hexes are added once in Init and never moved; dynamic hexes get a per-hex renderer
    /// index so the managers can move and recolor them.
    /// </summary>
    [Header("Hexagon Renderers")]
    [SerializeField] private MeshRendererInitInfo dynamicHexagonRendererInfo;
    [SerializeField] private MeshRendererInitInfo staticHexagonRendererInfo;

    /// <summary>
    /// Shown read-only in the inspector; Pause and Resume set it, and Init clears it.
    /// </summary>
    [Header("Dev")]
    [SerializeField] [ReadOnly] private bool paused = false;

    /// <summary>
    /// Per-cell state (enabled, used, renderer index, position, height) shared with the move and
    /// color managers.
    /// </summary>
    private HexagonArrayData hexes;
    private HexMoveManager moveManager;
    private HexColorManager colorManager;
    private HexFieldManager fieldManager;
    private HexDrawingManager drawingManager;
    
    private List<Vector2> targetsPos = null;

    /// <summary>
    /// Pool of live used areas; Reset drains it.
    /// </summary>
    private SimplePool<HexUsedArea> usedAreas = null;
    
    private IMeshRenderer staticHexagonRenderer = null;
    private IMeshRenderer dynamicHexagonRenderer = null;
    

    ////////////////////////////////////////////////
    // Initialization

    protected override void Init()
    {
        // Guard against a second Init, which would otherwise reallocate the grid and add every hex
        // to the renderers again.
        if (hexes.uses.IsCreated)
            return;

        fieldManager = new HexFieldManager(field.Type);
        drawingManager = new HexDrawingManager();

        // Every cell is reset so that cells not listed by the field stay disabled, with renderer
        // index -1 and height 0.
        hexes.Init(HexTools.arraySize, HexTools.arraySize);

        for (int q = 0; q < HexTools.arraySize; q++)
        {
            for (int r = 0; r < HexTools.arraySize; r++)
            {
                hexes.SetEnabled(q, r, Bool.False);
                hexes.SetUsed(q, r, Bool.False);
                hexes.SetRendererIndex(q, r, -1);
                hexes.SetPosition(q, r, Vector2.zero);
                hexes.SetHeight(q, r, 0);
            }
        }

        // Instanced rendering is used when the GPU supports it; otherwise a batching renderer is
        // used, and both sit behind IMeshRenderer.
        staticHexagonRenderer = SystemInfo.supportsInstancing ?
            new InstancingMeshRenderer(staticHexagonRendererInfo) :
            (IMeshRenderer) new BatchMeshRenderer(staticHexagonRendererInfo);

        dynamicHexagonRenderer = SystemInfo.supportsInstancing ?
            new InstancingMeshRenderer(dynamicHexagonRendererInfo) :
            (IMeshRenderer) new BatchMeshRenderer(dynamicHexagonRendererInfo);

        var positions = fieldManager.Get();
        int count = positions.Positions.Count;
        for (int i = 0; i < count; i++)
        {
            // Field coordinates are centred on zero, so arrayDelta shifts them into the array.
            // Casting to uint turns any result below zero into a huge value, so the single
            // upper-bound check below also drops cells off the low edge.
            uint q = (uint)(positions.Positions[i].Q + HexTools.arrayDelta);
            uint r = (uint)(positions.Positions[i].R + HexTools.arrayDelta);
            if (q >= HexTools.arraySize || r >= HexTools.arraySize)
                continue;

            Vector2 p = HexTools.QRtoPos(q, r);
            // Static hexes are rendered but left disabled in the grid, so moves, colors, used
            // areas and GetHexY all ignore them.
            if (positions.Positions[i].E == 0)
                staticHexagonRenderer.Add(new Vector3(p.x, 0, p.y));
            else
            {
                hexes.SetEnabled((int)q, (int)r, Bool.True);
                hexes.SetPosition((int)q, (int)r, p);
                // The index returned by the dynamic renderer is stored so the managers can later
                // update that instance.
                hexes.SetRendererIndex((int)q, (int)r, dynamicHexagonRenderer.Add(MathTools.XAY(p, 0f)));
            }
        }
        
        // The managers are built only after the grid is filled, because they receive the grid and
        // the dynamic renderer at construction.
        moveManager = new HexMoveManager(hexes, dynamicHexagonRenderer);
        colorManager = new HexColorManager(hexes, dynamicHexagonRenderer);

        targetsPos = new List<Vector2>();
        usedAreas = new SimplePool<HexUsedArea>(20);
        
        paused = false;
    }

    /// <summary>
    /// Releases the grid and drops every helper reference; afterwards every public method would hit
    /// null managers.
    /// </summary>
    private void DeInit()
    {
        if (!hexes.IsCreated)
            return;

        hexes.Dispose();
        staticHexagonRenderer = null;
        dynamicHexagonRenderer = null;
        moveManager = null;
        colorManager = null;
        targetsPos = null;
        usedAreas = null;
    }


    ////////////////////////////////////////////////
    // Updates

    private void Update()
    {
        float deltaTime = Time.deltaTime;

        // Simulation halts while paused or when the frame has zero delta time. Drawing below still
        // runs, so a paused field stays visible at its frozen heights and colors.
        if (!paused && deltaTime != 0f)
        {
            // Colors advance before movement within a frame.
            colorManager.Update(deltaTime);
            moveManager.Update(deltaTime, targetsPos);
        }
        
        staticHexagonRenderer.Draw();
        dynamicHexagonRenderer.Draw();
    }


    ////////////////////////////////////////////////
    // MonoBehaviour Overrides

    private void OnDestroy()
    {
        if (hexes.IsCreated)
            hexes.Dispose();
    }


    ////////////////////////////////////////////////
    // Functionality

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void CreateWave(Vector2 position, ref HexWaveConfig config)
    {
        moveManager.CreateWave(position, ref config);
    }

    public void CreateSectorWave(Vector2 position, ref HexSectorWaveConfig config)
    {
        moveManager.CreateSectorWave(position, ref config);
    }

    public void CreateFissure(Vector2 from, bool up)
    {
        moveManager.CreateFissure(from, up);
    }

    public void RemoveFissures()
    {
        moveManager.RemoveFissures();
    }

    public void CreateWall(Vector2 from, Vector2 to, float actionDuration, float movingDuration)
    {
        moveManager.CreateWall(from, to, actionDuration, movingDuration);
    }

    public void CreateCircleWall(Vector2 position, uint radius, float actionDuration, float movingDuration)
    {
        moveManager.CreateCircleWall(position, radius, actionDuration, movingDuration);
    }

    /// <summary>
    /// Defaults to a depth of -2 and a deadly hole.
    /// </summary>
    public void CreateHole(Vector2 position, uint radius, uint width,
        float actionDuration, float movingDuration
    )
    {
        moveManager.CreateHole(position, radius, width, -2f, actionDuration, movingDuration, true);
    }

    public void CreateHole(Vector2 position, uint radius, uint width,
        float height, float actionDuration, float movingDuration
    )
    {
        moveManager.CreateHole(position, radius, width, height, actionDuration, movingDuration, true);
    }

    public void CreateHole(Vector2 position, uint radius, uint width,
        float height, float actionDuration, float movingDuration, bool deadly
    ) =>
        moveManager.CreateHole(position, radius, width, height, actionDuration, movingDuration, deadly);
    

    public void CreateStaticHexHole(Vector2 position, uint radius, uint width, bool up,
        float movingDuration, float height)
    {
        moveManager.CreateStaticHexHole(position, radius, width, up, movingDuration, height);
    }

    public void CreateStatic(Vector2 position, float movingDuration, bool up)
    {
        moveManager.CreateStatic(position, movingDuration, up);
    }


    public void ReleaseStatics(float multiplier)
    {
        moveManager.ReleaseStatics(multiplier);
    }

    public void ReturnOne(Vector2 position, float movingDuration)
    {
        moveManager.ReturnOne(position, movingDuration);
    }

    public void CreatePit(Vector2 position, ref HexPitConfig config)
    {
        moveManager.CreatePit(position, ref config);
    }

    /// <summary>
    /// The world position is converted to q/r and cast to uint, so a position left of or below the
    /// grid wraps to a large index.
    /// </summary>
    public void SetColor(Vector2 position, Color color, bool multiply)
    {
        Vector2 qr = HexTools.PosToQR(position);
        colorManager.SetColor((uint)qr.x, (uint)qr.y, color, multiply);
    }

    public void AddBlood(Vector2 position) =>
        colorManager.AddBlood(position);

    // Setting color in range
    public void RadialColor(Vector2 position, float radius, Color color) =>   
        colorManager.RadialColor(position, radius, color);
    
    public void HexialСolor(Vector2 position, uint radius, uint width, Color color) =>
        colorManager.HexialСolor(position, radius, width, color);
    
    public void HexialColorCheckered(Vector2 position, uint radius, uint width, Color color1, Color color2) =>
        colorManager.HexialColorCheckered(position,
            radius, width, color1, color2
        );

    public void CreateColorWave(Vector2 position, Color color, bool random, ref HexColorWaveConfig config) =>
        colorManager.CreateColorWave(position, color, random, ref config);

    /// <summary>
    /// Places the drawing at (arrayDelta, arrayDelta), the array cell that field coordinate (0,0)
    /// maps to in Init.
    /// </summary>
    public void CreateDrawing(HexDrawingType drawingType) =>
        CreateDrawing(HexTools.arrayDelta, HexTools.arrayDelta, drawingManager.Get(drawingType));

    public void CreateDrawing(Vector2 position, HexDrawingType drawingType)
    {
        Vector2 qr = HexTools.PosToQR(position);
        CreateDrawing((uint)qr.x, (uint)qr.y, drawingManager.Get(drawingType));
    }

    public void CreateDrawingWave(Vector2 position, ref HexDrawingWaveConfig config, HexDrawingType drawingType) =>
        colorManager.CreateDrawingWave(position, ref config, drawingManager.Get(drawingType));

    /// <summary>
    /// Both managers are cleared first. Then used areas are removed one at a time from the front,
    /// and each removal returns the area to the pool, which lowers Count until the loop ends.
    /// </summary>
    public void Reset()
    {
        moveManager.Clear();
        colorManager.Clear();
        while (usedAreas.Count > 0)
            RemoveUsedArea(usedAreas[0]);
    }

    /// <summary>
    /// Marks an enabled hex region as used, ring by ring. Ring i starts at (q-i, r+i) and walks six
    /// sides of i cells each using the neighbour offsets, giving 6i cells. Radius 2 covers 1 + 6 +
    /// 12 = 19 cells. Cells outside the array or not enabled are skipped.
    /// </summary>
    public HexUsedArea AddUsedArea(Vector2 position, uint radius)
    {
        Vector2 qr = HexTools.PosToQR(position);
        int q = (int)qr.x;
        int r = (int)qr.y;
        for (int i = 0; i <= radius; i++)
        {
            if (i == 0)
            {
                if (q >= 0 && q < HexTools.arraySize && r >= 0 && r < HexTools.arraySize &&
                    hexes.GetEnabled(q, r) == Bool.True)
                    hexes.SetUsed(q, r, Bool.True);
            }
            else
            {
                // Start corner of ring i; each side then steps one neighbour direction i times.
                int ringQ = q - i;
                int ringR = r + i;
                for (int side = 0; side < 6; side++)
                {
                    for (int cell = 0; cell < i; cell++)
                    {
                        if (ringQ >= 0 && ringQ < HexTools.arraySize && ringR >= 0 && ringR < HexTools.arraySize &&
                            hexes.GetEnabled(ringQ, ringR) == Bool.True)
                            hexes.SetUsed(ringQ, ringR, Bool.True);
                        
                        ringQ += HexTools.neighborsQ[side];
                        ringR += HexTools.neighborsR[side];
                    }
                }
            }
        }

        // Centre and radius are stored so RemoveUsedArea can replay the same walk. A negative q or
        // r wraps in the uint fields and comes back unchanged when cast to int.
        var area = usedAreas.GetNewObject();
        area.q = (uint)q;
        area.r = (uint)r;
        area.radius = radius;
        return area;
    }

    /// <summary>
    /// Clears the used flag over the same rings AddUsedArea marked, then returns the area to the
    /// pool. The flag is not counted, so cells shared with another live area are cleared too.
    /// </summary>
    public void RemoveUsedArea(HexUsedArea usedArea)
    {
        if (usedArea == null)
            return;
        
        int q = (int)usedArea.q;
        int r = (int)usedArea.r;
        for (int i = 0; i <= usedArea.radius; i++)
        {
            if (i == 0)
            {
                if (q >= 0 && q < HexTools.arraySize && r >= 0 && r < HexTools.arraySize &&
                    hexes.GetEnabled(q, r) == Bool.True)
                    hexes.SetUsed(q, r, Bool.False);
            }
            else
            {
                int ringQ = q - i;
                int ringR = r + i;
                for (int side = 0; side < 6; side++)
                {
                    for (int cell = 0; cell < i; cell++)
                    {
                        if (ringQ >= 0 && ringQ < HexTools.arraySize && ringR >= 0 && ringR < HexTools.arraySize &&
                                hexes.GetEnabled(ringQ, ringR) == Bool.True)
                            hexes.SetUsed(ringQ, ringR, Bool.False);
                        
                        ringQ += HexTools.neighborsQ[side];
                        ringR += HexTools.neighborsR[side];
                    }
                }
            }
        }

        // After release the pool may hand this object out again, so callers should drop their
        // reference.
        usedAreas.Release(usedArea);
    }

    /// <summary>
    /// Returns the current height of the hex under a world position. The result is 0 outside the
    /// array and for disabled hexes, which includes static ones.
    /// </summary>
    public float GetHexY(Vector2 position)
    {
        Vector2 qr = HexTools.PosToQR(position);
        return (qr.x >= 0 && qr.y >= 0 && qr.x < HexTools.arraySize && qr.y < HexTools.arraySize
                && hexes.GetEnabled((int)qr.x, (int)qr.y) == Bool.True
            ) 
            ? hexes.GetHeight((int)qr.x, (int)qr.y) 
            : 0;
    }

    /// <summary>
    /// Gives the caller the grid data directly, without bounds or lifetime checks. It is only
    /// meaningful while the grid is created.
    /// </summary>
    public void GetHexesDataArraysUnsafe(out HexagonArrayData hexes)
    {
        hexes = this.hexes;
    }
    

    ////////////////////////////////////////////////
    // Helpers

    private void CreateDrawing(uint initQ, uint initR, HexagonsDrawing hexDrawing)
    {
        // The drawing's overall height scales each cell's own height, and its sign picks the
        // direction. For example, height -2 with a cell height of 0.5 gives -1, with up set to
        // false.
        float height = hexDrawing.Height;
        float movingDuration = hexDrawing.MovingDuration;
        float actionDuration = hexDrawing.ActionDuration;
        bool up = height >= 0;
        foreach (var pos in hexDrawing.Positions)
        {
            // Cell offsets are added to the origin in uint; results past the array, including
            // wrapped negatives, are skipped.
            uint q = (uint)(pos.Q + initQ);
            uint r = (uint)(pos.R + initR);
            if (q >= HexTools.arraySize || r >= HexTools.arraySize)
                continue;
            
            // Each drawn cell is moved and then given the cell's color, replacing the previous
            // color rather than multiplying it.
            moveManager.AffectOne(q, r, up, pos.Height * height, actionDuration, movingDuration, true);
            colorManager.SetColor(q, r, pos.Color, false);
        }
    }
}
