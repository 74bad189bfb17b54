/*
 * Shield effect that positions itself from its transform in the main planet frame and forwards
 * hits to the attached FXVShield component.
 */
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Core.UniverseRepresentation.Positioning;
using UnityEngine;

namespace SeltaVel.Effects.Shields
{
	public class Shield : ThreadedGameObject
	{
		private FXV.FXVShield _shield;

		public override void Awake()
		{
			base.Awake();
			SetFrame(new GlobalPositionFromTransform(PlanetList.MainFrame, transform));
			_shield = GetComponent<FXV.FXVShield>();
		}


		public void Scale(float x)
		{
			// The argument is divided by 100, so a value of 250 gives a uniform local scale of
			// 2.5.
			x /= 100f;
			transform.localScale = new Vector3(x, x, x);
		}


		public void Impact(Vector3 markLocation, float scale)
		{
			_shield.OnHit(markLocation, scale);
		}
	}
}
