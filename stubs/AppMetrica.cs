// Stand-in for the AppMetrica analytics SDK: prints each reported event.
using System;

public class AppMetrica {
	public static AppMetrica Instance { get; } = new AppMetrica();
	public void ReportEvent(string message) { Console.WriteLine("AppMetrica: " + message); }
}
