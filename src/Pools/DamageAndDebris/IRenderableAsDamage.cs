/*
 * Supplies the mass, displaced volume, mesh and material for something drawn as damage.
 */
using SeltaVel.Core.AssetReadWrite.Obj;
using SeltaVel.Core.Units;
using UnityEngine;

namespace SeltaVel.Effects.Pools.DamageAndDebris
{
	public interface IRenderableAsDamage
	{
		Mass GetMass();

		Volume GetDisplacedVolume();

		ISafeMesh GetOurMesh();

		Material GetMaterial();
	}
}
