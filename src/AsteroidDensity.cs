namespace DalvaVo
{
    /// <summary>
    /// Amount of asteroids in the world
    /// </summary>
    public enum AsteroidDensity
    {
        /// <summary>
        /// None is 0, so an unset field means no asteroids.
        /// </summary>
        None,
        Low,
        Medium,
        High
    };
}
