/// <summary>
/// Who plays player 2: the computer, a friend on the same device, or a remote player.
/// </summary>
public enum PlayState {
    SinglePlayer,
    LocalTwoPlayer,
    Multiplayer
}
