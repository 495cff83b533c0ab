namespace DalvaVo
{
    /// <summary>
    /// Styles of walls
    /// </summary>
    public enum WallStyle
    {
        /// <summary>
        /// None is 0, so an unset style means no walls.
        /// </summary>
        None,
        One,
        Two,
        Three
    };
}
