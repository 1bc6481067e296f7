/*
 * Adds enemy behavior on top of the motion controller: a color that sets the entity's type string,
 * an optional spawner updated every frame, and handlers wired to the path's completion events.
 * Each Update runs motion first, then the spawner. Unless the state is Default, it then looks up a
 * method named after the current AI_State on the runtime type and invokes it on this instance when
 * one is found. Replacing Path moves the event subscriptions from the old path to the new one.
 */
using System;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;
using BrabeVik.objects;
using DaldeRio.engineCore.sound;
using dataClasses.levelStructure;

namespace BrabeVik.ai
{
	public class EnemyAI : AI
	{
		/// <summary>
		/// Member names double as method names for the lookup in Update, so renaming a member or
		/// its matching method breaks the link.
		/// </summary>
		public enum AI_State
		{
			Default,
			Initialize,
			Damage,
			Destroy,
			PathComplete,
			NodeComplete,
			InitializeSpawn,
			Spawn,
			SpawnComplete,
			OffCamera
		}

		protected AI_State _state;
		protected Color[] _colorRange;
		protected Spawner _spawner;
		protected int _hitValue;

		public Spawner spawner
		{
			get
			{
				return this._spawner;
			}
			set
			{
				this._spawner = value;
				// Assigning a spawner also points it back at this AI.
				this._spawner.AI = this;
			}
		}

		public Color ColorState
		{
			get;
			protected set;
		}

		public int HitValue
		{
			get { return _hitValue; }
			set { this._hitValue = value; }
		}

		public virtual EntityBase Entity
		{
			get { return base.Entity; }
			set
			{
				base.Entity = value;
				// The new entity's type string is recomputed from ColorState.
				UpdateColor();
			}
		}

		public override Path Path
		{
			get { return _path; }
			set 
			{
				// Handlers come off the old path before the swap, so that path no longer calls
				// into this AI.
				ClearPathEventHandler();
				_path = value;
				InitializePathEventHandler();
			}
		}

		/// <summary>
		/// Warning: colorRange must not be length 0
		/// </summary>
		/// <param name="colorState">The color used for AI function</param>
		/// <param name="colorRange">The possible colors that describe this AI</param>
		/// <param name="entity">The EntityBase to use AI</param>
		/// <param name="path">The path to follow</param>
		/// <exception cref="System.ArgumentException">Error: Available colors must be greater than zero</exception>
		public EnemyAI(Color colorState, Color[] colorRange, EntityBase entity = null, Path path = null) 
			: base(entity, path)
		{
			if (colorRange.Length == 0)
				throw new ArgumentException("Error: Available colors must be greater than zero");

			this._colorRange = colorRange;
			this.ColorState = colorState;

			// Hooks the events of a path given to the base constructor, which stores it without
			// subscribing.
			InitializePathEventHandler();
			UpdateColor();

			// Enemy.Initialize overwrites this with the loadout's acceleration.
			this.Acceleration = 0;
		}

		#region Path Event Handlers
		protected void InitializePathEventHandler()
		{
			if (this._path != null)
			{
				this._path.PathComplete += new Path.PathCompleteEventHandler(this.PathComplete);
				this._path.NodeComplete += new Path.NodeCompleteEventHandler(this.NodeComplete);
			}
		}

		protected void ClearPathEventHandler()
		{
			if (this._path != null)
			{
				// Removing a freshly made delegate works because delegates compare equal when
				// their target and method match.
				this._path.PathComplete -= new Path.PathCompleteEventHandler(this.PathComplete);
				this._path.NodeComplete -= new Path.NodeCompleteEventHandler(this.NodeComplete);
			}
		}
		#endregion

		protected void UpdateColor()
		{
			if (this._entity == null)
				return;

			_entity.type = Enemy.GetTargetEnemyTypeFromColor(ColorState);
		}

		public override void Update()
		{
			base.Update();

			if (_spawner != null)
				_spawner.Update();

			if (!_state.Equals(AI_State.Default))
			{
				var method = GetType().GetMethod(_state.ToString());

				if (method != null)
					method.Invoke(this, null);
			}
		}

		#region Event Methods
		public virtual void PathComplete(object sender, EventArgs e)
		{

		}

		public virtual void NodeComplete(object sender, EventArgs e)
		{
		}
		#endregion

		#region Update Methods
		protected virtual void Initialize() { }

		protected virtual void Damage() { }

		protected virtual void Destroy() { }

		protected virtual void InitializeSpawn() { }

		protected virtual void Spawn() { }

		protected virtual void SpawnComplete() { }

		protected virtual void OffCamera() { }
		#endregion
	}
}
