/*
 * Moves one entity along an optional path. Each Update adds Acceleration to Velocity, caps it at
 * MaxVelocity and passes the entity and speed to the path. Assigning Velocity raises MaxVelocity
 * when the new value is larger, so Velocity = 5 with MaxVelocity 3 leaves both at 5.
 */
using System;
using Microsoft.Xna.Framework;
using BrabeVik.objects;

namespace BrabeVik.ai
{
	public class AI
	{
		protected EntityBase _entity;
		protected Path _path;
		private double _Velocity;

		/// <summary>
		/// Entity attached to AI
		/// </summary>
		/// <exception cref="System.Exception">Error: Attempted reassignment of AI Entity</exception>
		public virtual EntityBase Entity
		{
			get { return _entity; }
			// Only the first non-null entity is kept; an entity given to the constructor also
			// blocks any later assignment.
			set
			{
				//Prevent reassignment
				if (this._entity != null)
					throw new Exception("Error: Attempted reassignment of AI Entity");
				_entity = value;
			}
		}

		public virtual Path Path
		{
			get;
			set;
		}

		public double Velocity
		{
			get
			{
				return this._Velocity;
			}
			set
			{
				this._Velocity = value;
				if (this.MaxVelocity < this._Velocity)
					this.MaxVelocity = this._Velocity;
			}
		}

		public double MaxVelocity
		{
			get;
			set;
		}

		public double Acceleration
		{
			get;
			set;
		}

		public AI(EntityBase entity = null, Path path = null)
		{
			_entity = entity;
			_path = path;
		}

		public virtual void Update()
		{
			if (this._entity == null)
				return;

			// This writes the field and skips the setter, so the cap below still applies.
			this._Velocity += Acceleration;

			if (_Velocity > MaxVelocity)
				_Velocity = MaxVelocity;

			if (_path != null)
			{
				_path.Update(_entity, this.Velocity);
			}
		}
	}
}
