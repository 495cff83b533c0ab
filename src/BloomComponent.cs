using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// The post-processing bloom component that the gameplay screen can hold and dispose; the
    /// bubble game draws without bloom, so it adds no drawing of its own.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        public BloomComponent(Game game)
            : base(game)
        {
        }
    }
}
