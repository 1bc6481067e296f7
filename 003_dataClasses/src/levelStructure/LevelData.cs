/*
 * Public-field containers for a level: its title, description, background, two colors and waves,
 * plus a four-difficulty string holder and a name/value Property pair.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
namespace dataClasses.levelStructure
{
	public class LevelData
	{
	    public string LevelTitle;
        public string LevelDescription;
        public string Background;
        public Color BackgroundColor;
        public Color ForegroundColor;
	    public WaveData[] Waves;
		
	}
	
	public class LevelStorage
	{
	    public string Easy;
	    public string Medium;
	    public string Hard;
	    public string XTREME;
	}
	
	public class Property
	{
	    public string Name;
	    public string Value;
	}
}
