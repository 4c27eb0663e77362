/*
 * Builds the options window and holds game-wide display flags and version constants. The Close
 * button returns to the game or lobby screen if one is active, and otherwise steps back. The music
 * and sound toggles flip the flags in GameAudio and save them to PlayerPrefs, which GameAudio
 * reads back at startup.
 */
using UnityEngine;

static class GameAbout
{
    public const string GameDescription = "Swords In The Wind ";

    public const float GameVersion = 0.21f;


    static bool displayingOptions = false;

    internal static bool DisplayingSaleEvents = true;
    internal static bool DisplayingOtherSaleEvents = true;
    internal static bool DisplayingOfferEvents = true;
    internal static bool DisplayingOtherOfferEvents = true;
    internal static bool DisplayingPrivateMessageEvents = true;
    internal static bool DisplayingAttackEvents = true;
    internal static bool DisplayingRecieveTributeEvents = true;
    internal static bool DisplayingSentTributeEvents = true;


    /// <summary>
    /// Has the shape of an IMGUI window callback; windowID is not read.
    /// </summary>
    internal static void DisplayGameOptions(int windowID)
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Close", GUILayout.Height(32)))
        {
            // The game state is checked before the lobby, so the in-game screen wins if both flags
            // are set; with neither set, GoBack decides where to go.
            if (World.InGame)
            {
                GUIHandler.GUIState = GUIStates.Game;
            }
            else if (World.InLobby)
            {
                GUIHandler.GUIState = GUIStates.Lobby;
            }
            else
            {
                GUIHandler.GoBack();
            }
        }
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Toggle Music " + (GameAudio.MusicEnabled ? "Off" : "On")))
        {
            GameAudio.MusicEnabled = !GameAudio.MusicEnabled;
            // bool.ToString stores "True" or "False", and InitializeAudio compares against "false"
            // ignoring case, so the saved choice comes back on the next start.
            UnityEngine.PlayerPrefs.SetString("MusicEnabled", GameAudio.MusicEnabled.ToString());
        }
        if (GUILayout.Button("Toggle Sound " + (GameAudio.SoundEnabled ? "Off" : "On")))
        {
            GameAudio.SoundEnabled = !GameAudio.SoundEnabled;
            // The sound AudioSource component is switched as well, so clips sent to it stay silent
            // while the flag is off.
            GameAudio.SoundPlayer.enabled = GameAudio.SoundEnabled;
            UnityEngine.PlayerPrefs.SetString("SoundEnabled", GameAudio.SoundEnabled.ToString());
        }
    }
}
