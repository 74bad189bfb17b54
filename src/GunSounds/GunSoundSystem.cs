using SeltaVel.Core.ImageFinder;
using SeltaVel.Core.Pooling;
using SeltaVel.Effects.SoundSystem;
using UnityEngine;

namespace SeltaVel.Effects.GunSounds
{
	public class GunSoundSystem
	{
		/// <summary>
		/// Picks a calibre sound by gauge in mm, roughly one-inch steps; e.g. 0.12 m is 120 mm,
		/// giving "#4in" and a min distance of 5 + 4*2 = 13.
		/// </summary>
		public static void PlaySound(Vector3 gameWorldPosition, float gaugeMeters, SoundEventRegulator regulator)
		{
			float num = gaugeMeters * 1000f;
			string sound = "";
			float num2 = 0f;
			if (num < 40f)
			{
				sound = "#0in";
			}
			else if (num < 50f)
			{
				num2 = 1f;
				sound = "#1in";
			}
			else if (num < 76f)
			{
				num2 = 2f;
				sound = "#2in";
			}
			else if (num < 100f)
			{
				num2 = 3f;
				sound = "#3in";
			}
			else if (num < 127f)
			{
				num2 = 4f;
				sound = "#4in";
			}
			else if (num < 155f)
			{
				num2 = 5f;
				sound = "#5in";
			}
			else if (num < 175f)
			{
				num2 = 6f;
				sound = "#6in";
			}
			else if (num < 200f)
			{
				num2 = 7f;
				sound = "#7in";
			}
			else if (num < 225f)
			{
				num2 = 8f;
				sound = "#8in";
			}
			else if (num < 250f)
			{
				num2 = 9f;
				sound = "#9in";
			}
			else if (num < 279f)
			{
				num2 = 10f;
				sound = "#10in";
			}
			else if (num < 305f)
			{
				num2 = 11f;
				sound = "#11in";
			}
			else if (num < 330f)
			{
				num2 = 12f;
				sound = "#12in";
			}
			else if (num < 356f)
			{
				num2 = 13f;
				sound = "#13in";
			}
			else if (num < 380f)
			{
				num2 = 14f;
				sound = "#14in";
			}
			else if (num < 406f)
			{
				num2 = 15f;
				sound = "#15in";
			}
			else if (num < 430f)
			{
				num2 = 16f;
				sound = "#16in";
			}
			else if (num < 456f)
			{
				num2 = 17f;
				sound = "#17in";
			}
			else if (num < 480f)
			{
				num2 = 18f;
				sound = "#18in";
			}
			else if (num < 500f)
			{
				num2 = 19f;
				sound = "#19in";
			}
			else
			{
				num2 = 20f;
				sound = "#20in";
			}
			SoundRequest request = new SoundFinder().GetRequest(gameWorldPosition, sound);
			if (request != null)
			{
				// Random ±10% pitch so repeated shots do not sound identical.
				request.Pitch *= Random.Range(0.9f, 1.1f);
				request.MinDistance = 5f + num2 * 2f;
				request.Regulator = regulator;
				Pooler.GetPool<AdvSoundManager>().PlaySound(request);
			}
		}
	}
}
