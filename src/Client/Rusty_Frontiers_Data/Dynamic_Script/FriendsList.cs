/*
 * Draws a GUI window with a Back button, the local player's own name, then each friend's name;
 * clicking any name opens that player's profile.
 */
using System.Collections.Generic;
using UnityEngine;

static class FriendsList
{
    internal static Dictionary<int, Player> Friends = new Dictionary<int, Player>();
    internal static void DrawFriendsList(int windowID)
    {
        if (GUILayout.Button("Back"))
            GUIHandler.GoBack();
        if (GUILayout.Button(World.MeInfo.Username))
            World.MeInfo.ViewProfile();
        foreach (Player friend in Friends.Values)
            if (GUILayout.Button(friend.Username))
                friend.ViewProfile();
    }
}
