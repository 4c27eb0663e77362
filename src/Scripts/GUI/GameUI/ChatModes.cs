/// <summary>
/// Whether chat goes to everyone or to one player.
/// </summary>
public enum ChatModes
{
    Public,
    Private
}
