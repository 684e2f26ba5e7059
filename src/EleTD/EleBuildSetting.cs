using UnityEngine;

namespace EleTD{
	// Set development build.
	public class EleBuildSetting{
		// Master build
		public static bool developmentBuild=false;
	}
}
