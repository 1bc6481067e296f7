/*
 * Bomb enemy with an extra indicator sprite, tinted each frame to its AI color and drawn after the
 * body. GenerateBomb makes the same random picks as Enemy.GenerateEnemy, but it fixes the type to
 * Bomb, skips the New Game Plus tier override and takes a BombEnemy from the level. It then
 * configures the bomb, attaches any spawner and reports the bomb to the level.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrabeVik.ai;
using DaldeRio.engineCore.objects;
using dataClasses.levelStructure;
using DaldeRio.engineCore.utils;

namespace BrabeVik.objects
{
	public class BombEnemy : Enemy
	{
		private RenderObject BombIndicator;

		public static Enemy GenerateBomb(SpawnParameters data)
		{
			int spawnX, spawnY;
			uint enemyTier = data.LevelPool[Utils.random.Next(data.LevelPool.Length)];
			// Random.Next(min, max) excludes max and returns min when the two are equal, so a
			// zero-width range spawns at exactly that point.
			spawnX = Utils.random.Next(data.MinX, data.MaxX);
			spawnY = Utils.random.Next(data.MinY, data.MaxY);

			//Special cases
			if (data.TypePool[0] == (int)EnemyType.Carrier || data.TypePool[0] == (int)EnemyType.Bomber)
			{ //Comes from the sides
				spawnX = Utils.random.NextDouble() < 0.5 ? -150 : GameData.bufferWidth + 150;
				spawnY = 120;
			}


			Path path;

			uint enemyLoadout = (uint)(data.LoadoutPool.Length > 0 ? data.LoadoutPool[Utils.random.Next(data.LoadoutPool.Length)] : 0);
			Color color = GameData.ColorRef[data.ColorPool[Utils.random.Next(data.ColorPool.Length)]];
			
			Color[] colorRange;
			// The range holds at most the first four pool colors, in pool order, while the chosen
			// color may come from anywhere in the pool.
			if (data.ColorPool.Length <= 4)
				colorRange = new Color[data.ColorPool.Length];
			else
				colorRange = new Color[4];

			for (int i = 0; i < colorRange.Length; i++)
				colorRange[i] = GameData.ColorRef[data.ColorPool[i]];

			LoadoutInfo loadoutInfo = GameData.GetLoadoutInfo(EnemyType.Bomb, enemyTier, enemyLoadout);

			GraphicData graphicData = GameData.GetGraphicData(loadoutInfo.GraphicConfiguration);

			//Fix to use spawn point instead of top left
			spawnX -= graphicData.Width / 2;
			spawnY -= graphicData.Height / 2;

			if (data.PathPool.Length > 0)
			{
				// The path starts at the picked center, not the top-left: with Width 40, a pick of
				// 100 gives X 80 and a path start of 100.
				path = new Path(spawnX + graphicData.Width / 2, spawnY + graphicData.Height / 2,
					data.PathPool[Utils.random.Next(data.PathPool.Length)]);
				path.setAngleToNode(spawnX + graphicData.Width / 2, spawnY + graphicData.Height / 2, 1);
			}
			else
				path = null;

			Enemy e = Level.Instance.create(typeof(BombEnemy), false) as Enemy;
			e.setupEnemy(EnemyType.Bomb, enemyTier, color, colorRange, spawnX, spawnY, path, enemyLoadout);
			Enemy.setSpawner(e);

			Level.Instance.EnemyAdded();
			return e;
		}

		public BombEnemy()
		{
			BombIndicator = new RenderObject(this);
			BombIndicator.useSpriteSheet(SpriteSheet.getSpriteSheet(
					"effects/BombsXML",
					"e_bomb_i"
				));

			BombIndicator.color = Color.White;
			BombIndicator.X = 19;
			BombIndicator.Y = 33;
		}

		public override void added()
		{
			base.added();

			BombIndicator.reset();
		}

		public override void update()
		{
			base.update();

			// Runs after base.update. A recycle there is applied at the next updateLists, which
			// clears _ai, so _ai is still set here.
			BombIndicator.color = this._ai.ColorState;
		}

		public override void render()
		{
			base.render();
			BombIndicator.render(null);
		}
	}
}
