using System;
using System.Linq;

namespace BrabeVik.objects
{
	/// <summary>
	/// Overloads pick the upgrade class that matches the numeric type of the values.
	/// </summary>
	static class UpgradeManager
	{
		/// <summary>
		/// Create an upgrade with type int
		/// </summary>
		public static Upgrade<int> createUpgrade(string Name, int Level0, int LevelN, int LevelsAmount, int[] LevelsCost = null)
		{
			return new IntUpgrade(Name, Level0, LevelN, LevelsAmount, LevelsCost);
		}

		/// <summary>
		/// Create an upgrade with type float
		/// </summary>
		public static Upgrade<float> createUpgrade(string Name, float Level0, float LevelN, int LevelsAmount, int[] LevelsCost = null)
		{
			return new FloatUpgrade(Name, Level0, LevelN, LevelsAmount, LevelsCost);
		}

		/// <summary>
		/// Create an upgrade with type double
		/// </summary>
		public static Upgrade<double> createUpgrade(string Name, double Level0, double LevelN, int LevelsAmount, int[] LevelsCost = null)
		{
			return new DoubleUpgrade(Name, Level0, LevelN, LevelsAmount, LevelsCost);
		}

		/// <summary>
		/// Create an upgrade with type uint
		/// </summary>
		public static Upgrade<uint> createUpgrade(string Name, uint Level0, uint LevelN, int LevelsAmount, int[] LevelsCost = null)
		{
			return new UIntUpgrade(Name, Level0, LevelN, LevelsAmount, LevelsCost);
		}
	}

