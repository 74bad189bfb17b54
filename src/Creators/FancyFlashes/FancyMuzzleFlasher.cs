/*
 * Plays a muzzle flash built from three child objects named MAIN, HD and L, the names
 * FancyMuzzleFlashMaker gives them. Awake finds the children, stops all three effects and files
 * the object under "MuzzleFlashes". Fire then replays the main particles with a random size and
 * roll, and the heat and light parts only when their flags are set.
 */
using System;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Unity;
using SeltaVel.Effects.Creators.FancyFlashes.Internal;
using UnityEngine;

namespace SeltaVel.Effects.Creators.FancyFlashes
{
	public class FancyMuzzleFlasher : MonoBehaviour
	{
		public void Awake()
		{
			// Transform.Find returns null for a missing child, so a flash without these exact
			// names fails here.
			this.MainSystem = base.transform.Find("MAIN").GetComponent<ParticleSystem>();
			this.Heat = base.transform.Find("HD").GetComponent<ParticleSystem>();
			this.Light = base.transform.Find("L").gameObject.EnsureComponent<ExplosionsLightCurves>();
			this.MainSystem.Stop();
			this.Heat.Stop();
			this.Light.StopLight();
			TransformOrganiser.Instance.Organise(base.transform, "MuzzleFlashes");
		}

		public void Fire(float flashScale = 10f)
		{
			// The main system is scaled between 0.75 and 1.25 and rolled by a whole number of
			// degrees from -180 to 179, so repeated shots look different.
			this.MainSystem.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.75f, 1.25f);
			this.MainSystem.transform.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-180, 180));
			this.MainSystem.Play(true);
			if (this.BotherWithHeatDistort)
			{
				this.Heat.Play(true);
			}

			if (this.BotherWithLight)
			{
				this.Light.TriggerLight(flashScale);
			}
		}

		private ParticleSystem Heat;

		private ExplosionsLightCurves Light;

		private ParticleSystem MainSystem;

		public bool BotherWithHeatDistort = true;

		public bool BotherWithLight = true;
	}
}
