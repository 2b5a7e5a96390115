// Stand-in for the ad service (garlavio.ad): no ad is served here, so an interstitial calls back
// at once with a result that says none was shown.
namespace garlavio.ad
{
    public enum ShowAdResult { Finished, Skipped, Failed, NotShown }

    public delegate void InterstitialCallBack(ShowAdResult result);

    public static class AdsMaster
    {
        public static void ShowInterstitial(InterstitialCallBack callBack) => callBack(ShowAdResult.NotShown);
    }
}
