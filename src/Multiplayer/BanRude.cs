/*
 * Extends a ban with an evidence text and builds a message describing it for the player.
 */
using System;

internal class BanRude : Ban
{
    internal string Evidence;
    internal BanRude(DateTime timeOfBan, DateTime expiration, bool permanent, string evidence)
        : base(timeOfBan, expiration, permanent)
    {
        this.Evidence = evidence;
    }
    /// <summary>
    /// Permanent bans skip HoursRemaining; other bans show the truncated hour count.
    /// </summary>
    internal string Report { get { return "You have been banned for being rude\nYou were banned on " + TimeOfBan.ToString() + "For\n\n "+Evidence+ (Permanent ? "\n\nYou ban is permanent" : "\n\nYour ban will expire in "+HoursRemaining+"hours"); } }
}
