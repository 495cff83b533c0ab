namespace DalvaVo
{
    /// <summary>
    /// Type of game session
    /// </summary>
    public enum EngagementType
    {
        /// <summary>
        /// Training is 0, so it is the default engagement type.
        /// </summary>
        Training,
        LocalCombat,
        OnlineCombat
    };
}
