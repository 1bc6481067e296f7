/*
 * Defines an invisible, collidable zone entity tagged with the type "zoneEntity". It carries
 * movement modifiers: an added vector, per-axis percentage factors and a friction factor, starting
 * at zero, one and one.
 */
using Microsoft.Xna.Framework;



namespace DaldeRio.engineCore.objects
{
    /// <summary>
    /// A hidden, collidable area that modifies the movement of what enters it
    /// </summary>
    public class ZoneEntity : TriggerableEntity
    {
        public const string TYPE = "zoneEntity";

        public Vector2 vectorMod;
        public Vector2 percentageMod;
        public float frictionMod;
        public string targetType;

        protected Color _myColor = new Color(0, 204, 0, 51);

        public ZoneEntity(float xVal, float yVal) : base(xVal, yVal)
        {
            type = TYPE;
            vectorMod = new Vector2();
            percentageMod = new Vector2(1, 1);
            frictionMod = 1;
            Visible = false;
            collidable = true;
        }

        public virtual void setSize(float newW, float newH)
        {
            // Sizes are truncated to whole units, e.g. 64.9 by 32.2 becomes 64 by 32, with the
            // hitbox starting at the entity's origin.
            setHitbox((int)newW, (int)newH, 0, 0);
        }

        protected bool collidedPlayer()
        {
            return false;
        }
    }
}
