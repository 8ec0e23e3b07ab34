namespace Core.Character
{
    /// <summary>
    /// Winner and Looser are the player's result; BattleEnded follows once the server has it.
    /// </summary>
    public enum BattlePhase
    {
        Preparing,
        InBattle,
        Winner,
        Looser,
        BattleEnded
    }
}
