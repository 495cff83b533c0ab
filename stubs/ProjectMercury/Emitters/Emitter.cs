// Small working replacement for the ProjectMercury particle library (Mercury Particle Engine),
// written from the game's own calls. This file: how an effect releases its particles.
namespace ProjectMercury.Emitters
{
    /// <summary>
    /// The release settings of a <see cref="ParticleEffect"/>, read from the effect's XML asset
    /// (the &lt;Emitter&gt; element). Every field is plain data, so MonoGame's content pipeline
    /// (XmlImporter) and ReflectiveReader can build and load it.
    /// </summary>
    public sealed class Emitter
    {
        /// <summary>Content name of the particle texture, loaded by ParticleEffect.LoadContent.</summary>
        public string ParticleTexture = "";

        /// <summary>Most particles alive at once; releases beyond it are dropped.</summary>
        public int Budget = 100;

        /// <summary>Particles released by one Trigger.</summary>
        public int ReleaseQuantity = 10;

        /// <summary>Life of each particle, in seconds.</summary>
        public float Term = 1f;

        /// <summary>Release speed range, in pixels per second; each particle flies in a random direction.</summary>
        public float MinSpeed = 0f;
        public float MaxSpeed = 100f;

        /// <summary>Draw with additive blending instead of (premultiplied) alpha blending.</summary>
        public bool Additive = false;

        public Emitter Copy()
        {
            return (Emitter)MemberwiseClone();
        }
    }
}
