/*
 * Draws the game's Unity immediate-mode interface from static state. Draw chooses between the
 * in-match HUD and a single menu window based on GUIState; inside a match, LWDisplay chooses which
 * left or bottom panel appears. The GUIState setter keeps LastGUIState so that GoBack,
 * DrawCoinGain and ActivateDisplayCoinGain can navigate back, and the LWDisplay setter switches
 * placement previews on and off and plays menu sounds. Coin rewards go from
 * ActivateDisplayCoinGain either into a CoinGain window or into the match total, and claiming one
 * in DrawCoinGain adds it to World.Coins. Minimap helpers convert between world and minimap
 * coordinates, and coroutines script the tutorial, its assault waves and the new-wave banner.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, so all GUI state lives at class level and is shared by every caller,
/// whichever component instance exists.
/// </summary>
public class GUIHandler : MonoBehaviour
{
	/// <summary>
	/// While true, DrawGameUI shows the wave number and bonus banner at the centre of the screen;
	/// HideNewWaveDisplay clears it.
	/// </summary>
	public static bool DisplayingNewWave;

	/// <summary>
	/// Bonus amount shown in that banner, formatted through Commify.
	/// </summary>
	public static int MoneyRewardForNewWave;

	/// <summary>
	/// Floating "+ $" reward labels. DrawGameUI counts down each entry's TimeLeft by frame time and
	/// removes the entry once TimeLeft reaches zero or below.
	/// </summary>
	public static List<EntityDestroyedReward> DisplayedEntityDestroyedRewards = new List<EntityDestroyedReward> ();

	private static bool DisplayingFriendsList;

	/// <summary>
	/// Backing field for GUIState; it starts at MainMenu, so the first frame draws the main menu
	/// window.
	/// </summary>
	private static GUIStates guiState = GUIStates.MainMenu;

	/// <summary>
	/// Previous GUIState, written only by the GUIState setter. GoBack and DrawCoinGain use it to
	/// navigate back, and ActivateDisplayCoinGain uses it to tell whether help or options was
	/// opened from a match.
	/// </summary>
	internal static GUIStates LastGUIState;

	public static Texture2D CursorDefault;
	public static Texture2D CursorYellow;

	/// <summary>
	/// The minimap is 200x200 pixels, anchored 3 pixels from the bottom-right corner of the screen
	/// (see MinimapLeft and MinimapTop).
	/// </summary>
	public const float MinimapPadBottom = 3f;
	public const float MinimapPadRight = 3f;
	public const float MinimapWidth = 200f;
	public const float MinimapHeight = 200f;

	private static LeftWindowDisplay lWDisplay;
	public static Texture2D CoinsTexture;
	public static Rect LeftRect;
	public static Rect BtmRect;

	/// <summary>
	/// Screen rect of the minimap, refreshed in DrawMinimapIconsAndMouseAddons only when the
	/// minimap is drawn, so it keeps its last value while the minimap is hidden.
	/// </summary>
	internal static Rect MinimapRect;
	/// <summary>
	/// Compile-time scale factors between world units and minimap pixels for a square world of side
	/// World.WidthAndHeight; each MinimapToWorld ratio is the reciprocal of the matching
	/// WorldToMinimap ratio.
	/// </summary>
	const float WorldToMinimapHeightRatio = MinimapHeight / World.WidthAndHeight;
	const float WorldToMinimapWidthRatio = MinimapWidth / World.WidthAndHeight;
	const float MinimapToWorldHeightRatio = World.WidthAndHeight / MinimapHeight;
	const float MinimapToWorldWidthRatio = World.WidthAndHeight / MinimapWidth;

	internal static bool CantAfford;
	internal static bool TerrainToSteep;
	internal static bool TooCloseToResources;
	internal static bool TooCloseToBuilding;
	internal static bool TooFarFromBuilding;
	internal static bool TooCloseToTrees;
	internal static bool TooCloseToEnemy;
	/// <summary>
	/// Keyed by the owning player's color; DrawMinimapIconsAndMouseAddons indexes it for each
	/// active entity, so every owner color in play needs an entry or the lookup throws.
	/// </summary>
	internal static Dictionary<ButtonColors, Texture2D> OwnerIconTextures;
	internal static Texture2D OwnerIconGlowTexture;
	internal static Texture2D CursorAdditionGreenMoveArrow;
	internal static Texture2D CursorAdditionRedAttackArrow;
	internal static bool HoveringOverEnemy;
	public static Texture2D CurrentMinimapTexture;
	public static Dictionary<MapType, Texture2D> MinimapTextures;
	/// <summary>
	/// Looked up by GetTextureForEntity with an (icon type, color) key, so every combination that
	/// method can build must be present.
	/// </summary>
	public static Dictionary<EntityTextureKey, Texture2D> MinimapEntityIcons;
	public static Dictionary<ResourceTypes, Texture2D> MinimapResourceIcons;
	public static Texture2D MinimapCameraTexture;
	public static Texture2D BuildButton;
	public static Texture2D ProduceButton;
	public static Texture2D GoldMineIcon;
	public static Vector2 HelpScroll = Vector2.zero;
	/// <summary>
	/// Left x of the tutorial box and its turn-off button, eased toward 0 by
	/// MoveTutorialWindowToLeft.
	/// </summary>
	public static float TutorialXMin;
	/// <summary>
	/// Text of the tutorial box; the tutorial coroutine replaces it at each step.
	/// </summary>
	public static string TutorialContent = string.Empty;
	/// <summary>
	/// Coin icons keyed by minimum coin amount. GetCoinsTexture reads the first key
	/// unconditionally, so this dictionary must not be empty when coins are drawn.
	/// </summary>
	public static Dictionary<int, Texture2D> CoinTexturesByCoinAmount;

	/// <summary>
	/// Keeps the new-wave banner up for three seconds and then clears it; it only takes effect when
	/// started as a coroutine.
	/// </summary>
	public static IEnumerator HideNewWaveDisplay()
	{
		yield return new WaitForSeconds(3f);
		DisplayingNewWave = false;
	}

	/// <summary>
	/// Assigning always copies the current state into LastGUIState first, even when the new value
	/// equals the old one, so assigning the same state twice overwrites the earlier history.
	/// </summary>
	internal static GUIStates GUIState 
	{
		get { return guiState; }
		set
		{
			LastGUIState = guiState;
			guiState = value;
		}
	}

	/// <summary>
	/// Switching the left/bottom panel first tears down the visuals of the old panel and then sets
	/// up the new one. Because teardown runs before setup, assigning the same construct or produce
	/// value again leaves its preview active.
	/// </summary>
	internal static LeftWindowDisplay LWDisplay 
	{
		get
		{
			return lWDisplay;
		}
		set
		{
			// Leaving the construct panel hides the building placement preview, every building's
			// construction distance indicator and, when a military building is selected, the
			// shooting-range indicator.
			if (lWDisplay == LeftWindowDisplay.ViewingConstructBuilding)
			{
				InputHandler.SelectedBuildingToConstructGameObject.SetActive(false);
				foreach (Building building in World.Entities.Values.Where(e => e is Building))
				{
					if (building.ConstructionDistanceIndicator != null)
					{
						building.ConstructionDistanceIndicator.renderer.enabled = false;
					}
				}
				if (InputHandler.SelectedBuildingToConstruct is MilitaryBuilding)
				{
					MilitaryBuilding.ShootingRangeIndicatorForConstruction.renderer.enabled = false;
				}
			}
			else if (lWDisplay == LeftWindowDisplay.ViewingProduceUnit)
			{
				InputHandler.SelectedEntityToProduceGameObject.SetActive(false);
			}

			// Entering the construct panel shows those same indicators.
			// InputHandler.SelectedBuildingToConstruct is read at this moment, so the range
			// indicator follows whatever building is selected when the panel opens.
			if (value == LeftWindowDisplay.ViewingConstructBuilding)
			{
				InputHandler.SelectedBuildingToConstructGameObject.SetActive(true);
				foreach (Building building in World.Entities.Values.Where(e => e is Building))
				{
					if (building.ConstructionDistanceIndicator != null)
					{
						building.ConstructionDistanceIndicator.renderer.enabled = true;
					}
				}
				if (InputHandler.SelectedBuildingToConstruct is MilitaryBuilding)
				{
					MilitaryBuilding.ShootingRangeIndicatorForConstruction.renderer.enabled = true;
				}
			}
			else if (value == LeftWindowDisplay.ViewingProduceUnit)
			{
				InputHandler.SelectedEntityToProduceGameObject.SetActive(true);
			}

			// Plays the open/close sound when moving from or to None, for example None to Market
			// or Market to None. Plays the interaction sound when switching between two non-None
			// panels, for example Market to Information.
			if (value == LeftWindowDisplay.None || lWDisplay == LeftWindowDisplay.None)
			{
				GameAudio.PlaySound(GameAudio.MenuOpenOrClose);
			}
			else
			{
				GameAudio.PlaySound(GameAudio.MenuInteraction);
			}

			// Stored last, so the comparisons above still see the old panel.
			lWDisplay = value;
		}
	}

	/// <summary>
	/// Returns to the previous state, except that a previous CoinGain state sends the player to
	/// GameList so the reward window does not reopen. Because the GUIState setter records the
	/// current state, two GoBack calls swap back and forth: Store to Lobby, then back to Store.
	/// </summary>
	public static void GoBack()
	{
		if (LastGUIState != GUIStates.CoinGain)
		{
			GUIState = LastGUIState;
		}
		else
		{
			GUIState = GUIStates.GameList;
		}
	}

	/// <summary>
	/// True for panels drawn in BtmRect; while any of them is open, DrawGameUI skips the chat
	/// window and the event list.
	/// </summary>
	internal static bool WindowIsOnBottom
	{
		get { return LWDisplay == LeftWindowDisplay.ViewingEntity || LWDisplay == LeftWindowDisplay.ViewingNaturalResource || LWDisplay == LeftWindowDisplay.ViewingConstructBuilding || LWDisplay == LeftWindowDisplay.ViewingProduceUnit; }
	}

	/// <summary>
	/// True for panels drawn in LeftRect. These panels, like the construct and produce panels, make
	/// DrawGameUI move the build and produce buttons above the minimap.
	/// </summary>
	internal static bool WindowIsAtLeft
	{
		get { return LWDisplay == LeftWindowDisplay.Event || LWDisplay == LeftWindowDisplay.Market || LWDisplay == LeftWindowDisplay.Information; }
	}

	/// <summary>
	/// For a 1024-pixel-wide screen this gives 1024 - 200 - 3 = 821.
	/// </summary>
	public static float MinimapLeft
	{
		get { return Screen.width - MinimapWidth - MinimapPadRight; }
	}

	/// <summary>
	/// For a 768-pixel-high screen this gives 768 - 200 - 3 = 565.
	/// </summary>
	public static float MinimapTop
	{
		get { return Screen.height - MinimapHeight - MinimapPadBottom; }
	}

	/// <summary>
	/// Per-frame entry point. It uses GUI and GUILayout, so it has to run during Unity's OnGUI. In
	/// the Game state it draws the match HUD and then the minimap, owner dots and cursor arrows;
	/// every other state gets a single menu window.
	/// </summary>
	internal static void Draw()
	{
		GUI.depth = 1;

		if (GUIState == GUIStates.Game)
		{
			DrawGameUI();

			DrawMinimapIconsAndMouseAddons();
		}
		else
		{
			DrawNonGameUI();
		}
	}

	private static void DrawNonGameUI()
	{
		// The account toolbar with rating and coins appears only online, and only outside the
		// match, disconnect and login screens. It occupies two strips at the top of the screen,
		// starting at y 2 and y 30.
		if (GUIState != GUIStates.Game && GUIState != GUIStates.Disconnected && GUIState != GUIStates.Login && !World.OfflineMode)
		{
			GUILayout.BeginArea(new Rect(2, 2, Screen.width - 10, 64));
			NonIngameToolbar.DrawToolbar();
			GUILayout.EndArea();
			GUILayout.BeginArea(new Rect(2, 30, Screen.width - 10, 64));
			NonIngameToolbar.DrawRatingAndCoins();
			GUILayout.EndArea();
		}

		// Most menu windows share this rect; GameOver and CoinGain ignore it and use a centred
		// rect half the size of the screen.
		Rect currentWindowRect;
		
		if (GUIState == GUIStates.Lobby)
		{
			currentWindowRect = new Rect(200, 125, Screen.width - 350, Screen.height - 185);
		}
		else if (GUIState == GUIStates.GameList || GUIState == GUIStates.SurvivalMapSelection)
		{
			currentWindowRect = new Rect(150, 125, Screen.width - 300, Screen.height - 185);
		}
		else if (GUIState == GUIStates.Disconnected || GUIState == GUIStates.Login || GUIState == GUIStates.MainMenu)
		{
			// These three screens use a smaller window, 600 pixels narrower and 600 pixels shorter
			// than the screen; on a 1280x1024 screen that is 680x424 at (200, 100).
			currentWindowRect = new Rect(200, 100, Screen.width - 600, Screen.height - 600);
		}
		else
		{
			// Fallback for the remaining states, such as Store, FriendsList and GameOptions.
			currentWindowRect = new Rect(5, 75, Screen.width - 50, Screen.height - 85);
		}
		
		// Every menu uses window id 1; only one branch runs per frame, so the ids never clash
		// here.
		if (GUIState == GUIStates.Lobby)
		{
			GUILayout.Window(1, currentWindowRect, Lobby.DrawWindow, "!");
		}
		else if (GUIState == GUIStates.GameHelp)
		{
			GUILayout.Window(1, currentWindowRect, DrawHelp, "Learn to play");
		}
		else if (GUIState == GUIStates.GameList) 
		{
			GUILayout.Window(1, currentWindowRect, GameList.DrawWindow, "Swords In The Wind " + World.VERSION);
		}
		else if (GUIState == GUIStates.Login)
		{
			// The username is trimmed on every frame before the login window draws, so leading or
			// trailing spaces never remain in the field.
			Login.UsernameField = Login.UsernameField.Trim();
			GUILayout.Window(1, currentWindowRect, Login.DrawWindow, string.Empty);
		}
		else if (GUIState == GUIStates.GameOver) 
		{
			// A GameOver state with any result other than Victory or Defeat draws no window at
			// all.
			if (Diplomacy.LastGameResult == GameResults.Victory)
			{
				GUILayout.Window(1, new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), Diplomacy.DisplayVictory, "Winner!");
			}
			else if (Diplomacy.LastGameResult == GameResults.Defeat)
			{
				GUILayout.Window(1, new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), Diplomacy.DisplayDefeat, "Loser!");
			}
		}
		else if (GUIState == GUIStates.GameOptions)
		{
			GUILayout.Window(1, currentWindowRect, GameAbout.DisplayGameOptions, "Options");
		}
		else if (GUIState == GUIStates.Disconnected)
		{
			GUILayout.Window(1, currentWindowRect, DrawDisconnected, "Sorry bro");
		}
		else if (GUIState == GUIStates.FriendsList)
		{
			GUILayout.Window(1, currentWindowRect, FriendsList.DrawFriendsList, "Friends");
		}
		else if (GUIState == GUIStates.Store)
		{
			GUILayout.Window(1, currentWindowRect, Store.DrawStore, "Award Store");
		}
		else if (GUIState == GUIStates.ViewingTop100)
		{
			GUILayout.Window(1, currentWindowRect, Leaderboard.Draw, "High Scores");
		}
		else if (GUIState == GUIStates.SurvivalMapSelection)
		{
			GUILayout.Window(1, currentWindowRect, DrawSurvivalMapSelection, "Choose your stage");
		}
		else if (GUIState == GUIStates.ViewingProfile)
		{
			// The window title reads SelectedProfile.Name, so a profile has to be selected before
			// this state is entered.
			GUILayout.Window(1, currentWindowRect, Player.DrawViewProfile, Player.SelectedProfile.Name);
		}
		else if (GUIState == GUIStates.CoinGain)
		{
			GUILayout.Window(1, new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), DrawCoinGain, "Coin Reward");
		}
		else if (GUIState == GUIStates.RegisterAccount)
		{
			GUILayout.Window(1, currentWindowRect, Login.DrawRegisterAccount, string.Empty);
		}
		else if (GUIState == GUIStates.MainMenu)
		{
			GUILayout.Window(1, currentWindowRect, MainMenu.DrawMainMenu, string.Empty);
		}
	}

	/// <summary>
	/// Formats with group separators and no decimals; the separator follows the current culture, so
	/// 1234567 becomes "1,234,567" under an English culture.
	/// </summary>
	public static string Commify(int number)
	{
		return string.Format("{0:n0}", number);
	}
	
	/// <summary>
	/// Builds the in-match HUD. It refreshes commodity amounts, floats reward labels, lays out
	/// LeftRect and BtmRect, and draws the panel chosen by LWDisplay. It then adds the build and
	/// produce buttons, the selection marquee, chat, events, toolbar, funds, the production count
	/// and markers for pending work.
	/// </summary>
	private static void DrawGameUI()
	{
		// update all the commodity amounts
		for (int i = 0; i < InGameToolbar.DisplayCommodities.Count; i++)
		{
			InGameToolbar.DisplayCommodities[i].UpdateAmount();
		}

		// Iterates over a copy so entries can be removed from the live list inside the loop; an
		// entry that expires this frame is still drawn once more.
		foreach (EntityDestroyedReward r in DisplayedEntityDestroyedRewards.ToArray())
		{
			r.TimeLeft -= Time.deltaTime;
			if (r.TimeLeft <= 0)
			{
				DisplayedEntityDestroyedRewards.Remove(r);
			}
			GUI.Label(new Rect(r.ScreenPosition.x, r.ScreenPosition.y, 200, 20), "+ $" + r.Amount.ToString());
			// LocationOfReward advances in z by three units per second, while the label itself is
			// placed from ScreenPosition.
			r.LocationOfReward.z += Time.deltaTime * 3f;
		}

		// new wave display...
		if (DisplayingNewWave)
		{
			// The font size is changed on the shared skin, so it is restored straight after the
			// banner to leave other labels unaffected.
			int oldSize = GUI.skin.label.fontSize;
			GUI.skin.label.fontSize = 20;
			GUI.Label(new Rect(Screen.width / 2, Screen.height / 2, 200, 100), "Wave : " + World.WaveNumber.ToString() + Environment.NewLine + "$" + GUIHandler.Commify(MoneyRewardForNewWave) + " Bonus!");
			GUI.skin.label.fontSize = oldSize;
		}

		// Left window rect
		LeftRect = new Rect(1, 38, 400, Screen.height - 200);

		// bottom window rect
		if (LWDisplay == LeftWindowDisplay.ViewingConstructBuilding || LWDisplay == LeftWindowDisplay.ViewingEntity || LWDisplay == LeftWindowDisplay.ViewingProduceUnit)
		{
			// The construct, entity and produce panels use a fixed 650x220 box. Other panels span
			// the width left of the minimap: 1024 - 200 - 3 = 821 pixels on a 1024-wide screen.
			BtmRect = new Rect(1, Screen.height - 220, 650, 220);
		}
		else
		{
			BtmRect = new Rect(1, Screen.height - 200, Screen.width - 200 - MinimapPadRight, 196);
		}

		if (LWDisplay == LeftWindowDisplay.Event)
		{
			GUILayout.Window(1, LeftRect, DisplayGameEvents.SelectedGE.DrawEvent, "Everyone loves events");
		}
		else if (LWDisplay == LeftWindowDisplay.Market)
		{
			GUILayout.Window(1, LeftRect, Market.DrawEconomyWindow, "Everyone loves trading");
		}
		else if (LWDisplay == LeftWindowDisplay.ViewingEntity)
		{
			if (InputHandler.MainSelectedEntity == null)
			{
				// A lost selection closes the panel through the LWDisplay setter, so the close
				// sound plays.
				LWDisplay = LeftWindowDisplay.None;
			}
			else
			{
				GUILayout.Window(1, BtmRect, DrawViewEntity, string.Empty);
			}
		}
		else if (LWDisplay == LeftWindowDisplay.ViewingNaturalResource)
		{
			// Reads InputHandler.SelectedNaturalResource on every frame this panel is open.
			GUILayout.Window(1, BtmRect, id =>
			               {
				GUILayout.Box(InputHandler.SelectedNaturalResource.Name);
			}, string.Empty);
		}
		else if (LWDisplay == LeftWindowDisplay.ViewingConstructBuilding)
		{
			// The warnings and the selected building's detail box are drawn outside the window,
			// next to the cursor and to the right of BtmRect.
			DrawViewBuildingConstructionExtras();

			// Uses GUI.Window rather than GUILayout.Window because DrawViewBuildingConstruction
			// places its content with absolute rects.
			GUI.Window(1, BtmRect, DrawViewBuildingConstruction, string.Empty);
		}
		else if (LWDisplay == LeftWindowDisplay.ViewingProduceUnit)
		{
			DrawViewEntityProductionExtras();
			GUI.Window(1, BtmRect, DrawViewEntityProduction, string.Empty);
		}
		else if (LWDisplay == LeftWindowDisplay.HelpInformation)
		{
			GUILayout.Window(1, LeftRect, DrawHelp, "help");
		}
		else if (LWDisplay == LeftWindowDisplay.Information)
		{
			GUILayout.Window(1, LeftRect, Diplomacy.DrawInfoPane, "game");
		}

		// The tutorial box starts at TutorialXMin inside an area offset by (3, 125). Pressing its
		// button switches the world to Normal mode, which stops this block from drawing.
		if (World.Mode == WorldModes.Tutorial && GUIState == GUIStates.Game)
		{
			GUILayout.BeginArea(new Rect(3, 125, 9999, 9999));
			if (GUI.Button(new Rect(TutorialXMin, 3, 200, 30), "Turn off Tutorial"))
			{
				World.Mode = WorldModes.Normal;
			}
			GUI.Box(new Rect(TutorialXMin, 33, 425, 200), TutorialContent);
			GUILayout.EndArea();
		}

		// The buttons normally sit 35 pixels above BtmRect, but move above the minimap while a
		// left-side, construct or produce panel is open.
		if (!WindowIsAtLeft && LWDisplay != LeftWindowDisplay.ViewingConstructBuilding && LWDisplay != LeftWindowDisplay.ViewingProduceUnit)
		{
			GUI.BeginGroup(new Rect(3, BtmRect.yMin - 35, Screen.width, Screen.height));
		}
		else
		{
			GUI.BeginGroup(new Rect(MinimapLeft, MinimapTop - 35, Screen.width, Screen.height));
		}

		// Build button
		if (GUI.Button(new Rect(0, 80, 100, 65), BuildButton))
		{
			LWDisplay = LeftWindowDisplay.ViewingConstructBuilding;
		}
		
		// The labels share the button rects, so the hotkey text is drawn on top of each button
		// image.
		GUI.Label(new Rect(0, 80, 100, 65), "Construct Building (F)");

		// Produce building button
		if (GUI.Button(new Rect(102, 80, 100, 65), ProduceButton))
		{
			LWDisplay = LeftWindowDisplay.ViewingProduceUnit;
		}

		GUI.Label(new Rect(102, 80, 100, 65), "Produce Unit (C)");

		GUI.EndGroup();

		// The marquee is rebuilt from InputHandler's origin and size every frame and drawn as 30%
		// opaque black; the previous GUI color is restored afterwards.
		InputHandler.marqueeRect = new Rect(InputHandler.marqueeOrigin.x, InputHandler.marqueeOrigin.y, 
		                                    InputHandler.marqueeSize.x, InputHandler.marqueeSize.y);
		Color oldColor = GUI.color;
		GUI.color = new Color(0,0,0,0.3f);
		GUI.DrawTexture(InputHandler.marqueeRect, InputHandler.marqueeGraphics);
		GUI.color = oldColor;

		// Enter opens public chat for five seconds only when not already typing, so pressing Enter
		// while typing does not reset the chat mode.
		if (Input.GetKeyDown(KeyCode.Return) && !GameChatBox.Typing)
		{
			GameChatBox.Typing = true;
			GameChatBox.ChatMode = ChatModes.Public;
			GameChatBox.ShowChat(5f);
		}

		if (GameChatBox.Typing)
		{
			// While typing, window 2 (the chat window) keeps focus, so key presses go to the chat
			// field.
			GUI.FocusWindow(2);
		}

		if (!WindowIsOnBottom)
		{
			// Chat is skipped offline or while hidden.
			if (!World.OfflineMode && !GameChatBox.HidingChat)
			{
				GUILayout.Window(2, new Rect(0, Screen.height - 150, 500, 75), GameChatBox.DrawChatWindow, string.Empty);
			}

			// Button width stretching is switched off for the event list and restored afterwards,
			// because the skin is shared.
			GUI.skin.button.stretchWidth = false;
			GUILayout.BeginArea(new Rect(501, Screen.height - 195, 300, 175));
			DisplayGameEvents.DrawGEs(8);
			GUILayout.EndArea();
			GUI.skin.button.stretchWidth = true;
		}

		GUILayout.BeginArea(new Rect(10, 0, Screen.width - 250, Screen.height));
		InGameToolbar.DrawToolbar();
		GUILayout.EndArea();

		// First throws if no displayed commodity is Money, so the toolbar list must always contain
		// a Money entry.
		FloatCommodity moneyCommodity = InGameToolbar.DisplayCommodities.First(c => c.ToReference.CommodityType == CommodityTypes.Money);
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 100, 0, 180, 300));
		GUILayout.Box("Funds", GUILayout.Height(15), GUILayout.Width(150));
		moneyCommodity.DrawMoney();
		GUILayout.EndArea();
		GUILayout.BeginArea(new Rect(Screen.width / 2 + 250, 0, 180, 300));
		GUILayout.Box("Production");
		// Shows pending production against the cap, for example "3/10".
		GUILayout.Box(World.TotalPendings + "/" + World.MaxPendings);
		GUILayout.EndArea();
		DrawPendingConstructionAndReinforcements();
	}

	/// <summary>
	/// called in DrawGameUI
	/// </summary>
	private static void DrawPendingConstructionAndReinforcements()
	{
		// Frustum planes are computed once and reused for both loops; markers whose 1-unit box
		// lies outside the camera view are skipped.
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

		foreach (PendingConstruction pending in World.PendingConstruction)
		{
			if (GeometryUtility.TestPlanesAABB(planes, new Bounds(pending.Location, Vector3.one)))
			{
				Vector3 pendingOnScreenPoint = Camera.main.WorldToScreenPoint(pending.Location);

				// WorldToScreenPoint measures y from the bottom of the screen and GUI measures
				// from the top, so y is flipped: on a 768-high screen, a point at screen y 700
				// lands at GUI y 68.
				Vector2 pendingOnScreenVectorCorrected = new Vector2(pendingOnScreenPoint.x, Screen.height - pendingOnScreenPoint.y);

				// display reinforcement icon in the game instead of the minimap - far simpler
				// Check if the on screen location is above the gui, or if its above the window the mouse is hovering over... right now my if statement
				// only checks gui
				
				if (pendingOnScreenVectorCorrected.y < BtmRect.yMin && pendingOnScreenVectorCorrected.y > 30)
				{
					// Icon taken from Entity.Textures by the queued entity type, with the
					// remaining time in a 20x20 box 24 pixels below it.
					GUI.Label(new Rect(pendingOnScreenVectorCorrected.x, pendingOnScreenVectorCorrected.y, 32, 32), Entity.Textures[pending.ToConstruct.EntityType]);
					
					string pendingTimeText = pending.TimeLeft.ToString();
					GUI.Box(new Rect(pendingOnScreenVectorCorrected.x, pendingOnScreenVectorCorrected.y + 24, 20, 20), pendingTimeText);
				}
			}
		}

		// Same placement and filtering for reinforcements, using the prototype's entity type for
		// the icon.
		foreach (PendingReinforcement pending in World.PendingReinforcements)
		{
			if (GeometryUtility.TestPlanesAABB(planes, new Bounds(pending.Location, Vector3.one)))
			{
				Vector3 reinforcementOnScreenPoint = Camera.main.WorldToScreenPoint(pending.Location);
				
				Vector2 pendingOnScreenVectorCorrected = new Vector2(reinforcementOnScreenPoint.x, Screen.height - reinforcementOnScreenPoint.y);
				
				// display reinforcement icon in the game instead of the minimap - far simpler
				// Check if the on screen location is above the gui, or if its above the window the mouse is hovering over... right now my if statement
				// only checks gui
				
				if (pendingOnScreenVectorCorrected.y < BtmRect.yMin && pendingOnScreenVectorCorrected.y > 30)
				{
					GUI.Label(new Rect(pendingOnScreenVectorCorrected.x, pendingOnScreenVectorCorrected.y, 32, 32), Entity.Textures[pending.ReinforcementPrototype.EntityType]);
					
					string pendingTimeText = pending.TimeLeft.ToString();
					GUI.Box(new Rect(pendingOnScreenVectorCorrected.x, pendingOnScreenVectorCorrected.y + 24, 20, 20), pendingTimeText);
				}
			}
		}
	}

	/// <summary>
	/// Draws floating placement hints for the building being placed. Its detail box goes right of
	/// BtmRect, and warnings appear at the cursor for a no-movement zone, cost, nearby buildings
	/// and distance from the player's own buildings.
	/// </summary>
	private static void DrawViewBuildingConstructionExtras()
	{
		// Display a quick ability box for the unit with its health and description, since its the main unit, and it gets displayed at the bottom
		if (InputHandler.SelectedBuildingToConstruct is Building)
		{
			// The type test also skips the box when nothing is selected, because a null reference
			// fails "is".
			InputHandler.SelectedBuildingToConstruct.DrawConstructionSelection(new Rect(BtmRect.xMax + 3, BtmRect.yMin, 300, 100));
		}

		// The area starts at the cursor; mouse y is flipped because Input measures from the bottom
		// of the screen.
		GUILayout.BeginArea(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 320, Screen.height));

		if (InputHandler.topDownHit.collider.tag == "NoMovementZone")
		{
			GUILayout.Box("Cant build here");
		}

		if (!World.MySavings.CanAfford(InputHandler.SelectedBuildingToConstruct.ProduceCost))
		{
			GUILayout.Box("Cant afford building");
		}
		
		// Warns if any building is within the sum of both radii: with radii 5 and 3, a building 7
		// units from the cursor point fails 7 > 8. With no buildings at all, All returns true and
		// no warning shows.
		if (!World.Entities.Values.Where(e => e is Building)
			.Select(e => e as Building)
			.All(b => Vector3.Distance(b.Position, InputHandler.topDownHit.point) > b.Radius + InputHandler.SelectedBuildingToConstruct.Radius))
		{
			GUILayout.Box("Too close to building");
		}

		// Checks only the player's own buildings. If none is within MaximumBuildingDistance, or
		// the player owns no buildings (All over an empty set is true), the warning shows.
		if (World.Entities.Values.Where(e => e is Building && e.Owner.ID == World.MeInfo.ID)
		    .Select(e => e as Building)
		    .All(b => Vector3.Distance(b.Position, InputHandler.topDownHit.point) > Building.MaximumBuildingDistance))
		{
			GUILayout.Box("Too far from your buildings");
		}

		GUILayout.EndArea();
	}

	/// <summary>
	/// Unit counterpart of the construction hints: the unit's detail box sits at the bottom-right
	/// of BtmRect, with cursor warnings for cost and nearby buildings.
	/// </summary>
	private static void DrawViewEntityProductionExtras()
	{
		// Buttons in the detail box are left-aligned, and the shared skin's alignment is restored
		// afterwards.
		TextAnchor oldAlignment = GUI.skin.button.alignment;
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;
		InputHandler.SelectedEntityToProduce.DrawProductionSelection(new Rect(BtmRect.xMax + 3, BtmRect.yMax - 100, 300, 100));
		GUI.skin.button.alignment = oldAlignment;

		GUILayout.BeginArea(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 320, Screen.height));

		if (!World.MySavings.CanAfford(InputHandler.SelectedEntityToProduce.ProduceCost))
		{
			GUILayout.Box("Cant afford unit");
		}
		
		if (!World.Entities.Values.Where(e => e is Building)
		    .Select(e => e as Building)
		    .All(b => Vector3.Distance(b.Position, InputHandler.topDownHit.point) > b.Radius + InputHandler.SelectedEntityToProduce.Radius))
		{
			GUILayout.Box("Too close to building");
		}

		GUILayout.EndArea();
	}

	/// <summary>
	/// Called in DrawGameUI()
	/// </summary>
	private static void DrawViewBuildingConstruction(int windowID)
	{
		// currentRect is captured by the lambda below, so each call continues from where the
		// previous one left it.
		Rect currentRect = new Rect(10, 10, 210, 45);
		TextAnchor oldAlignment = GUI.skin.button.alignment;
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;

		// Lays buildable prototypes out in three columns: Novice, Master and GrandMaster. Each
		// column has a 30-pixel rank icon box, then buttons 42 pixels apart. Afterwards the rect
		// moves right by width + 5 = 215 and back to y 10, so the columns start at x 10, 225 and
		// 440.
		Action<Building[], Rank> drawConstructionRank = (buildings, rank) => 
			{
				// Draw the rank icon
				GUI.Box(new Rect(currentRect.xMin, currentRect.yMin, currentRect.width, 30), rank.Icon);
				currentRect = RectDown(currentRect, 30);

				for (int i = 0; i < buildings.Length; i++)
				{
					buildings[i].DrawHotkeyButton(currentRect);
					currentRect = RectDown(currentRect, 42);
				}

				currentRect = RectRight(currentRect, 5);
				currentRect = ResetRectHeight(currentRect);
		};

		drawConstructionRank(
			Entity.Prototypes.Values
				.Where(b => b is Building && b.RankRequiredToProduce.RankType == RankTypes.Novice)
				.Select(b => b as Building)
				.ToArray(), 
			Rank.Ranks[RankTypes.Novice]);

		// Produce Master rank buildings
		drawConstructionRank(Entity.Prototypes.Values
			.Where(b => b is Building && b.RankRequiredToProduce.RankType == RankTypes.Master)
			.Select(b => b as Building)
			.ToArray(),
			Rank.Ranks[RankTypes.Master]);

		// Produce Grand Master rank buildings
		drawConstructionRank(Entity.Prototypes.Values
			.Where(b => b is Building && b.RankRequiredToProduce.RankType == RankTypes.GrandMaster)
			.Select(b => b as Building)
			.ToArray(),
			Rank.Ranks[RankTypes.GrandMaster]);

		GUI.skin.button.alignment = oldAlignment;
	}

	/// <summary>
	/// Shows an owner line when the main selection belongs to someone else, then icons of every
	/// selected entity in 45-pixel cells.
	/// </summary>
	private static void DrawViewEntity(int windowID)
	{
		if (!InputHandler.MainSelectedEntity.IsMine)
		{
			GUILayout.Box(InputHandler.MainSelectedEntity.Name + " - Owner: " + InputHandler.MainSelectedEntity.Owner.Username, GUILayout.Height(50), GUILayout.Width(250));
		}
		
		int columnCount = 0;
		GUILayout.BeginHorizontal();
		foreach (IEntity entity in InputHandler.SelectedEntities.Values)
		{
			// draw an icon for the unit rather than its name
			GUILayout.Label(Entity.Textures[entity.EntityType], GUILayout.Width(45), GUILayout.Height(45));
			columnCount++;
			// The count is checked after each icon, so a new row starts after every eighth icon.
			if (columnCount > 7)
			{
				columnCount = 0;
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Same three-rank column layout as the construction panel, applied to military unit
	/// prototypes, with 60-pixel steps between buttons.
	/// </summary>
	private static void DrawViewEntityProduction(int windowID)
	{
		Rect currentRect = new Rect(10, 10, 210, 60);
		TextAnchor oldAlignment = GUI.skin.button.alignment;
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;
		Action<MilitaryEntity[], Rank> drawProductionRank = (units, rank) => 
			{
				// Draw the rank icon
				GUI.Box(new Rect(currentRect.xMin, currentRect.yMin, currentRect.width, 30), rank.Icon);
				currentRect = RectDown(currentRect, 30);
				for (int i = 0; i < units.Length; i++)
				{
					units[i].DrawHotkeyButton(currentRect);
					currentRect = RectDown(currentRect, 60);
				}
				currentRect = RectRight(currentRect, 5);
				currentRect = ResetRectHeight(currentRect);
			};

		// Produce Novice rank units
		drawProductionRank(Entity.Prototypes.Values
			.Where(b => b is MilitaryEntity && b.RankRequiredToProduce.RankType == RankTypes.Novice)
			.Select(b => b as MilitaryEntity)
			.ToArray(), 
			Rank.Ranks[RankTypes.Novice]);

		// Produce Master rank units
		drawProductionRank(Entity.Prototypes.Values
			.Where(b => b is MilitaryEntity && b.RankRequiredToProduce.RankType == RankTypes.Master)
			.Select(b => b as MilitaryEntity)
			.ToArray(),
			Rank.Ranks[RankTypes.Master]);
		
		// Produce Grand Master rank units
		drawProductionRank(Entity.Prototypes.Values
			.Where(b => b is MilitaryEntity && b.RankRequiredToProduce.RankType == RankTypes.GrandMaster)
			.Select(b => b as MilitaryEntity)
			.ToArray(),
			Rank.Ranks[RankTypes.GrandMaster]);

		GUI.skin.button.alignment = oldAlignment;
	}

	/// <summary>
	/// Keeps x, width and height and moves y back to 10, the top of a column.
	/// </summary>
	private static Rect ResetRectHeight(Rect rect)
	{
		return new Rect(rect.xMin, 10, rect.width, rect.height);
	}

	/// <summary>
	/// Moves to the next column: x advances by the full width plus the gap, so 10 + 210 + 5 = 225.
	/// </summary>
	private static Rect RectRight(Rect rect, float extraRight)
	{
		return new Rect(rect.xMin + rect.width + extraRight, rect.y, rect.width, rect.height);
	}

	/// <summary>
	/// Moves the rect down by the given number of pixels, keeping x and size.
	/// </summary>
	private static Rect RectDown(Rect rect, int lower)
	{
		return new Rect(rect.xMin, rect.yMin + lower, rect.width, rect.height);
	}

	/// <summary>
	/// Window for a pending coin reward; Claim adds LastCoinGainAmount to World.Coins. A reward
	/// that arrived during or right after a match leads to GameList; otherwise GoBack returns to
	/// the screen the reward interrupted.
	/// </summary>
	public static void DrawCoinGain(int windowID)
	{
		GUILayout.TextArea(Diplomacy.LastCoinGainDescription);
		DrawCoinsPlus(Diplomacy.LastCoinGainAmount);
		if (GUILayout.Button("Claim"))
		{
			GameAudio.PlaySound(GameAudio.AcceptCoinGain);

			World.Coins += Diplomacy.LastCoinGainAmount;
			if (LastGUIState != GUIStates.Game && LastGUIState != GUIStates.GameOver)
			{
				GoBack();
			}
			else
			{
				GUIState = GUIStates.GameList;
			}
		}
	}

	/// <summary>
	/// DrawCoinsShort and DrawCoins draw the same 100x25 box; DrawCoinsPlus adds a " + " prefix and
	/// uses a wider 120-pixel box.
	/// </summary>
	public static void DrawCoinsShort(int amount)
	{
		GUILayout.Box(new GUIContent(amount.ToString(), GetCoinsTexture(amount)), GUILayout.Height(25), GUILayout.Width(100));
	}
	
	public static void DrawCoins(int amount)
	{
		GUILayout.Box(new GUIContent(amount.ToString(), GetCoinsTexture(amount)), GUILayout.Height(25), GUILayout.Width(100));
	}
	
	public static void DrawCoinsPlus(int amount)
	{
		GUILayout.Box(new GUIContent(" + " + amount.ToString(), GetCoinsTexture(amount)), GUILayout.Height(25), GUILayout.Width(120));
	}

	/// <summary>
	/// Starts from the first key's texture and takes the last entry, in enumeration order, whose
	/// key is at most amount. With keys 1, 10 and 100 enumerated in that order, 50 gives the 10
	/// texture and 0 gives the 1 texture. Dictionary does not guarantee order, so this relies on
	/// entries being enumerated in ascending key order.
	/// </summary>
	public static Texture2D GetCoinsTexture(int amount)
	{
		Texture2D texture = CoinTexturesByCoinAmount[CoinTexturesByCoinAmount.Keys.First()];
		foreach (KeyValuePair<int, Texture2D> kvp in CoinTexturesByCoinAmount)
		{
			if (kvp.Key <= amount)
			{
				texture = kvp.Value;
			}
		}
		return texture;
	}

	/// <summary>
	/// Called at the end of Draw
	/// </summary>
	private static void DrawMinimapIconsAndMouseAddons()
	{
		// Draw the minimap

		if (LWDisplay != LeftWindowDisplay.ViewingConstructBuilding || 
		    LWDisplay == LeftWindowDisplay.ViewingConstructBuilding && Screen.width >= 1024)
		{
			// The minimap is skipped only while the construct panel is open on a screen narrower
			// than 1024 pixels; with the construct panel open on a 1280-wide screen it still
			// shows.
			MinimapRect = new Rect(GUIHandler.MinimapLeft, GUIHandler.MinimapTop, GUIHandler.MinimapWidth, GUIHandler.MinimapHeight);
			GUILayout.BeginArea(MinimapRect);
			GUI.DrawTexture(new Rect(0, 0, MinimapWidth, MinimapHeight), CurrentMinimapTexture);

			// DRAW GOLD MINES
			foreach (GoldMine goldMine in World.GoldMines.Values)
			{
				// Icons are drawn relative to the area, so GetMinimapRect returns coordinates
				// inside the 200x200 minimap.
				GUI.DrawTexture(GetMinimapRect(goldMine.transform.position, 6), GoldMineIcon);
			}

			// Draw the entity icons on top of the map
			foreach (IEntity entity in World.Entities.Values)
			{
				GUI.DrawTexture(GetMinimapRect(entity.Position, 8), GetTextureForEntity(entity));
			}

			// draw the location of the camera
			GUI.DrawTexture(GetMinimapRect(CameraController.CameraTransform.position, 6), MinimapCameraTexture);
			
			GUILayout.EndArea();
		}

		// Only entities whose GameObject is active get a dot; the dot is 4x4 pixels, placed 12
		// pixels left of the entity's screen point.
		foreach (IEntity entity in World.Entities.Values.Where(e => e.Mono.gameObject.activeSelf))
		{
			// Draw a little player color circle above selected units
			
			Vector3 playerColorDotOnScreen = Camera.main.WorldToScreenPoint(entity.Mono.transform.position);
			Vector2 playerColorDotOnScreenVectorCorrected = new Vector2(playerColorDotOnScreen.x, Screen.height - playerColorDotOnScreen.y);
			playerColorDotOnScreenVectorCorrected.x -= 12;
			Texture2D ownerIconTexture = OwnerIconTextures[entity.Owner.Color];
			Graphics.DrawTexture(new Rect(playerColorDotOnScreenVectorCorrected.x, playerColorDotOnScreenVectorCorrected.y, 4, 4), ownerIconTexture);
			if (InputHandler.SelectedEntities.Values.Any(e => e == entity))
			{
				Graphics.DrawTexture(new Rect(playerColorDotOnScreenVectorCorrected.x, playerColorDotOnScreenVectorCorrected.y, 4, 4), OwnerIconGlowTexture);
			}
		}

		// Shows the move arrow when any selected entity is movable and the cursor is not over an
		// enemy. Shows the attack arrow when any selected entity is military and the cursor is
		// over one. Otherwise neither shows.
		if (InputHandler.SelectedEntities.Count > 0)
		{
			// Draw a cursor change depending on what the mouse is hovering over
			if (InputHandler.SelectedEntities.Values.Any(e => e.Mono is EntityMonoMovableMilitary || e.Mono is IEntityMonoMoveableOffline) && !HoveringOverEnemy)
			{
				Graphics.DrawTexture(new Rect(Input.mousePosition.x + 10, Screen.height - Input.mousePosition.y, 15, 15), CursorAdditionGreenMoveArrow);
			}
			else if (InputHandler.SelectedEntities.Values.Any(e => e is IMilitaryEntity) && HoveringOverEnemy)
			{
				Graphics.DrawTexture(new Rect(Input.mousePosition.x + 10, Screen.height - Input.mousePosition.y, 15, 15), CursorAdditionRedAttackArrow);
			}
		}
	}

	/// <summary>
	/// Builds the (icon type, color) key for an entity. Non-military non-buildings, and military
	/// entities whose target type is neither Air nor Ground, keep the Building icon.
	/// </summary>
	private static Texture2D GetTextureForEntity(IEntity entity)
	{
		EntityIconTypes iconType = EntityIconTypes.Building;
		EntityIconColors color = EntityIconColors.Green;

		if (entity is Building)
		{
			if (entity is MilitaryBuilding)
			{
				iconType = EntityIconTypes.MilitaryBuilding;
			}
			else
			{
				iconType = EntityIconTypes.Building;
			}
		}
		else if (entity is IMilitaryEntity)
		{
			if (entity.TargetType == TargetTypes.Air)
			{
				iconType = EntityIconTypes.AirUnit;
			}
			else if (entity.TargetType == TargetTypes.Ground)
			{
				iconType = EntityIconTypes.GroundUnit;
			}
		}

		// Own entities are green, allies yellow and everyone else red. Offline the stance lookup
		// is skipped, so every entity the player does not own is red.
		if (entity.Owner.ID == World.MeReference.ID)
		{
			color = EntityIconColors.Green;
		}
		else if (!World.OfflineMode && World.MeReference.Stances[entity.Owner.ID] == StanceType.Alliance)
		{
			color = EntityIconColors.Yellow;
		}
		else
		{
			color = EntityIconColors.Red;
		}

		return MinimapEntityIcons[new EntityTextureKey(iconType, color)];
	}
	
	// used for drawing the location of units on the minimap
	public static Rect GetMinimapRect(Vector3 worldPosition, float dimensions)
	{
		// Scales x from World.Offset into minimap pixels and flips z, because GUI y grows
		// downward; the result is then shifted so the icon is centred. A position exactly at
		// World.Offset in x and z gives an 8-pixel rect at (-4, 196), centred on the minimap's
		// bottom-left corner.
		return new Rect((worldPosition.x - World.Offset) * WorldToMinimapWidthRatio - dimensions / 2, MinimapHeight - (worldPosition.z - World.Offset) * WorldToMinimapHeightRatio - dimensions / 2, dimensions, dimensions);
	}
	
	// used when clicking on the minimap
	public static Vector3 MinimapToWorldPosition(Vector2 clickPosition)
	{
		// Scales minimap pixels back to world x and z, with y set to 0. Unlike GetMinimapRect, no
		// vertical flip is applied, so clickPosition.y maps straight onto z. A click at (0, 0)
		// returns (Offset, 0, Offset).
		float x = clickPosition.x * MinimapToWorldWidthRatio + World.Offset;
		float z = clickPosition.y * MinimapToWorldHeightRatio + World.Offset;
		return new Vector3(x, 0, z);
	}

	/// <summary>
	/// The map buttons only set the map type and a flag, so StartGame is started at most once per
	/// frame and only after the map is chosen.
	/// </summary>
	private static void DrawSurvivalMapSelection(int windowID)
	{
		if (GUILayout.Button("Back"))
		{
			GoBack();
		}

		GUILayout.TextArea("Survival challenge is where you try and survive enemy attack waves while building your base. The first enemies will spawn after 20 seconds");

		bool startGame = false;
		if (GUILayout.Button("Survive in Camelot"))
		{
			World.CurrentMapType = (int)MapType.Camelot;
			startGame = true;
		}
		if (GUILayout.Button("Survive in Atlantis"))
		{
			World.CurrentMapType = (int)MapType.Atlantis;
			startGame = true;
		}

		if (startGame)
		{
			World.SRoutine(World.StartGame());
		}
	}

	/// <summary>
	/// Each frame, eases TutorialXMin toward 0 by a fraction of Time.deltaTime * 3, and stops once
	/// it is at or below 3, since the lerp only approaches 0. From 300 with a 0.016-second frame,
	/// one step gives 300 - 300 * 0.048 = 285.6.
	/// </summary>
	private static IEnumerator MoveTutorialWindowToLeft()
	{
		while (TutorialXMin > 3)
		{
			TutorialXMin = Mathf.Lerp(TutorialXMin, 0, Time.deltaTime * 3);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Scripted tutorial run as a coroutine. Each step sets TutorialContent and waits frame by
	/// frame until the player acts: holding Space, opening a panel, building, selecting or
	/// destroying enemies. At the end it launches SendTutorialAssault and switches the world to
	/// Normal mode.
	/// </summary>
	public static IEnumerator TeachPlayerToPlayThisWonderfulAwesomeGameThatIMade()
	{
		// Wave AI management runs as its own coroutine alongside the tutorial steps.
		World.SRoutine(World.ManageWaveAI());

		TutorialContent =
				"Welcome to the tutorial.\n" +
			"Follow the instructions in this box\n" +
				"  and you will learn to play.\n" +
			" Press 'W' 'A' 'S' or 'D' \n" +
			"on the keyboard to move the camera. \n\n" +
			"Zoom in and out with the mouse wheel\n" +
			" (Press the 'Space' key\n" +
			"  on the keyboard to Continue)";

		// Blocking Action - wait for player to press space
		while (!Input.GetKey(KeyCode.Space)) 
		{
			yield return new WaitForEndOfFrame();
		}

		// Started on the World component of World.WorldView, so the box slides left while this
		// coroutine continues rather than waiting for it.
		World.WorldView.GetComponent<World>().StartCoroutine(MoveTutorialWindowToLeft());

		TutorialContent =
			"Enemy Helicopters are approaching\n" +
			" your base to destroy you. \n" +
			"You must summon reinforcements\n" +
			" to defend yourself. \n" +
			"(Press 'Space' to Continue)";
		// The one-second pause matters because the Space waits use Input.GetKey, which stays true
		// while the key is held; without the pause, the press that ended the previous step would
		// skip this one at once.
		yield return new WaitForSeconds(1f);

		// Blocking Action - wait for player to press space
		while (!Input.GetKey(KeyCode.Space)) 
		{
			yield return new WaitForEndOfFrame();
		}

		TutorialContent = 
			"To make your own helicopters\n" +
			"  Press C and click the \n" +
			"'Scout Helicopter' (or press the 'X' key)\n" +
			" and then click somewhere\n" +
			" on the ground.\n" +
			"  Once you have summoned them\n" +
			" some smoke will come out of the ground\n" +
			"  (Press 'Space' to Continue)";
		yield return new WaitForSeconds(1f);
		
		// Blocking Action - wait for player to press space
		while (!Input.GetKey(KeyCode.Space)) 
		{
			yield return new WaitForEndOfFrame();
		}
		
		TutorialContent = 
			"The smoke shows where you have requested reinforcements \n" +
			"  After 25 seconds the helicopters  \n" +
			"  will arrive at the place of the smoke \n" +
			"(Press 'Space' to Continue)";
		yield return new WaitForSeconds(1f);
		
		// Blocking Action - wait for player to press space
		while (!Input.GetKey(KeyCode.Space)) 
		{
			yield return new WaitForEndOfFrame();
		}
		
		TutorialContent = 
			"While you are waiting for the reinforcements\n" +
			"  to arrive, you should build some defenses\n" +
			"(Press 'Space' to Continue)";
		yield return new WaitForSeconds(1f);
		
		// Blocking Action - wait for player to press space
		while (!Input.GetKey(KeyCode.Space)) 
		{
			yield return new WaitForEndOfFrame();
		}
		
		TutorialContent = 
			"Press 'F' to open the construction menu.";
		
		// Blocking Action - wait for player to press F
		while (LWDisplay != LeftWindowDisplay.ViewingConstructBuilding) 
		{
			yield return new WaitForEndOfFrame();
		}

		// Savings are reset once the construction menu opens, before the player is asked to build.
		World.MySavings.ResetToStartingValues();
		
		TutorialContent = 
			"Press 'E' or click the 'Super Air Defender'.\n" +
			" Click somewhere on the ground \n" +
			"  near your other buildings \n" +
			" to construct it.";
		
		// Blocking Action - wait for player to construct the building
		while (World.Entities.Values.All(e => e.Name != "Super Air Defender")) 
		{
			// Ends as soon as any entity has exactly that name.
			yield return new WaitForEndOfFrame();
		}

		TutorialContent = 
			"Press Tab to exit the production menu.\n" +
			" Now Move the helicopters. Click your left mouse button down near the helicopters\n" +
				" and drag select multiple helicopters";

		// Blocking Action - wait for player to select helicopters
		while (LWDisplay != LeftWindowDisplay.ViewingEntity || !InputHandler.SelectedEntities.Values.Any(e => e.EntityType == EntityTypes.Helicopter))
		{
			// Needs both the entity panel to be open and at least one helicopter in the selection.
			yield return new WaitForEndOfFrame();
		}

		TutorialContent =
			"Now right click anywhere to move the units.\n" +
			"(Press 'Space' to Continue)";

		// Blocking Action - wait for player to press space
		while (!Input.GetKey(KeyCode.Space)) 
		{
			yield return new WaitForEndOfFrame();
		}

		TutorialContent =
			"5 Enemy Helicopters are about to\n" +
				"  appear and attack your base.\n" +
				" When they appear select all \n" +
				"your helicopters and then right click\n" +
				" on the enemy helicopters to attack them.\n" +
			"(Press 'Space' to Continue)";
		yield return new WaitForSeconds(1f);
		
		// Blocking Action - wait for player to press space
		while (!Input.GetKey(KeyCode.Space)) 
		{
			yield return new WaitForEndOfFrame();
		}
		
		List<AIMilitaryEntity> nextWave = new List<AIMilitaryEntity>();
		// One spawn point is chosen for all five helicopters.
		var spawnPoint = World.AvailableAISpawnPoints[World.rng.Next(0, World.AvailableAISpawnPoints.Count)];
		for (int i = 0; i < 5; i++)
		{
			AIMilitaryEntity newEntity = World.SpawnEntity(
				World.AiTypes.First(at => at.EntityType == EntityTypes.Helicopter), 
				World.AI, 
				spawnPoint) as AIMilitaryEntity;
			nextWave.Add(newEntity);
		}
		// The five helicopters are handed to SetupAI together as one wave.
		World.SetupAI(nextWave);

		TutorialContent =
			"Enemy helicopters have been spawned to simulate a real enemy.\n" +
				" Destroy them by selecting your helicopters\n" +
				"and right clicking on the enemy helicopters.";

		yield return new WaitForSeconds(3f);

		// Wait for all the AI to die before allowing next step
		while(!World.Entities.Values.All(e => e.IsMine))
		{
			// Continues only when every entity belongs to the player, so any entity the player
			// does not own, AI or not, holds this step.
			yield return new WaitForEndOfFrame();
		}

		TutorialContent = "Press F to open the construction menu.";

		// Blocking Action - wait for player to press F
		while (LWDisplay != LeftWindowDisplay.ViewingConstructBuilding) 
		{
			yield return new WaitForEndOfFrame();
		}

		TutorialContent =
			"A large enemy assault is incoming, \n" +
				"the enemy is sending scouts ahead to weaken your defenses\n" +
				" while the main army is coming\n" +
				" Use what you have learned to survive.\n" +
			"The ambush will arrive in 1 minute!\n" +
			"(Press Space to close this window)";

		// Launched in parallel, so the assault starts before the player closes this text.
		World.SRoutine(SendTutorialAssault());

		// Blocking Action - wait for player to press space
		while (!Input.GetKey(KeyCode.Space)) 
		{
			yield return new WaitForEndOfFrame();
		}

		// Normal mode hides the tutorial box in DrawGameUI; the assault coroutine keeps running.
		World.Mode = WorldModes.Normal;
	}

	/// <summary>
	/// Sends six waves ten seconds apart, each with one entity of every AI type at a single chosen
	/// spawn point, then a final wave of five of each type. With three AI types that means 3 per
	/// wave and 15 in the final wave. Once no AI entity remains, it records a victory with no
	/// rating change, unloads the map and shows GameOver.
	/// </summary>
	private static IEnumerator SendTutorialAssault()
	{
		// Spawn in the tutorial assault waves
		int waves = 6;
		while (waves > 0)
		{
			// Stops if the match has ended; this is checked before each of the six waves.
			if (!World.InGame)
			{
				yield break;
			}
			waves--;
			List<AIMilitaryEntity> nextWave = new List<AIMilitaryEntity>();

			var spawnPoint = World.AvailableAISpawnPoints[World.rng.Next(0, World.AvailableAISpawnPoints.Count)];
			// Every entry of World.AiTypes is spawned once per wave at the same point.
			foreach(AIMilitaryEntity toSpawn in World.AiTypes)
			{
				AIMilitaryEntity newEntity = World.SpawnEntity(toSpawn, World.AI, spawnPoint) as AIMilitaryEntity;
				nextWave.Add(newEntity);
			}

			World.SetupAI(nextWave);
			yield return new WaitForSeconds(10f);
		}
		
		// Final wave
		List<AIMilitaryEntity> finalWave = new List<AIMilitaryEntity>();
		
		var finalSpawnPoint = World.AvailableAISpawnPoints[World.rng.Next(0, World.AvailableAISpawnPoints.Count)];
		// The final wave spawns five of each AI type, all at one spawn point.
		foreach(AIMilitaryEntity toSpawn in World.AiTypes)
		{
			for (int i = 0; i < 5; i++)
			{
				AIMilitaryEntity newEntity = World.SpawnEntity(toSpawn, World.AI, finalSpawnPoint) as AIMilitaryEntity;
				finalWave.Add(newEntity);
			}
		}

		World.SetupAI(finalWave);

		// Polled each frame; leaving the match also ends the wait without a result.
		while (World.Entities.Values.Any(e => e.IsAI))
		{
			if (!World.InGame)
			{
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}

		Diplomacy.LastGameRatingChange = 0;
		Diplomacy.LastGameResult = GameResults.Victory;

		World.UnloadMap();
		GameAudio.PlaySound(GameAudio.Victory);
		GUIState = GUIStates.GameOver;
	}

	/// <summary>
	/// Stores the reward for DrawCoinGain and, when asked, plays the coin-gain sound for the
	/// amount.
	/// </summary>
	public static void ActivateDisplayCoinGain(string description, int amount, bool playSound)
	{
		Diplomacy.LastCoinGainAmount = amount;
		Diplomacy.LastCoinGainDescription = description;

		if (playSound)
		{
			GameAudio.PlayCoinGainSound(Diplomacy.LastCoinGainAmount);
		}

		// && binds tighter than ||, so this reads: in a match, or in help opened from a match, or
		// in options opened from help. In those cases the amount only adds to CoinsGainedThisGame,
		// with no window and no change to World.Coins; otherwise the CoinGain window opens.
		if (GUIState == GUIStates.Game || LastGUIState == GUIStates.Game && GUIState == GUIStates.GameHelp || LastGUIState == GUIStates.GameHelp && GUIState == GUIStates.GameOptions)
		{
			World.CoinsGainedThisGame += amount;
		}
		else
		{
			GUIState = GUIStates.CoinGain;
		}
	}

	/// <summary>
	/// Help window used both as an in-match left panel and from the menus. Close clears the
	/// in-match panel or returns to GameList, and Settings clears the panel and opens GameOptions;
	/// because of the else-if, only one button acts per frame.
	/// </summary>
	private static void DrawHelp (int windowID)
	{
		if (GUILayout.Button("Close")) 
		{
			if (World.InGame)
			{
				LWDisplay = LeftWindowDisplay.None;
			}
			else
			{
				GUIState = GUIStates.GameList;
			}
		}
		else if (GUILayout.Button("Settings"))
		{
			LWDisplay = LeftWindowDisplay.None;
			GUIState = GUIStates.GameOptions;
		}
		
		GUILayout.Box("The basic idea of the game is to destroy your enemies by eliminating their base");
		GUILayout.Box("Controls");
		GUILayout.Box("W - Move camera up" + "\n" + "A - Move camera left" + "\n" + "S - Move camera down" + "\n" + "D - Move camera right" + "\n" + "Press Up arrow and down arrow to zoom camera" + "\n" + "Press F to construct buildings" + "\n" + "Drag to select multiple units" + "\n" + "While multiple units are selected hold control and press a number to assign it to a control group" + "\n" +"Press that number again at a later time to select those units in the group" + "\n" + "Press it again to focus camera on the first unit in that control group" + "\n" + "You can move units by right clicking on the minimap or on the terrain" + "\n" + "Press Q to filter your selection to only include ground units, and E for air units" + "\n" + "Double click a unit to select all visible similar units" + "\n" + "for example double click an air unit selects all air units, and same for ground");
		GUILayout.Box("Contact email: contact@mail.example");
	}
	
	private static void DrawDisconnected(int windowID)
	{
		GUILayout.FlexibleSpace();
		GUILayout.Label("You disconnected.");
		// The Quit button is hidden in web player builds.
		if (!Application.isWebPlayer && GUILayout.Button("Quit"))
		{
			Application.Quit();
		}
		if (GUILayout.Button("Reconnect"))
		{
			// The connection is requested before switching to the login screen.
			World.ConnectToServer();
			GUIState = GUIStates.Login;
		}
		GUILayout.FlexibleSpace();
	}

	/// <summary>
	/// Returns a step, not the new value. The step is the largest power of ten strictly below the
	/// gap, from 10 up to a cap of 100000, signed toward moveTo; a gap of 10 or less returns the
	/// whole gap. From 250 to 0 the gap is 250, so the step is -100; from 5 to 8 it is +3; equal
	/// values return 0.
	/// </summary>
	public static int MoveOneNumberTowardsAnother(int current, int moveTo)
	{
		if (current == moveTo)
		{
			return 0;
		}

		bool moveUp = current > moveTo ? false : true;
		
		int differenceBetweenValues = Mathf.Abs(current - moveTo);

		int returnValue = 0;
		// 10,000 displays once damage is over 10,000 different
		if (differenceBetweenValues > 100000)
		{
			returnValue = moveUp ? 100000 : -100000;
		}
		else if (differenceBetweenValues > 10000)
		{
			returnValue = moveUp ? 10000 : -10000;
		}
		else if (differenceBetweenValues > 1000)
		{
			returnValue = moveUp ? 1000 : -1000;
		}
		else if (differenceBetweenValues > 100)
		{
			returnValue = moveUp ? 100 : -100;
		}
		else if (differenceBetweenValues > 10)
		{
			returnValue = moveUp ? 10 : -10;
		}
		else
		{
			returnValue = moveUp ? differenceBetweenValues : -differenceBetweenValues;
		}

		return returnValue;
	}
}
