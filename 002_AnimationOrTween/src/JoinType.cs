/// <summary>
/// Internal ways to enter a game: create one, join one or join one at random.
/// </summary>
internal enum JoinType
{
    CreateGame,
    JoinGame,
    JoinRandomGame,
}
