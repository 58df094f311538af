namespace SkillzSDK
{
    /// <summary>
    /// Three cases that represent whether the app is in production
    /// or sandbox mode. Should be passed in to <see cref="SkillzManager.Init">.
    /// </summary>
    public enum Environment
    {
        Sandbox, //any match played will be against a local test bot
        Production //real matches applied against user's wallet
    }

    /// <summary>
    /// The orientation the game will launch in. Should be passed in to
    /// <see cref="SkillzManager.Init">.
    /// </summary>
    public enum Orientation
    {
        Landscape, //landscape matches
        Portrait //portrait matches
    }

    /// <summary>
    /// Represents the outcome of two player turn-based matches. For internal use.
    /// </summary>
    public enum TurnBasedMatchOutcome
    {
        /// <summary>
        /// Values mirror TurnBasedRoundOutcome so one outcome casts to the other without a lookup.
        /// </summary>
        Loss = TurnBasedRoundOutcome.Loss,
        Win = TurnBasedRoundOutcome.Win,
        Draw = TurnBasedRoundOutcome.Draw,
        NoOutcome = TurnBasedRoundOutcome.NoOutcome,
    }

    /// <summary>
    /// Represents the outcome of a round. If there are n rounds in the match,
    /// the outcomes should form an array with n entries. The outcome corresponding
    /// to the current round should be represented with TurnBasedRoundOutcome.NoOutcome.
    /// Then <see cref="SkillzManager.ReportTurnBasedMatchResultForCurrentPlayer"> should be called.
    /// </summary>
    public enum TurnBasedRoundOutcome
    {
        Loss,
        Win,
        Draw,
        /// <summary>
        /// Marks the round still in play when reporting a match result.
        /// </summary>
        NoOutcome
    }
}
