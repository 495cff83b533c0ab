// Small working replacement for the ProjectMercury particle library (Mercury Particle Engine),
// written from the game's own calls. This file: the base type of particle renderers.
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Renderers
{
    /// <summary>Draws particle effects on the graphics device of GraphicsDeviceService.</summary>
    public abstract class Renderer
    {
        /// <summary>Source of the graphics device (the game passes its GraphicsDeviceManager).</summary>
        public IGraphicsDeviceService GraphicsDeviceService { get; set; }

        /// <summary>
        /// Optional: takes the graphics device service from the content manager's services when
        /// none was set. Renderers also work without this call.
        /// </summary>
        public virtual void LoadContent(ContentManager content)
        {
            if (GraphicsDeviceService == null && content != null && content.ServiceProvider != null)
                GraphicsDeviceService = content.ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
        }

        /// <summary>Draws the live particles of the effect.</summary>
        public abstract void RenderEffect(ParticleEffect effect);
    }
}
