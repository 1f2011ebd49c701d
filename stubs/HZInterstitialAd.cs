// Stand-in for the interstitial ad SDK, an ad service that can't run here: show prints that an
// interstitial is shown.
public static class HZInterstitialAd
{
	public static void show(string tag){
		System.Console.WriteLine("interstitial shown: " + tag);
	}
}
