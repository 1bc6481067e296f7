/*
 * A player bullet that can steer toward the nearest enemy of the type matching its colour.
 * setInformation sets the aim point and colour, picks the sprite from the colour and the
 * BulletDamage level, and limits collisions to that one enemy type. added() chooses a target near
 * the aim point. Each update turns currentAngle toward the target by aimAssist, rebuilds velocity
 * when the angle changed, and recycles the bullet once it leaves ACTIVEAREA. On a hit with an
 * Enemy or HitArea, the bullet deals direct damage or spawns an area-damage entity, then leaves an
 * impact animation and recycles itself.
 */
using System;
using System.Collections.Generic;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework;
using BrabeVik.objects.bosses;

namespace BrabeVik.objects
{
	class Projectile : EntityBase
	{
		#region Public Properties
		public int Origin { get; protected set; }
		public Color color { get; protected set; }
		public double currentAngle;
		public double velocityHypotenuse;
		public double aimAssist;
        #endregion
        #region Private Fields
        private double lastAngle;
		private float aimX;
		private float aimY;
        private Entity target;
        #endregion
        #region Constructors and Setup
        public Projectile() : base(0, 0, 0)
		{
			setup();
		}
		public Projectile(int playerIndex, float aX, float aY, Color Color, float x = 0, float y = 0) : base(x, y, 0)
		{
			setInformation(playerIndex, aX, aY, Color);
			X = x;
			Y = y;
			setup();
		}
		public void setInformation(int playerIndex, float aX, float aY, Color Color)
		{
			aimX = aX;
			aimY = aY;
			color = Color;
			collideWithList = new List<string>();
			collideWithList.Add(Enemy.GetTargetEnemyTypeFromColor(color));

			// The colour name is RED unless the colour matches Color2, Color3 or Color4. The size
			// is SMALL for damage levels 0 to 2, MEDIUM for 3 to 5 and LARGE for 6 to 7. A blue
			// bullet at level 4 uses "BLUE_MEDIUM".
			string colorName = "RED";
			string size = "SMALL";
			if(color == GameData.ColorRef[(int)GameData.ColorType.Color2])
				colorName = "BLUE";
			if (color == GameData.ColorRef[(int)GameData.ColorType.Color3])
				colorName = "GREEN";
			if (color == GameData.ColorRef[(int)GameData.ColorType.Color4])
				colorName = "YELLOW";
			switch (PlayerStatus.BulletDamage.levelsCurrent)
			{
				case 3:
				case 4:
				case 5:
					size = "MEDIUM";
					break;
				case 6:
				case 7:
					size = "LARGE";
					break;
			}

			renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("effects/bulletsXML", colorName + "_" + size, AssetLoader.ContentType.Default));
			renderObject.reset();
			// The pivot grows with the sprite: X is 10, 12 or 15 for the small, medium and large
			// sizes, and Y stays 7.
			renderObject.origin.X = 10;
			renderObject.origin.Y = 7;
			switch (PlayerStatus.BulletDamage.levelsCurrent)
			{
				case 3:
				case 4:
				case 5:
					renderObject.origin.X = 12;
					break;
				case 6:
				case 7:
					renderObject.origin.X = 15;
					break;
			}
			Origin = playerIndex;
			// NaN never equals any angle, so the first update always builds velocity and rotation.
			lastAngle = double.NaN;
			aimAssist = PlayerStatus.bulletAimAssist;
		}
		private void setup()
		{
			setHitbox(20, 20, 0, 0);
			layer = objects.Level.PLAYER_LAYER;
		}

