/*
 * Singleton, created before the first scene loads, that forwards every achievement call to an
 * internal manager. Init builds the info receiver, which reads the Achievements asset, and then
 * hands its Info array to a new EmptyAchievementsManager.
 */
using UnityEngine;

[AddComponentMenu("")]
public sealed class AchievementsManager : AutoSingletonBehaviour<AchievementsManager>
{
    private IAchievementInfoReceiver<AchievementType> infoReceiver;
    private IAchievementsManager<AchievementType> internalManager;

    public void Add(AchievementType achievement, float value) => internalManager.Add(achievement, value);
    public void Set(AchievementType achievement, float value) => internalManager.Set(achievement, value);
    public void Unlock(AchievementType achievement) => internalManager.Unlock(achievement);
    public float Get(AchievementType achievement) => internalManager.Get(achievement);
    public IAchievement<AchievementType> GetAchievement(AchievementType achievement) => internalManager.GetAchievement(achievement);
    public bool GetStatus(AchievementType achievement) => internalManager.GetStatus(achievement);

    private void InitAchievmentsInfo()
    {
        infoReceiver = new DefaultAchievementInfoReceiver();
    }
    private void InitInternalManager()
    {
        internalManager = new EmptyAchievementsManager<AchievementType>();
        internalManager.Init(infoReceiver.Info);
    }

    private AchievementsManager() { }

    protected override void Init()
    {
        // InitInternalManager reads infoReceiver.Info, so swapping these two calls would
        // dereference a receiver that is still null.
        InitAchievmentsInfo();
        InitInternalManager();
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InstantiateSingleton()
    {
        InstantiateAutoSingleton();
    }
}
