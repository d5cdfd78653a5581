/// <summary>
/// States of GamePlayManager.UpdateFSM.
/// </summary>
public enum GameState {
    MainMenu,
    Play,
    Pause,
    Gameover
}
