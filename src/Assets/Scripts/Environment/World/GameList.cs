/*
 * Draws the multiplayer lobby browser as three side-by-side columns: joinable lobbies, online
 * players and a global chat box. Scroll positions and the chat draft live in static fields so they
 * survive between the repeated immediate-mode GUI calls. Clicking a lobby sets the view ID before
 * sending the connect request. Chat text is built by hand from raw key events rather than a text
 * field, and LobbyInfo turns a numeric map ID into the name shown on each lobby button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class GameList {
    private const int MaxChatLength = 120;
    internal static List<LobbyInfo> List = new List<LobbyInfo>();
    internal static ChatMessageRepository Messages;
    private static Vector2 GameListScroll = Vector2.zero;
    public static Vector2 ChatScroll = Vector2.zero;
    private static Vector2 PlayerListScroll = Vector2.zero;
    private static string ChatInput = string.Empty;
    /// <summary>
    /// Seeds the repository with an instructions line so the chat column is never empty on first
    /// display.
    /// </summary>
    static GameList() {
        Messages = new ChatMessageRepository();
        Messages.AddMessage("Type a message and press Enter to chat. The boxes on the left are lobbies you can join and when the lobby fills with players a game will start.");
    }
    internal static void DrawWindow(int windowID) {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical(GUILayout.Width(283f));
        GameListScroll = GUILayout.BeginScrollView(GameListScroll);
        GUILayout.Box("Available Games");
        foreach (LobbyInfo lobby in List) {
            if (GUILayout.Button("(" + lobby.ID + ") " + "Players : " + lobby.CurrentPlayers + "/" + lobby.Capacity + " Map: " + lobby.MapName, GUILayout.Height(25f))) {
                // The view ID must be set before the request goes out, since the connect call
                // carries no lobby argument of its own.
                World.WorldView.SetManualViewID(lobby.ID);
                World.WRPC("ReqConnectToLobby");
                GameAudio.PlaySound(GameAudio.MenuInteraction);
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.BeginVertical(GUILayout.Width(320f));
        GUILayout.Box(World.Players.Count + " Players online");
        PlayerListScroll = GUILayout.BeginScrollView(PlayerListScroll);
        foreach (Player p in World.Players.Values) {
            GUILayout.BeginHorizontal();
            p.DrawButton(true, 32);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        string messages = string.Empty;
        // Only the ten most recent messages are joined, one per line, so the text area stays a
        // fixed height.
        foreach (string message in Messages.GetRecentMessages(10)) messages += message + Environment.NewLine;
        if (messages.Length > 0) messages = messages.Remove(messages.Length - 1);
        GUILayout.TextArea(messages);
        GUILayout.Box(ChatInput, GUILayout.Width(350f));
        // Return submits the trimmed draft and clears it, but only when something has been typed.
        if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return) {
            if (ChatInput.Length > 0) {
                World.MRPC("ReqSubmitGlobalChatMessage", ChatInput.Trim());
                ChatInput = string.Empty;
                GameAudio.PlaySound(GameAudio.MenuInteraction);
            }
        } else if ((Event.current.type == EventType.KeyDown) || (Event.current.type == EventType.KeyDown)) {
            if (Input.GetKey(KeyCode.Delete) || Input.GetKey(KeyCode.Backspace)) {
                if (ChatInput.Length > 0) ChatInput = ChatInput.Remove(ChatInput.Length - 1);
            }
            else if (ChatInput.Length < MaxChatLength && Event.current.character != '\0') ChatInput += Event.current.character;
            // Trimming is skipped while the last character is a space, so a word gap survives
            // typing; once the next letter arrives, trimming removes leading spaces, e.g. " a"
            // becomes "a".
            if (ChatInput.Length > 0 && ChatInput[ChatInput.Length - 1] != ' ') ChatInput = ChatInput.Trim();
        }
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }
}

internal struct LobbyInfo {
    internal int ID;
    internal int Capacity;
    internal int CurrentPlayers;
    internal string MapName;
    internal LobbyInfo(int id, int cap, int currentPlayers, int mapID) {
        ID = id;
        Capacity = cap;
        CurrentPlayers = currentPlayers;
        // If mapID is not a defined member, the enum's ToString yields the number itself, so the
        // button shows e.g. "Map: 7".
        MapName = ((MapType)mapID).ToString();
    }
}
