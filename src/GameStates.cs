/// <summary>
/// The phases of play; Status prints the level's current one.
/// </summary>
public enum GameStates
{
    playing,
    paused,
    ended,
    finished
}
