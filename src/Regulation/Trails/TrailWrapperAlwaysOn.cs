/*
 * Trail wrapper whose On switches the renderer directly and never registers with the trail loading
 * manager, so degraded mode leaves it unchanged.
 */
using UnityEngine;

namespace SeltaVel.Effects.Regulation.Trails
{
	public class TrailWrapperAlwaysOn : TrailWrapperAbstract
	{
		public TrailWrapperAlwaysOn(TrailRenderer tr)
			: base(tr)
		{
		}

		public override bool On
		{
			get { return _desired; }
			set
			{
				if (value)
				{
					if (!_desired)
					{
						_desired = true;
						Enabled = true;
					}
				}
				else
				{
					if (_desired)
					{
						_desired = false;
						Enabled = false;
					}
				}
			}
		}
	}
}
