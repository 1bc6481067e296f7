/*
 * Applies one burst of damage to enemies under the entity's hitbox. On an update with attack set,
 * it collects overlapping entities of the four color-based enemy types and damages those whose
 * color matches; White matches any color. It credits the score to fromPlayer, then clears attack
 * so later updates deal no damage until added sets it again. ANIMATION_OVER and a missing sprite
 * sheet both hand the entity back to the world's recycle call.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;
using BrabeVik.objects.bosses;
using System;
using System.Collections.Generic;

namespace BrabeVik.objects
{
    class AreaDamage : EntityBase
    {
        public int damage;

        public void ANIMATION_OVER()
        {
            world.recycle(this);
        }

        public int fromPlayer = -1;
        public Color color = Color.White;
        public bool attack = true;

        public AreaDamage() : base(0, 0, 0)
        {
            collideWithList = new List<string>();
            collideWithList.Add(Enemy.GetTargetEnemyTypeFromColor(GameData.ColorRef[0]));
            collideWithList.Add(Enemy.GetTargetEnemyTypeFromColor(GameData.ColorRef[1]));
            collideWithList.Add(Enemy.GetTargetEnemyTypeFromColor(GameData.ColorRef[2]));
            collideWithList.Add(Enemy.GetTargetEnemyTypeFromColor(GameData.ColorRef[3]));
        }

        public override void update()
        {
            if (renderObject.spriteSheet == null)
            {
                world.recycle(this);
            }
            if (!attack) return;
            List<Entity> entList = new List<Entity>();
            collideTypesInto(collideWithList, X, Y, entList);
            foreach (Entity entity in entList)
            {
                if (entity is Enemy)
                {
                    if ((entity as Enemy).color == color || color == Color.White)
                    {
                        float dmg = (entity as Enemy).ReceiveDamage(damage);
                        // The score is the damage actually dealt times the enemy's HitValue,
                        // rounded; a fromPlayer of -1 makes ReceiveScore split it among all
                        // players.
                        PlayerStatus.ReceiveScore(fromPlayer, (int)Math.Round(dmg * (entity as Enemy).HitValue));
                        continue;
                    }
                }
                if (entity is HitArea)
                {
                    if ((entity as HitArea).color == color || color == Color.White)
                    {
                        Enemy parent = (entity as HitArea).EnemyReference;
                        // A hit area whose parent enemy has left the world is skipped, so no
                        // damage or score goes to it.
                        if (parent.world == null) continue;
                        float dmg = parent.ReceiveDamage(damage);
                        PlayerStatus.ReceiveScore(fromPlayer, (int)Math.Round(dmg * parent.HitValue));
                    }
                }
            }
            attack = false;
        }

        public override void added()
        {
            attack = true;
            base.added();
        }
    }
}
