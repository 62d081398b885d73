// Stand-in for MasterAudio, the sound manager: the audio device is not rebuilt; it keeps the mute
// states and what was fired or played.
using System.Collections.Generic;
using UnityEngine;

public static class MasterAudio {
	public static bool playlistMuted;
	public static readonly HashSet<string> mutedBuses = new HashSet<string>();
	public static readonly List<string> fired = new List<string>();
	public static readonly List<string> played = new List<string>();

	public static void FireCustomEvent(string customEventName, Vector3 position) {
		fired.Add(customEventName);
	}

	public static void PlaySound(string soundGroupName) {
		played.Add(soundGroupName);
	}

	public static void MutePlaylist() {
		playlistMuted = true;
	}

	public static void UnmutePlaylist() {
		playlistMuted = false;
	}

	public static void MuteBus(string busName) {
		mutedBuses.Add(busName);
	}

	public static void UnmuteBus(string busName) {
		mutedBuses.Remove(busName);
	}
}
