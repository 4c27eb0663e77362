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

		/// <summary>
		/// One frame after loading, so the first screen is drawn and the music has started before
		/// either is read.
		/// </summary>
		public SceneFixture()
		{
			Scene.Load();
			Engine.Frame();
			StartScreen = Play.Screen;
			// The clip name is read only while it plays; null means silence at start.
			StartMusic = GameAudio.MusicPlayer.isPlaying ? GameAudio.MusicPlayer.clip.name : null;
		}
	}

	/// <summary>
	/// Every test in the "Game" collection shares this one fixture, built once. Parallel runs are
	/// off, so no two tests drive the scene at once.
	/// </summary>
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<SceneFixture> { }

	// Drives the game as a player and the server would.
	public static class Play
	{
		public static string Screen { get { return string.Join("\n", Engine.Drawn); } }

		/// <summary>
		/// Click, Type and Server all wait this default before returning, so the checks that follow
		/// see the game after it has handled the action.
		/// </summary>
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
			// Messages the game sent to the server, in order, as text; empty when none match.
			return uLink.Server.Received.Where(m => m.Name == rpc).Select(m => m.ToString()).ToArray();
		}

		// The Login screen, connected, in its login state.
		public static void ToLogin()
		{
			MainMenu();
			Click("Login to Play Online");
			// A login form left in another state shows this button; clicking it brings back the
			// login state.
			if (Screen.Contains("Button: Back to login")) Click("Back to login");
		}

		// Logs in as this player with these coins; typed: a name and password typed and Login clicked before the server's answer.
		public static void LogIn(string player, int coins = 0, bool typed = false)
		{
			ToLogin();
			if (typed)
			{
				// The typed name and password are fixed. The server's answer below decides which
				// player is logged in.
				Type(0, "player1");
				Type(1, "secret12");
				Click("Login");
			}
			Server("UpdateLoginSuccess", player, coins, new byte[0]);
		}

		// Logged in as me: joins a lobby with the other player and the server starts the game (my colour 0), loading the map first if asked.
		public static void StartOnlineGame(string me, string other, byte otherColour, int lobby = 5, int map = 1, bool loadMap = false)
		{
			Server("UpdateConnectToLobby", (byte)0, lobby, map, 2, new[] { me, other });
			if (loadMap) Server("LoadMap");
			// IDs come from each player string's first line, for example "1\nplayer1…" gives 1.
			// Colours follow the same order: mine 0, then the other's.
			Server("UpdateStartGame", new[] { me, other }.Select(p => int.Parse(p.Split('\n')[0])).ToArray(), new byte[] { 0, otherColour });
		}

		public static int Money { get { return World.MySavings.FindCommodity(CommodityTypes.Money).Amount; } }
		public static int Gold { get { return World.MySavings.FindCommodity(1).Amount; } }

		public static GameObject Child(GameObject parent, string name, Vector3 local)
		{
			var g = new GameObject(name);
			g.transform.parent = parent.transform;
			g.transform.localPosition = local;
			return g;
		}

		// Back to the main menu, disconnected, nothing sent: where each test starts.
		public static void MainMenu()
		{
			if (uLink.Network.status != uLink.NetworkStatus.Disconnected) uLink.Server.Drop();
			World.OfflineMode = true;
			World.InGame = false;
			GUIHandler.GUIState = GUIStates.MainMenu;
			Frames();
			// Cleared after the frames, so whatever leaving a game sent or logged does not count
			// in the next test.
			uLink.Server.Received.Clear();
			Engine.Log.Clear();
		}
	}
}
