namespace SeltaVel.Core.Enumerations
{
    public enum enumRotationAxes
    {
        MouseXAndY,
        MouseX,
        MouseY
    }

    /// <summary>
    /// What a query of the world is for; graphical queries may be approximate.
    /// </summary>
    public enum QueryType
    {
        Graphical
    }

    public static class PhysicsConstants
    {
        /// <summary>
        /// Linear drag of debris per kilogram per (metre per second) squared.
        /// </summary>
        public const float DebrisDragPerKilo = 1e-5f;

        /// <summary>
        /// Angular drag of debris per kilogram per (radian per second) squared.
        /// </summary>
        public const float DebrisAngularDragPerKilo = 1e-5f;
    }
}
