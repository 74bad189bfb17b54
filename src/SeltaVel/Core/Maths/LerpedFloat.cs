namespace SeltaVel.Core.Maths
{
    /// <summary>
    /// A value that moves toward each value set by the fraction LerpStrength of the gap.
    /// </summary>
    public class LerpedFloat
    {
        private float _value;

        public float LerpStrength { get; set; } = 1f;

        public float Value
        {
            get { return _value; }
            set { _value += (value - _value) * LerpStrength; }
        }
    }
}
