namespace Core.Character
{
    /// <summary>
    /// Who drives a fighter; 0 means not set yet.
    /// </summary>
    public enum CharacterType
    {
        PlayerOffline = 1,
        PlayerOnline,
        OpponentOnline,
        OpponentOffline
    }
}
