using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;

namespace BrabeVik.objects.bosses
{
	/// <summary>
	/// An invisible weak spot of a boss. It sits at OffsetX/OffsetY from its owner (following it
	/// each update when followOwner is set), collides as its type, and the shots that hit it hand
	/// their damage to EnemyReference.
	/// </summary>
	public class HitArea : Entity
	{
		public Enemy EnemyReference;
		public Color color = Color.White;
		public float OffsetX;
		public float OffsetY;
		public bool followOwner;

		public HitArea(Enemy owner, int width, int height, float offsetX, float offsetY, bool followOwner = true)
			: base(owner.X + offsetX, owner.Y + offsetY)
		{
			EnemyReference = owner;
			OffsetX = offsetX;
			OffsetY = offsetY;
			this.followOwner = followOwner;
			Visible = false;
			setHitbox(width, height, 0, 0);
		}

		public override void update()
		{
			if (followOwner)
			{
				X = EnemyReference.X + OffsetX;
				Y = EnemyReference.Y + OffsetY;
			}
		}
	}
}
