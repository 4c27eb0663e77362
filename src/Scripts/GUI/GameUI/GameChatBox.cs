/*
 * Draws the in-game chat window: the three newest stored messages, plus a text field while the
 * player is typing. A Return key event, handled inside the GUI pass, toggles typing. On the press
 * that ends typing, non-empty input is sent to the server as a public or private message and then
 * cleared. Typing, mode and hide state live in static fields that other GUI code can read and set.
 */
using UnityEngine;
static class GameChatBox
{
    const int MaxChatLength = 90;

    internal static string ChatInput = string.Empty;

    internal static bool Typing = false;
    internal static ChatModes ChatMode = ChatModes.Public;

    public static bool HidingChat = false;
    public static float TimeUntilHideChat = 0;

    public static void ShowChat(float seconds)
    {
        HidingChat = false;
        TimeUntilHideChat = seconds;
    }

    internal static void DrawChatWindow(int windowID)
    {
        GUILayout.TextArea(World.ChatMessages.GetMessageText(3));
        GUILayout.FlexibleSpace();

        // Acts only online. The Input.GetKeyDown check skips frames where the input system also
        // reports Return as pressed, so one press is not handled twice.
        if (!World.OfflineMode && !Input.GetKeyDown(KeyCode.Return) && Event.current.Equals(Event.KeyboardEvent("return")))
        {
            if (Typing)
            {
                if (ChatInput != string.Empty)
                {
                    if (ChatMode == ChatModes.Private)
                    {
                        GameAudio.PlaySound(GameAudio.MenuInteraction);
                        // The sender's own line goes into the selected player's private history
                        // locally before the request is sent.
                        World.SelectedPlayer.PrivateMessages.AddFormattedMessage(World.MeReference, ChatInput);
                        World.WRPC("ReqSubmitPrivateChatMessage", World.SelectedPlayer.ID, ChatInput);
                    }
                    else if (ChatMode == ChatModes.Public)
                    {
                        GameAudio.PlaySound(GameAudio.MenuInteraction);
                        World.WRPC("ReqSubmitWorldChatMessage", ChatInput);
                    }
                    ChatInput = string.Empty;
                }
            }
            else
            {
                // Each new typing session starts in Public mode.
                ChatMode = ChatModes.Public;
            }
            // Toggles even when the input was empty, so Return on an empty field just closes it.
            Typing = !Typing;
        }

        if (Typing)
        {
            GUI.SetNextControlName("ChatField");
            // The field is capped at MaxChatLength (90) characters.
            ChatInput = GUI.TextField(GUILayoutUtility.GetRect(50, 32), ChatInput, MaxChatLength);
            // Focus is reapplied on every draw so keystrokes keep going to the field.
            GUI.FocusControl("ChatField");
        }
    }
}
