/*
 * Owns every player hero and, for each player slot, a pool of doppelgangers and a pool of scare
 * bombs, all created once in Init under the object tagged heroesRootTag. DestroyHero does not
 * destroy anything: it finishes and hides the prebuilt hero, and InstantiateHero shows and
 * prepares it again. Pooled objects are taken with GetNewObject and returned with Release, the
 * pool being chosen by their source hero's PlayerIndex. The enumerating properties filter these
 * lists by active state and liveness, and a one-way flag gates the escape attack effect until
 * Reset.
 */
using System;
using System.Collections.Generic;
using CustomAttributes;
using UnityEngine;

public class HeroesManager : SceneSingletonBehaviour<HeroesManager> {
    #region Constants

    /// <summary>
    /// Init builds exactly this many heroes and pools, so heroesInfo needs at least four entries;
    /// valid player indices run from 0 to maxSupportedPlayerIndex, which is 3.
    /// </summary>
    public const int maxSupportedPlayerCount = 4;
    public const int maxSupportedPlayerIndex = maxSupportedPlayerCount - 1;

    #endregion

    [Serializable]
    private sealed class HeroInfo {
        #region FIELDS

        public HeroController heroPrefab;
        public DoppelgangerController doppelgangerPrefab;
        public ScareBombController scareBombPrefab;

        public Vector2 defaultHeroPosition = Vector2.zero;
        public Vector2 defaultCoopHeroPosition = Vector2.zero;

        #endregion
    }

    #region Inspector fields

    [Header("Hero prefabs")]
    [SerializeField]
    private List<HeroInfo> heroesInfo;

    [Header("Tags")]
    [SerializeField]
    [TagAsString]
    private string heroesRootTag = "";

    #endregion

    #region FIELDS

    /// <summary>
    /// Index i in heroes, doppelgangers and scareBombs always belongs to player index i.
    /// </summary>
    private List<HeroController> heroes = new List<HeroController>();
    private List<Pool<DoppelgangerController>> doppelgangers = new List<Pool<DoppelgangerController>>();
    private List<Pool<ScareBombController>> scareBombs = new List<Pool<ScareBombController>>();

    private Transform heroesTransform;

    #endregion

    #region INIT METHODS

    protected override void Init() {
        // FindGameObjectWithTag returns null when no object carries the tag, and reading transform
        // from it then throws.
        heroesTransform = GameObject.FindGameObjectWithTag(heroesRootTag).transform;

        for (int i = 0; i < maxSupportedPlayerCount; i++) {
            heroes.Add(
                Instantiate(heroesInfo[i].heroPrefab, heroesInfo[i].defaultHeroPosition, Quaternion.identity,
                    heroesTransform));
            // Init runs while the hero is still active, then it is hidden until InstantiateHero;
            // PlayerIndex is set last.
            heroes[i].Init();
            heroes[i].gameObject.SetActive(false);
            heroes[i].PlayerIndex = i;

            // A for-loop variable is shared by all iterations, so the lambdas capture this
            // per-iteration copy; a factory run after the loop would otherwise read i as 4 and
            // index past heroesInfo.
            int j = i;
            doppelgangers.Add(new Pool<DoppelgangerController>(1,
                () => {
                    var value = Instantiate(heroesInfo[j].doppelgangerPrefab, heroesTransform);
                    value.Init();
                    // Pooled doubles get -1 instead of a slot index; their slot is found through
                    // SourcePlayerHeroController.
                    value.PlayerIndex = -1;
                    return value;
                },
                value => { Destroy(value.gameObject); },
                onGetObject: value => {
                    value.gameObject.SetActive(true);
                    // Doppelgangers leave the pool Idle, while scare bombs below stay
                    // NonInteractive; on release both are set NonInteractive before being hidden.
                    value.CurrentAction = HeroAction.Idle;
                },
                onReleaseObject: value => {
                    value.CurrentAction = HeroAction.NonInteractive;
                    value.gameObject.SetActive(false);
                }));

            scareBombs.Add(new Pool<ScareBombController>(1,
                () => {
                    var value = Instantiate(heroesInfo[j].scareBombPrefab, heroesTransform);
                    value.Init();
                    value.PlayerIndex = -1;
                    return value;
                },
                value => { Destroy(value.gameObject); },
                onGetObject: value => {
                    value.gameObject.SetActive(true);
                    value.CurrentAction = HeroAction.NonInteractive;
                },
                onReleaseObject: value => {
                    value.CurrentAction = HeroAction.NonInteractive;
                    value.gameObject.SetActive(false);
                }));
        }
    }

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Indexes heroesInfo directly, so playerIndex must lie within its range.
    /// </summary>
    public Vector2 GetDefaultHeroPosition(int playerIndex) => heroesInfo[playerIndex].defaultHeroPosition;
    
    public Vector2 GetDefaultCoopHeroPosition(int playerIndex) => heroesInfo[playerIndex].defaultCoopHeroPosition;

    /// <summary>
    /// Returns the same prebuilt instance every time for a given index, activated before
    /// PrepareToStart runs on it.
    /// </summary>
    public HeroController InstantiateHero(int playerIndex, Vector2 position) {
        heroes[playerIndex].gameObject.SetActive(true);
        heroes[playerIndex].PrepareToStart(position);
        return heroes[playerIndex];
    }

