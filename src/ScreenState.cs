namespace DalvaVo
{
    /// <summary>
    /// Transition state of a screen
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// TransitionOn is 0 and therefore the default state of an unset field.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    };
}
