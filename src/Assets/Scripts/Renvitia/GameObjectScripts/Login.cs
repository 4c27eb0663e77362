/*
 * Draws the account screens from static fields that persist between GUI passes: login, account
 * upgrade and registration. LoginState chooses between the login and upgrade views inside
 * DrawWindow, while DrawRegisterAccount is a separate window. Input is checked against the length
 * limits before requests are handed to World.MRPC, and MessageField shows the latest status text,
 * which other code can also set.
 */
using UnityEngine;

internal static class Login
{
	/// <summary>
	/// Selects which view DrawWindow draws; the buttons here switch it between logging in and
	/// upgrading.
	/// </summary>
	internal static LoginStates LoginState;
	internal static string UsernameField = string.Empty;
	internal static string PasswordField = string.Empty;
	internal static string UpgradeKeyField = string.Empty;
	internal static string EmailField = string.Empty;
	internal static string MessageField = "Connecting to server";
	/// <summary>
	/// While set, the login button is still drawn but ignores clicks, and a notice about too many
	/// requests is shown.
	/// </summary>
	internal static bool LoginLocked = false;
	internal const int MaxUsernameLength = 22;
	internal const int MinUsernameLength = 5;
	internal const int MaxPasswordLength = 32;
	internal const int MinPasswordLength = 7;
	public static World World;

	private static void DrawAccountDetailsInput()
	{
		GUILayout.Box("Username", GUILayout.Width(90));
		// The text field caps input at 22 characters, so only the minimum length needs a separate
		// check and message.
		UsernameField = GUILayout.TextField(UsernameField, MaxUsernameLength, GUILayout.Height(32));
		if (UsernameField.Length < MinUsernameLength)
		{
			GUILayout.Box("Username must be 5 - 22 characters");
		}
		if (UsernameField.Length >= MinUsernameLength)
		{
			GUILayout.Box("OK");
		}

		GUILayout.Box("Password");
		PasswordField = GUILayout.PasswordField(PasswordField, '*', MaxPasswordLength, GUILayout.Height(32));
		if (PasswordField.Length < MinPasswordLength)
		{
			GUILayout.Box("Password must be 7 -32 characters");
		}
		else
		{
			GUILayout.Box("OK");
		}
	}

	internal static void DrawWindow(int windowID)
	{
		// Trimming every pass means leading and trailing spaces are removed as soon as they are
		// typed, so the length checks below count only the trimmed text.
		UsernameField = UsernameField.Trim();
		PasswordField = PasswordField.Trim();
		EmailField = EmailField.Trim();

		if (LoginState == LoginStates.LoggingIn)
		{
			DrawAccountDetailsInput();

			GUILayout.Space(10);
			GUILayout.BeginHorizontal();
				GUILayout.Box("Status", GUILayout.Width(90));
				GUILayout.Box(MessageField);
			GUILayout.EndHorizontal();

			GUILayout.Space(10);

			GUILayout.BeginHorizontal();
			// A locked login still draws an inert button of the same height so the row layout
			// stays the same.
			if (LoginLocked)
			{
				GUILayout.Button("Login", GUILayout.Height(60));
			}
			else if (GUILayout.Button("Login", GUILayout.Height(60)) && (UsernameField.Length >= MinUsernameLength && PasswordField.Length >= MinPasswordLength) && !UsernameField.Contains(" "))
			{
				World.MRPC("Login", UsernameField, PasswordField, GameAbout.GameVersion);
				GameAudio.PlaySound(GameAudio.MenuInteraction);
				MessageField = "Attempting to login...";
			}

			// Drawn beside the inert login button in the same horizontal row.
			if (LoginLocked)
			{
				GUILayout.Button("Please wait before\nAttempting to log in\n(Too many requests)", GUILayout.Height(60));
			}

			if (GUILayout.Button("Back to Main Menu"))
			{
				GUIHandler.GUIState = GUIStates.MainMenu;
			}

			if (GUILayout.Button("Upgrade Account"))
			{
				LoginState = LoginStates.UpgradingAccount;
				MessageField = string.Empty;
			}

			if (!Application.isWebPlayer)
			{
				if (GUILayout.Button("Quit", GUILayout.Height(60)))
				{
					Application.Quit();
				}
			}
			GUILayout.EndHorizontal();
			
			GUILayout.Box("To learn how to play login and click Help");
		}
		else if (LoginState == LoginStates.UpgradingAccount)
		{
			if (GUILayout.Button("Back to login"))
			{
				LoginState = LoginStates.LoggingIn;
				MessageField = string.Empty;
			}
			GUILayout.Box("Buy game membership key for $19.99 at www.game-shop.example\nPurchasing an upgrade helps the development of merchant tycoon\nand also unlocks extra features like 5 and 6 player games and\nextra maps and a special red badge next to your name in game");
			GUILayout.Space(5);
			GUILayout.Box("Username of account to upgrade");
			UsernameField = GUILayout.TextField(UsernameField, MaxUsernameLength, GUILayout.Height(32));
			GUILayout.Box("Upgrade key");
			UpgradeKeyField = GUILayout.TextField(UpgradeKeyField, 24, GUILayout.Height(32));
			// Only the length is checked here; the upgrade button sends whatever was entered.
			if (UpgradeKeyField.Length != 24)
			{
				GUILayout.Box("Upgrade key must be 24 characters long and all numbers");
			}
			else
			{
				GUILayout.Box("Ok");
			}

			if (GUILayout.Button("Upgrade account"))
			{
				World.MRPC("ReqUpgradeAccount", UsernameField, UpgradeKeyField);
			}

			GUILayout.BeginHorizontal();
				GUILayout.Box("Upgrade status", GUILayout.Width(150));
				GUILayout.Box(MessageField);
			GUILayout.EndHorizontal();
		}
	}

	/// <summary>
	/// Shares the username and password fields and their checks with the login view, then adds an
	/// email field; a filled-in form sends a registration request followed at once by a login
	/// request and moves to the login screen.
	/// </summary>
	public static void DrawRegisterAccount(int windowID)
	{
		if (GUILayout.Button("Back to Main Menu"))
		{
			GUIHandler.GUIState = GUIStates.MainMenu;
			MessageField = string.Empty;
		}
		DrawAccountDetailsInput();
		GUILayout.Box("Email", GUILayout.Width(90));
		EmailField = GUILayout.TextField(EmailField, 75, GUILayout.Height(32));
		// The warning appears only after more than 3 characters with no "@" or no "."; an empty
		// field shows "Ok", and the email never blocks submission.
		if ((!EmailField.Contains("@") || !EmailField.Contains(".")) && EmailField.Length > 3)
		{
			GUILayout.Box("Use a valid email, you will need it to recover passwords");
		}
		else
		{
			GUILayout.Box("Ok");
		}

		if ((UsernameField.Length >= MinUsernameLength && PasswordField.Length >= MinPasswordLength))
		{
			if (GUILayout.Button("Submit registration"))
			{
				// Both requests are sent in the same pass, so the login may be handled before the
				// registration; the status text tells the user to retry.
				World.MRPC("RegisterAccount", UsernameField, PasswordField, EmailField, GameAbout.GameVersion);
				World.MRPC("Login", UsernameField, PasswordField, GameAbout.GameVersion);
				LoginState = LoginStates.LoggingIn;
				GUIHandler.GUIState = GUIStates.Login;
				MessageField = "You have registered, attempting to log you in...\nif it does not log in wait a few seconds and click login";
			}
		}
		else
		{
			GUILayout.Button("Submit registration (enter valid information)");
		}
	}
}
