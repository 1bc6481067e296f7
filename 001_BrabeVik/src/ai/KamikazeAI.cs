/*
 * Speeds a kamikaze up as it takes damage. Each hit point lost since the last frame adds 0.5 to
 * Velocity, so HP going from 4 to 2 adds 1.0. The Velocity setter lifts MaxVelocity, so the cap in
 * the base Update keeps the gain.
 */
using Microsoft.Xna.Framework;
using BrabeVik.objects;

namespace BrabeVik.ai
{
	public class KamikazeAI : EnemyAI
	{
		private int lastHP;

		public KamikazeAI(Color colorState, Color[] colorRange, Enemy entity = null, Path path = null)
			: base(colorState, colorRange, entity, path)
		{
			lastHP = entity.initialHP;
		}

		public override void Update()
		{
			if ((this._entity as Enemy).HP < lastHP)
			{
				float HealthDifference = lastHP - (this._entity as Enemy).HP;

				this.Velocity += 0.5 * HealthDifference;
			}

			lastHP = (this._entity as Enemy).HP;
			base.Update();
		}
	}
}
