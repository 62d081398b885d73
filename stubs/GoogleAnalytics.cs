// Stand-ins for the analytics start (GoogleAnalytics) and the store's rating page (AN_PoupsProxy):
// nothing is sent or opened; the rating page keeps the url it was asked for.
public static class GoogleAnalytics {
	public static void StartTracking() {
	}
}

public static class AN_PoupsProxy {
	public static string openedUrl;

	public static void OpenAppRatePage(string url) {
		openedUrl = url;
	}
}
