/// <summary>
/// Phases of play: start menu, running game, and end menu.
/// </summary>
public enum GameState
{
    Menu,
    InGame,
    EndMenu
}
