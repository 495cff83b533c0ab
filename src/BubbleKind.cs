namespace DalvaVo
{
    /// <summary>
    /// Colours of the bubbles
    /// </summary>
    public enum BubbleKind
    {
        /// <summary>
        /// Starts at 1, so 0 is not a colour; LAST is 9, one past Yellow.
        /// </summary>
        Black = 1,
        Blue,
        Green,
        Magenta,
        Orange,
        Red,
        White,
        Yellow,
        LAST
    };
}
