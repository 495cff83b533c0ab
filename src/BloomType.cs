namespace DalvaVo
{
    /// <summary>
    /// Type of bloom post-processing
    /// </summary>
    public enum BloomType
    {
        /// <summary>
        /// Normal is 0 and therefore the default for an unset field.
        /// </summary>
        Normal,
        Hot,
        Crazy
    };
}
