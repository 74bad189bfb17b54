/*
 * Draws one laser pulse as a two-point line in local space. Activate places the object at the
 * start point, aims its forward axis at the end, and draws along local z for the pulse range. Each
 * Update fades the material colour and widens the start of the line as the pulse ages. When the
 * pulse outlives its fade time, Update clears the specification and hides the object. The
 * specification doubles as the active flag.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Lasers
{
    public class LaserPulseRender : MonoBehaviour, IPooled
    {
        private Transform _transform;

        private LineRenderer _lineRender;

        private LaserPulseSpecification _spec;

        private Material _instancedMaterial;

        public IPool Pool { get; set; }

        public int IndexInPool { get; set; }

        public bool IsActive
        {
            get
            {
                return _spec != null;
            }
        }
        
        public void Awake()
        {
            _transform = transform;
            _lineRender = GetComponent<LineRenderer>();

            // With local space the line can stay fixed at (0,0,0) to (0,0,Range), and the
            // transform alone does the placement.
            _lineRender.useWorldSpace = false;

            // Reading Renderer.material gives this renderer its own material instance, so the
            // colour changes in Update affect only this pulse.
            _instancedMaterial = _lineRender.GetComponent<Renderer>().material;
        }

        public void Activate(LaserPulseSpecification spec)
        {
            _spec = spec;

            _transform.position = _spec.StartPosition;
            _transform.forward = (_spec.EndPosition - _spec.StartPosition);
            
            _lineRender.SetPosition(0, new Vector3(0,0,0));
            _lineRender.SetPosition(1, new Vector3(0,0,_spec.Range));
            _lineRender.startColor = _spec.Color;
            _lineRender.endColor = _spec.Color;

            _lineRender.startWidth = _spec.StartingWidth;
            _lineRender.endWidth = _spec.StartingWidth;
            
            gameObject.SetActive(true);
        }

        public void Update()
        {
            if (IsActive)
            {
                
                _instancedMaterial.SetColor("_Color", Color.Lerp(_spec.ColorFadeNowStart, _spec.ColorFadeNowEnd, _spec.FadeTime * 4f));
                _instancedMaterial.SetColor("_MainTex", Color.Lerp(_spec.ColorFadeNowStart, _spec.ColorFadeNowEnd, _spec.FadeTime * 4f));
                _instancedMaterial.SetFloat("_LightSaberFactor", 0.95f + _spec.TimeSinceFire);

                // Example: with width 0.4, halfway through its life the start width is 0.6 and the
                // end stays 0.4.
                _lineRender.startWidth = _spec.StartingWidth * (1f + _spec.FractionOfLife);
                _lineRender.endWidth = _spec.StartingWidth;

                if (_spec.FractionOfLife > 1)
                {
                    _spec = null;
                    gameObject.SetActive(false);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
