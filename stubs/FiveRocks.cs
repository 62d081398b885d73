// Stand-in for the FiveRocks analytics and placement service (FiveRocksUnity.FiveRocks): nothing
// is sent; it keeps what was tracked and shown, and a requested placement has content ready.
using System;
using System.Collections.Generic;

namespace FiveRocksUnity {
	public static class FiveRocks {
		static readonly HashSet<string> ready = new HashSet<string>();

		public static readonly List<string> tracked = new List<string>();
		public static readonly List<string> shown = new List<string>();

		public static event Action<string> OnPlacementContentReady;

		public static void TrackEvent(string category, string name, long value) {
			Track(category, name, value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) {
			Track(category, name, parameter1, parameter2, value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, string valueName, long value) {
			Track(category, name, parameter1, parameter2, valueName, value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1, string value2Name, long value2) {
			Track(category, name, parameter1, parameter2, value1Name, value1, value2Name, value2);
		}

		static void Track(params object[] values) {
			tracked.Add(string.Join(",", values));
		}

		/// <summary>
		/// Content is ready at once and the event fires inside this call, whereas the real service
		/// fetches it from its server and reports later.
		/// </summary>
		public static void RequestPlacementContent(string placement) {
			ready.Add(placement);
			OnPlacementContentReady?.Invoke(placement);
		}

		public static bool HasPlacementContent(string placement) {
			return ready.Contains(placement);
		}

		public static void ShowPlacementContent(string placement) {
			if (ready.Remove(placement)) {
				shown.Add(placement);
			}
		}
	}
}
