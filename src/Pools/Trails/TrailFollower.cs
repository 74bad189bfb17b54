/*
 * Pooled trail renderer that follows a position-and-rotation reference. CreateHere releases any
 * current reference, clears the line, snaps to the reference, and sets colour, widths and trail
 * time. The pool calls RunUpdate on active followers, which tracks the reference until it no
 * longer exists. Deactivate drops the reference at once but hides the object only after the trail
 * time plus 0.1 s, so the drawn trail stays visible until then.
 */
using SeltaVel.Core.Pooling;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Effects.Regulation.Trails;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Trails
{
    public class TrailFollower : MonoBehaviour, IPooled
    {
        private TrailWrapper _wrapper;

        private IPositionAndRotation _reference;

        public int IndexInPool { get; set; }

        public bool IsActive { get; private set; }

        public IPool Pool { get; set; }

        public void Awake()
        {
            IsActive = false;

            _wrapper = new TrailWrapper(GetComponent<TrailRenderer>());
        }

        public void CreateHere(IPositionAndRotation reference, Color color, float width, float time)
        {
            if (IsActive)
            {
                Deactivate();
            }

            IsActive = true;
            gameObject.SetActive(true);

            _wrapper.ClearLine();

            _reference = reference;

            transform.position = _reference.SafePosition;
            transform.rotation = _reference.SafeRotation;

            _wrapper.Color = color;

            _wrapper.StartWidth = width;
            // End width is a fifth of the start, so width 0.5 tapers to 0.1.
            _wrapper.EndWidth = width * 0.2f;
            _wrapper.Time = time;
        }

        public void Deactivate()
        {
            IsActive = false;

            _reference = null;

            CoroutineLaunch.Invoke(TurnOff, _wrapper.Time + 0.1f);
        }

        public void TurnOff()
        {
            // A follower reused before this delayed call fires is active again, so the late
            // TurnOff leaves it visible.
            if (IsActive)
                return;

            gameObject.SetActive(false);
        }

        public void RunUpdate()
        {
            if (_reference.Exists)
            {
                transform.position = _reference.SafePosition;
                transform.rotation = _reference.SafeRotation;
            }
            else
            {
                Deactivate();
            }
        }
    }
}
