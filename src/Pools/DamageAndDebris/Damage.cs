/*
 * Pooled damage block that shows a captured mesh and sits under a Debris parent. ActivateHere
 * copies the mesh, material, mass and volume and places the block. AssignToDebris parents it.
 * Deactivate reports the loss to its Debris before the block goes back to the pool, while
 * DieNowNoCommsToDebris returns it without telling the Debris. A repeating SlowDeath timer wears
 * health down so each block expires on its own.
 */
using System.Collections.Generic;
using SeltaVel.Core.Collections;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.Units;
using UnityEngine;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public class Damage : MonoBehaviour, IPooled, IDamage
	{
		private float _currentHealth = 30f;

		private MeshRenderer _mr;

		private MeshFilter _mf;

		private float _activationTime;

		private List<Color32> colorsArray = new List<Color32>();

		public IPool Pool { get; set; }

		public int IndexInPool { get; set; }

		public Transform MyTransform { get; private set; }

		public IDebris Debris { get; set; }

		public Mass Mass { get; private set; }

		public Volume Volume { get; private set; }

		public bool IsActive { get; private set; }

		public void Awake()
		{
			MyTransform = transform;
			_mr = GetComponent<MeshRenderer>();
			_mf = GetComponent<MeshFilter>();
			// The first tick comes one second after Awake, and each instance picks its own repeat
			// interval between 0.2 and 0.3 seconds; SlowDeath ignores ticks while the block is
			// inactive.
			InvokeRepeating("SlowDeath", 1f, UnityEngine.Random.Range(0.2f, 0.3f));
			gameObject.SetActive(false);
		}

		public void ActivateHere(Vector3 pos, Quaternion rot, int itemNumber)
		{
		}

		public void ActivateHere(Vector3 pos, Quaternion rot, IRenderableAsDamage renderable)
		{
			// A slot that is still live is first detached from its old Debris.
			if (IsActive)
			{
				Deactivate();
			}
			gameObject.SetActive(true);
			// With 10 health and 3 lost per tick, a block lasts four SlowDeath ticks: 10, 7, 4, 1,
			// and then -2 deactivates it.
			_currentHealth = 10f;
			Mass = renderable.GetMass();
			Volume = renderable.GetDisplacedVolume();
			MyTransform.position = pos;
			MyTransform.rotation = rot;
			if (renderable.GetOurMesh()?.HasMesh ?? false)
			{
				_mf.mesh = renderable.GetOurMesh().GetMesh();
				_mr.enabled = true;
				_mr.sharedMaterial = renderable.GetMaterial();
				int vertexCount = _mf.mesh.vertexCount;
				// The list is sized to the vertex count, then every vertex colour is set to white.
				colorsArray.Resize(vertexCount);
				for (int i = 0; i < vertexCount; i++)
				{
					colorsArray[i] = Color.white;
				}
				_mf.mesh.SetColors(colorsArray);
			}
			IsActive = true;
			_activationTime = Time.time;
		}

		public void AssignToDebris(IDebris debris)
		{
			Debris = debris;
			MyTransform.parent = debris.MyTransform;
		}

		public void DeactivateForSeparationOnly()
		{
			// Only detaches from the Debris; this method leaves the block active with its parent
			// and position unchanged.
			Debris.BlockLost(this);
			Debris = null;
		}

		public void Deactivate()
		{
			// BlockLost removes the block from the Debris and deactivates the whole debris when
			// this was its last block.
			if (Debris != null)
			{
				Debris.BlockLost(this);
			}
			else
			{
				AdvLogger.LogError("Damage deactivated but no debris reference was found");
			}
			DieNowNoCommsToDebris();
		}

		public void DieNowNoCommsToDebris()
		{
			Debris = null;
			_currentHealth = 0f;
			MyTransform.position = Pool.PoolLocation;
			IsActive = false;
			MyTransform.parent = Pool.PoolTransform;
			_mr.enabled = false;
			_mf.mesh = null;
			gameObject.SetActive(false);
		}

		public void SlowDeath()
		{
			if (IsActive)
			{
				_currentHealth -= 3f;
				if (_currentHealth <= 0f)
				{
					Deactivate();
				}
			}
		}
	}
}
