/*
 * A rigid body built from Damage blocks parented under it, floating on the sea surface. A pool
 * calls MoveIntoNewPosition, blocks are parented under the body, and then Activate collects them
 * and computes mass, centre of mass, drag and inertia. Each physics step the pool calls
 * RunOnFixedUpdate, which applies per-block buoyancy and eases drag. BlockLost takes one block's
 * mass out of the running centre of mass, and the last loss returns the debris and any blocks
 * still listed to the pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SeltaVel.Core.Enumerations;
using SeltaVel.Core.Help;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Units;
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public class Debris : MonoBehaviour, IPooled, IDebris
	{
		/// <summary>
		/// Block count taken at Activate and lowered by each BlockLost; when it reaches zero the
		/// debris deactivates.
		/// </summary>
		private int _childrenCount;

		private readonly List<IDamage> _damageList = new List<IDamage>();

		private Mass _totalMass;

		private Vector3 _inertiaTensor;

		private Vector3 _com;

		/// <summary>
		/// Smoothed fraction of total block volume under water, written by BuoyancySlow and read by
		/// SetDrag.
		/// </summary>
		private float _fracUnderwater;

		private IDebrisSettings _settings;

		public IPool Pool { get; set; }

		public int IndexInPool { get; set; }

		public Transform MyTransform { get; private set; }

		public Rigidbody MyRigidbody { get; private set; }

		public bool IsActive { get; private set; }

		public void Awake()
		{
			MyTransform = transform;
			MyRigidbody = GetComponent<Rigidbody>();
			MyRigidbody.Sleep();
			gameObject.SetActive(false);
		}

		public void MoveIntoNewPosition(Vector3 pos, Quaternion rot, IDebrisSettings settings)
		{
			if (IsActive)
			{
				Deactivate();
			}
			MyRigidbody.WakeUp();
			MyTransform.position = pos;
			MyTransform.rotation = rot;
			gameObject.SetActive(true);
			_settings = settings;
		}

		public void Deactivate()
		{
			// Blocks are returned without calling back, because BlockLost would otherwise remove
			// entries from this list during the loop.
			foreach (IDamage damage in _damageList)
			{
				damage.DieNowNoCommsToDebris();
			}
			_damageList.Clear();
			MyRigidbody.velocity = Vector3.zero;
			MyTransform.position = Pool.PoolLocation;
			IsActive = false;
			MyRigidbody.Sleep();
			gameObject.SetActive(false);
		}

		public void Activate()
		{
			IsActive = true;
			// Activate expects the blocks to be parented here already, and it looks up each child
			// as a Damage component.
			_childrenCount = MyTransform.childCount;
			foreach (Transform myTransform in MyTransform)
			{
				_damageList.Add(myTransform.GetComponent<Damage>());
			}
			// CalcMyWeight must run first, because the inertia tensor is taken about the centre of
			// mass it sets.
			CalcMyWeight();
			SetDrag();
			CalculateIntertialTensorFast();
		}

		public void BlockLost(IDamage d)
		{
			if (_damageList.Contains(d))
			{
				_damageList.Remove(d);
			}
			else
			{
				AdvLogger.LogError("Block lost from debris that was not on the list!");
			}
			_childrenCount--;
			if (_childrenCount == 0)
			{
				Deactivate();
				return;
			}
			Mass mass = d.Mass;
			// Removes the block's share of the mass-weighted centre. Example: with 10 kg centred
			// at (0,0,0), removing a 2 kg block at (1,0,0) leaves a sum of (-2,0,0), and dividing
			// by the remaining 8 kg gives (-0.25,0,0).
			_com = _com * (float)_totalMass.Kg - d.MyTransform.localPosition * (float)mass.Kg;
			_totalMass -= mass;
			if (_totalMass.IsPositive)
			{
				_com /= (float)_totalMass.Kg;
			}
			else
			{
				_com = Vector3.zero;
			}
			MyRigidbody.centerOfMass = _com;
			MyRigidbody.mass = (float)_totalMass.UnitySimulationMass;
			// If the running mass is no longer positive, the totals are rebuilt from the blocks
			// still listed.
			if (!_totalMass.IsPositive)
			{
				CalcMyWeight();
				AdvLogger.LogWarning("Need to calculate weight on debris again.... ");
			}
		}

		public void CalculateIntertialTensorFast()
		{
			// Each block counts as a point mass at its local position. For each axis the code sums
			// mass times the squared distance to the centre of mass, which gives a diagonal
			// tensor, and each axis is then raised to at least 1.
			_inertiaTensor = Vector3.zero;
			foreach (IDamage damage in _damageList)
			{
				if (damage.Debris == this)
				{
					float mass = (float)damage.Mass.Kg;
					_inertiaTensor.x += mass * (Mathf.Pow(damage.MyTransform.localPosition.y - _com.y, 2f) + Mathf.Pow(damage.MyTransform.localPosition.z - _com.z, 2f));
					_inertiaTensor.y += mass * (Mathf.Pow(damage.MyTransform.localPosition.x - _com.x, 2f) + Mathf.Pow(damage.MyTransform.localPosition.z - _com.z, 2f));
					_inertiaTensor.z += mass * (Mathf.Pow(damage.MyTransform.localPosition.x - _com.x, 2f) + Mathf.Pow(damage.MyTransform.localPosition.y - _com.y, 2f));
				}
			}
			_inertiaTensor.x = Mathf.Max(_inertiaTensor.x, 1f);
			_inertiaTensor.y = Mathf.Max(_inertiaTensor.y, 1f);
			_inertiaTensor.z = Mathf.Max(_inertiaTensor.z, 1f);
			MyRigidbody.inertiaTensorRotation = Quaternion.identity;
			MyRigidbody.inertiaTensor = _inertiaTensor;
		}

		public void UpdateDrag()
		{
			SetDrag();
		}

		public void RunOnFixedUpdate()
		{
			if (IsActive)
			{
				// Checks the real child count, independent of _childrenCount.
				if (MyTransform.childCount == 0)
				{
					AdvLogger.LogWarning("The actual child count is zero but here we still are!!!!!");
					Deactivate();
				}
				else
				{
					BuoyancySlow();
					UpdateDrag();
				}
			}
		}

		public void BuoyancySlow()
		{
			Vector3 weightedPosition = Vector3.zero;
			WaveSettings localWaveSettings = _settings.LocalWaveSettings;
			// The water height is sampled once at the debris origin and reused for every block.
			float waterHeightAtFramePoint = UniMath.MainFrame.GetWaterHeightAtFramePoint(localWaveSettings, (PosRot)MyTransform.position, QueryType.Graphical);
			Volume submergedVolume = Volume.Zero;
			foreach (IDamage damage in _damageList)
			{
				if (damage.Debris != this)
				{
					AdvLogger.LogWarning("Looping through a damage block that is not on this debris anymore!");
					continue;
				}
				Vector3 position = damage.MyTransform.position;
				// Submersion is 0 when a block centre sits 0.5 above that height, 0.5 when it sits
				// at it, and 1 when it sits 0.5 below; it is capped at 1 when it scales volume.
				float submersion = waterHeightAtFramePoint - position.y + 0.5f;
				if (submersion >= 0f)
				{
					Volume blockVolume = damage.Volume * Mathf.Min(submersion, 1f);
					submergedVolume += blockVolume;
					// Positions are weighted by submerged volume, so the lift acts at the centre
					// of the underwater part.
					weightedPosition += position * (float)blockVolume.M3;
				}
			}
			Force force = submergedVolume * _settings.BuoyancyPerVolume;
			// A positive force needs a nonzero submerged volume, so the divisor below is nonzero.
			if (force.IsPositive)
			{
				MyRigidbody.AddForceAtPosition(Vector3.up * (float)force.UnitySimulationForce, weightedPosition / (float)submergedVolume.M3);
			}
			Volume totalVolume = new Volume(_damageList.Sum(t => t.Volume.M3));
			// Each step moves 20% of the way toward the new fraction, so _fracUnderwater changes
			// gradually.
			_fracUnderwater = Mathf.Lerp(_fracUnderwater, (float)(submergedVolume / totalVolume), 0.2f);
		}

		public void CalcMyWeight()
		{
			_com = Vector3.zero;
			// The total starts from a small nonzero mass instead of zero.
			_totalMass = new Mass(0.001f);
			foreach (IDamage damage in _damageList)
			{
				if (damage.Debris == this)
				{
					Mass mass = damage.Mass;
					_com += damage.MyTransform.localPosition * (float)mass.Kg;
					_totalMass += mass;
				}
				else
				{
					AdvLogger.LogWarning("Damage debris was not set- even though this is on Activate!");
				}
			}
			if (_totalMass.IsPositive)
			{
				_com /= (float)_totalMass.Kg;
			}
			else
			{
				_com = Vector3.zero;
			}
			MyRigidbody.centerOfMass = _com;
			MyRigidbody.mass = (float)_totalMass.UnitySimulationMass;
		}

		public void SetDrag()
		{
			float angularSpeed = MyRigidbody.angularVelocity.magnitude;
			float speed = MyRigidbody.velocity.magnitude;
			// Block count scaled by the underwater and above-water fractions, each clamped to
			// 1..20. Five blocks half submerged give 2.5*0.1 + 2.5*0.02 = 0.3.
			float baseDrag = Mathf.Clamp(_childrenCount * _fracUnderwater, 1f, 20f) * 0.1f + Mathf.Clamp(_childrenCount * (1f - _fracUnderwater), 1f, 20f) * 0.02f;
			// At higher speed, a drag that grows with mass times speed squared replaces the base
			// value.
			float drag = Mathf.Max(baseDrag, (float)_totalMass.Kg * PhysicsConstants.DebrisDragPerKilo * Mathf.Pow(speed, 2f));
			// Eased 10% toward the target each step, as is angular drag below.
			MyRigidbody.drag = Mathf.Lerp(MyRigidbody.drag, drag, 0.1f);
			float angularDrag = Mathf.Max(baseDrag * 2f, (float)_totalMass.Kg * PhysicsConstants.DebrisAngularDragPerKilo * Mathf.Pow(angularSpeed, 2f));
			MyRigidbody.angularDrag = Mathf.Lerp(MyRigidbody.angularDrag, angularDrag, 0.1f);
		}
	}
}
