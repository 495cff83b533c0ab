namespace DalvaVo
{
    /// <summary>
    /// Types of popup screens
    /// </summary>
    public enum PopupScreenType
    {
        /// <summary>
        /// Awardment is 0 and therefore the default popup type.
        /// </summary>
        Awardment,
        Mission,
        Message
    };
}
