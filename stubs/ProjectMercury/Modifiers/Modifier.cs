// Small working replacement for the ProjectMercury particle library (Mercury Particle Engine),
// written from the game's own calls. This file: how a particle changes over its life.
using Microsoft.Xna.Framework;

namespace ProjectMercury.Modifiers
{
    /// <summary>
    /// How particles change between release and death, read from the effect's XML asset (the
    /// &lt;Modifier&gt; element). Values at a given age are linear between the start and end values.
    /// </summary>
    public sealed class Modifier
    {
        /// <summary>Texture scale at release and at death.</summary>
        public float StartScale = 1f;
        public float EndScale = 1f;

        /// <summary>Tint of the particle (XML: hex AARRGGBB, e.g. FFFFFFFF).</summary>
        public Color Colour = Color.White;

        /// <summary>Opacity at release and at death (1 = opaque, 0 = invisible): the fade.</summary>
        public float StartAlpha = 1f;
        public float EndAlpha = 0f;

        /// <summary>Constant acceleration in pixels per second squared (XML: "x y"); negative Y rises.</summary>
        public Vector2 Acceleration = Vector2.Zero;

        public Modifier Copy()
        {
            return (Modifier)MemberwiseClone();
        }
    }
}
