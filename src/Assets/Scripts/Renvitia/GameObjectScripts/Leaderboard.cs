/*
 * Draws the ranked player list inside a GUI window: a fixed header row, then a scroll view with
 * one row per entry in Top100Players, whose order sets each rank.
 */
using UnityEngine;
using System.Collections.Generic;

public class Leaderboard : MonoBehaviour
{
    public static List<Player> Top100Players = new List<Player>();
    public static Vector2 LeaderboardScroll = Vector2.zero;
    
    public static void Draw(int windowID)
    {
        GUILayout.BeginHorizontal();
            GUILayout.Box("Rank", GUILayout.Width(100));
            GUILayout.Box("Emblem", GUILayout.Width(100));
            GUILayout.Box("Name");
        GUILayout.EndHorizontal();
        
        LeaderboardScroll = GUILayout.BeginScrollView(LeaderboardScroll);
        // Ranks count from 1 in list order, so the first player is rank 1 and the third is rank 3;
        // the 100-pixel width matches the header column so the rows line up.
        int rank = 1;
        foreach(Player p in Top100Players)
        {
            GUILayout.BeginHorizontal();
                GUILayout.Box(rank.ToString(), GUILayout.Width(100));
                rank++;
                p.DrawButton(false, 100);
            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();
    }
}
