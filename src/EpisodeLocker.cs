/// <summary>
/// Describes each purchasable episode package and maps episode numbers to their place in a fixed
/// table. EpisodeBundle holds a product id, bundle name lists, the core scene name, the name of the
/// locking variable and a url. EpisodeLocker.bundles lists single episodes with combined packages
/// between them, so EpisodeNumber2BundleId turns an episode number into an index, and AllEpBundleId
/// and Ep3to5BundleId give the indexes of the combined packages.
/// </summary>
public class EpisodeBundle
{
	public string productId = string.Empty;
	public string[] bundleNames;
	public string[] contentBundleNames;
	public string coreSceneName = string.Empty;
	public string lockingVariable = string.Empty;
	public string url = string.Empty;
	/// <summary>
	/// Arguments map in order: a to bundleNames, cl to contentBundleNames, b to coreSceneName, c to
	/// lockingVariable, d to url.
	/// </summary>
	public EpisodeBundle(string pid, string[] a, string[] cl, string b, string c, string d)
	{
		productId = pid;
		bundleNames = a;
		contentBundleNames = cl;
		coreSceneName = b;
		lockingVariable = c;
		url = d;
	}
}
public static class EpisodeLocker
{
	public const int LAST_EP_EN = 4;
	public const int LAST_EP_RU = 5;
	public const int LAST_EP_DE = LAST_EP_EN;
	/// <summary>
	/// Not const, so it can be changed at runtime; it starts as LAST_EP_RU, which is 5.
	/// </summary>
	public static int LAST_EPISODE = LAST_EP_RU;

	/// <summary>
	/// Entries 2 and 4 have no core scene and are the combined packages; every entry here has null
	/// bundle name lists.
	/// </summary>
	public static EpisodeBundle[] bundles = new EpisodeBundle[]{
		new EpisodeBundle(string.Empty, null, null, "00_core_ep1","childhood_unlocked",string.Empty),
		new EpisodeBundle("ldod_android_en_episode02", null, null, "00_core_ep2","ep1_unlocked",string.Empty),
		new EpisodeBundle("ldod_android_en_episodesonetofive",null,null,string.Empty,"ep2to5_unlocked",string.Empty),
		new EpisodeBundle("ldod_android_en_episode03", null, null, "00_core_ep3","ep3_unlocked",string.Empty),
		new EpisodeBundle("ldod_android_en_ep3to5",null,null,string.Empty,"ep3to5_unlocked",string.Empty),
		new EpisodeBundle("ldod_android_en_episode04", null, null, "00_core_ep4","ep4_unlocked",string.Empty),
		new EpisodeBundle("ldod_android_en_episode05", null, null, "00_core_ep5","ep5_unlocked",string.Empty)
	};

	/// <summary>
	/// Skips the combined entries, so episode 3 gives 3 and episode 4 gives 5; any other number
	/// gives bundles.Length + 1, which is 8 and outside the array, so callers must check the range.
	/// </summary>
	public static int EpisodeNumber2BundleId(int episodeNumber)
	{
		if (episodeNumber == 1) return 0;
		if (episodeNumber == 2) return 1;
		if (episodeNumber == 3) return 3;
		if (episodeNumber == 4) return 5;
		if (episodeNumber == 5) return 6;
		return bundles.Length + 1;
	}

	public static int AllEpBundleId
	{
		get{ return 2;}
	}

	public static int Ep3to5BundleId
	{
		get{ return 4;}
	}

}
