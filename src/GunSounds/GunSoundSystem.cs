/*
 * Plays a gun firing sound matched to the calibre. PlaySound converts the gauge from metres to
 * millimetres and sorts it into one of 21 bands, 0 to 20, each with its own sound key. It then
 * asks a SoundFinder for a request at the world position, adds some pitch variation and a minimum
 * distance that grows with the band, and passes the request to the pooled AdvSoundManager.
 */
using SeltaVel.Core.ImageFinder;
using SeltaVel.Core.Pooling;
using SeltaVel.Effects.SoundSystem;
using UnityEngine;

namespace SeltaVel.Effects.GunSounds
{
	public class GunSoundSystem
	{
		public static void PlaySound(Vector3 gameWorldPosition, float gaugeMeters, SoundEventRegulator regulator)
		{
			float gaugeMillimetres = gaugeMeters * 1000f;
			string sound = "";
			float inches = 0f;
			// Bands are tested in rising order with strict less-than, so a boundary value belongs
			// to the band above it. For example, 0.05 m is 50 mm: it fails < 50, passes < 76 and
			// lands in band 2. Any gauge from 500 mm upward falls through to band 20.
			if (gaugeMillimetres < 40f)
			{
				sound = "#0in";
			}
			else if (gaugeMillimetres < 50f)
			{
				inches = 1f;
				sound = "#1in";
			}
			else if (gaugeMillimetres < 76f)
			{
				inches = 2f;
				sound = "#2in";
			}
			else if (gaugeMillimetres < 100f)
			{
				inches = 3f;
				sound = "#3in";
			}
			else if (gaugeMillimetres < 127f)
			{
				inches = 4f;
				sound = "#4in";
			}
			else if (gaugeMillimetres < 155f)
			{
				inches = 5f;
				sound = "#5in";
			}
			else if (gaugeMillimetres < 175f)
			{
				inches = 6f;
				sound = "#6in";
			}
			else if (gaugeMillimetres < 200f)
			{
				inches = 7f;
				sound = "#7in";
			}
			else if (gaugeMillimetres < 225f)
			{
				inches = 8f;
				sound = "#8in";
			}
			else if (gaugeMillimetres < 250f)
			{
				inches = 9f;
				sound = "#9in";
			}
			else if (gaugeMillimetres < 279f)
			{
				inches = 10f;
				sound = "#10in";
			}
			else if (gaugeMillimetres < 305f)
			{
				inches = 11f;
				sound = "#11in";
			}
			else if (gaugeMillimetres < 330f)
			{
				inches = 12f;
				sound = "#12in";
			}
			else if (gaugeMillimetres < 356f)
			{
				inches = 13f;
				sound = "#13in";
			}
			else if (gaugeMillimetres < 380f)
			{
				inches = 14f;
				sound = "#14in";
			}
			else if (gaugeMillimetres < 406f)
			{
				inches = 15f;
				sound = "#15in";
			}
			else if (gaugeMillimetres < 430f)
			{
				inches = 16f;
				sound = "#16in";
			}
			else if (gaugeMillimetres < 456f)
			{
				inches = 17f;
				sound = "#17in";
			}
			else if (gaugeMillimetres < 480f)
			{
				inches = 18f;
				sound = "#18in";
			}
			else if (gaugeMillimetres < 500f)
			{
				inches = 19f;
				sound = "#19in";
			}
			else
			{
				inches = 20f;
				sound = "#20in";
			}
			// When GetRequest returns null, nothing is played and no other setting is touched.
			SoundRequest request = new SoundFinder().GetRequest(gameWorldPosition, sound);
			if (request != null)
			{
				// The pitch is scaled by a random factor between 0.9 and 1.1, so repeated shots do
				// not sound identical.
				request.Pitch *= Random.Range(0.9f, 1.1f);
				// The minimum distance starts at 5 and grows by 2 per band. A 0.12 m gauge is 120
				// mm, which is band 4, giving 5 + 4 × 2 = 13. Band 0 stays at 5.
				request.MinDistance = 5f + inches * 2f;
				request.Regulator = regulator;
				Pooler.GetPool<AdvSoundManager>().PlaySound(request);
			}
		}
	}
}
