/*
 * Nests a level's timeline: each wave holds timed sub-waves, each sub-wave holds spawn entries,
 * and each spawn entry holds pools, a Min/Max box and paths made of nodes.
 */
namespace dataClasses.levelStructure
{
	public class WaveData
	{
	    public double WaveTime;
		public SubWaveData[] SubWaveData;	
	}
	
	public class SubWaveData
	{
	    public double SubWaveTime;
        public SpawnData[] SpawnData;
	}
	
	public class SpawnData
	{
	    public int[] TypePool;
	    /// <summary>
	    /// Unlike the other pools, this is uint, so its values cannot be negative.
	    /// </summary>
	    public uint[] LevelPool;
        public int[] ColorPool;
        public int[] LoadoutPool;
	    public PathData[] PathPool;
	    public int MinX;
	    public int MinY;
	    public int MaxX;
	    public int MaxY;
	}
	
	public class PathData
	{
	    public int Type;
	    public int Dir;
	    public bool Cycle;
	    public Property[] Properties;
	    public NodeElement[] Nodes;
	}
	
	public class NodeElement
	{
	    public float X;
	    public float Y;
	}
}