		#endregion
        #region Entity Methods
		public override void added()
		{
			base.added();
			// The first target is the enemy nearest the aim point, not the bullet's spawn
			// position.
			target = world.nearestToPoint(collideWithList[0], aimX, aimY, false);
		}
		public override void removed()
		{
			base.removed();
		}
        #endregion
        #region Update
        public override void update()
		{
			if (target != null && target.world != null)
			{
				// The angle points at the target's centre, using its X plus halfWidth and its Y
				// plus halfHeight.
				double targetAngle = Math.Atan2(target.Y + target.halfHeight - Y, target.X + target.halfWidth - X);
				currentAngle = Utils.adjustAngleToTargetByAmount(currentAngle, targetAngle, aimAssist);
			}
			else if (aimAssist != 0)
			{
				// After its target is gone, the bullet picks the enemy nearest its current
				// position, but only while aimAssist is non-zero.
				target = world.nearestToPoint(collideWithList[0], X, Y, false);
			}

			// Velocity is only rebuilt when the angle changes. A bullet flying straight keeps the
			// velocity vector it already has.
			if (lastAngle != currentAngle)
			{
				velocity.X = Convert.ToSingle(Math.Cos(currentAngle) * velocityHypotenuse);
				velocity.Y = Convert.ToSingle(Math.Sin(currentAngle) * velocityHypotenuse);
				// The sprite is rotated a quarter turn beyond the travel angle.
				renderObject.rotation = Convert.ToSingle(currentAngle) + MathHelper.PiOver2;
			}
			lastAngle = currentAngle;

			base.update();
			//this part will utilize the Active Area rather than the Game Area
			if (!GameData.ACTIVEAREA.Contains(Convert.ToInt32(X), Convert.ToInt32(Y)))
				world.recycle(this);

			// Depth follows screen position: a bullet at (640, 360) gets layer 0.1.
			layer = (X+Y)/10000;
		}
		#endregion
		#region Collision
		public override bool moveCollideX(Entity e)
		{
			attackEnemy(e);
			return base.moveCollideX(e);
		}
		public override bool moveCollideY(Entity e)
		{
			attackEnemy(e);
			return base.moveCollideY(e);
		}
		private void attackEnemy(Entity e)
		{
			// AreaDamage() runs before the entity type is checked. At damage level 3 and above, it
			// replaces the direct damage below.
			bool aoedamage = AreaDamage();
				
			Enemy attackTarget;
			if (e is Enemy)
				attackTarget = (e as Enemy);
			else if (e is HitArea)
				attackTarget = (e as HitArea).EnemyReference;
			else
				return;
			
			if(!aoedamage)
			{
				float damageDone = attackTarget.ReceiveDamage(PlayerStatus.bulletDamage);
				// Score is the damage done times HitValue, rounded to the nearest even value on
				// ties. For example, 2.5 times 1 gives 2. Enemies made by Spawner have HitValue 0
				// and score nothing.
				PlayerStatus.ReceiveScore(Origin, (int)Math.Round(damageDone * attackTarget.HitValue));
			}

			
			AnimObject impact = world.create(typeof(AnimObject), true) as AnimObject;
			impact.setup(X, Y, SpriteSheet.getSpriteSheet("effects/bulletEffects", "BULLET_IMPACT", AssetLoader.ContentType.Default), false);
			impact.renderObject.rotation = Convert.ToSingle(currentAngle + (Math.PI * .5));
			impact.renderObject.color = color;
			impact.renderObject.origin = new Vector2(impact.renderObject.renderRect.Width / 2, 10);
			SoundManager.playSound("FX_inGame_impactEnemy");
			// The bullet is recycled after every enemy hit, so one bullet never damages twice.
			world.recycle(this);
		}
		private bool AreaDamage()
		{
			// Check if the bullet has enough damage to cause AOE effects.
			if (PlayerStatus.BulletDamage.levelsCurrent < 3)
				return false;

			// The diameter is 80 for levels 3 to 5 and 200 for levels 6 to 7. Any other level
			// leaves it at 0, which gives a zero-size hitbox and the small sprite.
			int AOE = 0;
			// Based on the player's bullet damage level, select the Area of Effect Diameter.
			switch (PlayerStatus.BulletDamage.levelsCurrent)
			{
				case 3:
					AOE = 80;
					break;
				case 4:
					AOE = 80;
					break;
				case 5:
					AOE = 80;
					break;
				case 6:
					AOE = 200;
					break;
				case 7:
					AOE = 200;
					break;
			}

			// Create an Area Damage Entity
			AreaDamage AoE = world.create(typeof(AreaDamage), true) as AreaDamage;
			
			// Setup the area damage's properties.
			AoE.renderObject.useSpriteSheet(null);
			AoE.color = color;
			AoE.fromPlayer = Origin;
			AoE.damage = PlayerStatus.bulletDamage;
			AoE.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("effects/bulletEffects", AOE == 200 ? "LARGE_AREAOFEFFECT" : "SMALL_AREAOFEFFECT", AssetLoader.ContentType.Default));
			AoE.renderObject.color = color;
			AoE.renderObject.setCallback(AoE.ANIMATION_OVER, false);
			AoE.setHitbox(AOE, AOE, 0, 0);
			// The square is centred on the bullet. With centerX 500 and a diameter of 80, X
			// becomes 460.
			AoE.X = base.centerX - AOE / 2;
			AoE.Y = base.centerY - AOE / 2;
			return true;
		}

		#endregion
	}
}
