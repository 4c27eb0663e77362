using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Log in, register, guest, upgrade account, connection.
	[Collection("Game")]
	public class AccountTests
	{
		const string Key = "123456789012345678901234";

		[Fact]
		public void LoggingInSendsLoginAndSuccessLeadsToTheGameListWithCoinsAndItems()
		{
			Play.ToLogin();
			Assert.Equal(uLink.NetworkStatus.Connected, uLink.Network.status);
			Play.Type(0, "play");
			Play.Type(1, "secret");
			Play.Click("Login");
			Assert.Contains("Box: Username must be 5 - 22 characters", Play.Screen);
			Assert.Contains("Box: Password must be 7 -32 characters", Play.Screen);
			Play.Type(0, "play er1");
			Play.Type(1, "secret12");
			Play.Click("Login");
			Assert.Empty(Play.Sent("Login"));

			Play.Type(0, "player1");
			Play.Click("Login");
			Assert.Equal(new[] { "Login(\"player1\", \"secret12\", 0.21)" }, Play.Sent("Login"));
			Assert.Contains("Box: Attempting to login...", Play.Screen);

			Play.Server("UpdateLoginSuccess", "7\nplayer1\n1500\n1\n5\n2", 250, new byte[] { 0, 1, 2, 5 });
			Play.Frames(100);
			string screen = Play.Screen;
			Assert.Contains("Window: Swords In The Wind", screen);
			Assert.Contains("Box: 250", screen);
			Assert.Contains("Box: Title: Apprentice", screen);
			Assert.Contains("Box: Rating: 1500", screen);
			Assert.False(World.OfflineMode);
			Assert.Equal("player1", World.MeInfo.Username);
			var owned = Store.PurchasedItems.Select(i => i.ItemType).ToArray();
			foreach (var type in new[] { ItemTypes.DefaultTitle, ItemTypes.DefaultEmblem, ItemTypes.EmblemTwoYellowStars, ItemTypes.TitleApprentice })
				Assert.Contains(type, owned);
		}

		[Theory]
		[InlineData(false, "ErrIncorrectPassword", "Incorrect password")]
		[InlineData(false, "ErrAccDoesntExist", "Account doesn't exist")]
		[InlineData(false, "ErrUserAlreadyLoggedIn", "User already logged in")]
		[InlineData(false, "ErrOutdatedVersion", "Your game needs to be updated")]
		[InlineData(true, "ErrUpgradeKeyDoesntExist", "Upgrade key is invalid")]
		[InlineData(true, "ErrUpgradeKeyAlreadyUsed", "Upgrade key has been used")]
		[InlineData(true, "ErrAccountAlreadyMember", "You are already a member")]
		[InlineData(true, "UpdateSuccessfullyUpgraded", "You have successfully upgraded your account")]
		public void TheServersAnswersShowInTheStatus(bool upgrading, string rpc, string shown)
		{
			Play.ToLogin();
			if (upgrading) Play.Click("Upgrade Account");
			Play.Server(rpc);
			string screen = Play.Screen;
			Assert.Contains(upgrading ? "Box: Upgrade status\nBox: " + shown : "Box: Status\nBox: " + shown, screen);
		}

		[Fact]
		public void TooManyAttemptsLocksTheLoginForTenSeconds()
		{
			Play.ToLogin();
			Play.Type(0, "player1");
			Play.Type(1, "secret12");
			Play.Server("ErrTooManyAttempts");
			Assert.Contains("Box: Too many logins, wait a little while", Play.Screen);
			Assert.Contains("(Too many requests)", Play.Screen);
			Play.Click("Login");
			Engine.Run(9.5f);
			Play.Click("Login");
			Assert.Empty(Play.Sent("Login"));
			Engine.Run(0.6f);
			Assert.DoesNotContain("(Too many requests)", Play.Screen);
			Play.Click("Login");
			Assert.Single(Play.Sent("Login"));
		}

		[Fact]
		public void RegisteringSendsTheAccountAndLoginAndShowsTheAnswers()
		{
			Play.MainMenu();
			Play.Click("Create new Online Account");
			Play.Type(0, "player2");
			Play.Type(1, "secret");
			Assert.Contains("Button: Submit registration (enter valid information)", Play.Screen);
			Play.Type(1, "secret12");
			Play.Type(2, "mail.example");
			Assert.Contains("Box: Use a valid email, you will need it to recover passwords", Play.Screen);
			Play.Type(2, "me@mailexample");
			Assert.Contains("Box: Use a valid email, you will need it to recover passwords", Play.Screen);
			Play.Type(2, "me@mail.example");
			Assert.DoesNotContain("Use a valid email", Play.Screen);

			Play.Click("Submit registration");
			Assert.Equal(new[] { "RegisterAccount(\"player2\", \"secret12\", \"me@mail.example\", 0.21)", "Login(\"player2\", \"secret12\", 0.21)" },
				uLink.Server.Received.Select(m => m.ToString()));
			Assert.Contains("Box: Status\nBox: You have registered, attempting to log you in...", Play.Screen);
			Assert.Contains("Button: Login", Play.Screen);
			Play.Server("ErrAccExists");
			Assert.Contains("Box: Status\nBox: Username taken", Play.Screen);
			Play.Server("RegistrationSuccessful");
			Assert.Contains("Box: Status\nBox: Account has been registered", Play.Screen);
		}

		[Fact]
		public void GuestWaitsForTheConnectionThenSendsLoginAsGuest()
		{
			Play.MainMenu();
			Engine.Click("Play Online with a temporary guest account");
			Engine.Frame();
			Assert.Equal(uLink.NetworkStatus.Connecting, uLink.Network.status);
			Assert.Empty(Play.Sent("LoginAsGuest"));
			Play.Frames();
			Assert.Equal(uLink.NetworkStatus.Connected, uLink.Network.status);
			Assert.Equal(new[] { "LoginAsGuest(0.21)" }, Play.Sent("LoginAsGuest"));
			Play.Server("UpdateLoginSuccess", "9\nGuest123\n0\n0\n0\n1", 0, new byte[0]);
			Assert.Contains("Window: Swords In The Wind", Play.Screen);
			Assert.True(World.IsGuest);
		}

		[Fact]
		public void UpgradeAccountFromTheLoginScreenChecksTheKeyAndSendsTheRequest()
		{
			Play.ToLogin();
			Play.Click("Upgrade Account");
			Play.Type(0, "player1");
			Play.Type(1, Key.Substring(1));
			Assert.Contains("Box: Upgrade key must be 24 characters long and all numbers", Play.Screen);
			Play.Type(1, Key);
			Assert.DoesNotContain("Upgrade key must be", Play.Screen);
			Play.Click("Upgrade account");
			Assert.Equal(new[] { "ReqUpgradeAccount(\"player1\", \"" + Key + "\")" }, Play.Sent("ReqUpgradeAccount"));
			Play.Click("Back to login");
			Assert.Contains("Button: Upgrade Account", Play.Screen);
		}

		[Fact]
		public void AnUnreachableServerIsTriedThreeTimesWithTheCountShown()
		{
			// connectionTries counts down once a process: give it a fresh process's count, and put it back after.
			FieldInfo tries = typeof(World).GetField("connectionTries", BindingFlags.NonPublic | BindingFlags.Static);
			object triesBefore = tries.GetValue(null);
			string address = uLink.Server.Address;
			try
			{
				Play.ToLogin();
				Play.MainMenu();
				tries.SetValue(null, 3);
				uLink.Server.Address = "unreachable.example";
				Engine.Click("Login to Play Online");
				Engine.Frame();
				Engine.Frame();
				Assert.Contains("Box: Status\nBox: Failed to connect, 2 tries remain", Play.Screen);
				Engine.Frame();
				Assert.Contains("Box: Status\nBox: Failed to connect, 1 tries remain", Play.Screen);
				Play.Frames(5);
				Assert.Contains("Box: Status\nBox: Failed to connect\n", Play.Screen);
				Assert.Equal(uLink.NetworkStatus.Disconnected, uLink.Network.status);
			}
			finally
			{
				uLink.Server.Address = address;
				tries.SetValue(null, triesBefore);
				Play.MainMenu();
			}
		}

		[Fact]
		public void ADroppedConnectionShowsDisconnectedAndReconnectGoesBackToLogin()
		{
			Play.ToLogin();
			uLink.Server.Drop();
			Play.Frames();
			Assert.Contains("Window: Sorry bro", Play.Screen);
			Assert.Contains("Label: You disconnected.", Play.Screen);
			Play.Click("Reconnect");
			Assert.Equal(uLink.NetworkStatus.Connected, uLink.Network.status);
			Assert.Contains("Box: Status\nBox: Connected to master server", Play.Screen);
		}
	}
}
