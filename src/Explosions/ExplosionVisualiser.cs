using SeltaVel.Core;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Help;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Networking;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.ResourceAccess;
using SeltaVel.Core.Widgets;
using SeltaVel.Effects.Regulation;
using SeltaVel.Effects.SoundSystem;
using SeltaVel.Modding;
using UnityEngine;

namespace SeltaVel.Effects.Explosions
{
	/// <summary>
	/// A lazily created singleton that shows explosions. MakeExplosion runs its checks in order: it
	/// returns at once under unit testing, rejects sizes of zero, infinity or NaN, and drops any
	/// request the rate limiter refuses. It then picks a size class at random through Selector,
	/// spawns a random prefab for that class scaled by size over the class value, and plays the
	/// given sound or a random one from the "Explosions" collection. On the server it also sends an
	/// RPC carrying the position and size, unless pushToClient is false.
	/// </summary>
	public class ExplosionVisualiser : IExplosionVisualiser
	{
		public static IExplosionVisualiser Instance
		{
			get
			{
				return ExplosionVisualiser._instance ?? (ExplosionVisualiser._instance = new ExplosionVisualiser());
			}
		}

		private ExplosionVisualiser()
		{
		}

		public void MakeExplosion(float size, Vector3 gameWorldPosition, IAudioClip sound = null, bool pushToClient = true)
		{
			if (Core.Constants.Get.IsUnitTesting)
			{
				return;
			}
            // Bad sizes are logged with LogOnce and nothing is spawned; negative sizes are not
            // rejected here.
            if ((size == 0f) || float.IsInfinity(size) || float.IsNaN(size))
            {
                AdvLogger.LogError(
                    $"Explosion of size {size} requested in {nameof(MakeExplosion)}. Not possible.",LogOptions.LogOnce);
                return;
            }

            // A refused request returns silently, before any particles or sound.
            if (!this._limit.CanI())
            {
                return;
            }
            // The class is chosen at random, so the same size can give different classes from one
            // call to the next.
            ExplosionSize explosionSize = Selector(size);
            // The scaler is size over the class's integer value; for example, a size of 6 with a
            // class whose value is 3 gives a scaler of 2.
            float scaler = size/(int) explosionSize;
            // This second check catches a class whose integer value makes the division degenerate.
            if ((scaler == 0f) || float.IsInfinity(scaler) || float.IsNaN(scaler))
            {
                AdvLogger.LogError(
                    $"Explosion of size {size} requested turned into a scaler of {scaler} in {nameof(MakeExplosion)}. Not possible.", LogOptions.LogOnce);
                return;
            }

            if (explosionSize == ExplosionSize.Huge)
            {
                this.Spawn(R_MuzzleFlashExplosion.EXP_Huge, gameWorldPosition, scaler);
            }
            else if (explosionSize == ExplosionSize.Large)
            {
                this.Spawn(R_MuzzleFlashExplosion.EXP_Large, gameWorldPosition, scaler);
            }
            else if (explosionSize == ExplosionSize.Medium)
            {
                this.Spawn(R_MuzzleFlashExplosion.EXP_Medium, gameWorldPosition, scaler);
            }
            else
            {
                this.Spawn(R_MuzzleFlashExplosion.EXP_Small, gameWorldPosition, scaler);
            }

            if (sound == null)
            {
                // If the collection gives no clip either, the explosion is silent.
                sound = Configured.i.AudioCollections.GetRandomClipByCollectionName("Explosions");
            }

            if (sound != null)
            {
                SoundRequest soundRequest = MakeSoundRequest(gameWorldPosition, sound);
                // The sound's minimum distance grows with the blast; a size of 4 gives 20.
                soundRequest.MinDistance = size*5f;
                Pooler.GetPool<AdvSoundManager>().PlaySound(soundRequest);
            }

            if (Net.IsServer && pushToClient)
            {
                // Only position and size are sent, not the class or prefab chosen here.
                Coms.AddRpc(
                    new RpcRequest((n) =>
                        EffectRpcs.Explosion(n, gameWorldPosition, size)));
            }
        }

		public static SoundRequest MakeSoundRequest(Vector3 p, IAudioClip soundClipDef)
		{
			// Requests with a clip get Important priority, and those without get the default.
			if (soundClipDef != null)
			{
				return new SoundRequest(soundClipDef, p)
				{
					Priority = SoundPriority.Important
				};
			}

			return new SoundRequest(null, p);
		}

		private void Spawn(ComponentLoader<ParticleSystem>[] prefabs, Vector3 gameWorldPosition, float scaler)
		{
			// The int overload excludes the upper bound, so every prefab in the array can be
			// picked; an empty array would fail here.
			int index = Random.Range(0, prefabs.Length);
			var particle = prefabs[index].InstantiateACopy(gameWorldPosition, Quaternion.identity);
			particle.transform.localScale = new Vector3(scaler, scaler, scaler);
			// The copy is destroyed after 5 seconds whatever its scale or simulation speed.
			Object.Destroy(particle.gameObject, 5f);
			// Larger blasts are slowed in step with their size; a scaler of 2 plays at half speed.
			if (scaler > 1f)
			{
				var mainModule = particle.main;
				mainModule.simulationSpeed = 1f/scaler;
				// GetComponentsInChildren also returns the root system, so the root is set twice
				// with the same value.
				foreach (ParticleSystem particleSystem in particle.gameObject.GetComponentsInChildren<ParticleSystem>())
				{
					mainModule = particleSystem.main;
					mainModule.simulationSpeed = 1f/scaler;
				}
			}
		}

		public static ExplosionSize Selector(float desiredSize)
		{
			var randomSelection = new RandomSelection<ExplosionSize>();
			randomSelection.Add(ExplosionSize.Huge);
			randomSelection.Add(ExplosionSize.Large);
			randomSelection.Add(ExplosionSize.Medium);
			randomSelection.Add(ExplosionSize.Small);
			// Each class is weighted by Maths.NormalProbability of the desired size against the
			// class's integer value, with 3 as the third argument.
			ExplosionSize result = randomSelection.Select(
				t => Maths.NormalProbability(desiredSize, (float)t, 3f));
			// An Unassigned result is turned into Huge, so callers always get one of the four real
			// classes.
			if (result == ExplosionSize.Unassigned)
			{
				return ExplosionSize.Huge;
			}

			return result;
		}

		private static IExplosionVisualiser _instance = null;

		private readonly ILimiter _limit = new LimitInTime(5, 0.5f);
	}
}
