/*
 * Draws the pre-game lobby window each GUI pass: a chat column with a typed input line, the
 * connected players, the seats with sit and stand buttons, and a status row. Chat text is built
 * key by key from keyboard events rather than a text field, and Return submits it. Seat actions
 * and chat are passed by request name to World.WRPC, and no seat state changes here. Seats is
 * shared static state that other code is expected to fill and update.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One lobby seat: an ID, the color used to pick its owner icon, and the player sitting in it, or
/// null while it is empty.
/// </summary>
internal class Seat
{
	internal Seat(byte id, ButtonColors color)
	{
		this.ID = id;
		this.Color = color;
	}

	internal ButtonColors Color;
	internal byte ID;
	internal Player Occupier;
}

internal static class Lobby
{
	/// <summary>
	/// Keyed by seat ID; enumeration order of the values sets the order seats appear in the window.
	/// </summary>
	internal static Dictionary<byte, Seat> Seats = new Dictionary<byte, Seat>();
	private static Vector2 ChatScroll = Vector2.zero;
	private static string ChatInput = string.Empty;
	private const string Space = "     ";
	private const int MaxChatLength = 120;

	internal static void DrawWindow(int windowID)
	{
		GUILayout.BeginHorizontal();
			GUILayout.BeginVertical(GUILayout.Width(350));
				ChatScroll = GUILayout.BeginScrollView(ChatScroll);
				foreach (string message in World.ChatMessages.GetRecentMessages(30))
				{
					GUILayout.TextArea(message);
				}
				GUILayout.EndScrollView();
				
				GUILayout.Box(ChatInput, GUILayout.Width(350));
				
				// Return with an empty buffer is ignored; otherwise the trimmed text is submitted
				// and the buffer is cleared.
				if (Event.current.type == EventType.keyDown && Event.current.keyCode == KeyCode.Return)
				{
					if (ChatInput.Length > 0)
					{
						World.WRPC("ReqSubmitWorldChatMessage", ChatInput.Trim());
						ChatInput = string.Empty;
						GameAudio.PlaySound(GameAudio.MenuInteraction);
					}
				}
				else if (Event.current.type == EventType.keyDown && Event.current.keyCode != KeyCode.Return)
				{
					if (Event.current.keyCode == KeyCode.Delete || Event.current.keyCode == KeyCode.Backspace)
					{
						if (ChatInput.Length > 0)
						{
							ChatInput = ChatInput.Remove(ChatInput.Length - 1);
						}
					}
					else
					{
						// Key events with no character ('\0', such as arrow or modifier keys) add
						// nothing, and input stops growing at 120 characters.
						if (ChatInput.Length < MaxChatLength && Event.current.character != '\0')
						{
							ChatInput += Event.current.character;
						}
					}

					// Trimming is skipped while the last character is a space, so a typed space
					// survives until the next character arrives; a leading space is trimmed away
					// at once.
					if (ChatInput.Length > 0 && ChatInput[ChatInput.Length - 1] != ' ')
					{
						ChatInput = ChatInput.Trim();
					}
				}
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical();
				foreach (Player p in World.Players.Values)
				{
					GUILayout.BeginHorizontal();
						p.DrawButton(true, 32);
						
						GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
				
				if (GUILayout.Button("Leave game", GUILayout.Height(27)))
				{
					World.WRPC("ReqDisconnectFromLobby");
					GameAudio.PlaySound(GameAudio.MenuInteraction);
				}
				
				foreach (Seat seat in Lobby.Seats.Values)
				{
					GUILayout.BeginHorizontal();
					if (seat.Occupier == null)
					{
						GUILayout.Box("-------");
					}
					else
					{
						GUILayout.Box(seat.Occupier.Username);
					}

					// The icon texture is looked up by the seat's color, so every color in use
					// needs an entry in OwnerIconTextures.
					GUILayout.Label(GUIHandler.OwnerIconTextures[seat.Color], GUILayout.Width(32), GUILayout.Height(32));

					if (seat.Occupier == null)
					{
						if (GUILayout.Button("Sit"))
						{
							// If the local player already holds a seat, a seat change is asked for
							// with the old and new seat IDs; otherwise a plain sit-down request is
							// sent.
							if (Lobby.Seats.Values.Where(s => s.Occupier != null).Any(s => s.Occupier.ID == World.MeInfo.ID))
							{
								Seat myOldSeat = Lobby.Seats.Values.Where(s => s.Occupier != null).First(s => s.Occupier.ID == World.MeInfo.ID);

								if (myOldSeat.ID == seat.ID)
								{
									//stand up and sit down to the same seat :P, theres really no point :P
									return;
								}

								World.WRPC("ReqChangeSeat", myOldSeat.ID, seat.ID);
							}
							else
							{
								World.WRPC("ReqSitDown", seat.ID);
							}
						}
					}
					else if (seat.Occupier.ID == World.MeInfo.ID)
					{
						if (GUILayout.Button("Stand"))
						{
							World.WRPC("ReqStandUp");
						}
					}
					else
					{
						// The button is drawn but its result is ignored, so clicking a seat held
						// by someone else does nothing.
						GUILayout.Button("Sit");
					}
					GUILayout.EndHorizontal();
				}
			GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
			// The count is of empty seats; with four seats and one taken, this reads "when 3 more
			// players sit down".
			GUILayout.Box(Lobby.Seats.Values.All(s => s.Occupier != null) ? "The game is starting..." : "The game will automatically start when " + Lobby.Seats.Values.Count(s => s.Occupier == null) + " more players sit down");
			GUILayout.Box("Map : " + ((MapType)World.CurrentMapType).ToString(), GUILayout.Width(200));
		GUILayout.EndHorizontal();
	}
}
