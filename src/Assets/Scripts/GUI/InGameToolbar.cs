/*
 * Draws the in-game toolbar and an inline resign confirmation, switched by a static flag. Offline
 * resignation ends the game locally as a defeat with no rating change; online it only sends a
 * resign request. It also handles building-reward display: DisplayBuildingRewards records the
 * rewards and starts a coroutine that shows them for four seconds. A separate coroutine counts
 * TimeUntilRewards down once per second. FloatCommodity wraps a Commodity so its shown amount can
 * step toward the real amount on each UpdateAmount call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal static class InGameToolbar {
    internal static List<FloatCommodity> DisplayCommodities = new List<FloatCommodity>();
    private static bool ShowingResignWindow;
    public static int TimeUntilRewards = 10;
    public static IEnumerable<Commodity> LastReward;
    public static bool DrawingLastReward;
    internal static void DrawToolbar() {
        if (!ShowingResignWindow) {
            // In the else-if chain, a click on an earlier button stops the later buttons from
            // being drawn that frame.
            if (GUILayout.Button("Resign", GUILayout.Height(23), GUILayout.Width(175))) ShowingResignWindow = true;
            else if (GUILayout.Button("Help / Settings", GUILayout.Height(23), GUILayout.Width(175))) GUIHandler.LWDisplay = LeftWindowDisplay.HelpInformation;
            else if (!World.OfflineMode && GUILayout.Button("Information", GUILayout.Height(23), GUILayout.Width(175))) GUIHandler.LWDisplay = LeftWindowDisplay.Information;
            // The wave counter is shown only in survival mode, next to the buttons.
            if (World.Mode == WorldModes.Survival) GUILayout.Box("Wave : " + World.WaveNumber, GUILayout.Height(23), GUILayout.Width(185));
        } else {
            GUILayout.Box("Are you sure you want to Resign?");
            if (GUILayout.Button("Yes", GUILayout.Height(23), GUILayout.Width(150))) {
                if (World.OfflineMode) {
                    Diplomacy.LastGameRatingChange = 0;
                    Diplomacy.LastGameResult = GameResults.Defeat;
                    World.UnloadMap();
                    GameAudio.PlaySound(GameAudio.Defeat);
                    GUIHandler.GUIState = GUIStates.GameOver;
                } else World.WRPC("ReqResign");
                ShowingResignWindow = false;
            } else if (GUILayout.Button("No", GUILayout.Height(23), GUILayout.Width(150))) ShowingResignWindow = false;
        }
        // LastReward is only read while DrawingLastReward is set, which ActivateDisplayRewards
        // turns on after LastReward has been assigned.
        if (DrawingLastReward) foreach (Commodity commodity in LastReward) commodity.DrawLabel();
    }
    public static IEnumerator TickRewardsCycleTimer() {
        while (true) {
            yield return new WaitForSeconds(1);
            // The countdown stops at zero, and nothing here resets it.
            if (TimeUntilRewards > 0) TimeUntilRewards--;
        }
    }
    public static void DisplayBuildingRewards(IEnumerable<Commodity> rewards) {
        LastReward = rewards;
        World.SRoutine(ActivateDisplayRewards(rewards));
    }
    private static IEnumerator ActivateDisplayRewards(IEnumerable<Commodity> rewards) {
        DrawingLastReward = true;
        yield return new WaitForSeconds(4);
        // The flag is cleared only if no newer reward replaced LastReward during the wait;
        // otherwise the newer coroutine owns hiding it. For example, rewards at t=0 and t=2 stay
        // visible until t=6.
        if (LastReward == rewards) DrawingLastReward = false;
    }
}

internal class FloatCommodity {
    internal int CommodityAmount;
    internal Texture2D CommodityTexture;
    internal Commodity ToReference;
    internal FloatCommodity(Commodity commodity) {
        CommodityAmount = commodity.Amount;
        CommodityTexture = Commodity.Icons[commodity.CommodityType];
        ToReference = commodity;
    }
    internal bool IsRawCommodity { get { return ToReference.IsRawCommodity; } }
    internal void UpdateAmount() {
        // Adds whatever step the helper returns, so repeated calls move the displayed amount
        // toward the live ToReference.Amount instead of jumping straight to it.
        CommodityAmount += GUIHandler.MoveOneNumberTowardsAnother(CommodityAmount, ToReference.Amount);
    }
    internal void DrawMoney() {
        GUILayout.Box(new GUIContent(" $" + string.Format("{0:n0}", CommodityAmount), CommodityTexture), GUILayout.Height(40), GUILayout.Width(140));
    }
    internal void DrawShortLabel() {
        GUILayout.Box(new GUIContent(" " + string.Format("{0:n0}", CommodityAmount), CommodityTexture), GUILayout.Height(20), GUILayout.Width(120));
    }
    internal void DrawLabel() {
        GUILayout.Box(new GUIContent(" " + CommodityAmount, CommodityTexture), GUILayout.Height(40), GUILayout.Width(93));
    }
}
