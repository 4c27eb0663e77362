/*
 * Draws the toolbar shown outside a game, in which each button switches GUIHandler.GUIState to a
 * screen; Top 100 also sends ReqTop100 through World.MRPC. A second row shows coins, the selected
 * title and the rating. ChatMessage records a chat line's sender name and ID, its text, its local
 * receive time and a read flag.
 */
using System;
using UnityEngine;

internal class NonIngameToolbar
{
    internal static void DrawToolbar()
    {
        GUILayout.BeginHorizontal();

        // The state check comes before the Button call, so the Game List button is not drawn in
        // the lobby.
        if (GUIHandler.GUIState != GUIStates.Lobby && GUILayout.Button("Game List"))
        {
            GUIHandler.GUIState = GUIStates.GameList;
        }
        if (GUILayout.Button("Help / Settings"))
        {
            GUIHandler.GUIState = GUIStates.GameHelp;
        }
        if (!World.IsGuest && GUILayout.Button("Friends"))
        {
            GUIHandler.GUIState = GUIStates.FriendsList;
        }
        if (GUILayout.Button("Shop"))
        {
            GUIHandler.GUIState = GUIStates.Store;
        }
        if (GUILayout.Button("Top 100 Players"))
        {
            GUIHandler.GUIState = GUIStates.ViewingTop100;
            World.MRPC("ReqTop100");
        }
        // The Quit button is not drawn in the web player build.
        if (!Application.isWebPlayer && GUILayout.Button("Quit"))
        {
            Application.Quit();
        }
        GUILayout.EndHorizontal();
    }

    public static void DrawRatingAndCoins()
    {
        GUILayout.BeginHorizontal();
        GUIHandler.DrawCoins(World.DisplayedCoins);

        GUILayout.Box("Title: " + World.MeInfo.SelectedTitle.TitleText, GUILayout.Width(125));
        GUILayout.Box("Rating: " + World.MeInfo.Rating, GUILayout.Width(100));
        GUILayout.EndHorizontal();
    }

}

/// <summary>
/// Because ChatMessage is a struct, changing Read on a copy taken from a collection leaves the
/// stored item unchanged.
/// </summary>
struct ChatMessage
{
    internal bool Read;
    internal string SenderName;
    internal int SenderID;
    internal string Message;
    internal DateTime TimeRecieved;
    /// <summary>
    /// Copies the sender's name and ID when the message is built. The time is local via
    /// DateTime.Now, and the message starts unread.
    /// </summary>
    internal ChatMessage(Player sender, string message)
    {
        this.SenderName = sender.Username;
        this.SenderID = sender.ID;
        this.Message = message;
        this.TimeRecieved = DateTime.Now;
        this.Read = false;
    }
}
