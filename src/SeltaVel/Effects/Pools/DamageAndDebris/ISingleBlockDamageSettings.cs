namespace SeltaVel.Effects.Pools.DamageAndDebris
{
    /// <summary>
    /// What a lone damaged block needs: its own mass and volume, and the water it floats in.
    /// </summary>
    public interface ISingleBlockDamageSettings : IDamageSettings, IDebrisSettings
    {
    }
}
