using BrabeVik.objects;

// the lower-case names are the ones the editor uses
#pragma warning disable CS8981

namespace BrabeVik.xml
{
	/// <summary>
	/// Values the level editor writes into SpawnData pools.
	/// </summary>
	public static class enemyData
	{
		/// <summary>
		/// TypePool: the Enemy.EnemyType of each enemy button (basic is type 0, written as 0).
		/// </summary>
		public enum typePool
		{
			sine = (int)Enemy.EnemyType.Sine,
			bomber = (int)Enemy.EnemyType.Bomber,
			kamikaze = (int)Enemy.EnemyType.Kamikaze,
			node = (int)Enemy.EnemyType.Node,
			invader = (int)Enemy.EnemyType.SpaceInvader,
			carrier = (int)Enemy.EnemyType.Carrier,
			splitter = (int)Enemy.EnemyType.Splitter,
			bonus = (int)Enemy.EnemyType.Bonus,
			boss = (int)Enemy.EnemyType.Boss1,
			abyss = (int)Enemy.EnemyType.Boss2,
			megaboss = (int)Enemy.EnemyType.Boss3
		}

		/// <summary>
		/// LevelPool: the loadout tier, 0 to Enemy.MaxTier.
		/// </summary>
		public enum levelPool
		{
			basic = 0,
			mediumBasic = 1,
			strongBasic = 2
		}

		/// <summary>
		/// LoadoutPool of a bonus ship: the side it enters from (none from the left, hyman from
		/// the right).
		/// </summary>
		public enum loudoutPool
		{
			none = 0,
			hyman = 1
		}
	}

	/// <summary>
	/// Values of PathData.Type and PathData.Dir, read by Path.
	/// </summary>
	public static class pathData
	{
		/// <summary>
		/// positional (0) is a node list (Path.Data.NodeData); the others are Path.Data.PathData.
		/// </summary>
		public enum type
		{
			positional = 0,
			line = 1,
			harmonic = 2,
			sine = 3
		}

		/// <summary>
		/// Direction of travel (screen y grows downward). Positional paths with nodes leave it
		/// none (0); Path treats none as down.
		/// </summary>
		public enum dir
		{
			none = 0,
			down = 1,
			up = 2,
			left = 3,
			right = 4
		}
	}
}
