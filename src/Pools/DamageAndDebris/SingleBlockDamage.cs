/*
 * Pooled loose block with its own Rigidbody, shown with a supplied mesh, material and vertex
 * colour. ActivateHere places it and takes mass and buoyancy data from the settings. FixedUpdate
 * floats it on the local sea surface and eases its drag. A repeating SlowDeath timer returns it to
 * the pool once health runs out.
 */
using System.Collections.Generic;
using SeltaVel.Core.Collections;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Enumerations;
using SeltaVel.Core.Help;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Unity;
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public class SingleBlockDamage : MonoBehaviour, IPooled
	{
		private Transform _myTransform;

		private MeshRenderer _meshRenderer;

		private MeshFilter _meshFilter;

		private float _currentHealth;

		/// <summary>
		/// Set by ActivateHere and read every physics step, so FixedUpdate depends on the block
		/// having been activated.
		/// </summary>
		private ISingleBlockDamageSettings _settings;

		private List<Color32> colorsArray = new List<Color32>();

		/// <summary>
		/// Public copy of the material passed to the most recent ActivateHere.
		/// </summary>
		public Material MaterialWereUsing;

		public IPool Pool { get; set; }

		public int IndexInPool { get; set; }

		public Rigidbody MyRigidbody { get; private set; }

		public bool IsActive { get; private set; }

		public Rigidbody GetRigidbody()
		{
			return MyRigidbody;
		}

		public void Awake()
		{
			_myTransform = transform;
			// The renderer, filter and Rigidbody are ensured here, and the object is then hidden
			// on Layers.Nothing until it is activated.
			_meshRenderer = gameObject.EnsureComponent<MeshRenderer>();
			_meshFilter = gameObject.EnsureComponent<MeshFilter>();
			MyRigidbody = gameObject.EnsureComponent<Rigidbody>();
			// Each instance picks a tick interval of 1 to 3 seconds. With 10 health and 1 lost per
			// tick, a block lasts ten ticks, about 10 to 30 seconds.
			InvokeRepeating("SlowDeath", 1f, Random.Range(1f, 3f));
			gameObject.SetActive(false);
			gameObject.SetLayer(Layers.Nothing);
		}

		public void ActivateHere(Vector3 pos, Quaternion rot, ISingleBlockDamageSettings settings, Mesh mesh, Material material, Color color)
		{
			if (IsActive)
			{
				Deactivate();
			}
			_settings = settings;
			_currentHealth = 10f;
			gameObject.SetActive(true);
			_myTransform.position = pos;
			_myTransform.rotation = rot;
			_meshFilter.mesh = mesh;
			_meshRenderer.enabled = true;
			_meshRenderer.sharedMaterial = material;
			IsActive = true;
			MyRigidbody.mass = (float)_settings.Mass.UnitySimulationMass;
			// The list is resized to the vertex count, then every vertex takes the given colour.
			int vertexCount = _meshFilter.mesh.vertexCount;
			colorsArray.Resize(vertexCount);
			for (int i = 0; i < vertexCount; i++)
			{
				colorsArray[i] = color;
			}
			_meshFilter.mesh.SetColors(colorsArray);
			MaterialWereUsing = material;
		}

		public void FixedUpdate()
		{
			WaveSettings localWaveSettings = _settings.LocalWaveSettings;
			float waterHeightAtFramePoint = UniMath.MainFrame.GetWaterHeightAtFramePoint(localWaveSettings, (PosRot)_myTransform.position, QueryType.Graphical);
			Vector3 position = _myTransform.position;
			// Uses the same scale as Debris: 0 when the centre sits 0.5 above the water and 1 when
			// it sits 0.5 below, clamped here to 0..1 before use.
			float submersion = waterHeightAtFramePoint - position.y + 0.5f;
			submersion = Mathf.Clamp01(submersion);
			if (submersion >= 0f)
			{
				// Lift is submersion times the full block volume times buoyancy per volume,
				// applied at the centre of mass.
				MyRigidbody.AddForce(Vector3.up * submersion * (float)(_settings.Volume * _settings.BuoyancyPerVolume).UnitySimulationForce);
			}
			float angularSpeed = MyRigidbody.angularVelocity.magnitude;
			float speed = MyRigidbody.velocity.magnitude;
			// Base drag blends from 0.02 in air to 0.1 when fully submerged, so a half-submerged
			// block gets 0.06.
			float baseDrag = submersion * 0.1f + (1f - submersion) * 0.02f;
			float drag = Mathf.Max(baseDrag, (float)_settings.Mass.Kg * PhysicsConstants.DebrisDragPerKilo * Mathf.Pow(speed, 2f));
			// Eased 10% per step toward the larger of the base drag and the speed-squared drag, as
			// in Debris.SetDrag.
			MyRigidbody.drag = Mathf.Lerp(MyRigidbody.drag, drag, 0.1f);
			float angularDrag = Mathf.Max(baseDrag * 2f, (float)_settings.Mass.Kg * PhysicsConstants.DebrisAngularDragPerKilo * Mathf.Pow(angularSpeed, 2f));
			MyRigidbody.angularDrag = Mathf.Lerp(MyRigidbody.angularDrag, angularDrag, 0.1f);
		}

		public void Deactivate()
		{
			_currentHealth = 0f;
			_myTransform.position = Pool.PoolLocation;
			IsActive = false;
			// The block is also moved back under the pool transform.
			_myTransform.parent = Pool.PoolTransform;
			_meshRenderer.enabled = false;
			_meshFilter.mesh = null;
			gameObject.SetActive(false);
		}

		public void SlowDeath()
		{
			if (IsActive)
			{
				_currentHealth -= 1f;
				if (_currentHealth <= 0f)
				{
					Deactivate();
				}
			}
		}
	}
}
