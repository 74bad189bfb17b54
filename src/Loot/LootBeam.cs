/*
 * Drives a loot beam effect built from named child line renderers and particle systems. Awake
 * looks up each child by name. Each lookup also records the component in one of two lists, which
 * lets Color recolour every part in one pass. Show, Hide and SetScale act on the whole GameObject.
 */
using System.Collections.Generic;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Core.UniverseRepresentation.Positioning;
using UnityEngine;

namespace SeltaVel.Effects.Loot
{
	public class LootBeam : ThreadedGameObject
	{
		/// <summary>
		/// This list is filled only by GetParticleSystem during Awake, so calling Color before
		/// Awake changes nothing.
		/// </summary>
		private List<ParticleSystem> _particleSystems = new List<ParticleSystem>();

		private List<LineRenderer> _lineRenderers = new List<LineRenderer>();

		private LineRenderer _frontBeam;

		private LineRenderer _backBeam;

		private ParticleSystem _pulses;

		private ParticleSystem _frontGlow;

		private ParticleSystem _backGlow;

		private ParticleSystem _showTrail;

		private ParticleSystem _sparksConfettiBeam;

		private ParticleSystem _sparksConfettiNoise;

		private ParticleSystem _sparksConfetti;

		private ParticleSystem _torusTrail;

		public override void Awake()
		{
			base.Awake();
			// Each named child must exist directly under this transform. If it does not, Find
			// returns null and the GetComponent call throws.
			this._frontBeam = this.GetLineRenderer("Front Beam");
			this._backBeam = this.GetLineRenderer("Back Beam");
			this._pulses = this.GetParticleSystem("Pulses");
			this._frontGlow = this.GetParticleSystem("Front Glow");
			this._backGlow = this.GetParticleSystem("Back Glow");
			this._showTrail = this.GetParticleSystem("(Show) Trail");
			this._sparksConfettiBeam = this.GetParticleSystem("Sparks Confetti Beam");
			this._sparksConfettiNoise = this.GetParticleSystem("Sparks Confetti Noise");
			this._sparksConfetti = this.GetParticleSystem("Sparks Confetti");
			this._torusTrail = this.GetParticleSystem("Torus Trail");
			// Binds the base class's position frame to this object's transform, relative to
			// PlanetList.MainFrame.
			base.SetFrame(new GlobalPositionFromTransform(PlanetList.MainFrame, base.transform));
		}

		public void Color(Color color)
		{
			foreach (LineRenderer lineRenderer in this._lineRenderers)
			{
				// Both ends of each line get the same colour, so the beams show no gradient.
				lineRenderer.startColor = color;
				lineRenderer.endColor = color;
			}
			foreach (ParticleSystem particleSystem in this._particleSystems)
			{
				// MainModule is a struct, but it forwards to its particle system, so setting
				// startColor on this local copy still takes effect.
				ParticleSystem.MainModule main = particleSystem.main;
				main.startColor = color;
			}
		}

		private ParticleSystem GetParticleSystem(string particleSystemName)
		{
			ParticleSystem component = this.transform.Find(particleSystemName).GetComponent<ParticleSystem>();
			this._particleSystems.Add(component);
			return component;
		}

		private LineRenderer GetLineRenderer(string lineRendererName)
		{
			LineRenderer component = this.transform.Find(lineRendererName).GetComponent<LineRenderer>();
			this._lineRenderers.Add(component);
			return component;
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
		}

		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		public void SetScale(float scale)
		{
			// The scale is uniform on all three axes, and every child effect scales with it.
			this.transform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
