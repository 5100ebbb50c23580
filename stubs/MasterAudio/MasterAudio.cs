// Stand-in for the MasterAudio plug-in (DarkTonic.MasterAudio): plays nothing; keeps the volume levels and answers for playlists.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	// Nothing is played, so no result is given (the game never reads one).
	public class PlaySoundResult { }

	public class MusicSetting
	{
		public string songName;
	}

	public class MasterAudio
	{
		public class Playlist
		{
			public string playlistName;
			public List<MusicSetting> MusicSettings = new List<MusicSetting>();
		}

		static readonly Dictionary<string, Playlist> playlists = new Dictionary<string, Playlist>();

		public static float MasterVolumeLevel { get; set; } = 1f;
		public static float PlaylistMasterVolume { get; set; } = 1f;

		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false) { return null; }
		public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) { return null; }
		public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null) { return null; }
		public static void FadeOutAllOfSound(string sType, float fadeTime) { }
		public static void StartPlaylist(string playlistControllerName, string playlistName) { }
		public static void StopAllPlaylists() { }
		public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime) { }
		public static void TriggerPlaylistClip(string playlistControllerName, string clipName) { }

		// Every playlist holds one silent song, so a caller picking a song at random finds one.
		public static Playlist GrabPlaylist(string playlistName, bool logErrorIfNotFound = true)
		{
			if (!playlists.TryGetValue(playlistName, out Playlist playlist))
			{
				playlist = new Playlist { playlistName = playlistName };
				playlist.MusicSettings.Add(new MusicSetting { songName = playlistName + " (silent)" });
				playlists[playlistName] = playlist;
			}
			return playlist;
		}
	}

	public class PlaylistController
	{
		static readonly Dictionary<string, PlaylistController> controllers = new Dictionary<string, PlaylistController>();

		public string name;
		public bool isAutoAdvance = true;
		// Not in the stock plug-in: the index of the last random clip played, -1 for none.
		public int CustomLastRandomClip = -1;

		// Any name answers with a controller of that name, kept for the next call.
		public static PlaylistController InstanceByName(string playlistControllerName, bool errorIfNotFound = true)
		{
			if (!controllers.TryGetValue(playlistControllerName, out PlaylistController controller))
				controllers[playlistControllerName] = controller = new PlaylistController { name = playlistControllerName };
			return controller;
		}
	}
}
