using System;
using SeltaVel.Effects.Creators.SimpleFlashes;
using UnityEngine;

namespace SeltaVel.Effects.Creators
{
	/// <summary>
	/// Builds a MuzzleFlasher from several copies of the flash that matches Type, attached as
	/// inactive children of a new root. The number of copies is NumberOfInstances, capped by a
	/// limit for each type. Adding MuzzleFlasher runs its Awake, which collects the children and
	/// rescales them with its own default nominal values. Only after that are Size and FlashTime
	/// copied onto it, and Fire reads them from then on.
	/// </summary>
	public class MuzzleFlashMaker : AbstractMaker
	{
		public MuzzleFlashMaker(Transform parentTransform) : base(parentTransform)
		{
		}

		public MuzzleFlashMaker(Vector3 parentGameWorldPosition, Quaternion parentGameWorldRotation) : base(parentGameWorldPosition, parentGameWorldRotation)
		{
		}

		public MuzzleFlasher CreateMuzzleFlash()
		{
			GameObject gb = new GameObject();
			// Types not listed keep this cap of 4.
			int maxInstances = 4;
			switch (this.Type)
			{
				case MuzzleFlashType.Pistol:
				{
					maxInstances = 20;
					break;
				}
				case MuzzleFlashType.Rifle:
				{
					maxInstances = 20;
					break;
				}
				case MuzzleFlashType.Shotgun:
				{
					maxInstances = 10;
					break;
				}
				case MuzzleFlashType.Heavy:
				{
					maxInstances = 4;
					break;
				}
			}

			// For example, a Shotgun asks for 10 copies and gets 10, while a Pistol with
			// NumberOfInstances set to 30 gets 20.
			for (int i = 0; i < Mathf.Min(this.NumberOfInstances, maxInstances); i++)
			{
				// Copies are looked up by the type's enum name and an index from 0 upward.
				GameObject flash = R_SimpleFlash.GetFlash(this.Type.ToString(), i);
				flash.transform.parent = gb.transform;
				flash.transform.localPosition = Vector3.zero;
				flash.transform.localRotation = Quaternion.identity;
				flash.transform.localScale = this.Size;
				flash.SetActive(false);
			}

			MuzzleFlasher muzzleFlasher = gb.AddComponent<MuzzleFlasher>();
			muzzleFlasher.nominalScale = this.Size.x;
			muzzleFlasher.nominalLengthScale = this.Size.z;
			muzzleFlasher.flashTime = this.FlashTime;
			base.PositionThis(gb.transform);
			gb.name = "Procedural Flasher";
			return muzzleFlasher;
		}

		public float FlashTime = 0.02f;

		public int NumberOfInstances = 10;

		public Vector3 Size = new Vector3(0.1f, 0.1f, 0.2f);

		public MuzzleFlashType Type = MuzzleFlashType.Heavy;
	}
}
