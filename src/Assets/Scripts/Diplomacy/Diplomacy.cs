/*
 * Static IMGUI drawing code for the victory and defeat windows and for the pane that lists the
 * other players, their private messages and diplomacy. It has to be called while GUILayout is
 * active, as inside OnGUI. It reads World state and sends requests through World.WRPC. It changes
 * screens by setting GUIHandler fields. The display modes, the scroll position and the tribute
 * amounts are static, so they carry over from frame to frame and from one selected player to the
 * next.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static class Diplomacy
{
    internal static GameResults LastGameResult;
    internal static int LastGameRatingChange;
    internal static int LastCoinGainAmount;
    internal static string LastCoinGainDescription = string.Empty;
    internal static MainDisplayModes IDisplay;
    internal static PlayerDisplayModes PDisplay;

    /// <summary>
    /// The tribute types are those of the zero-value set, money (type 0) and type 1. TributeValues
    /// starts each of them at 0 and holds the sliders' current amounts.
    /// </summary>
    private static readonly List<int> TributeTypes = Commodities.GetZeroValues().Select(c => c.CommodityType).ToList();
    private static readonly Dictionary<int, float> TributeValues = TributeTypes.ToDictionary(t => t, t => 0f);
    private static Vector2 MessagesScroll = Vector2.zero;

    /// <summary>
    /// windowID is unused; these two signatures only fit a window callback.
    /// </summary>
    internal static void DisplayVictory(int windowID)
    {
        DisplayGameOver("Victory!");
    }

    internal static void DisplayDefeat(int windowID)
    {
        DisplayGameOver("Defeat");
    }

    private static void DisplayGameOver(string result)
    {
        GUILayout.Box(result);
        // A plus sign is added only for a gain: 12 shows +12, -8 shows -8 and 0 shows 0.
        GUILayout.Box("Rating change : " + (LastGameRatingChange > 0 ? "+" : string.Empty) + LastGameRatingChange);
        GUILayout.FlexibleSpace();
        // Online play goes on to the coin gain screen, while offline play goes straight back to
        // the main menu.
        if (!World.OfflineMode)
        {
            if (GUILayout.Button("Continue", GUILayout.Height(40)))
            {
                GameAudio.PlaySound(GameAudio.MenuInteraction);
                GUIHandler.GUIState = GUIStates.CoinGain;
            }
        }
        else if (GUILayout.Button("Back to Main Menu", GUILayout.Height(40)))
        {
            GameAudio.PlaySound(GameAudio.MenuInteraction);
            GUIHandler.GUIState = GUIStates.MainMenu;
        }
    }

    internal static void DrawInfoPane(int windowID)
    {
        if (GUILayout.Button("Close", GUILayout.Height(27)))
        {
            // The rest of the pane is still drawn in this frame.
            GUIHandler.LWDisplay = LeftWindowDisplay.None;
        }
        // Players is the only mode and has the enum's default value, so this check passes unless
        // IDisplay holds some other number.
        if (IDisplay != MainDisplayModes.Players)
        {
            return;
        }
        GUILayout.BeginHorizontal();
        foreach (Player player in World.Players.Values.Where(p => !p.IsMe))
        {
            if (GUILayout.Button(player.Username, GUILayout.Height(27)))
            {
                GameAudio.PlaySound(GameAudio.MenuInteraction);
                World.SelectedPlayer = player;
            }
        }
        GUILayout.EndHorizontal();

        Player selected = World.SelectedPlayer;
        // Nothing more is drawn when no one is selected, when the player themself is selected, or
        // when the selected player is no longer in World.Players.
        if (selected == null || selected.IsMe || !World.Players.ContainsValue(selected))
        {
            return;
        }
        GUILayout.Box(selected.Username + (selected.Defeated ? " (defeated)" : string.Empty));
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Messages", GUILayout.Height(27)))
        {
            PDisplay = PlayerDisplayModes.PlayerPrivateMessages;
        }
        if (GUILayout.Button("Diplomacy", GUILayout.Height(27)))
        {
            PDisplay = PlayerDisplayModes.PlayerDiplomacy;
        }
        GUILayout.EndHorizontal();

        // PrivateMessages is the default PDisplay value, so a player's messages show first.
        if (PDisplay == PlayerDisplayModes.PlayerPrivateMessages)
        {
            MessagesScroll = GUILayout.BeginScrollView(MessagesScroll);
            GUILayout.TextArea(selected.PrivateMessages.GetMessageText(150));
            GUILayout.EndScrollView();
            if (GUILayout.Button("Write to " + selected.Username, GUILayout.Height(27)))
            {
                GameChatBox.ChatMode = ChatModes.Private;
                GameChatBox.Typing = true;
                GameChatBox.ShowChat(10);
            }
        }
        else if (PDisplay == PlayerDisplayModes.PlayerDiplomacy)
        {
            DrawPlayerDiplomacy(selected);
        }
    }

    private static void DrawPlayerDiplomacy(Player selected)
    {
        StanceType stance = World.MeReference.Stances[selected.ID];
        GUILayout.Box("Stance : " + stance);
        // An ally offers war, a player with a request already sent shows a waiting note, and any
        // other player offers an alliance request.
        if (stance == StanceType.Alliance)
        {
            if (GUILayout.Button("Declare war", GUILayout.Height(27)))
            {
                GameAudio.PlaySound(GameAudio.MenuInteraction);
                World.WRPC("ReqDeclareWar", selected.ID);
            }
        }
        else if (selected.PendingAllianceRequest)
        {
            GUILayout.Box("Alliance requested, waiting for an answer");
        }
        else if (GUILayout.Button("Request alliance", GUILayout.Height(27)))
        {
            GameAudio.PlaySound(GameAudio.MenuInteraction);
            World.WRPC("ReqRequestAlliance", selected.ID);
            // This is set as soon as the request goes out, so from the next frame on the button
            // gives way to the waiting note.
            selected.PendingAllianceRequest = true;
        }

        GUILayout.Space(10f);
        GUILayout.Box("Tribute");
        Market.DrawOfferSliders(TributeTypes, TributeValues);
        if (GUILayout.Button("Send tribute", GUILayout.Height(27)))
        {
            // When TakeOffer gives null, nothing is sent and no sound plays; otherwise the tribute
            // goes out in the pair form of MakeData.
            Commodities tribute = Market.TakeOffer(TributeTypes, TributeValues);
            if (tribute == null)
            {
                return;
            }
            GameAudio.PlaySound(GameAudio.MenuInteraction);
            World.WRPC("ReqSendTribute", selected.ID, tribute.MakeData());
        }
    }
}
