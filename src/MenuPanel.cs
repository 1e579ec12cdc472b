/// <summary>
/// The panels of the menu scene that UIMenuController switches between.
/// </summary>
public enum MenuPanel
{
    MainMenu,
    Settings,
    GameConfig,
    Profile,
    Friends
}
