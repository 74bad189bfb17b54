namespace SeltaVel.Core.Particles
{
    /// <summary>
    /// The settings an effect is initialised with (AdvancedSpecialEffects.Init).
    /// </summary>
    public interface IEffectConfig
    {
    }
}
