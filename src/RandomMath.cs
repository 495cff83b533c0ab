using System;

namespace DalvaVo
{
    /// <summary>
    /// The one random number generator that the game shares.
    /// </summary>
    public static class RandomMath
    {
        public static Random Random = new Random();
    }
}
