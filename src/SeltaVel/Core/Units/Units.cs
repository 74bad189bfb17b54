namespace SeltaVel.Core.Units
{
    /// <summary>
    /// The physics simulation works in tonnes and kilonewtons: simulation mass and force are the
    /// real values divided by this, so that force over mass stays in metres per second squared.
    /// </summary>
    internal static class SimulationScale
    {
        public const double PerUnit = 1000.0;
    }

    public struct Mass
    {
        public Mass(double kg)
        {
            Kg = kg;
        }

        public double Kg { get; }

        public bool IsPositive => Kg > 0.0;

        public double UnitySimulationMass => Kg / SimulationScale.PerUnit;

        public static Mass operator +(Mass a, Mass b) => new Mass(a.Kg + b.Kg);

        public static Mass operator -(Mass a, Mass b) => new Mass(a.Kg - b.Kg);
    }

    public struct Volume
    {
        public Volume(double m3)
        {
            M3 = m3;
        }

        public double M3 { get; }

        public static Volume Zero => new Volume(0.0);

        public static Volume operator +(Volume a, Volume b) => new Volume(a.M3 + b.M3);

        public static Volume operator *(Volume a, double factor) => new Volume(a.M3 * factor);

        public static double operator /(Volume a, Volume b) => a.M3 / b.M3;

        public static Force operator *(Volume v, ForcePerVolume f) => new Force(v.M3 * f.NewtonsPerM3);
    }

    public struct Force
    {
        public Force(double newtons)
        {
            Newtons = newtons;
        }

        public double Newtons { get; }

        public bool IsPositive => Newtons > 0.0;

        public double UnitySimulationForce => Newtons / SimulationScale.PerUnit;
    }

    /// <summary>
    /// A force per cubic metre, such as the buoyancy of water (about 10050 N/m3 for sea water).
    /// </summary>
    public struct ForcePerVolume
    {
        public ForcePerVolume(double newtonsPerM3)
        {
            NewtonsPerM3 = newtonsPerM3;
        }

        public double NewtonsPerM3 { get; }
    }
}
