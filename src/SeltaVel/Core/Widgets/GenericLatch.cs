using System;

namespace SeltaVel.Core.Widgets
{
    /// <summary>
    /// Holds one partner at a time. Latching calls onLatch with the new partner (after unlatching
    /// the old one) and unlatching calls onUnlatch; two latches that point at each other keep each
    /// other in step without recursing, since a call that changes nothing does nothing.
    /// </summary>
    public class GenericLatch<T> where T : class
    {
        private readonly Action<T> _onLatch;
        private readonly Action<T> _onUnlatch;

        public GenericLatch(Action<T> onLatch, Action<T> onUnlatch)
        {
            _onLatch = onLatch;
            _onUnlatch = onUnlatch;
        }

        public T Them { get; private set; }

        public bool IsLatched
        {
            get { return Them != null; }
        }

        public void LatchToThis(T them)
        {
            if (ReferenceEquals(Them, them))
            {
                return;
            }
            if (IsLatched)
            {
                Unlatch(Them);
            }
            Them = them;
            _onLatch(them);
        }

        public void Unlatch(T them)
        {
            if (!IsLatched || !ReferenceEquals(Them, them))
            {
                return;
            }
            Them = null;
            _onUnlatch(them);
        }
    }
}
