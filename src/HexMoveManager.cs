/*
 * Moves the hexagonal floor cells up and down. The public calls (waves, sector waves, fissures,
 * walls, holes, pits and statics) turn world positions into grid cells and pass each cell to
 * AffectOne, which keeps one movement record per cell. Waves, sector waves and fissures live in
 * pools and emit more cells over time inside Update. Update then advances every record through its
 * state machine, adds or removes obstacles and damage by height, sends heights to the renderer,
 * and finally drops finished records. The Entity grid maps a cell to its record, so a later call
 * on a busy cell replaces that record and starts the new motion from the cell's current height.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using VELTENOR.Entities;

public sealed class HexMoveManager {
    /// <summary>
    /// Upper bound on fissure step attempts. A step counts whether or not it lands on a cell, so a
    /// fissure is released after 100 attempts.
    /// </summary>
    private const int fissureSize = 100;
    private const float fissureHeightUp = 2f;
    /// <summary>
    /// A sinking fissure uses the mirrored height, -2.
    /// </summary>
    private const float fissureHeightDown = -fissureHeightUp;
    private const float fissureActionDuration = 6f;
    /// <summary>
    /// Evaluates to 1, so each fissure cell eases in over one second, holds for
    /// fissureActionDuration (6 seconds) and then eases back.
    /// </summary>
    private const float fissureMovingDuration = fissureActionDuration / fissureActionDuration;
    /// <summary>
    /// Minimum time between fissure steps. passed is reset only when a step lands on a cell, so a
    /// blocked step is retried on the next update.
    /// </summary>
    private const float fissureSpawningDelta = 0.05f;
    /// <summary>
    /// A cell counts as raised or sunk once its height passes a quarter of DungeonManager.height in
    /// either direction, and UpdateObstacles gives it obstacles from then on.
    /// </summary>
    private const float obstacleAppearanceHeight = DungeonManager.height / 4f;
    /// <summary>
    /// A deadly cell deals killing damage only while the size of its height lies between a quarter
    /// and this half height.
    /// </summary>
    private const float deadlyDisappearanceHeight = DungeonManager.height / 2f;

    /// <summary>
    /// Pooled state of a running ring wave: the centre cell, the elapsed time, and the last width
    /// emitted, so a ring is issued again only when the width changes.
    /// </summary>
    private class HexWave {
        public HexWaveConfig config;
        public float passed;
        public uint q, r;
        public int lastWidth;
    }

    /// <summary>
    /// Sector-wave counterpart of HexWave. The centre is kept as a signed int, and bounds are
    /// tested per sample in CreateSector.
    /// </summary>
    private class HexSectorWave {
        public HexSectorWaveConfig config;
        public float passed;
        public int q, r;
        public int lastWidth;
    }

    /// <summary>
    /// A fissure is a random walk. lastQ and lastR mark its current tip, dirFrom to dirTo bounds
    /// the directions it may step in, and size counts its step attempts.
    /// </summary>
    private class HexFissure {
        public uint lastQ, lastR;
        public uint dirFrom, dirTo;
        public uint size;
        public float passed;
        public bool up;
    }

    /// <summary>
    /// Damage target shared by every projectile obstacle. It reports Health 0 yet IsAlive true,
    /// Kill does nothing, and TakeDamage never changes state: it only spawns the projectile's hit
    /// effect and plays its concrete hit sound at the impact point, raised to the hit height.
    /// Damage with ProjectileType.None produces nothing.
    /// </summary>
    class HexagonCreature: ICreature {
        public float Health => 0f;
        public bool IsAlive => true;
        public void Kill() {}

        public void TakeDamage(ref DamageData damageData) {
            if (damageData.projectileType != ProjectileType.None) {
				var projectileConfig = SceneSingletonBehaviour<ProjectilesManager>.Instance.GetProjectileConfig(damageData.projectileType);
				var effectPos = MathTools.XAY(damageData.position, damageData.height);
				SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(projectileConfig.HitEffect).transform.localPosition = effectPos;
				var sound = projectileConfig.GetHitAudioClip(MaterialSound.Concrete);
				SceneSingletonBehaviour<AudioManager>.Instance.PlaySoundAtPoint(sound, effectPos);
			}
        }
    }

    /// <summary>
    /// Grid data that every update reads and writes: the enabled and used flags, heights,
    /// positions, renderer indexes and obstacles.
    /// </summary>
    private readonly HexagonArrayData hexes;
    private readonly IMeshRenderer renderer;
    /// <summary>
    /// Pools of running effects. Each is advanced, and released from, in its matching Update
    /// method.
    /// </summary>
    private readonly SimplePool<HexWave> waves;
    private readonly SimplePool<HexSectorWave> sectorWaves;
    private readonly SimplePool<HexFissure> fissures;

    /// <summary>
    /// One movement record. Each phase eases the height from fromY by deltaY over duration seconds,
    /// with passed counting the time spent in that phase. actionDuration is the hold length,
    /// movingDuration is the ease length, and nextState is entered when the phase ends.
    /// </summary>
    private struct HexMoving {
        public uint q, r;
        public float duration, actionDuration, movingDuration;
        public float fromY, deltaY, passed;
        public HexState nextState;
        public Bool deadly;
	}
    /// <summary>
    /// Transitions in UpdateMovement: Up and Down hold, then ReturnUp and ReturnDown ease back to
    /// 0, then Finished removes the record. MovingUp and MovingDown lead into Up and Down. StaticUp
    /// and StaticDown repeat until ReleaseStatics ends them.
    /// </summary>
    private enum HexState { Finished, Up, Down, MovingDown, MovingUp, ReturnUp, ReturnDown, StaticUp, StaticDown }

    /// <summary>
    /// Dense store of records, one per moving cell. UpdateMovement, UpdateObstacles,
    /// UpdatePositions and ReleaseStatics all iterate it directly.
    /// </summary>
    private readonly ComponentDataManagedArray<HexMoving> hexMovingsArray;
    private readonly EntityArray hexMovingsEntities;
    /// <summary>
    /// Per-cell handle indexed [q, r]. An id equal to Entity.EmptyId means the cell has no record;
    /// any other id addresses its record in hexMovingsArray.
    /// </summary>
    private readonly Entity[,] hexMovings;
    /// <summary>
    /// Records that reached the end of a Finished phase in this update. UpdatePositions destroys
    /// them after their final height has been rendered.
    /// </summary>
    private readonly List<HexMoving> finishedHexMovings;

    private HexagonCreature hexagonCreature;

    /// <summary>
    /// Sizes every store for the whole 81 × 81 grid (6561 record slots) and fills the handle grid
    /// before any AffectOne call reads it.
    /// </summary>
    public HexMoveManager(HexagonArrayData hexes, IMeshRenderer renderer) {
        this.hexes = hexes;
        this.renderer = renderer;

        var hexArraySize = HexTools.arraySize * HexTools.arraySize;
        hexMovingsArray = new ComponentDataManagedArray<HexMoving>(hexArraySize);
        hexMovingsEntities = new EntityArray(hexArraySize);

        hexMovings = new Entity[HexTools.arraySize, HexTools.arraySize];
        finishedHexMovings = new List<HexMoving>(HexTools.arraySize * 2);

        waves = new SimplePool<HexWave>(1);
        sectorWaves = new SimplePool<HexSectorWave>(1);
        fissures = new SimplePool<HexFissure>(1);

        hexagonCreature = new HexagonCreature();

        for (int q = 0; q < HexTools.arraySize; q++) {
            for (int r = 0; r < HexTools.arraySize; r++) {
                hexMovings[q, r] = new Entity();
			}
        }
    }

    /// <summary>
    /// Drops all effects and records and puts every enabled cell back at height 0. Obstacles are
    /// removed only from cells whose handle holds a record id.
    /// </summary>
    public void Clear() {
        finishedHexMovings.Clear();
        waves.ReleaseAll();
        sectorWaves.ReleaseAll();
        fissures.ReleaseAll();

        for (int q = 0; q < HexTools.arraySize; q++) {
            for (int r = 0; r < HexTools.arraySize; r++) {
                if (hexes.GetEnabled(q, r) == Bool.True) {
                    if (hexMovings[q, r].id != Entity.EmptyId) {
                        if (hexes.HasObstacle(q, r)) hexes.RemoveObstacle(q, r);
                        if (hexes.HasProjectileObstacle(q, r)) hexes.RemoveProjectileObstacle(q, r);
                    }

                    // The renderer is moved here at once, because UpdatePositions only visits
                    // cells that have records, and those are cleared below.
                    if (hexes.GetHeight(q, r) != 0f) {
                        hexes.SetHeight(q, r, 0f);
                        renderer.SetPosition(hexes.GetRendererIndex(q, r), MathTools.XAY(hexes.GetPosition(q, r), 0f));
                    }
                }
            }
        }

        hexMovingsArray.Clear();
        hexMovingsEntities.Clear();
	}

    /// <summary>
    /// Entry point for every effect. It builds a record whose first phase eases the cell from its
    /// current height to height over movingDuration; nextState takes over after that. Disabled
    /// cells and cells marked used are left alone.
    /// </summary>
    private void AffectOne(uint q, uint r, HexState nextState, float height, float actionDuration, float movingDuration, bool deadly) {
        if (hexes.GetEnabled((int)q, (int)r) == Bool.True && hexes.GetUsed((int)q, (int)r) == Bool.False) {
            HexMoving hexMoving = new HexMoving {
                q = q, r = r,
                duration = movingDuration,
                actionDuration = actionDuration,
                movingDuration = movingDuration,
                fromY = hexes.GetHeight((int)q, (int)r),
                passed = 0f
            };
            // Heights are absolute. A cell at 1.5 told to reach 2 gets deltaY 0.5, so re-targeting
            // a moving cell continues from where it is.
            hexMoving.deltaY = height - hexMoving.fromY;
            hexMoving.nextState = nextState;
            hexMoving.deadly = deadly ? Bool.True : Bool.False;

            var entity = hexMovings[q, r];
            // A cell whose handle holds the empty id gets a new record; otherwise its record is
            // replaced and the phase restarts with passed at 0.
            if (entity.id == Entity.EmptyId) {
                hexMovingsArray.CreateData(ref hexMoving);
                hexMovingsEntities.CreateEntity(entity);
            } else hexMovingsArray.ChangeData(entity.id, ref hexMoving);
		}
	}

    /// <summary>
    /// Advances every record by dt and writes the eased height into hexes. When a phase ends, it
    /// sets up the next phase from nextState, using the reached height as fromY so motion stays
    /// continuous.
    /// </summary>
    private void UpdateMovement(float dt) {
        // Complete blocks until the jobs tracked by this handle have finished, so heights are
        // written only after them.
        SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

        // HexMoving is a struct: each record is copied out, changed, and written back at the end
        // of the loop.
        hexMovingsArray.GetDataArray(out HexMoving[] hexMovings, out int size);
        for (int it = 0; it < size; it++) {
            HexMoving hexMoving = hexMovings[it];

            hexMoving.passed += dt;

            // EasingUp returns exactly fromY + deltaY once passed reaches duration, so each phase
            // ends on its target height.
            var height = HexTools.EasingUp(hexMoving.passed, hexMoving.fromY, hexMoving.deltaY, hexMoving.duration);
            hexes.SetHeight((int)hexMoving.q, (int)hexMoving.r, height);

            if (hexMoving.passed > hexMoving.duration) {
                switch (hexMoving.nextState) {
                    case HexState.Finished: {
                        // Finished records stay in the array until UpdatePositions destroys them
                        // later in the same Update.
                        finishedHexMovings.Add(hexMoving);
                    } break;
                    // After the hold, the cell eases back to 0 over movingDuration. The Up and
                    // Down paths share this branch, so the direction comes only from the sign of
                    // the height passed to AffectOne.
                    case HexState.ReturnUp:
                    case HexState.ReturnDown: {
                        hexMoving.nextState = HexState.Finished;
                        hexMoving.passed = 0f;
                        hexMoving.duration = hexMoving.movingDuration;
                        hexMoving.fromY = height;
                        hexMoving.deltaY = -height;
                    } break;
                    // Down and Up differ only in the next state: both hold the reached height
                    // (deltaY 0) for actionDuration. With actionDuration 0, the hold ends on the
                    // next update.
                    case HexState.Down: {
                        hexMoving.nextState = HexState.ReturnDown;
                        hexMoving.passed = 0f;
                        hexMoving.duration = hexMoving.actionDuration;
                        hexMoving.fromY = height;
                        hexMoving.deltaY = 0f;
                    } break;
                    case HexState.Up: {
                        hexMoving.nextState = HexState.ReturnUp;
                        hexMoving.passed = 0f;
                        hexMoving.duration = hexMoving.actionDuration;
                        hexMoving.fromY = height;
                        hexMoving.deltaY = 0f;
                    } break;
                    // MovingDown and MovingUp ignore the current height and ease from 0 to the
                    // full DungeonManager.height (negative for down) over one second, then hold as
                    // Down or Up.
                    case HexState.MovingDown: {
                        hexMoving.nextState = HexState.Down;
                        hexMoving.passed = 0f;
                        hexMoving.duration = 1f;
                        hexMoving.fromY = 0f;
                        hexMoving.deltaY = -DungeonManager.height;
                    } break;
                    case HexState.MovingUp: {
                        hexMoving.nextState = HexState.Up;
                        hexMoving.passed = 0f;
                        hexMoving.duration = 1f;
                        hexMoving.fromY = 0f;
                        hexMoving.deltaY = DungeonManager.height;
                    } break;
                    // Static states re-arm themselves every actionDuration and hold the height
                    // until ReleaseStatics switches them to Finished.
                    case HexState.StaticDown: {
                        hexMoving.nextState = HexState.StaticDown;
                        hexMoving.passed = 0f;
                        hexMoving.duration = hexMoving.actionDuration;
                        hexMoving.fromY = height;
                        hexMoving.deltaY = 0f;
                    } break;
                    case HexState.StaticUp: {
                        hexMoving.nextState = HexState.StaticUp;
                        hexMoving.passed = 0f;
                        hexMoving.duration = hexMoving.actionDuration;
                        hexMoving.fromY = height;
                        hexMoving.deltaY = 0f;
                    } break;
                }
			}

            hexMovings[it] = hexMoving;
        }
	}

    /// <summary>
    /// Public form of AffectOne: up picks rise or sink, the cell holds for actionDuration, and then
    /// it returns to 0.
    /// </summary>
    public void AffectOne(uint q, uint r, bool up, float height, float actionDuration, float movingDuration, bool deadly) {
        AffectOne(q, r, up ? HexState.Up : HexState.Down, height, actionDuration, movingDuration, deadly);
    }

    /// <summary>
    /// Eases the cell under position back to 0 over movingDuration, after which its record is
    /// dropped. Positions outside the grid are ignored.
    /// </summary>
    public void ReturnOne(Vector2 position, float movingDuration) {
        var pos = HexTools.PosToQR(position);
        var q = (uint)pos.x;
        var r = (uint)pos.y;
        if (q < HexTools.arraySize && r < HexTools.arraySize) AffectOne(q, r, HexState.Finished, 0f, 0f, movingDuration, false);
    }

    /// <summary>
    /// The order matters. Effects emit new records first, UpdateMovement moves every record,
    /// UpdateObstacles reads the new heights, and UpdatePositions renders them before destroying
    /// finished records.
    /// </summary>
    public void Update(float dt, List<Vector2> targetsPos) {
        UpdateWaves(dt);
        UpdateSectorWaves(dt);
        UpdateFissures(dt, targetsPos);

        UpdateMovement(dt);
        UpdateObstacles();
        UpdatePositions();
	}

    private void UpdatePositions() {
        hexMovingsArray.GetDataArray(out HexMoving[] hexMovings, out int size);
        for (int it = 0; it < size; it++) {
            var moving = hexMovings[it];
            // Flat index into the hexes arrays, row-major by q. For example, cell (2, 3) gives 2 ×
            // 81 + 3 = 165.
            var ind = (int)moving.q * HexTools.arraySize + (int)moving.r;
            renderer.SetPosition(hexes.rendererIndexes[ind], MathTools.XAY(hexes.positions[ind], hexes.heights[ind]));
		}

        if (finishedHexMovings.Count > 0) {
            // This runs after the render pass above, so a finished cell's final height is drawn
            // before its record and entity are destroyed.
            for (int it = finishedHexMovings.Count - 1; it >= 0; it--) {
                var hexEntity = this.hexMovings[finishedHexMovings[it].q, finishedHexMovings[it].r];
                hexMovingsArray.DestroyData(hexEntity.id);
                hexMovingsEntities.DestroyEntity(hexEntity);
            }

            finishedHexMovings.Clear();
        }
	}

    /// <summary>
    /// Turns heights into collision. Because it runs after UpdateMovement, a Finished record
    /// returning to 0 falls inside the ± quarter band here and loses both obstacles before the
    /// record is destroyed.
    /// </summary>
    private void UpdateObstacles() {
        hexMovingsArray.GetDataArray(out HexMoving[] hexMovings, out int size);
        for (int it = 0; it < size; it++) {
            var moving = hexMovings[it];
            var height = hexes.GetHeight((int)moving.q, (int)moving.r);

            // Above a quarter height, a cell blocks both movement and projectiles. A deadly cell
            // also kills while it is still below half height.
            if (height > obstacleAppearanceHeight) {
                if (!hexes.HasObstacle((int)moving.q, (int)moving.r))
                    hexes.CreateObstacle((int)moving.q, (int)moving.r, HexTools.hexRadius);
                if (!hexes.HasProjectileObstacle((int)moving.q, (int)moving.r))
                    hexes.CreateProjectileObstacle((int)moving.q, (int)moving.r, HexTools.hexRadius, hexagonCreature);

                if (moving.deadly == Bool.True && height < deadlyDisappearanceHeight)
                    hexes.AddDamage((int)moving.q, (int)moving.r, HexTools.hexRadius, Tools.killingDamage);
			} else {
                if (hexes.HasProjectileObstacle((int)moving.q, (int)moving.r))
                    hexes.RemoveProjectileObstacle((int)moving.q, (int)moving.r);

                // A cell sunk below minus a quarter height blocks movement but not projectiles,
                // and a deadly one kills until it passes minus half height. Cells within ± a
                // quarter height have both obstacles removed.
                if (height < -obstacleAppearanceHeight) {
                    if (!hexes.HasObstacle((int)moving.q, (int)moving.r))
                        hexes.CreateObstacle((int)moving.q, (int)moving.r, HexTools.hexRadius);

                    if (moving.deadly == Bool.True && height > -deadlyDisappearanceHeight)
                        hexes.AddDamage((int)moving.q, (int)moving.r, HexTools.hexRadius, Tools.killingDamage);
                } else if (hexes.HasObstacle((int)moving.q, (int)moving.r)) {
                    hexes.RemoveObstacle((int)moving.q, (int)moving.r);
                }
            }
        }
    }

    /// <summary>
    /// Starts a pooled ring wave at the cell under position; centres outside the grid start
    /// nothing. lastWidth -1 makes the first update always emit a ring.
    /// </summary>
    public void CreateWave(Vector2 position, ref HexWaveConfig config) {
        var pos = HexTools.PosToQR(position);
        var q = (uint)pos.x;
        var r = (uint)pos.y;

        if (q < HexTools.arraySize && r < HexTools.arraySize) {
            var wave = waves.GetNewObject();
            wave.config = config;
            wave.passed = 0f;
            wave.q = q;
            wave.r = r;
            wave.lastWidth = -1;
        }
    }

    /// <summary>
    /// Affects the ring of cells exactly radius hex steps from (q, r): 6 × radius cells, or just
    /// the centre when radius is 0. Cells off the grid are skipped.
    /// </summary>
    private void CreateHexCircle(uint q, uint r, uint radius, float actionDuration, float movingDuration, bool up, float height, bool deadly) {
        // The walk starts at the corner radius steps along (-1, +1). The uint subtraction wraps
        // when radius exceeds q, and the int cast turns it back into a negative number: q 1 with
        // radius 3 gives -2, which the bounds test rejects.
        int sq = (int)(q - radius), sr = (int)(r + radius);
        if (radius == 0u) {
            if (sq >= 0 && sq < HexTools.arraySize && sr >= 0 && sr < HexTools.arraySize)
                AffectOne((uint)sq, (uint)sr, up ? HexState.Up : HexState.Down, height, actionDuration, movingDuration, deadly);
		} else {
            // Each side takes radius steps along one neighbour offset, and the six sides close the
            // loop. For radius 1 from (40, 40), the cells are (39, 41), (40, 41), (41, 40), (41,
            // 39), (40, 39) and (39, 40).
            for (var side = 0; side < 6; side++) {
                for (var cell = 0; cell < radius; cell++) {
                    if (sq >= 0 && sq < HexTools.arraySize && sr >= 0 && sr < HexTools.arraySize)
                        AffectOne((uint)sq, (uint)sr, up ? HexState.Up : HexState.Down, height, actionDuration, movingDuration, deadly);

                    sq += HexTools.neighborsQ[side];
                    sr += HexTools.neighborsR[side];
                }
            }
        }
	}

    /// <summary>
    /// Same ring walk as CreateHexCircle, but the cells enter StaticUp or StaticDown with a
    /// one-second re-arm period and are always deadly.
    /// </summary>
    private void CreateStaticHexCircle(uint q, uint r, uint radius, float movingDuration, bool up, float height) {
        int sq = (int)(q - radius), sr = (int)(r + radius);
        if (radius == 0u) {
            if (sq >= 0 && sq < HexTools.arraySize && sr >= 0 && sr < HexTools.arraySize)
                AffectOne((uint)sq, (uint)sr, up ? HexState.StaticUp : HexState.StaticDown, height, 1f, movingDuration, true);
		} else {
            for (var side = 0; side < 6; side++) {
                for (var cell = 0; cell < radius; cell++) {
                    if (sq >= 0 && sq < HexTools.arraySize && sr >= 0 && sr < HexTools.arraySize)
                        AffectOne((uint)sq, (uint)sr, up ? HexState.StaticUp : HexState.StaticDown, height, 1f, movingDuration, true);

                    sq += HexTools.neighborsQ[side];
                    sr += HexTools.neighborsR[side];
                }
            }
        }
	}

    /// <summary>
    /// World-space ring. It samples points evenly around the centre cell's position and affects
    /// each cell they land on; a cell hit by several samples is simply re-targeted.
    /// </summary>
    private void CreateCircle(uint q, uint r, float radius, float actionDuration, float movingDuration, bool up, float height, bool deadly) {
        if (q < HexTools.arraySize * 2 && r < HexTools.arraySize * 2) {
            var pos = HexTools.QRtoPos(q, r);
            // The sample count uses the truncated radius: 2.6 gives 16 samples, τ/16 apart, and
            // any radius below 1 gives none.
            var itmax = (int)radius * 8;
            if (itmax > 0) {
                var step = MathF.Tau / itmax;

                for (int it = 0; it < itmax; it++) {
                    float angle = step * it;
                    var newPos = HexTools.PosToQR(new Vector2(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius) + pos);
                    uint it_q = (uint)newPos.x, it_r = (uint)newPos.y;
                    if (it_q < HexTools.arraySize && it_r < HexTools.arraySize) {
                        AffectOne(it_q, it_r, up ? HexState.Up : HexState.Down, height, actionDuration, movingDuration, deadly);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Each running wave emits a new ring whenever its rounded width changes, with the height
    /// ramping over ActionDuration. Rings use actionDuration 0, so each cell rises over
    /// MovingDuration and then starts straight back down.
    /// </summary>
    private void UpdateWaves(float dt) {
        int size = waves.Count;
        for (int it = 0; it < size; it++) {
            var wave = waves[it];

            if (wave.passed <= wave.config.ActionDuration) {
                if (wave.config.Hex) {
                    // Example: with ActionDuration 2, Width 4 and passed 1, EasingLinear gives 2,
                    // so the ring sits at Radius + 2. InnerWave grows the width from 0 to Width,
                    // otherwise it shrinks from Width to 0. InnerHeight makes the height fall from
                    // full to 0, otherwise it rises.
                    var width = (uint)Mathf.FloorToInt(HexTools.EasingLinear(wave.config.InnerWave ? wave.passed : wave.config.ActionDuration - wave.passed,
                        0f, wave.config.Width, wave.config.ActionDuration) + 0.5f);
                    if (width != wave.lastWidth) {
                        wave.lastWidth = (int)width;
                        CreateHexCircle(wave.q, wave.r, wave.config.Radius + width, 0f, wave.config.MovingDuration, true,
                            wave.config.Height * (wave.config.InnerHeight ? wave.config.ActionDuration - wave.passed : wave.passed) / wave.config.ActionDuration, wave.config.Deadly);
					}
				} else {
                    // Circle waves track width in fifths. With the same numbers, 2 × 5 + 0.5
                    // floors to 10 and the radius becomes Radius + 10 / 5, so finer width changes
                    // each trigger a new ring.
                    var width = (uint)Mathf.FloorToInt(HexTools.EasingLinear(wave.config.InnerWave ? wave.passed : wave.config.ActionDuration - wave.passed,
                        0f, wave.config.Width, wave.config.ActionDuration) * 5 + 0.5f);
                    if (width != wave.lastWidth) {
                        wave.lastWidth = (int)width;
                        CreateCircle(wave.q, wave.r, wave.config.Radius + width / 5f, 0f, wave.config.MovingDuration, true,
                            wave.config.Height * (wave.config.InnerHeight ? wave.config.ActionDuration - wave.passed : wave.passed) / wave.config.ActionDuration, wave.config.Deadly);
					}
				}

                wave.passed += dt;
            } else {
                waves.Release(wave);
                // Stepping it and size back makes the loop read slot it again after the release
                // and stop at the reduced count.
                it--; size--;
            }
		}
	}

    /// <summary>
    /// Starts a pooled sector wave at the cell under position. lastWidth -1 forces a ring on the
    /// first update.
    /// </summary>
    public void CreateSectorWave(Vector2 position, ref HexSectorWaveConfig config) {
        var pos = HexTools.PosToQR(position);
        var q = (int)pos.x;
        var r = (int)pos.y;

        var wave = sectorWaves.GetNewObject();
        wave.config = config;
        wave.passed = 0f;
        wave.q = q;
        wave.r = r;
        wave.lastWidth = -1;
    }

    /// <summary>
    /// Like the circle branch of UpdateWaves, except the width always grows from 0 to Width and the
    /// height always falls from full Height to 0 over ActionDuration.
    /// </summary>
    private void UpdateSectorWaves(float dt) {
        int size = sectorWaves.Count;
        for (int it = 0; it < size; it++) {
            var wave = sectorWaves[it];

            if (wave.passed <= wave.config.ActionDuration) {
                var width = Mathf.FloorToInt(HexTools.EasingLinear(wave.passed, 0f, wave.config.Width, wave.config.ActionDuration) * 5 + 0.5f);
                if (width != wave.lastWidth) {
                    wave.lastWidth = width;
                    CreateSector(wave.config.Direction, wave.config.Sector, wave.q, wave.r, wave.config.Radius + width / 5f, 0f, wave.config.MovingDuration, true,
                        wave.config.Height * (wave.config.ActionDuration - wave.passed) / wave.config.ActionDuration, wave.config.Soft, wave.config.Deadly);
				}

                wave.passed += dt;
            } else {
                sectorWaves.Release(wave);
                it--; size--;
            }
		}
    }

    /// <summary>
    /// Arc version of CreateCircle: only samples within sector radians around direction are used,
    /// and with soft set the height tapers toward the ends of the arc.
    /// </summary>
    private void CreateSector(Vector2 direction, float sector, int q, int r, float radius, float actionDuration, float movingDuration, bool up, float height, bool soft, bool deadly) {
        if (q < HexTools.arraySize * 2 && r < HexTools.arraySize * 2) {
            var pos = HexTools.QRtoPos((uint)q, (uint)r);
            var itmax = (int)radius * 8;
            if (itmax > 0) {
                var step = MathF.Tau / itmax;
                // Example: radius 3 gives 24 samples, 15° apart. A sector of π/2 gives itend 6, so
                // it runs from -3 to 2 (six samples), inverseIt is 3, and the soft heights at it
                // 0, 2 and -3 are 1, 5/9 and 0 times height.
                var itend = Mathf.Floor(sector / step);
                // Points are built as (sin a, cos a), so an angle of atan2(x, y) points along
                // direction; subtracting angleShift adds that angle to every sample.
                var angleShift = -Mathf.Atan2(direction.x, direction.y);
                var endSample = (int)(itend / 2f);
                var firstSample = -endSample;
                var inverseIt = (endSample - firstSample) / 2f;

                for (int it = firstSample; it < endSample; it++) {
                    float angle = step * it - angleShift;
                    var newPos = HexTools.PosToQR(new Vector2(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius) + pos);
                    uint it_q = (uint)newPos.x, it_r = (uint)newPos.y;
                    if (it_q < HexTools.arraySize && it_r < HexTools.arraySize) {
                        // Soft sectors fall off quadratically toward the edges. inverseIt equals
                        // endSample, so the middle sample gets the full height and the edge samples
                        // get close to 0.
                        var mult = soft ? height * (1f - Mathf.Pow(Mathf.Abs(it) / inverseIt, 2f)) : height;
                        AffectOne(it_q, it_r, up ? HexState.Up : HexState.Down, mult, actionDuration, movingDuration, deadly);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts a fissure at the cell under position, raising or sinking that cell at once by 2 and
    /// making it deadly. Later steps come from UpdateFissures.
    /// </summary>
    public void CreateFissure(Vector2 from, bool up) {
        var itpos = HexTools.PosToQR(from);
        var q = (uint)itpos.x;
        var r = (uint)itpos.y;
        if (q < HexTools.arraySize && r < HexTools.arraySize) {
            var fissure = fissures.GetNewObject();

            fissure.lastQ = q;
            fissure.lastR = r;
            // A random start direction from 0 to 5. dirTo, three past it, bounds the draws for
            // each step: dirFrom 4 gives draws from 4 up to 7, which UpdateFissures wraps to 4, 5,
            // 0 and 1.
            fissure.dirFrom = (uint)UnityEngine.Random.Range(0, 6);
            fissure.dirTo = fissure.dirFrom + 3;

            fissure.passed = 0f;
            fissure.size = 0u;
            fissure.up = up;

            AffectOne(q, r, up ? HexState.Up : HexState.Down, up ? fissureHeightUp : fissureHeightDown, fissureActionDuration, fissureMovingDuration, true);
        }
    }

    public void RemoveFissures() {
        fissures.ReleaseAll();
    }

    /// <summary>
    /// Each fissure takes at most one step per update, once fissureSpawningDelta has passed since
    /// its last landed step, moving its tip to a randomly chosen neighbour.
    /// </summary>
    private void UpdateFissures(float dt, List<Vector2> targetsPos) {
        int size = fissures.Count;
        for (int it = 0; it < size; it++) {
            var fissure = fissures[it];
            fissure.passed += dt;

            if (fissure.size >= fissureSize) {
                fissures.Release(fissure);
                it--; size--;
            } else if (fissure.passed > fissureSpawningDelta) {
                // The draw is truncated to uint, and values above 5 wrap by subtracting 6 so they
                // index the six neighbour offsets.
                uint random = (uint)UnityEngine.Random.Range(fissure.dirFrom, fissure.dirTo);
                var dir = random > 5 ? random - 6 : random;
                int nextQ = (int)fissure.lastQ + HexTools.neighborsQ[dir];
                int nextR = (int)fissure.lastR + HexTools.neighborsR[dir];
                var skip = false;

                // A step onto a cell that holds any target is skipped, so the fissure leaves the
                // ground directly under a target alone.
                for (int targetCount = targetsPos.Count, targetIndex = 0; targetIndex < targetCount; targetIndex++) {
                    var pos = HexTools.PosToQR(targetsPos[targetIndex]);
                    if (nextQ == (int)pos.x && nextR == (int)pos.y) {
                        skip = true;
                        break;
                    }
                }

                // Counted even when the step is skipped or leaves the grid. Such steps leave
                // passed unreset, so the next update retries from the same tip.
                fissure.size++;

                if (nextQ >= 0 && nextQ < HexTools.arraySize && nextR >= 0 && nextR < HexTools.arraySize && !skip) {
                    fissure.lastQ = (uint)nextQ;
                    fissure.lastR = (uint)nextR;
                    fissure.passed = 0f;
                    AffectOne(fissure.lastQ, fissure.lastR, fissure.up ? HexState.Up : HexState.Down, fissure.up ? fissureHeightUp : fissureHeightDown, fissureActionDuration, fissureMovingDuration, true);
				}
            }
		}
	}

    /// <summary>
    /// Raises a deadly line of cells to full DungeonManager.height between two world points by
    /// sampling hex distance + 1 evenly spaced points. Cells 4 apart give a delta of a quarter of
    /// the segment and 5 samples, both ends included.
    /// </summary>
    public void CreateWall(Vector2 from, Vector2 to, float actionDuration, float movingDuration) {
        var itfrom = HexTools.PosToQR(from);
        var itto = HexTools.PosToQR(to);
        uint sizeAll = HexTools.QRDistance((int)itfrom.x, (int)itfrom.y, (int)itto.x, (int)itto.y);
        var delta = (to - from) / sizeAll;

        for (uint it = 0; it < sizeAll + 1; it++) {
            var pos = HexTools.PosToQR(from + it * delta);
            var q = (uint)pos.x;
            var r = (uint)pos.y;
            if (q < HexTools.arraySize && r < HexTools.arraySize) AffectOne(q, r, HexState.Up, DungeonManager.height, actionDuration, movingDuration, true);
        }
    }

    /// <summary>
    /// Deadly full-height ring of cells exactly radius steps from the cell under position.
    /// </summary>
    public void CreateCircleWall(Vector2 position, uint radius, float actionDuration, float movingDuration) {
        var itpos = HexTools.PosToQR(position);
        var q = (uint)itpos.x;
        var r = (uint)itpos.y;
        CreateHexCircle(q, r, radius, actionDuration, movingDuration, true, DungeonManager.height, true);
    }

    /// <summary>
    /// Sinks every ring from radius to radius + width inclusive. Radius 2 with width 1 affects
    /// rings 2 and 3: 30 cells, fewer at the grid edge.
    /// </summary>
    public void CreateHole(Vector2 position, uint radius, uint width, float height, float actionDuration, float movingDuration, bool deadly) {
        var itpos = HexTools.PosToQR(position);
        for (uint it = radius; it <= radius + width; it++) {
            CreateHexCircle((uint)itpos.x, (uint)itpos.y, it, actionDuration, movingDuration, false, height, deadly);
        }
    }

    /// <summary>
    /// Static, deadly version of CreateHole. The cells hold until ReleaseStatics.
    /// </summary>
    public void CreateStaticHexHole(Vector2 position, uint radius, uint width, bool up, float movingDuration, float height) {
        var itpos = HexTools.PosToQR(position);
        var q = (uint)itpos.x;
        var r = (uint)itpos.y;
        // A height of magnitude 0.01 or less falls back to full DungeonManager.height, upward or
        // downward as up chooses.
        var h = Mathf.Abs(height) > 0.01f ? height : (up ? DungeonManager.height : -DungeonManager.height);
        
        for (uint it = radius; it <= radius + width; it++) {
			CreateStaticHexCircle(q, r, it, movingDuration, up, h);
		}
    }

    /// <summary>
    /// Holds one deadly cell at full height, up or down, until ReleaseStatics.
    /// </summary>
    public void CreateStatic(Vector2 position, float movingDuration, bool up) {
        var pos = HexTools.PosToQR(position);
        var q = (uint)pos.x;
        var r = (uint)pos.y;
        if (q < HexTools.arraySize && r < HexTools.arraySize)
            AffectOne(q, r, up ? HexState.StaticUp : HexState.StaticDown, up ? DungeonManager.height : -DungeonManager.height, 1f, movingDuration, true);
    }

    /// <summary>
    /// Switches every static record to Finished, easing from its current height back to 0, after
    /// which the record is removed. The n-th static found gets n × multiplier added to its current
    /// duration, so cells return one after another: with multiplier 0.1, three statics get +0.1,
    /// +0.2 and +0.3.
    /// </summary>
    public void ReleaseStatics(float multiplier) {
        hexMovingsArray.GetDataArray(out HexMoving[] hexMovings, out int size);
        var count = 0u;
        for (int it = 0; it < size; it++) {
            HexMoving moving = hexMovings[it];
            if (moving.nextState == HexState.StaticUp || moving.nextState == HexState.StaticDown) {
				count++;
                moving.nextState = HexState.Finished;
                moving.passed = 0f;
                moving.duration += count * multiplier;
                moving.fromY = hexes.GetHeight((int)moving.q, (int)moving.r);
                moving.deltaY = -moving.fromY;
                hexMovings[it] = moving;
			}
        }
    }

    /// <summary>
    /// Static pit. Rings 0 to Radius - 1 form a flat disc at config.Height, then a sloped rim from
    /// Radius to Radius + Width gets random height and duration jitter. All cells use StaticDown
    /// and hold until ReleaseStatics.
    /// </summary>
    public void CreatePit(Vector2 position, ref HexPitConfig config) {
        var itpos = HexTools.PosToQR(position);
        var q = (uint)itpos.x;
        var r = (uint)itpos.y;

        if (q < HexTools.arraySize && r < HexTools.arraySize) {
            for (uint ring = 0u; ring < config.Radius; ring++) {
                int sq = (int)(q - ring), sr = (int)(r + ring);
                if (ring == 0u) {
                    AffectOne((uint)sq, (uint)sr, HexState.StaticDown, config.Height, 0f, config.MovingDuration, config.Deadly);
                } else {
                    for (var side = 0; side < 6; side++) {
                        for (var cell = 0; cell < ring; cell++) {
                            if (sq >= 0 && sq < HexTools.arraySize && sr >= 0 && sr < HexTools.arraySize)
                                AffectOne((uint)sq, (uint)sr, HexState.StaticDown, config.Height, 0f, config.MovingDuration, config.Deadly);

                            sq += HexTools.neighborsQ[side];
                            sr += HexTools.neighborsR[side];
                        }
                    }
                }
			}

            var width = config.Radius + config.Width;
            for (uint ring = config.Radius; ring <= width; ring++) {
                int sq = (int)(q - ring), sr = (int)(r + ring);
                if (ring == 0u) {
                    AffectOne((uint)sq, (uint)sr, HexState.StaticDown, config.Height, 0f, config.MovingDuration, config.Deadly);
                } else {
                    for (var side = 0; side < 6; side++) {
                        for (var cell = 0; cell < ring; cell++) {
                            bool skip = false;
                            // The outermost ring is sparse: each cell is skipped when the random
                            // value exceeds 0.3, so about 30% of its cells are kept.
                            if (ring == width) {
                                skip = UnityEngine.Random.value > 0.3f;
                            }

                            if (!skip && sq >= 0 && sq < HexTools.arraySize && sr >= 0 && sr < HexTools.arraySize) {
                                // Rim height scales with the ring. With Radius 3, Width 2 and
                                // InnerHeight off, rings 3, 4 and 5 get 0, half and full Height,
                                // plus up to RandomHeight. InnerHeight reverses the slope.
                                float height = UnityEngine.Random.value * config.RandomHeight + config.Height * (config.InnerHeight ? width - ring : ring - config.Radius) / config.Width;
                                float md = UnityEngine.Random.value * config.RandomDuration + config.MovingDuration;
                                AffectOne((uint)sq, (uint)sr, HexState.StaticDown, height, 0f, md, config.Deadly);
                            }

                            sq += HexTools.neighborsQ[side];
                            sr += HexTools.neighborsR[side];
                        }
                    }
                }
			}
        }
	}
}
