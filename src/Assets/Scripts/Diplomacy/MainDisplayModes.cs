/// <summary>
/// Main display modes of the info pane; Players is the only one.
/// </summary>
public enum MainDisplayModes
{
    Players
}
