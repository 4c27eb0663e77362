using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// World.Start can run once a process: every test shares one loaded scene.
	public class SceneFixture
	{
		// What the player saw and heard when the game started.
		public static string StartScreen, StartMusic;

		public SceneFixture()
		{
			Scene.Load();
			Engine.Frame();
			StartScreen = Play.Screen;
			StartMusic = GameAudio.MusicPlayer.isPlaying ? GameAudio.MusicPlayer.clip.name : null;
		}
	}

	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<SceneFixture> { }

	// Drives the game as a player and the server would.
	public static class Play
	{
		public static string Screen { get { return string.Join("\n", Engine.Drawn); } }

		public static void Frames(int count = 2)
		{
			for (int i = 0; i < count; i++) Engine.Frame();
		}

		public static void Click(string text)
		{
			Engine.Click(text);
			Frames();
		}

		public static void Type(int field, string text)
		{
			Engine.Type(field, text);
			Frames();
		}

		public static void Server(string rpc, params object[] args)
		{
			uLink.Server.Send(1, rpc, args);
			Frames();
		}

		public static string[] Sent(string rpc)
		{
			return uLink.Server.Received.Where(m => m.Name == rpc).Select(m => m.ToString()).ToArray();
		}

		// Back to the main menu, disconnected, nothing sent: where each test starts.
		public static void MainMenu()
		{
			if (uLink.Network.status != uLink.NetworkStatus.Disconnected) uLink.Server.Drop();
			World.OfflineMode = true;
			World.InGame = false;
			GUIHandler.GUIState = GUIStates.MainMenu;
			Frames();
			uLink.Server.Received.Clear();
			Engine.Log.Clear();
		}
	}
}
