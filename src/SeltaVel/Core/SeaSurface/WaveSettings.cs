namespace SeltaVel.Core.SeaSurface
{
    /// <summary>
    /// The waves of a stretch of sea: a swell of this amplitude and wavelength (metres) about sea
    /// level.
    /// </summary>
    public class WaveSettings
    {
        public float Amplitude { get; set; }

        public float Wavelength { get; set; } = 100f;
    }
}
