using Nortavex;

/// <summary>
/// The app's one ads wrapper, made on the first call.
/// </summary>
public static class SAdsManager
{
	const string bannerId = "ca-app-pub-0000000000000000/0000000001";
	const string interstitialId = "ca-app-pub-0000000000000000/0000000002";

	static Ads ads;

	public static Ads GetInstance()
	{
		if(ads == null) ads = new Ads(bannerId, interstitialId);
		return ads;
	}
}
