/*
 * Instantiates the audio source prefab, places it through the base class and copies the distance
 * range and volume onto its AudioSource.
 */
using SeltaVel.Modding;
using UnityEngine;

namespace SeltaVel.Effects.Creators
{
	public class AudioSourceMaker : AbstractMaker
	{
		public AudioSourceMaker(Transform parentTransform) : base(parentTransform)
		{
		}

		public AudioSourceMaker(Vector3 parentGameWorldPosition, Quaternion parentGameWorldRotation) : base(parentGameWorldPosition, parentGameWorldRotation)
		{
		}

		public AudioSource MakeAudioSource()
		{
			GameObject gb = R_Effects.AudioSource.InstantiateACopy();
			this.PositionThis(gb.transform);
			AudioSource comp = gb.GetComponent<AudioSource>();
			comp.minDistance = this.MinDistance;
			comp.maxDistance = this.MaxDistance;
			comp.volume = this.Volume;
			return comp;
		}
		/// <summary>
		/// These defaults give a distance range of 1 to 300 at full volume.
		/// </summary>
		public float MaxDistance = 300f;
		public float MinDistance = 1f;
		public float Volume = 1f;
	}
}
