namespace DalvaVo
{
    /// <summary>
    /// Supports creating a copy of an object
    /// </summary>
    public interface ICloneable
    {
        /// <summary>
        /// This is DalvaVo.ICloneable, distinct from System.ICloneable.
        /// </summary>
        object Clone();
    }
}
