namespace DalvaVo
{
    /// <summary>
    /// An object that can be reset and used again
    /// </summary>
    public interface IReusable
    {
        /// <summary>
        /// Settable, so an object can be marked disposed and later reset for use.
        /// </summary>
        bool IsDisposed { get; set; }

        void ResetForUse();
    }
}