    public void DestroyHero(int playerIndex) {
        // Skips heroes that are already hidden, so a second call does not finish the hero again;
        // the overload taking a hero has no such check.
        if (heroes[playerIndex].gameObject.activeSelf) {
            heroes[playerIndex].PrepareToFinish();
            heroes[playerIndex].gameObject.SetActive(false);
        }
    }

    public void DestroyHero(HeroController hero) {
        hero.PrepareToFinish();
        hero.gameObject.SetActive(false);
    }

    public HeroController GetHero(int heroIndex) => heroes[heroIndex];

    public DoppelgangerController InstantiateDoppelganger(HeroController sourceHeroForDoppelganger) {
        // The pool is picked by the source hero's slot, and the double starts at the hero's
        // current local position turned into a Vector2 by MathTools.XZ.
        var doppelganger = doppelgangers[sourceHeroForDoppelganger.PlayerIndex].GetNewObject();
        doppelganger.PrepareToStart(MathTools.XZ(sourceHeroForDoppelganger.transform.localPosition));
        doppelganger.SourcePlayerHeroController = sourceHeroForDoppelganger;
        return doppelganger;
    }

    public void DestroyDoppelganger(DoppelgangerController doppelganger) {
        // Release finds its pool through SourcePlayerHeroController, so that property must still
        // point at the source hero here.
        doppelganger.PrepareToFinish();
        doppelgangers[doppelganger.SourcePlayerHeroController.PlayerIndex].Release(doppelganger);
    }

    public ScareBombController InstantiateScareBomb(HeroController sourceHero) {
        var scareBomb = scareBombs[sourceHero.PlayerIndex].GetNewObject();
        scareBomb.PrepareToStart(MathTools.XZ(sourceHero.transform.localPosition));
        scareBomb.SourcePlayerHeroController = sourceHero;
        return scareBomb;
    }

    public void DestroyScareBomb(ScareBombController scareBomb) {
        scareBomb.PrepareToFinish();
        scareBombs[scareBomb.SourcePlayerHeroController.PlayerIndex].Release(scareBomb);
    }

    public void KillAll() {
        // Kills only heroes that are both active and alive.
        foreach (var item in AlivePlayerHeroes) {
            item.Kill();
        }
    }

    /// <summary>
    /// Yields all four heroes, inactive ones included.
    /// </summary>
    public IEnumerable<HeroController> AllPlayerHeroes {
        get {
            foreach (var item in heroes) {
                yield return item;
            }
        }
    }

    public IEnumerable<HeroController> AlivePlayerHeroes {
        get {
            foreach (var item in heroes) {
                // Alive means active and IsAlive, while DeadPlayerHeroes tests CurrentAction for
                // Dead, so the two filters do not use the same check.
                if (item.gameObject.activeSelf && item.IsAlive) {
                    yield return item;
                }
            }
        }
    }

    public IEnumerable<HeroController> DeadPlayerHeroes {
        get {
            foreach (var item in heroes) {
                if (item.gameObject.activeSelf && item.CurrentAction == HeroAction.Dead) {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// Unlike AlivePlayerHeroes, also yields pooled doppelgangers and scare bombs whose IsAlive is
    /// true, reading each pool through Count and its indexer from the last index down; the sequence
    /// is rebuilt on every enumeration.
    /// </summary>
    public IEnumerable<HeroController> AliveHeroes {
        get {
            foreach (var item in heroes) {
                if (item.gameObject.activeSelf && item.IsAlive) {
                    yield return item;
                }
            }
            for (int i = 0; i < doppelgangers.Count; i++) {
                for (int j = doppelgangers[i].Count - 1; j >= 0; --j) {
                    if (doppelgangers[i][j].IsAlive) {
                        yield return doppelgangers[i][j];
                    }
                }
            }
            for (int i = 0; i < scareBombs.Count; i++) {
                for (int j = scareBombs[i].Count - 1; j >= 0; --j) {
                    if (scareBombs[i][j].IsAlive) {
                        yield return scareBombs[i][j];
                    }
                }
            }
        }
    }

    public void Reset() {
        // Re-arms the escape attack effect after DeactivateEscapeAttackEffect switched it off.
        EscapeAttackEffectEnabled = true;
    }

    public void ActivateEscapeAttackEffect() {
        // Once deactivated, this call does nothing until Reset.
        if (EscapeAttackEffectEnabled) {
            foreach (var hero in AlivePlayerHeroes) {
                hero.SetEffectActive(HeroEffectType.EscapeAttack, true);
            }
        }
    }

    public void DeactivateEscapeAttackEffect() {
        foreach (var hero in AlivePlayerHeroes) {
            hero.SetEffectActive(HeroEffectType.EscapeAttack, false);
        }
        // The flag is cleared only after the effect is turned off on every alive player hero.
        EscapeAttackEffectEnabled = false;
    }

    #endregion

    #region PROPERTIES

    private bool EscapeAttackEffectEnabled { get; set; } = true;

    #endregion
}
