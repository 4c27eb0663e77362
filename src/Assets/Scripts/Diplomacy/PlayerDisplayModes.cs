/// <summary>
/// What the pane shows for the selected player: messages or diplomacy.
/// </summary>
public enum PlayerDisplayModes
{
    PlayerPrivateMessages,
    PlayerDiplomacy
}
