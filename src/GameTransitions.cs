/// <summary>
/// Transitions handed to GamePlayManager.UpdateFSM.
/// </summary>
public enum GameTransitions {
    Pause,
    Back,
    Resume,
    Restart,
    Play,
    Quit,
    Gameover,
    MainMenu
}
