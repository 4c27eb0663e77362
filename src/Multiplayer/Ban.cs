/*
 * Records when a ban was issued, when it expires and whether it is permanent.
 */
using System;

internal class Ban
{
    internal bool Permanent;
    internal DateTime Expiration;
    internal DateTime TimeOfBan;
    internal Ban(DateTime timeOfBan, DateTime expiration, bool permanent)
    {
        TimeOfBan = timeOfBan;
        Expiration = expiration;
        Permanent = permanent;
    }
    /// <summary>
    /// Whole hours from local now to Expiration, truncated toward zero; negative once expired.
    /// </summary>
    internal int HoursRemaining { get { return (int)(Expiration - DateTime.Now).TotalHours; } }
}
