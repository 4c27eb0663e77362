/*
 * Draws the main menu and routes the player into online login, registration, a guest session,
 * offline survival map selection or the offline tutorial. Online paths call World.ConnectToServer,
 * then change GUIHandler.GUIState or start a coroutine that waits for the connection before
 * logging in as a guest. Offline paths set World's mode fields before handing over.
 */
using System;
using System.Collections;
using uLink;
using UnityEngine;

public class MainMenu : uLink.MonoBehaviour
{
	public static string MessageField;
	
	public static void DrawMainMenu(int windowID)
	{
		GUILayout.Label("Main Menu");
		GUILayout.Space(15);
		GUILayout.Label("Multiplayer");
		if (GUILayout.Button("Login to Play Online"))
		{
			World.ConnectToServer();
			GameAudio.PlaySound(GameAudio.MenuInteraction);
			GUIHandler.GUIState = GUIStates.Login;
		}

		if (GUILayout.Button("Create new Online Account"))
		{
			World.ConnectToServer();
			GameAudio.PlaySound(GameAudio.MenuInteraction);
			GUIHandler.GUIState = GUIStates.RegisterAccount;
		}
		GUILayout.Space(15);

		if (GUILayout.Button("Play Online with a temporary guest account"))
		{
			World.ConnectToServer();
			GameAudio.PlaySound(GameAudio.MenuInteraction);
			MessageField = "Attempting to login...";
			// A guest login cannot be sent until the connection is up, so it is deferred to a
			// coroutine instead of being sent here.
			World.SRoutine(WaitToConnectAndLoginAsGuest());
		}

		GUILayout.Space(15);
		GUILayout.Label("Single Player");

		if (GUILayout.Button("Play Survival mode against the computer"))
		{
			// Offline survival needs a local player, created here as a premium account with ID 1,
			// before map selection runs.
			World.OfflineMode = true;
			World.Mode = WorldModes.Survival;
			World.MeInfo = new Player(1, "You", AccountTypes.Premium, 0, StoreItem.DefaultEmblem, StoreItem.DefaultTitle);
			
			GUIHandler.GUIState = GUIStates.SurvivalMapSelection;
		}

		if (GUILayout.Button("Play Tutorial"))
		{
			World.OfflineMode = true;
			World.Mode = WorldModes.Tutorial;
			World.CurrentMapType = (int)MapType.Camelot;
			World.SRoutine(World.StartGame());
		}

		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Mute Music"))
		{
			GameAudio.MusicEnabled = false;
		}
	}
	
	/// <summary>
	/// Checks the network status once per frame and keeps waiting for as long as it is not
	/// connected; the guest login request is sent only after the status becomes Connected.
	/// </summary>
	public static IEnumerator WaitToConnectAndLoginAsGuest()
	{
		while (uLink.Network.status != uLink.NetworkStatus.Connected)
		{
			yield return new WaitForEndOfFrame();
		}
		World.MRPC("LoginAsGuest", GameAbout.GameVersion);
	}
}
