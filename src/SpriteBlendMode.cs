namespace DalvaVo
{
    /// <summary>
    /// Blend modes for drawing sprites
    /// </summary>
    public enum SpriteBlendMode
    {
        /// <summary>
        /// Additive is 0 and therefore the default blend mode.
        /// </summary>
        Additive,
        AlphaBlend
    };
}
