// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api): prints what it was asked to show.
using System;

namespace AppodealAds.Unity.Api {
	public static class Appodeal {
		public static void initialize(string appKey, int adTypes) { Console.WriteLine("Appodeal.initialize(" + appKey + ", " + adTypes + ")"); }
		public static void show(int adTypes) { Console.WriteLine("Appodeal.show(" + adTypes + ")"); }
	}
}
