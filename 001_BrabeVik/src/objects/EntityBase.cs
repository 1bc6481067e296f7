/*
 * Gives an engine Entity a depth, a Z coordinate, a velocity and an acceleration. Each update
 * moves it by the X and Y velocity, checking collisions against the names in collideWithList, and
 * then adds the acceleration into the velocity.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using System.Collections.Generic;
using DaldeRio.engineCore.mask;

namespace BrabeVik.objects
{
    public class EntityBase : Entity
    {
        public uint Depth;
        public List<string> collideWithList;

        public virtual float Z { get; set; }
        public float MaxVelocity { get; protected set; }

        public bool physics = true;
        public Vector3 velocity = new Vector3();
        public Vector3 acceleration = new Vector3();

        public EntityBase(float x = 0f, float y = 0f, float z = 0f)
            : base(x, y)
        {
            MaxVelocity = 3f;
            Z = z;
        }

        public override void update()
        {
            // apply velocity to entity x and y
            base.update();
            moveBy(velocity.X, velocity.Y, collideWithList, false);
            // Velocity changes only after the move, so acceleration set during a frame first moves
            // the entity on the next update. Only X and Y acceleration are cleared, so any Z
            // acceleration keeps adding to velocity.Z on every update.
            velocity += acceleration;
            // acceleration is force over time - we're doing this for instantaneous results
            acceleration.X = 0;
            acceleration.Y = 0;
        }
    }
}