	/// <summary>
	/// Abstract Class to form an upgrade. Upgrade must have the type of number in the generic parameter.
	/// All variables necessary will be provided at Construction
	/// </summary>
	public abstract class Upgrade<T>
	{
		#region Fields
		private string _name;
		private string _description;
		private T _level0; // Amount of Upgrade @ Level 0
		private T _levelN; // Amount of Upgrade @ Max Level
		private int _levelsAmount; // Amount of levels available
		private int _levelsCurrent; // Current Level
		private int[] _levelsCost; // The amount of skill points that each level costs
		#endregion
		#region Properties
		public string name { get { return _name; } }
		public string description { get { return _description; } set { _description = value; } }
		public T level0 { get { return _level0; } }
		public T levelN { get { return _levelN; } }
		public T levelI { get; protected set; }
		public int levelsAmount { get { return _levelsAmount; } }
		public int levelsCurrent { get { return _levelsCurrent; } }
		/// <summary>
		/// Array of levels and the cost to associated with ataining each level
		/// </summary>
		public int[] levelsCost { get { return _levelsCost; } }
		#endregion
		#region Constructor
		/// <summary>
		///	Create an Upgrade
		/// </summary>
		public Upgrade(string Name, T Level0, T LevelN, int LevelsAmount, int[] LevelsCost)
		{
			_name = Name;
			_level0 = Level0;
			levelI = Level0;
			_levelN = LevelN;
			_levelsAmount = LevelsAmount;
			_levelsCurrent = 0;
			if (LevelsCost == null)
			{
				// Index 0 stands for the base level and costs nothing, so there are LevelsAmount +
				// 1 entries.
				_levelsCost = new int[LevelsAmount + 1];
				for (int j = 0; j <= levelsAmount; ++j)
				{
					_levelsCost[j] = 0;
				}
			}
			else
			{
				// Costs are indexed by the level being reached, so level k's price sits at index
				// k.
				if (LevelsCost.Length != LevelsAmount + 1)
					throw new ArgumentException("Upgrade Error: Cost Index Mismatch");
				_levelsCost = LevelsCost; // Cost array gets the levelAmount as it's length, 1 is added to reflect the Max Index
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Returns the cost of the next level, or -1 if the upgrade is already at its maximum level.
		/// </summary>
		public int increaseCost()
		{
			if (levelsCurrent >= levelsAmount) return -1;
			
			return _levelsCost[_levelsCurrent + 1]; // Idenifies the next amount on the ladder.
		}

		/// <summary>
		/// Method that allows the user to see how many skill points will be returned if they undo an upgrade.
		/// </summary>
		public int decreaseCost()
		{
			if (levelsCurrent == 0) return -1;
			// The refund is the price paid for the current level, not for the one below.
			return _levelsCost[_levelsCurrent];
		}

		/// <summary>
		/// Indicates whether or not the player can increase the level as well as able to afford it
		/// </summary>
		public bool canIncrease()
		{
			return levelsCurrent < levelsAmount && checkAvailableSkillPoints();
		}

		/// <summary>
		/// Indicates whether or not the player can undo an upgrade that was currently purchased.
		/// </summary>
		public bool canDecrease()
		{
			return levelsCurrent > 0;
		}

		/// <summary>
		/// Increases the Current Level of the Upgrade > Also deducts from the Player Skill Points
		/// </summary>
		public bool increaseLevel()
		{
			if (!canIncrease()) return false;

			_levelsCurrent++;
			PlayerStatus.UpdateUpgradeStatus();
			upgradeCurrent();
			// The skill points are taken after the level rises, so the cost index is the new
			// level.
			PlayerStatus.SkillPoints -= _levelsCost[_levelsCurrent];
			return true;
		}

		/// <summary>
		/// Decreases the Current Level of the upgrade > Also adds to the player's Skill Point
		/// </summary>
		public bool decreaseLevel()
		{
			if (!canDecrease()) return false;
			// The refund is taken before the level drops.
			PlayerStatus.SkillPoints += _levelsCost[_levelsCurrent];
			_levelsCurrent--;
			PlayerStatus.UpdateUpgradeStatus();
			upgradeCurrent();
			return true;
		}

		/// <summary>
		/// Sets the current level of the upgrade independent of current skill points.
		/// </summary>
		public void setLevel(int level)
		{
			// Clamped to 0 through levelsAmount; no skill points move.
			_levelsCurrent = level;
			if (_levelsCurrent < 0)
				_levelsCurrent = 0;
			else if (_levelsCurrent >= levelsAmount)
				_levelsCurrent = levelsAmount;

			upgradeCurrent();
			PlayerStatus.UpdateUpgradeStatus();
		}
		
		/// <summary>
		/// Basic Method to determine if the increase method can be performed
		/// </summary>
		/// <returns>Flag that indicates whether or not an upgrade will be performed</returns>
		protected bool checkAvailableSkillPoints()
		{
			// Only valid below the max level, since it reads the entry past the current level.
			if (PlayerStatus.SkillPoints < _levelsCost[_levelsCurrent + 1]) return false;

			return true;
		}

		protected abstract void upgradeCurrent();

		#endregion
	}
	#region Special Case Classes
	class IntUpgrade : Upgrade<int>
	{
		public IntUpgrade(string Name, int Level0, int LevelN, int LevelsAmount, int[] LevelsCost) : base(Name, Level0, LevelN, LevelsAmount, LevelsCost)
		{
		}

		protected override void upgradeCurrent()
		{
			// Linear between the end values; with 0 to 10 over 4 levels, level 3 gives 30/4,
			// truncated to 7. levelsAmount must not be 0.
			levelI = (int)(level0 + (levelsCurrent * (levelN - level0) / levelsAmount));
		}
	}

	class FloatUpgrade : Upgrade<float>
	{
		public FloatUpgrade(string Name, float Level0, float LevelN, int LevelsAmount, int[] LevelsCost) : base(Name, Level0, LevelN, LevelsAmount, LevelsCost)
		{
		}

		protected override void upgradeCurrent()
		{
			levelI = (level0 + (levelsCurrent * (levelN - level0) / levelsAmount));
		}
	}

	class DoubleUpgrade : Upgrade<double>
	{
		public DoubleUpgrade(string Name, double Level0, double LevelN, int LevelsAmount, int[] LevelsCost) : base(Name, Level0, LevelN, LevelsAmount, LevelsCost)
		{
		}

		protected override void upgradeCurrent()
		{
			levelI = (level0 + (levelsCurrent * (levelN - level0) / levelsAmount));
		}
	}

	class UIntUpgrade : Upgrade<uint>
	{
		public UIntUpgrade(string Name, uint Level0, uint LevelN, int LevelsAmount, int[] LevelsCost) : base(Name, Level0, LevelN, LevelsAmount, LevelsCost)
		{
		}

		protected override void upgradeCurrent()
		{
			// The difference goes through long so a LevelN below Level0 does not wrap as a uint; a
			// negative result makes Convert throw.
			levelI = Convert.ToUInt32((level0 + (levelsCurrent * ((long)levelN - (long)level0) / levelsAmount)));
		}
	}
	#endregion
}
