/*
 * Singleton, created before the first scene load, that owns the network, account and ranking
 * services and ticks each of them with the frame's delta time in Update. Init fills any service
 * that is still null with an empty implementation, so Update can call all three without null
 * checks.
 */
using UnityEngine;

[AddComponentMenu("")]
public class NetworkServicesManager : AutoSingletonBehaviour<NetworkServicesManager>
{
    public INetworkService NetworkService { get; private set; }
    public IAccountService AccountService { get; private set; }
    public IRankingService RankingService { get; private set; }

    private void Start()
    {

    }

    /// <summary>
    /// Sends the score, with the waves count as its badge, to the ranking service, which calls the handler when done.
    /// </summary>
    public void SendRank(ModeType gameMode, int scores, int wavesCount, System.Action<bool> requestFinishHandler)
    {
        // Negative scores are clamped before the unsigned cast; for example, -5 is sent as 0
        // rather than wrapping to a huge value. The account comes from AccountService, and the
        // second rank argument is always 0.
        RankingService.SendRank((int)gameMode, new DefaultRank(AccountService.Account, 0, (uint)Mathf.Max(scores, 0), wavesCount), requestFinishHandler);
    }

    private void NetworkServiceInit()
    {
        if (NetworkService == null)
            NetworkService = new EmptyNetworkService(false, false);
    }
    private void AccountServiceInit()
    {
        if (AccountService == null)
            AccountService = new EmptyAccountService(false, false);
    }
    private void RankingServiceInit()
    {
        if (RankingService == null)
            RankingService = new EmptyRankingService();
    }

    // Update is called once per frame
    void Update()
    {
        float deltaTime = Time.deltaTime;
        NetworkService.Update(deltaTime);
        AccountService.Update(deltaTime);
        RankingService.Update(deltaTime);
    }

    private NetworkServicesManager() { }

    protected override void Init()
    {
        NetworkServiceInit();
        AccountServiceInit();
        RankingServiceInit();
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InstantiateSingleton()
    {
        InstantiateAutoSingleton();
    }
}
