/// <summary>
/// Gameplay scene phase: setup, the 3-2-1 countdown, then play.
/// </summary>
public enum SceneState {
    Setup,
    Countdown,
    Play
}
