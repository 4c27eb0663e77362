using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Game list, lobby, friends, top 100, store, settings, coin rewards, game over.
	[Collection("Game")]
	public class BetweenGamesTests
	{
		const string Me = "7\nplayer1\n1200\n1\n0\n1", Bob = "8\nbob12\n900\n1\n5\n2";
		// A profile: id, name, rating, registered, last login, games won, status, account, title, emblem, badges.
		const string Carol = "9\ncarol\n1000\n0\n0\n3\n0\n1\n0\n1\n1\n9", BobProfile = "8\nbob12\n900\n0\n0\n12\n1\n1\n5\n2\n0";

		static void LogIn(int coins = 5000)
		{
			Play.LogIn(Me, coins, true);
			Play.Server("UpdateGeneralGameInformation", new[] { Me, Bob }, new[] { 3, 4 }, new[] { 2, 4 }, new[] { 1, 0 }, new[] { 0, 1 });
		}

		static string[] Requests()
		{
			return uLink.Server.Received.Where(m => m.Name.StartsWith("Req")).Select(m => m.ToString()).ToArray();
		}

		[Fact]
		public void GameListShowsLobbiesAndPlayersAndChats()
		{
			LogIn();
			Assert.Contains("Button: (3) Players : 1/2 Map: Atlantis\nButton: (4) Players : 0/4 Map: Camelot\nBox: 2 Players online", Play.Screen);
			Engine.KeyEvent(KeyCode.Return);
			Play.Frames();
			Assert.Empty(Play.Sent("ReqSubmitGlobalChatMessage"));
			Engine.Keys("hello all!");
			Engine.KeyEvent(KeyCode.Backspace);
			Play.Frames(12);
			Assert.Contains("Box: hello all", Play.Screen);
			Engine.KeyEvent(KeyCode.Return);
			Play.Frames();
			Assert.Equal(new[] { "ReqSubmitGlobalChatMessage(\"hello all\")" }, Play.Sent("ReqSubmitGlobalChatMessage"));
			Play.Server("UpdateAddGlobalChatMessage", 8, "hi there");
			Assert.Contains("\nbob12: hi there", Play.Screen);
			Play.Server("UpdateAddOnlinePlayer", "9\ncarol\n1000\n0\n0\n1");
			Play.Server("UpdateRemoveOnlinePlayer", 8);
			Assert.Contains("Box: 2 Players online", Play.Screen);
			Assert.Contains("Box: Newbie carol (1000) (Guest)", Play.Screen);
			Assert.DoesNotContain("bob12 (900)", Play.Screen);
			Play.Click("(4) Players : 0/4 Map: Camelot");
			Assert.Equal(4, uLink.Server.Received.Single(m => m.Name == "ReqConnectToLobby").ViewID);
		}

		[Fact]
		public void LobbySeatsChatAndLeavingBackToTheGameList()
		{
			LogIn();
			Play.Server("UpdateConnectToLobby", (byte)0, 3, 0, 3, new[] { Me, Bob });
			Play.Server("UpdateCreateSeats", new byte[] { 0, 1, 2 }, new byte[] { 0, 2, 3 });
			Play.Server("UpdateInitializeSeats", new byte[] { 2 }, new[] { 8 });
			Assert.Contains("Box: bob12\nLabel: OwnerIconMagenta", Play.Screen);
			Assert.Contains("Box: The game will automatically start when 2 more players sit down\nBox: Map : Atlantis", Play.Screen);
			uLink.Server.Received.Clear();
			Play.Click("Sit");
			Play.Server("UpdateSitPlayerDown", 7, (byte)0);
			Play.Click("Sit");
			Play.Server("UpdateChangeSeat", (byte)0, (byte)1);
			Play.Server("UpdateChangeSeat", (byte)2, (byte)0);
			// Bob's seat comes first now: its Sit sends nothing; mine offers only Stand.
			Assert.Contains("Box: bob12\nLabel: OwnerIconBlue\nButton: Sit\nBox: player1\nLabel: OwnerIconYellow\nButton: Stand", Play.Screen);
			Play.Click("Sit");
			Play.Click("Stand");
			Engine.KeyEvent(KeyCode.Return);
			Engine.KeyEvent(KeyCode.LeftShift); // no character
			Engine.Keys("gg\n");
			Play.Frames(5);
			Play.Server("UpdateStartCountDown");
			Assert.Contains("Starting in 5 seconds if lobby is still full", Play.Screen);
			Play.Click("Leave game");
			Assert.Equal(new[] { "ReqSitDown(0)", "ReqChangeSeat(0, 1)", "ReqStandUp()", "ReqSubmitWorldChatMessage(\"gg\")", "ReqDisconnectFromLobby()" }, Requests());
			Assert.All(uLink.Server.Received, m => Assert.Equal(3, m.ViewID));
			Play.Server("UpdateDisconnectFromLobby", new[] { Me }, new[] { 3 }, new[] { 2 }, new[] { 1 }, new[] { 0 });
			Assert.Contains("Window: Swords In The Wind", Play.Screen);
			// Out of the lobby, Settings > Close goes back to the help, not to the old lobby.
			Play.Click("Help / Settings");
			Play.Click("Settings");
			Play.Click("Close");
			Assert.Contains("Window: Learn to play", Play.Screen);
			Play.Click("Close");
			Assert.Contains("Window: Swords In The Wind", Play.Screen);
		}

		[Fact]
		public void FriendsListProfilesAndAddingAndRemovingFriends()
		{
			LogIn();
			Play.Server("UpdateInitializeFriendsList", (object)new[] { Carol });
			Play.Click("Friends");
			Play.Click("carol");
			Assert.Contains("Window: Newbie carol\nButton: Back\nBox: carol\nBox: ---", Play.Screen);
			Play.Server("UpdateReceiveProfile", Carol);
			Assert.Contains("Box: Games won : 3", Play.Screen);
			Assert.Contains("Box: Badges\nBox: badgespoon", Play.Screen);
			Play.Click("Remove Newbie carol as a friend");
			Play.Server("UpdateRemoveFriend", 9);
			Assert.Contains("Button: Add Newbie carol as a friend", Play.Screen);
			Play.Click("Back");
			Assert.EndsWith("Window: Friends\nButton: Back\nButton: player1", Play.Screen);
			Play.Click("Game List");
			Play.Click("Add friend");
			Play.Server("UpdateAddFriend", BobProfile);
			Assert.Contains("Button: Apprentice bob12 (900)\nButton: Remove friend", Play.Screen);
			Play.Server("UpdateFriendStatus", 8, (byte)OnlineStatus.Online);
			Assert.Equal(OnlineStatus.Online, FriendsList.Friends[8].Status);
			Assert.Equal(new[] { "ReqProfile(9)", "ReqRemoveFriend(9)", "ReqAddFriend(8)" }, Requests());
		}

		[Fact]
		public void ALoginAfterADropGetsItsOwnFriendsList()
		{
			LogIn();
			Play.Server("UpdateInitializeFriendsList", (object)new[] { Carol });
			uLink.Server.Drop();
			Play.Click("Reconnect");
			Play.Server("UpdateLoginSuccess", Me, 5000, new byte[0]);
			Play.Server("UpdateInitializeFriendsList", (object)new[] { Carol, BobProfile });
			Play.Click("Friends");
			Assert.EndsWith("Button: player1\nButton: carol\nButton: bob12", Play.Screen);
		}

		[Fact]
		public void Top100ListsThePlayersRanked()
		{
			LogIn();
			Play.Click("Top 100 Players");
			Assert.Single(Play.Sent("ReqTop100"));
			Play.Server("UpdateTop100", "8\nbob12\n2900\n2\n8\n4," + Me + ",");
			Assert.EndsWith("Box: 1\nBox: MembersBadge\nBox: starred\nButton: GrandMaster bob12 (2900)\nBox: 2\nBox: staryellow\nButton: Newbie player1 (1200)", Play.Screen);
		}

		[Fact]
		public void StoreSellsOnlyWhatYouCanAffordAndEquipsIt()
		{
			LogIn(100000);
			Store.StoreView = StoreViewType.ViewingStore;
			Play.Click("Shop");
			Play.Click("Title Shop");
			Assert.Contains("Box: Apprentice player1\nButton: Buy\nBox: Mercenary Title\nBox: 650000\nBox: 1900\nBox: Mercenary player1\nBox: Cannot afford", Play.Screen);
			Assert.Single(Engine.Drawn, "Button: Buy");
			Play.Click("Buy");
			Play.Server("UpdatePurchasedItem", (byte)ItemTypes.TitleApprentice);
			Assert.Contains("Box: You have purchased the item : Apprentice Title", Play.Screen);
			Assert.Equal(15000, World.Coins);
			Play.Click("Back to Store");
			Assert.Contains("Box: Apprentice player1\nBox: Already Owned", Play.Screen);
			Play.Click("View Inventory");
			Play.Click("Use this title");
			Play.Server("UpdateItemUsed", 7, (byte)ItemTypes.TitleApprentice);
			Assert.Contains("Box: You have equipped the item : Apprentice Title", Play.Screen);
			Assert.Contains("Box: Title: Apprentice", Play.Screen);
			Assert.Equal(new[] { "ReqBuyItem(5)", "ReqUseItem(5)" }, Requests());
		}

		[Fact]
		public void MusicAndSoundSettingsAreReadAgainAtTheNextStart()
		{
			var saved = new[] { "MusicEnabled", "SoundEnabled" }.ToDictionary(k => k, k => PlayerPrefs.HasKey(k) ? PlayerPrefs.GetString(k) : null);
			try
			{
				LogIn();
				Play.Click("Help / Settings");
				Play.Click("Settings");
				Play.Click("Toggle Music Off");
				Play.Click("Toggle Sound Off");
				Assert.EndsWith("Window: Options\nButton: Close\nButton: Toggle Music On\nButton: Toggle Sound On", Play.Screen);
				Assert.False(GameAudio.MusicPlayer.isPlaying);
				// The next start: a fresh process's defaults, then World.Start's InitializeAudio.
				GameObject.Find("World").GetComponent<GameAudio>().StopAllCoroutines();
				GameAudio.SoundEnabled = GameAudio.MusicEnabled = true;
				GameAudio.InitializeAudio();
				Play.Frames(30);
				Assert.False(GameAudio.MusicEnabled || GameAudio.MusicPlayer.isPlaying);
				Assert.False(GameAudio.SoundPlayer.enabled);
				Assert.Contains("Disabling sound", Engine.Log);
			}
			finally
			{
				foreach (var p in saved)
					if (p.Value == null) PlayerPrefs.DeleteKey(p.Key);
					else PlayerPrefs.SetString(p.Key, p.Value);
				GameAudio.SoundPlayer.enabled = GameAudio.SoundEnabled = GameAudio.MusicEnabled = true;
			}
		}

		[Fact]
		public void MuteMusicOnTheMainMenuStopsTheMusic()
		{
			Play.MainMenu();
			try
			{
				Engine.Run(2);
				Assert.True(GameAudio.MusicPlayer.isPlaying);
				Play.Click("Mute Music");
				Engine.Run(3);
				Assert.False(GameAudio.MusicPlayer.isPlaying);
			}
			finally
			{
				GameAudio.MusicEnabled = true;
			}
		}

		[Fact]
		public void CoinRewardIsClaimedOutsideAGameAndCountedInsideOne()
		{
			LogIn();
			Play.Server("UpdateCoinGainPlayerDefeated", 8, 1500);
			Assert.Contains("Window: Coin Reward\nTextField 0: bob12 has been defeated! You gain their coins\nBox:  + 1500\nButton: Claim", Play.Screen);
			Play.Click("Claim");
			Assert.Equal(6500, World.Coins);
			Assert.Contains("Window: Swords In The Wind", Play.Screen);
			Play.StartOnlineGame(Me, Bob, 2, 3, 0);
			int gained = World.CoinsGainedThisGame;
			Play.Server("UpdateCoinGainEntityDestroyed", 44, 200);
			Assert.Equal(gained + 200, World.CoinsGainedThisGame);
			Assert.Equal(6500, World.Coins);
			Assert.DoesNotContain("Coin Reward", Play.Screen);
		}

		[Fact]
		public void VictoryShowsTheRatingChangeThenTheCoinRewardThenTheGameList()
		{
			LogIn();
			Play.StartOnlineGame(Me, Bob, 2, 3, 0);
			Play.Server("UpdateVictorious", 1225, 300, new[] { Me, Bob }, new[] { 3 }, new[] { 2 }, new[] { 0 }, new[] { 1 });
			Assert.Contains("Window: Winner!\nBox: Victory!\nBox: Rating change : +25\nButton: Continue", Play.Screen);
			Play.Click("Continue");
			Assert.Contains("Window: Coin Reward\nTextField 0: Your payment earned for the game\nBox:  + 300", Play.Screen);
			Play.Click("Claim");
			Assert.Equal(5300, World.Coins);
			Assert.Contains("Box: Rating: 1225\nWindow: Swords In The Wind", Play.Screen);
		}

		[Fact]
		public void ResignOnlineAwaitsTheServersDefeatAndOfflineEndsAtTheMainMenu()
		{
			LogIn();
			Play.StartOnlineGame(Me, Bob, 2, 3, 0);
			Play.Click("Resign");
			Play.Click("Yes");
			Assert.Equal(new[] { "ReqResign()" }, Requests());
			Assert.Contains("Button: Resign", Play.Screen);
			Play.Server("UpdateDefeated", 1180, 50, new[] { Me, Bob }, new[] { 3 }, new[] { 2 }, new[] { 0 }, new[] { 1 });
			Assert.Contains("Window: Loser!\nBox: Defeat\nBox: Rating change : -20\nButton: Continue", Play.Screen);

			Play.MainMenu();
			// An offline game needs the map scenes (engine data, not here): only its state is set.
			World.InGame = true;
			GUIHandler.GUIState = GUIStates.Game;
			Play.Click("Resign");
			Play.Click("Yes");
			Assert.EndsWith("Window: Loser!\nBox: Defeat\nBox: Rating change : 0\nButton: Back to Main Menu", Play.Screen);
			Play.Click("Back to Main Menu");
			Assert.Contains("Button: Login to Play Online", Play.Screen);
		}
	}
}
