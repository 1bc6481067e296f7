/*
 * Builds a solid-tile grid from a level's tile array and sets it as this entity's collision mask,
 * with type LEVEL.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.mask;


namespace DaldeRio.engineCore.objects
{
    public class CollisionLayer : Entity
    {
        public const string TYPE = "LEVEL";
        public const bool pushable = false;

        public Grid grid;

        public CollisionLayer(TileObject[,] tileInfo) : base(0, 0)
        {
            type = TYPE;
            // tileInfo is indexed [x, y], and the grid's size is the tile counts times the tile
            // size in pixels.
            grid = new Grid((uint)tileInfo.GetLength(0) * GameData.tileWidth, (uint)tileInfo.GetLength(1) * GameData.tileHeight, GameData.tileWidth, GameData.tileHeight, 0,0);
            int w = tileInfo.GetLength(0);
            int h = tileInfo.GetLength(1);
            Point p = new Point();
            for (int x = 0; x < w; x++ )
            {
                for (int y = 0; y < h; y++)
                {
                    p.X = x * (int)GameData.tileWidth;
                    p.Y = y * (int)GameData.tileHeight;
                    if (tileInfo[x,y].tile.spriteSheet != null)
                    {
                        // Only tiles whose sprite sheet key is misc/collisionTemp|2 become solid.
                        // Other keys, and tiles with no sprite sheet, stay empty.
                        switch (tileInfo[x,y].tile.spriteSheet.Key)
                        {
                            case "misc/collisionTemp|2":
                                grid.setTile(x,y,true);
                                break;
                            case "misc/collisionTemp|1":
                            default:
                                continue;
                        }
                    }
                }
            }
            // finalize runs after every setTile call and before the grid becomes the mask.
            grid.finalize();
            mask = grid;
        }

        public override void added()
        {
            base.added();
        }

        public override void removed()
        {
            base.removed();
        }
    }
}
