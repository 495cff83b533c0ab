// Small working replacement for the ProjectMercury particle library (Mercury Particle Engine),
// written from the game's own calls: an effect is loaded as content, copied, given its texture,
// triggered at a point, updated every frame and drawn by a SpriteBatchRenderer.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;

namespace ProjectMercury
{
    /// <summary>
    /// A particle effect. Its settings are content: an XML asset built by MonoGame's XmlImporter
    /// (&lt;XnaContent&gt;&lt;Asset Type="ProjectMercury.ParticleEffect"&gt;, see src/Content/EffectLibrary)
    /// and read back with ContentManager.Load&lt;ParticleEffect&gt; (ReflectiveReader). Only the two
    /// public fields are content; the texture and the live particles are runtime state.
    /// </summary>
    public class ParticleEffect
    {
        /// <summary>Release settings: texture name, budget, quantity, life, speed.</summary>
        public Emitter Emitter = new Emitter();

        /// <summary>Change over life: scale, colour, fade, acceleration.</summary>
        public Modifier Modifier = new Modifier();

        internal struct Particle
        {
            public Vector2 Position;
            public Vector2 Velocity;
            public float Age;
        }

        private Texture2D texture;
        private Particle[] particles;
        private int activeCount;

        public ParticleEffect()
        {
        }

        /// <summary>The particle texture, set by LoadContent.</summary>
        internal Texture2D Texture { get { return texture; } }

        internal Particle[] Particles { get { return particles; } }

        internal int ActiveCount { get { return activeCount; } }

        /// <summary>
        /// An independent copy: its own settings objects and its own particle pool. ContentManager
        /// returns one shared instance per asset name, which is why the game copies every effect.
        /// </summary>
        public ParticleEffect DeepCopy()
        {
            ParticleEffect copy = new ParticleEffect();
            copy.Emitter = Emitter == null ? null : Emitter.Copy();
            copy.Modifier = Modifier == null ? null : Modifier.Copy();
            copy.texture = texture;
            if (particles != null)
            {
                copy.particles = (Particle[])particles.Clone();
                copy.activeCount = activeCount;
            }
            return copy;
        }

        /// <summary>Loads the particle texture named by Emitter.ParticleTexture.</summary>
        public void LoadContent(ContentManager content)
        {
            if (content == null) throw new ArgumentNullException(nameof(content));
            if (Emitter != null && !string.IsNullOrEmpty(Emitter.ParticleTexture))
                texture = content.Load<Texture2D>(Emitter.ParticleTexture);
        }

        /// <summary>Prepares an empty particle pool of Emitter.Budget particles.</summary>
        public void Initialise()
        {
            int budget = Emitter == null ? 0 : Math.Max(0, Emitter.Budget);
            particles = new Particle[budget];
            activeCount = 0;
        }

        /// <summary>
        /// Releases Emitter.ReleaseQuantity particles at the position, each flying in a random
        /// direction at a random speed in [MinSpeed, MaxSpeed]. Releases beyond the budget are dropped.
        /// </summary>
        public void Trigger(Vector2 position)
        {
            if (particles == null) Initialise();
            if (Emitter == null) return;
            Random random = Random.Shared;
            for (int i = 0; i < Emitter.ReleaseQuantity && activeCount < particles.Length; i++)
            {
                float angle = (float)(random.NextDouble() * MathHelper.TwoPi);
                float speed = MathHelper.Lerp(Emitter.MinSpeed, Emitter.MaxSpeed, (float)random.NextDouble());
                particles[activeCount].Position = position;
                particles[activeCount].Velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed;
                particles[activeCount].Age = 0f;
                activeCount++;
            }
        }

        /// <summary>Ages and moves the live particles by deltaSeconds and drops the dead ones.</summary>
        public void Update(float deltaSeconds)
        {
            if (particles == null || activeCount == 0 || deltaSeconds <= 0f) return;
            float term = Emitter == null ? 0f : Emitter.Term;
            Vector2 acceleration = Modifier == null ? Vector2.Zero : Modifier.Acceleration;
            int i = 0;
            while (i < activeCount)
            {
                particles[i].Age += deltaSeconds;
                if (particles[i].Age >= term)
                {
                    // Dead: move the last live particle into this slot.
                    activeCount--;
                    particles[i] = particles[activeCount];
                    continue;
                }
                particles[i].Velocity += acceleration * deltaSeconds;
                particles[i].Position += particles[i].Velocity * deltaSeconds;
                i++;
            }
        }
    }
}
