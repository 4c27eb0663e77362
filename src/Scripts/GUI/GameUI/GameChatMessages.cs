/*
 * Keeps chat lines in memory, oldest first, and drops the oldest once the list grows past 150. It
 * reads back the newest N lines in chronological order, either as a list or as one newline-joined
 * string.
 */
using System.Collections.Generic;
using System.Text;
public class ChatMessageRepository
{
    private List<string> ChatMessages = new List<string>(150);

    internal void AddMessage(string message)
    {
        // The check runs before adding, so the list peaks at 151 entries.
        if (ChatMessages.Count > 150)
        {
            ChatMessages.RemoveAt(0);
        }
        ChatMessages.Add(message);
    }

    internal IEnumerable<string> GetRecentMessages(int numberOfMessages)
    {
        List<string> result = new List<string>();
        // Walks from the newest entry. Example: with 5 messages and N=3 it collects 5, 4, 3, and
        // reversing gives 3, 4, 5. If N is zero or negative it never reaches 0, so every message
        // is returned.
        for (int i = ChatMessages.Count - 1; i >= 0; i--)
        {
            result.Add(ChatMessages[i]);
            numberOfMessages--;
            if (numberOfMessages == 0)
            {
                break;
            }
        }
        result.Reverse();
        return result;
    }

    internal void AddFormattedMessage(Player player, string message)
    {
        if (ChatMessages.Count > 150)
        {
            ChatMessages.RemoveAt(0);
        }
        ChatMessages.Add(player.Username + ": " + message);
    }

    internal string GetMessageText(int numberOfMessages)
    {
        StringBuilder sb = new StringBuilder();
        List<string> msgs = new List<string>();
        for (int i = ChatMessages.Count-1; i >=0; i--)
        {
            msgs.Add(ChatMessages[i] + "\n");
            numberOfMessages--;
            if (numberOfMessages == 0)
                break;
        }
        msgs.Reverse();
        msgs.ForEach(m => sb.Append(m));
        // Trim removes the final newline, along with any whitespace at the ends of the first and
        // last message.
        return sb.ToString().Trim();
    }

    internal void ClearChatMessages()
    {
        ChatMessages.Clear();
    }
}
