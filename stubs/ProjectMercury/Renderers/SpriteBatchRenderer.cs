// Small working replacement for the ProjectMercury particle library (Mercury Particle Engine),
// written from the game's own calls. This file: the SpriteBatch particle renderer.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Draws particles with a SpriteBatch of its own, begun and ended inside every RenderEffect.
    /// The game calls RenderEffect both outside any batch (gameplay) and between Begin and End of
    /// ScreenManager.SpriteBatch (main menu). A MonoGame SpriteBatch in Deferred mode records its
    /// draws and only touches the device at End, so an independent batch begun and ended in the
    /// middle works; its particles then appear under whatever the outer batch draws.
    /// (An outer batch in Immediate mode would have its device state changed by this one.)
    /// </summary>
    public class SpriteBatchRenderer : Renderer
    {
        private SpriteBatch spriteBatch;

        public SpriteBatchRenderer()
        {
        }

        public override void RenderEffect(ParticleEffect effect)
        {
            if (effect == null || effect.Emitter == null || effect.ActiveCount == 0 || effect.Texture == null || effect.Texture.IsDisposed)
                return;
            SpriteBatch batch = GetSpriteBatch();
            if (batch == null)
                return;

            Texture2D texture = effect.Texture;
            Vector2 origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
            float term = effect.Emitter.Term;
            Modifiers.Modifier modifier = effect.Modifier ?? new Modifiers.Modifier();
            ParticleEffect.Particle[] particles = effect.Particles;

            batch.Begin(SpriteSortMode.Deferred, effect.Emitter.Additive ? BlendState.Additive : BlendState.AlphaBlend);
            for (int i = 0; i < effect.ActiveCount; i++)
            {
                float t = term > 0f ? MathHelper.Clamp(particles[i].Age / term, 0f, 1f) : 1f;
                float scale = MathHelper.Lerp(modifier.StartScale, modifier.EndScale, t);
                float alpha = MathHelper.Clamp(MathHelper.Lerp(modifier.StartAlpha, modifier.EndAlpha, t), 0f, 1f);
                // Textures from the pipeline are premultiplied, so the whole colour is scaled by alpha.
                Color colour = modifier.Colour * alpha;
                batch.Draw(texture, particles[i].Position, null, colour, 0f, origin, scale, SpriteEffects.None, 0f);
            }
            batch.End();
        }

        private SpriteBatch GetSpriteBatch()
        {
            GraphicsDevice device = GraphicsDeviceService == null ? null : GraphicsDeviceService.GraphicsDevice;
            if (device == null || device.IsDisposed)
                return null;
            if (spriteBatch == null || spriteBatch.IsDisposed || spriteBatch.GraphicsDevice != device)
                spriteBatch = new SpriteBatch(device);
            return spriteBatch;
        }
    }
}
