using System;
using Microsoft.Xna.Framework;
using BrabeVik.objects;
using DaldeRio.engineCore;

namespace BrabeVik.ai
{
	/// <summary>
	/// An AI whose entity is removed from the world a set time after its path ends.
	/// </summary>
    class GraphicAI : EnemyAI
    {
        /// <summary>
        /// A flag to tell if a timer needs to be used to time when the entity should be removed from the world.
        /// </summary>
		private bool	useTimer = false; // use a timer to trigger removal
        private double time = 1000; // the timer for removal if used.

		public GraphicAI(Color colorState, Color[] colorRange, EntityBase entity = null, Path path = null) : base(colorState, colorRange, entity, path) { HitValue = 0; }

		/// <summary>
		/// Informs update to begin cooldown, once complete the entity will be removed from the world.
		/// </summary>
		public override void PathComplete(object sender, EventArgs e)
        {
            useTimer = true;
            base.PathComplete(sender, e);
        }

		/// <summary>
		/// Since the AI stops operating when finished, update must be separated to perform the entity removal
		/// </summary>
        public override void Update()
        {
            // With no path the timer starts at once, so the entity lasts about 1000 units of
            // elapsed time.
            base.Update();

            if (_entity == null)
                return;
            if (useTimer || _path == null)
                time -= GameData.elapsedTime;
            // After removal the timer keeps counting, so world must stay valid while _entity is
            // not null.
            if (time <= 0)
                _entity.world.remove(_entity);

        }
    }
}
