// Small working replacement for the ProjectMercury particle library (Mercury Particle Engine),
// written from the game's own calls. The game only declares a field of this type.
namespace ProjectMercury
{
    /// <summary>Holds nothing; the game declares a field of this type and never uses it.</summary>
    public class ParticleEffectManager
    {
    }
}
