/*
 * Runs an in-game wave editor. It pauses the running level, lays out a right-hand panel and a grid
 * of buttons, and shows each spawn of one wave as a marker that can be clicked and dragged over a
 * backdrop of time and space lines. Buttons and the Insert and Delete keys act on the selected
 * marker, held in the static currentEntity, setting its type, tier, colour and loadout and a path
 * built by getPathFromData. Switching waves goes through loadWave, which, unless told to
 * overwrite, first calls commitData to fold the markers back into the LevelData, grouped into
 * sub-waves by equal time. It then clears the markers and rebuilds them from the target wave. SAVE
 * commits once more and writes the whole LevelData, by reflection, into an XNA content XML file.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DaldeRio.editor;
using DaldeRio.engineCore;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;
using BrabeVik.objects;
using BrabeVik.xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using dataClasses.levelStructure;

namespace BrabeVik.editor {
    /// <summary>
    /// Subclass of Editor. The class uses Editor's add and remove to put its labels, buttons and
    /// markers in and out of play, and overrides begin, end, update and render.
    /// </summary>
    public class Game3Editor : Editor {

        /// <summary>
        /// Shows data.LevelTitle, which begin sets.
        /// </summary>
        private Text levelTitle;
        /// <summary>
        /// Shows the index of the wave on screen. loadWave rewrites it.
        /// </summary>
        private Text WaveNumber;

        /// <summary>
        /// Index into data.Waves of the wave on screen; -1 until the first loadWave. commitData and
        /// REMOVE_WAVE return early while it is -1, so nothing is written before a wave has been
        /// shown.
        /// </summary>
        private int currentWave = -1;

        /// <summary>
        /// Level data taken from Level.Instance in begin. Wave edits replace entries of its Waves
        /// array, and SAVE serializes it.
        /// </summary>
        LevelData data;

        /// <summary>
        /// Markers of the wave on screen. loadWave fills it, clearInfo empties it, and commitData
        /// reads it in list order, which becomes the order of spawns within each sub-wave.
        /// </summary>
        List<WaveEntity> waveEntities = new List<WaveEntity>();

        /// <summary>
        /// These five value texts are refreshed every update from the first entry of each pool of
        /// the selected marker.
        /// </summary>
        Text currentType;
        Text currentTier;
        Text currentColor;
        Text currentPath;

        Text currentLoadout;

        /// <summary>
        /// Static, so the selection is shared by all instances and survives end and begin.
        /// clearInfo does not reset it, so after a wave change it can refer to a marker that is no
        /// longer in waveEntities; REMOVE_ENEMY checks for that.
        /// </summary>
        public static WaveEntity currentEntity;
        int scroll = 0;
        /// <summary>
        /// Index i in this list is loadout value i. The constructor adds the top row as 0–9 and the
        /// bottom row as 10–19, and LOADOUT stores the index of the button under the mouse.
        /// </summary>
        List<SloppyButton> loadoutButtons = new List<SloppyButton>();

        /// <summary>
        /// Keys held on the previous frame, so update can fire Insert only on the frame the key
        /// goes down.
        /// </summary>
        Keys[] lastKeys = new Keys[] { };

        /// <summary>
        /// Builds the layout in absolute pixels. Each SloppyButton is given one of the public
        /// handler methods below, with a Text caption placed next to it. Everything right of x 1000
        /// forms the panel that render separates with a vertical line.
        /// </summary>
        public Game3Editor()
        {

            levelTitle = new Text(1080, 50, "", "drawDebug");

            WaveNumber = new Text(1080, 80, "", "drawDebug");

            // Captions sit 12 px right and 4 px below their buttons, e.g. "+" at 1122 for the
            // button at 1110.
            this.add( new Text(1122, 79, "+", "drawDebug") );
            this.add( new SloppyButton (ADD_WAVE, null, 1110, 75) );
            this.add( new Text(1162, 79, "-", "drawDebug") );
            this.add( new SloppyButton(REMOVE_WAVE, null, 1150, 75) );
            this.add( new Text(1020, 120, "NEXT WAVE", "drawDebug") );
            this.add( new SloppyButton(NEXT_WAVE, null, 1110, 115) );
            this.add( new Text(1020, 160, "PREV WAVE", "drawDebug") );
            this.add( new SloppyButton(PREV_WAVE, null, 1110, 155) );

            // The enemy add and remove buttons sit at the top of the field, beside the Insert and
            // Delete keys that do the same in update.
            this.add( new Text(872, 24, "+", "drawDebug") );
            this.add( new SloppyButton(ADD_ENEMY, null, 860, 20) );
            this.add( new Text(912, 24, "-", "drawDebug") );
            this.add( new SloppyButton(REMOVE_ENEMY, null, 900, 20) );

            // ENEMIES
            int xx = 600;
            // Enemy grid: one column per type, 40 px apart from x 600, and one row per tier, 40 px
            // apart from y 192. For example, the SINE tier 2 button is at (640, 232). Column
            // headers sit 17 px above the top row, rotated by -1.04 radians so long names slant
            // upward.
            int yy = 192;

            this.add(new Text(xx - 60, yy + 3, "TIER 1", "drawDebug"));
            this.add(new Text(xx - 60, yy + 43, "TIER 2", "drawDebug"));
            this.add(new Text(xx - 60, yy + 83, "TIER 3", "drawDebug"));

            this.add(new Text(xx, yy - 17, "STRAIGHT DOWN", "drawDebug") { rotation = -1.04f});
            this.add( new SloppyButton(BASIC_1, null, xx, yy) );
            this.add( new SloppyButton(BASIC_2, null, xx, yy + 40) );
            this.add( new SloppyButton(BASIC_3, null, xx, yy + 80) );

            this.add(new Text(xx + 40, yy - 17, "SINE", "drawDebug") { rotation = -1.04f});
            this.add( new SloppyButton(SINE_1, null, xx + 40, yy) );
            this.add( new SloppyButton(SINE_2, null, xx + 40, yy + 40) );
            this.add( new SloppyButton(SINE_3, null, xx + 40, yy + 80) );

            this.add(new Text(xx + 80, yy - 17, "BOMBER", "drawDebug") { rotation = -1.04f});
            this.add( new SloppyButton(BOMBER_1, null, xx + 80, yy) );
            this.add( new SloppyButton(BOMBER_2, null, xx + 80, yy + 40) );
            this.add( new SloppyButton(BOMBER_3, null, xx + 80, yy + 80) );

            this.add(new Text(xx + 120, yy - 17, "KAMIKAZE", "drawDebug") { rotation = -1.04f});
            this.add( new SloppyButton(KAMIKAZE_1, null, xx + 120, yy) );
            this.add( new SloppyButton(KAMIKAZE_2, null, xx + 120, yy + 40) );
            this.add( new SloppyButton(KAMIKAZE_3, null, xx + 120, yy + 80) );

            this.add(new Text(xx + 160, yy - 17, "NODE", "drawDebug") { rotation = -1.04f});
            this.add( new SloppyButton(NODE_1, null, xx + 160, yy) );
            this.add( new SloppyButton(NODE_2, null, xx + 160, yy + 40) );
            this.add( new SloppyButton(NODE_3, null, xx + 160, yy + 80) );

            this.add(new Text(xx + 200, yy - 17, "SPACE INVADER", "drawDebug") { rotation = -1.04f});
            this.add( new SloppyButton(SPACEINVADER_1, null, xx + 200, yy) );
            this.add( new SloppyButton(SPACEINVADER_2, null, xx + 200, yy + 40) );
            this.add( new SloppyButton(SPACEINVADER_3, null, xx + 200, yy + 80) );

            this.add(new Text(xx + 240, yy - 17, "CARRIER", "drawDebug") { rotation = -1.04f});
            this.add( new SloppyButton(CARRIER_1, null, xx + 240, yy) );
            this.add( new SloppyButton(CARRIER_2, null, xx + 240, yy + 40) );
            this.add( new SloppyButton(CARRIER_3, null, xx + 240, yy + 80) );

            this.add(new Text(xx + 280, yy - 17, "SPLITTER", "drawDebug") { rotation = -1.04f});
            this.add( new SloppyButton(SPLITTER_1, null, xx + 280, yy) );
            this.add( new SloppyButton(SPLITTER_2, null, xx + 280, yy + 40) );
            this.add( new SloppyButton(SPLITTER_3, null, xx + 280, yy + 80) );

            // Bonus has a single button because the BONUS handler always sets level basic.
            this.add(new Text(xx + 320, yy - 17, "BONUS", "drawDebug") { rotation = -1.04f});
            this.add( new SloppyButton(BONUS, null, xx + 320, yy) );

            // In the boss column the three rows pick three different types (boss, abyss,
            // megaboss), each at level basic, rather than three tiers of one type.
            this.add(new Text(xx + 360, yy - 17, "BOSS", "drawDebug") { rotation = -1.04f});
            this.add(new SloppyButton (BOSS_1, null, xx + 360, yy));
            this.add(new SloppyButton (BOSS_2, null, xx + 360, yy + 40));
            this.add(new SloppyButton (BOSS_3, null, xx + 360, yy + 80));

            // COLORS
            yy = 320;
            // Captions R, B, G, Y go with COLOR_R, COLOR_B, COLOR_G and COLOR_Y, which store
            // ColorPool indices 0, 1, 2 and 3 in that order.
            this.add(new Text(xx + 12, yy + 4, "R", "drawDebug"));
            this.add(new SloppyButton(COLOR_R, null, xx, yy));
            this.add(new Text(xx + 52, yy + 4, "B", "drawDebug"));
            this.add(new SloppyButton(COLOR_B, null, xx + 40, yy));
            this.add(new Text(xx + 92, yy + 4, "G", "drawDebug"));
            this.add(new SloppyButton(COLOR_G, null, xx + 80, yy));
            this.add(new Text(xx + 132, yy + 4, "Y", "drawDebug"));
            this.add(new SloppyButton(COLOR_Y, null, xx + 120, yy));

            // LOADOUTS
            xx = 560;
            yy = 450;
            // The pre-increment in the condition makes i run 0 through 9, so ten buttons are
            // placed 40 px apart and each is captioned with its own index.
            for (int i = -1; ++i < 10;)
            {
                this.add(new Text(xx + 12 + (40 * i), yy + 4, i+"", "drawDebug"));
                loadoutButtons.Add(new SloppyButton(LOADOUT, null, xx + (40 * i), yy));
                this.add(loadoutButtons.Last());
            }

            yy = 490;
            for (int i = -1; ++i < 10;)
            {
                // Second row, captioned 10 to 19. The caption offset drops from 12 to 6 px to
                // centre two digits. The list carries on from index 10, so each index still equals
                // its caption.
                this.add(new Text(xx + 6 + (40 * i), yy + 4, (i + 10) + "", "drawDebug"));
                loadoutButtons.Add(new SloppyButton(LOADOUT, null, xx + (40 * i), yy));
                this.add(loadoutButtons.Last());
            }

            
            // Captions for the title and wave values, which are added a few steps below at x 1080.
            this.add(new Text(1020, 50, "TITLE:", "drawDebug"));
            this.add(new Text(1020, 80, "WAVE:", "drawDebug"));


            this.add(new Text(1200, 10, "SAVE", "drawDebug"));
            this.add(new SloppyButton(SAVE, null, 1240, 8));

            // Created at the top of the constructor but added here, after their captions.
            this.add(levelTitle);
            this.add(WaveNumber);

            this.add(new Text(1020, 200, "ENEMY INFORMATION", "drawDebug"));
            this.add(new Text(1010, 250, "TYPE: ", "drawDebug"));
            this.add(new Text(1010, 280, "TIER: ", "drawDebug"));
            this.add(new Text(1010, 310, "COLOR: ", "drawDebug"));
            this.add(new Text(1010, 340, "PATH: ", "drawDebug"));
            this.add(new Text(1010, 370, "LOADOUT: ", "drawDebug"));

            // Value texts at x 1080, beside the captions at x 1010. update fills them.
            currentType = new Text(1080, 250, "", "drawDebug");
            this.add(currentType);
            currentTier = new Text(1080, 280, "", "drawDebug");
            this.add(currentTier);
            currentColor = new Text(1080, 310, "", "drawDebug");
            this.add(currentColor);
            currentPath = new Text(1080, 340, "", "drawDebug");
            this.add(currentPath);
            currentLoadout = new Text(1080, 370, "", "drawDebug");
            this.add(currentLoadout);
        }

        /// <summary>
        /// All twenty loadout buttons share this handler, so it finds which one was pressed by
        /// testing the mouse position against each button in list order.
        /// </summary>
        public void LOADOUT()
        {
            // A splitter keeps the loadout 0 set by the SPLITTER buttons, because this handler
            // refuses to change it.
            if (currentEntity == null || currentEntity.data.TypePool[0] == (int)enemyData.typePool.splitter) return;
            // Count serves as the "no button under the mouse" value. The first button that matches
            // wins.
            int pos = loadoutButtons.Count;

            for (int i = -1; ++i < loadoutButtons.Count;)
            {
                if (loadoutButtons[i].collidePoint(loadoutButtons[i].X, loadoutButtons[i].Y, GameInput.mouseX, GameInput.mouseY))
                {
                    pos = i;
                    break;
                }
            }

            if(pos == loadoutButtons.Count) return;

            // The pool is replaced by a single value, e.g. [12] for the third button of the bottom
            // row.
            currentEntity.data.LoadoutPool = new int[] {pos};

            // A bonus path depends on the loadout (hyman starts at the right edge), so the path is
            // rebuilt. update then moves spawnX to the matching edge.
            if (currentEntity.data.TypePool[0] == (int)enemyData.typePool.bonus)
            {
                currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            }

            
        }

            /// <summary>
            /// Commits the markers on screen to the current wave first so they are kept, then
            /// appends an empty wave and shows it. For example, on wave 1 of 3, the array grows to
            /// 4 and the screen switches to the new, empty wave 3.
            /// </summary>
            public void ADD_WAVE() {
            commitData();
            Array.Resize(ref data.Waves, data.Waves.Length + 1);
            data.Waves[data.Waves.Length - 1] = new WaveData();
            // An empty sub-wave array, not null, because loadWave iterates it.
            data.Waves[data.Waves.Length - 1].SubWaveData = new SubWaveData[] { };
            loadWave(data.Waves.Length - 1);
        }

        /// <summary>
        /// Deletes the wave on screen and shows the wave that takes its index, or the one before it
        /// if the last wave was removed.
        /// </summary>
        public void REMOVE_WAVE()
        {
            // Does nothing when no wave is shown or the index is past the array.
            if (currentWave == -1 || data.Waves.Length <= currentWave) return;

            // With currentWave in range the array has at least one wave, so this size is Length -
            // 1. Entries after the removed wave shift down by one.
            WaveData[] waves = new WaveData[data.Waves.Length -1 < 0 ? 0 : data.Waves.Length - 1];

            if (data.Waves.Length > 1)
            {
                for (int i = -1, curNum = 0; ++i < data.Waves.Length;)
                {
                    if (i == currentWave) continue;

                    waves[curNum++] = data.Waves[i];
                }
            }
            else
            {
                // Removing the only wave leaves one empty wave instead, so data.Waves never
                // becomes empty here.
                waves = new WaveData[] { new WaveData() { SubWaveData = new SubWaveData[] { } }};
            }
            data.Waves = waves;

            // Clamp example: removing wave 2 of 3 leaves 2 waves, so currentWave drops to 1.
            // Removing wave 0 keeps currentWave at 0, which now holds the former wave 1.
            if(currentWave >= data.Waves.Length)
            {
                currentWave--;
            }
            if(currentWave < 0)
            {
                currentWave = 0;
            }

            // overwrite skips commitData. The markers of the removed wave are still on screen, and
            // committing them would write them into the wave now at currentWave.
            loadWave(currentWave, true);
        }

        /// <summary>
        /// loadWave ignores an index past the end, so on the last wave this does nothing.
        /// </summary>
        public void NEXT_WAVE() {
            loadWave(currentWave + 1);
        }

        /// <summary>
        /// On wave 0 the index -1 is ignored in the same way.
        /// </summary>
        public void PREV_WAVE() {
            loadWave(currentWave - 1);
        }

        /// <summary>
        /// Commits the wave on screen and writes the level in the content XML of the game's level
        /// files, named after the level file it came from (e.g. intro.xml), in the working directory.
        /// </summary>
        public void SAVE() {
            // Folds markers edited since the last wave switch into data, so the file matches the
            // screen.
            updateWave();

            // Indented output. Leaving the using block disposes the writer, which flushes and
            // closes the file.
            using (XmlWriter w = XmlWriter.Create(Path.GetFileName(GameData.CurrentLevelPath) + ".xml", new XmlWriterSettings() { Indent = true }))
            {
                w.WriteStartElement("XnaContent");
                // Declares prefix l for the namespace "dataClasses.levelStructure", so Type
                // "l:LevelData" names the LevelData type imported at the top.
                w.WriteAttributeString("xmlns", "l", null, "dataClasses.levelStructure");
                w.WriteStartElement("Asset");
                w.WriteAttributeString("Type", "l:LevelData");
                writeFields(w, data);
                // Closes every element still open, here Asset and XnaContent.
                w.WriteEndDocument();
            }
        }

        /// <summary>
        /// Writes each public field as an element, in declaration order, in the form the content
        /// importer reads: number arrays space-separated, object arrays as Item elements, colours
        /// as AARRGGBB hex, other values as XML values.
        /// </summary>
        private void writeFields(XmlWriter w, object o) {
            // GetFields() with no flags returns the public fields. Each one becomes an element
            // named after the field, and nested objects recurse.
            foreach (FieldInfo f in o.GetType().GetFields()) {
                object v = f.GetValue(o);
                w.WriteStartElement(f.Name);
                // Color is tested before the generic branches, which would otherwise reach the
                // recursive call. Opaque red (A 255, R 255, G 0, B 0) is written as "FFFF0000".
                if (v is Color)
                    w.WriteString(string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", ((Color)v).A, ((Color)v).R, ((Color)v).G, ((Color)v).B));
                else if (v is object[])
                    foreach (object item in (object[])v) {
                        w.WriteStartElement("Item");
                        writeFields(w, item);
                        w.WriteEndElement();
                    }
                else if (v is Array)
                    w.WriteString(string.Join(" ", ((Array)v).Cast<object>()));
                else if (v is string || v.GetType().IsPrimitive)
                    w.WriteValue(v);
                else
                    writeFields(w, v);
                w.WriteEndElement();
            }
        }

        /// <summary>
        /// Draws the backdrop and grid, then calls base.render so the editor's labels, buttons and
        /// markers are drawn after it.
        /// </summary>
        public override void render()
        {
            // background;
            GameData.SPRITEBATCH.Draw(pixel, GameData.ACTIVEAREA, null, Color.DimGray, 0f, Vector2.Zero, SpriteEffects.None, 1f);

            // dividing lines
            GameData.SPRITEBATCH.Draw(pixel, new Rectangle(1000, 0, 1, GameData.bufferHeight), Color.Black);
            
            // new enemy sep
            GameData.SPRITEBATCH.Draw(pixel, new Rectangle(1000, 200, 280, 1), Color.Black);

            // players row
            GameData.SPRITEBATCH.Draw(pixel, new Rectangle(0, 670, 1000, 1), Color.Black);

            // lines representing time
            for(int i = 670; i > 0; i -= (int) (1000 / WaveEntity.timeCompression)) { 
                // Starts 5 px left of the limit at x 100 and is 10 px wider than the scaled field,
                // so each line overhangs both limits by 5 px.
                GameData.SPRITEBATCH.Draw(pixel, new Rectangle(95, i, (int)(GameData.bufferWidth / WaveEntity.spaceCompression) + 10, 2), new Color(0, 0, 0, 40));
            }

            // lines representing space
            GameData.SPRITEBATCH.Draw(pixel, new Rectangle(100 + (int) ((GameData.bufferWidth / WaveEntity.spaceCompression) / 4f), 0, 2, 675), new Color(0, 0, 0, 40));
            // Quarter, half and three-quarter lines of the scaled field width. For example, with
            // bufferWidth 1280 and spaceCompression 2 the field is 640 px wide, and the lines fall
            // at x 260, 420 and 580.
            GameData.SPRITEBATCH.Draw(pixel, new Rectangle(100 + (int) ((GameData.bufferWidth / WaveEntity.spaceCompression) / 2f), 0, 2, 675), new Color(0, 0, 0, 40));
            GameData.SPRITEBATCH.Draw(pixel, new Rectangle(100 + (int) ((GameData.bufferWidth * 3 / WaveEntity.spaceCompression) / 4f), 0, 2, 675), new Color(0, 0, 0, 40));

            // limits
            GameData.SPRITEBATCH.Draw(pixel, new Rectangle(100, 0, 1, 1280), Color.Black);
            // Right limit at 100 plus the scaled width, x 740 in the same example.
            GameData.SPRITEBATCH.Draw(pixel, new Rectangle(100 + (int) (GameData.bufferWidth / WaveEntity.spaceCompression) , 0, 1, 1280), Color.Black);

            base.render();
        }

        /// <summary>
        /// Inserts a new marker into the wave on screen and selects it.
        /// </summary>
        public void ADD_ENEMY()
        {
            // Deselects and dims every existing marker, so only the new one stands out.
            waveEntities.ForEach(x => x.dragging = false);
            waveEntities.ForEach(x => x.renderObject.color.A = 50);

            WaveEntity we = new WaveEntity();
            we.data = new SpawnData();

            // Copies the first entry of each pool from the selected marker, so repeated inserts
            // keep the same settings. A pool that is empty there stays empty.
            if (currentEntity != null && currentEntity.data != null)
            {
                we.data.ColorPool = currentEntity.data.ColorPool.Length > 0 ? new int[] { currentEntity.data.ColorPool[0] } : new int[] { };
                we.data.LevelPool = currentEntity.data.LevelPool.Length > 0 ? new uint[] { currentEntity.data.LevelPool[0] } : new uint[] { };
                we.data.LoadoutPool = currentEntity.data.LoadoutPool.Length > 0 ? new int[] { currentEntity.data.LoadoutPool[0] } : new int[] { };
                we.data.PathPool = currentEntity.data.PathPool.Length > 0 ? new PathData[] { currentEntity.data.PathPool[0] } : new PathData[] { };
                we.data.TypePool = currentEntity.data.TypePool.Length > 0 ? new int[] { currentEntity.data.TypePool[0] } : new int[] { };
            }
            else
            {
                // Defaults with nothing selected: type 0, level 0, loadout 0, no colour and no
                // path. The path stays empty until a type button is pressed.
                we.data.ColorPool = new int[] { };
                we.data.LevelPool = new uint[] { 0 };
                we.data.LoadoutPool = new int[] { 0 };
                we.data.PathPool = new PathData[] { };
                we.data.TypePool = new int[] { 0 };
            }


            currentEntity = we;
            // Starting spot of a new marker. Unmoved new markers all share time -1000, so
            // commitData puts them in one sub-wave at that time.
            currentEntity.time = -1000;
            currentEntity.spawnX = 0;
            currentEntity.layer = 0f;

            // Generic texture first. setVisualsFromData then replaces it with the type's texture
            // and sets the tier overlay. The tint comes from the first colour, or White if none.
            currentEntity.renderObject.useStill(AssetLoader.Load<Texture2D>("editor/waveEntity"));
            currentEntity.renderObject.color = currentEntity.data.ColorPool.Length > 0 ? GameData.ColorRef[currentEntity.data.ColorPool[0]] : Color.White;

            // update preview
            setVisualsFromData(currentEntity);

            // A kamikaze gets a freshly rolled random path rather than the copied one, so two
            // inserted kamikazes fly different routes.
            if (we.data.TypePool[0] == (int)enemyData.typePool.kamikaze)
            {
                we.data.PathPool = getPathFromData(we.data);
            }
            else if(we.data.TypePool[0] == (int)enemyData.typePool.bonus)
            {
                // A bonus spawns on the right edge for loadout hyman and on the left edge
                // otherwise, at y = 150. This matches the nodes built by getPathFromData.
                we.data.MinX = we.data.MaxX = ((we.data.LoadoutPool[0] != (int)enemyData.loudoutPool.hyman) ? GameData.ACTIVEAREA.X : GameData.ACTIVEAREA.Right - 1);
                we.data.MinY = we.data.MaxY = 150;

                currentEntity.spawnX = we.data.MinX;
            }
            // The new marker stays selected as currentEntity.
            this.add(currentEntity);


            waveEntities.Add(currentEntity);
        }

        /// <summary>
        /// Does nothing if the selected marker is not on screen, as after a wave change or an
        /// earlier removal. update calls this on every frame Delete is held, and only the first
        /// call removes anything.
        /// </summary>
        public void REMOVE_ENEMY()
        {
            if (currentEntity == null || !waveEntities.Contains(currentEntity)) return;
            this.remove(currentEntity);
            waveEntities.Remove(currentEntity);
        }

        /// <summary>
        /// Needs non-empty TypePool and LevelPool. Called after every type or tier change and for
        /// each loaded marker.
        /// </summary>
        public void setVisualsFromData(WaveEntity e) {
            e.renderObject.useStill(AssetLoader.Load<Texture2D>(getPlaceHolder(e.data.TypePool[0])));
            e.tier.useStill(AssetLoader.Load<Texture2D>(getTier(e.data.LevelPool[0])));
        }

        /// <summary>
        /// Level 0 uses tier_1 art, 1 uses tier_2 and 2 uses tier_3. Any other value falls back to
        /// tier_1.
        /// </summary>
        public string getTier(uint tier = 0)
        {
            switch (tier)
            {
                case 1:
                    return "editor/tier_2";
                case 2:
                    return "editor/tier_3";
                case 0:
                default:
                    return "editor/tier_1";
            }
        }

        /// <summary>
        /// The three boss types share one texture. Any type not listed gets the generic marker.
        /// </summary>
        public string getPlaceHolder(int enemyType = 0)
        {
            switch (enemyType)
            {
                case (int)enemyData.typePool.sine:
                    return "editor/waveEntity_sine";
                case (int)enemyData.typePool.bomber:
                    return "editor/waveEntity_bomber";
                case (int)enemyData.typePool.kamikaze:
                    return "editor/waveEntity_kamikaze";
                case (int)enemyData.typePool.node:
                    return "editor/waveEntity_node";
                case (int)enemyData.typePool.invader:
                    return "editor/waveEntity_invader";
                case (int)enemyData.typePool.carrier:
                    return "editor/waveEntity_carrier";
                case (int)enemyData.typePool.splitter:
                    return "editor/waveEntity_splitter";
                case (int)enemyData.typePool.bonus:
                    return "editor/waveEntity_bonus";
                case (int)enemyData.typePool.boss:
                case (int)enemyData.typePool.abyss:
                case (int)enemyData.typePool.megaboss:
                    return "editor/waveEntity_boss";
                default:
                    return "editor/waveEntity";
            }
        }

        /// <summary>
        /// Stores colour index 0 and retints the marker with the full ColorRef colour, alpha
        /// included.
        /// </summary>
        public void COLOR_R()
        {
            if (currentEntity == null) return;
            currentEntity.data.ColorPool = new int[] { 0 };
            currentEntity.renderObject.color = GameData.ColorRef[currentEntity.data.ColorPool[0]];
        }
        /// <summary>
        /// Index 1, captioned B.
        /// </summary>
        public void COLOR_B()
        {
            if (currentEntity == null) return;
            currentEntity.data.ColorPool = new int[] { 1 };
            currentEntity.renderObject.color = GameData.ColorRef[currentEntity.data.ColorPool[0]];
        }
        /// <summary>
        /// Index 2, captioned G.
        /// </summary>
        public void COLOR_G()
        {
            if (currentEntity == null) return;
            currentEntity.data.ColorPool = new int[] { 2 };
            currentEntity.renderObject.color = GameData.ColorRef[currentEntity.data.ColorPool[0]];
        }
        /// <summary>
        /// Index 3, captioned Y.
        /// </summary>
        public void COLOR_Y()
        {
            if (currentEntity == null) return;
            currentEntity.data.ColorPool = new int[] { 3 };
            currentEntity.renderObject.color = GameData.ColorRef[currentEntity.data.ColorPool[0]];
        }

        /// <summary>
        /// Every type button follows this order: set TypePool and LevelPool, then rebuild the path,
        /// because getPathFromData reads TypePool[0] (and LoadoutPool[0] for a bonus), then refresh
        /// the visuals. Each press replaces any path set before.
        /// </summary>
        public void BASIC_1()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { 0 };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);
        }

        /// <summary>
        /// Same type 0 at level mediumBasic.
        /// </summary>
        public void BASIC_2()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { 0 };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.mediumBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }
        
        /// <summary>
        /// Same type 0 at level strongBasic.
        /// </summary>
        public void BASIC_3()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { 0 };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.strongBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        /// <summary>
        /// Sine path. getPathFromData gives the same properties at every tier, so the three SINE
        /// buttons differ only in level.
        /// </summary>
        public void SINE_1()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.sine };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void SINE_2()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.sine };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.mediumBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void SINE_3()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.sine };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.strongBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        /// <summary>
        /// Harmonic path with fixed properties for every tier.
        /// </summary>
        public void SPACEINVADER_1()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.invader };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void SPACEINVADER_2()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.invader };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.mediumBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void SPACEINVADER_3()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.invader };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.strongBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        /// <summary>
        /// Positional path with no nodes.
        /// </summary>
        public void NODE_1()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.node };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void NODE_2()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.node };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.mediumBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void NODE_3()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.node };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.strongBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        /// <summary>
        /// Each press rolls a new random path, so pressing again re-routes the kamikaze.
        /// </summary>
        public void KAMIKAZE_1()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.kamikaze };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void KAMIKAZE_2()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.kamikaze };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.mediumBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void KAMIKAZE_3()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.kamikaze };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.strongBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        /// <summary>
        /// Fixed two-node path from x 250 to x 1030 at y 120.
        /// </summary>
        public void BOMBER_1()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.bomber };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);
        }

        public void BOMBER_2()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.bomber };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.mediumBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);
        }

        public void BOMBER_3()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.bomber };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.strongBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);
        }

        /// <summary>
        /// Fixed two-node path from x 150 to x 1130 at y 120.
        /// </summary>
        public void CARRIER_1()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.carrier };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void CARRIER_2()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.carrier };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.mediumBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void CARRIER_3()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.carrier };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.strongBasic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void SPLITTER_1()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.splitter };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            // Resets the loadout to 0 for splitters. LOADOUT will not change it afterwards.
            currentEntity.data.LoadoutPool = new int[] { 0 };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void SPLITTER_2()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.splitter };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.mediumBasic };
            currentEntity.data.LoadoutPool = new int[] { 0 };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        public void SPLITTER_3()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.splitter };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.strongBasic };
            currentEntity.data.LoadoutPool = new int[] { 0 };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);

        }

        /// <summary>
        /// The path comes from the current LoadoutPool[0], which must be set. update then moves
        /// spawnX to the matching edge.
        /// </summary>
        public void BONUS()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.bonus };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);

            setVisualsFromData(currentEntity);

        }

        /// <summary>
        /// Type boss has no case of its own in getPathFromData and takes the default straight line
        /// down to EY 800.
        /// </summary>
        public void BOSS_1()
        {
            if (currentEntity == null) return;
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.boss };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);
        }

        public void BOSS_2()
        {
            if (currentEntity == null) return;
            // Abyss also takes the default path.
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.abyss };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);
        }

        public void BOSS_3()
        {
            if (currentEntity == null) return;
            // Megaboss has its own case in getPathFromData, with the same values as the default.
            currentEntity.data.TypePool = new int[] { (int)enemyData.typePool.megaboss };
            currentEntity.data.LevelPool = new uint[] { (uint)enemyData.levelPool.basic };
            currentEntity.data.PathPool = getPathFromData(currentEntity.data);
            setVisualsFromData(currentEntity);
        }

        /// <summary>
        /// Builds one PathData from TypePool[0], and from LoadoutPool[0] for a bonus, and returns
        /// it as a one-element array. Each branch sets Type, Dir, Cycle (false in all), Nodes and
        /// Properties. Types without a case fall to the default straight line.
        /// </summary>
        public static PathData[] getPathFromData(SpawnData spawnData) {
            PathData r = new PathData();

            switch (spawnData.TypePool[0])
            {
                case (int)enemyData.typePool.kamikaze:
                    // kamikaze
                    r.Type = (int)pathData.type.positional;
                    r.Dir = (int)pathData.dir.none;
                    r.Cycle = false;
                    // Start and end are drawn from x 150–1130 and y 100–600 with the shared random
                    // generator.
                    Vector2 s = new Vector2(DaldeRio.engineCore.utils.Utils.random.Next(150, 1130), DaldeRio.engineCore.utils.Utils.random.Next(100, 600));
                    Vector2 e = new Vector2(DaldeRio.engineCore.utils.Utils.random.Next(150, 1130), DaldeRio.engineCore.utils.Utils.random.Next(100, 600));

                    // Only the end is re-rolled, until it lies at least 300 px from the start.
                    while(Vector2.Distance(s, e) < 300)
                    {
                        e = new Vector2(DaldeRio.engineCore.utils.Utils.random.Next(150, 1130), DaldeRio.engineCore.utils.Utils.random.Next(100, 600));
                    }

                    // Three nodes: the start, the end, and a point straight below the end at y
                    // 1000, so the kamikaze dives down after reaching the end.
                    r.Nodes = new NodeElement[] {
                        new NodeElement() {
                            X = s.X,
                            Y = s.Y
                        },
                        new NodeElement() {
                            X = e.X,
                            Y = e.Y
                        },
                        new NodeElement() {
                            X = e.X,
                            Y = 1000
                        }
                    };
                    r.Properties = new Property[] { };
                    break;

                case (int)enemyData.typePool.bonus:

                    r.Type = (int)pathData.type.positional;
                    r.Dir = (int)pathData.dir.none;
                    r.Cycle = false;
                    // Loadout hyman crosses from the right edge. Loadout none and any other value
                    // cross from the left.
                    switch (spawnData.LoadoutPool[0])
                    {
                        case (int)enemyData.loudoutPool.none:
                        default:
                            // Starts on the left edge at y 150 and heads to x 9999, far past the
                            // right side.
                            r.Nodes = new NodeElement[] { 
                                new NodeElement() {
                                    X = GameData.ACTIVEAREA.Left,
                                    Y = 150
                                },
                                new NodeElement() {
                                    X = 9999,
                                    Y = 150
                                }
                            };
                            break;
                        case (int)enemyData.loudoutPool.hyman:
                            // Right is one past the last column, so Right - 1 starts on the edge
                            // pixel. The path heads to x -9999, far past the left side.
                            r.Nodes = new NodeElement[] {
                                new NodeElement() {
                                    X = GameData.ACTIVEAREA.Right - 1,
                                    Y = 150
                                },
                                new NodeElement() {
                                    X = -9999,
                                    Y = 150
                                }
                            };
                            break;
                    }
                    r.Properties = new Property[] { };
                    break;

                case (int)enemyData.typePool.megaboss:
                    // A straight line down with the same EY of 800 as the default case.
                    r.Type = (int)pathData.type.line;
                    r.Cycle = false;
                    r.Dir = (int) pathData.dir.down;
                    r.Nodes = new NodeElement[] { };
                    r.Properties = new Property[]
                    {
                        new Property()
                        {
                            Name = "EY",
                            Value = "800"
                        }
                    };
                    break;

                case (int)enemyData.typePool.carrier:

                    // Two nodes at y 120 across x 150 to 1130, the same x bounds the kamikaze
                    // uses.
                    r.Type = (int)pathData.type.positional;
                    r.Dir = (int)pathData.dir.down;
                    r.Cycle = false;
                    r.Nodes = new NodeElement[] {
                        new NodeElement() {
                            X = 150,
                            Y = 120
                        },
                        new NodeElement() {
                            X = 1130,
                            Y = 120
                        }
                    };
                    r.Properties = new Property[] { };
                    break;

                case (int)enemyData.typePool.invader:
                    // space invader
                    uint invaderTier = spawnData.LevelPool[0];
                    // Harmonic path. Its five properties are fixed strings, whatever the tier.
                    r.Type = (int)pathData.type.harmonic;
                    r.Dir = (int)pathData.dir.down;
                    r.Cycle = false;
                    r.Nodes = new NodeElement[] { };
                    r.Properties = new Property[] {
                        new Property()
                        {
                            Name = "TMin",
                            Value = "100"
                        },
                        new Property()
                        {
                            Name = "TMax",
                            Value = "100"
                        },
                        new Property()
                        {
                            Name = "SMin",
                            Value = "200"
                        },
                        new Property()
                        {
                            Name = "S",
                            Value = "200"
                        },
                        new Property()
                        {
                            Name = "Pad",
                            Value = "50"
                        }
                    };
                    break;
                    
                // Positional with neither nodes nor properties.
                case (int)enemyData.typePool.node:
                    // node
                    r.Type = (int)pathData.type.positional;
                    r.Dir = (int)pathData.dir.down;
                    r.Cycle = false;
                    r.Nodes = new NodeElement[] { };
                    r.Properties = new Property[] { };
                    break;
                    
                // Two nodes at y 120, from x 250 to 1030, narrower than the carrier path.
                case (int)enemyData.typePool.bomber:
                    //basic bomber
                    r.Type = (int)pathData.type.positional;
                    r.Dir = (int)pathData.dir.down;
                    r.Cycle = false;
                    r.Nodes = new NodeElement[]
                    {
                        new NodeElement()
                        {
                            X = 250,
                            Y = 120,
                        },
                        new NodeElement()
                        {

                            X = 1030,
                            Y = 120,
                        }
                    };
                    r.Properties = new Property[] { };
                    break;

                // Sine path. A, F, P and RT are fixed strings, whatever the tier.
                case (int)enemyData.typePool.sine:
                    // sine
                    uint sineTier = spawnData.LevelPool[0];
                    r.Type = (int)pathData.type.sine;
                    r.Dir = (int)pathData.dir.down;
                    r.Cycle = false;
                    r.Nodes = new NodeElement[] { };
                    r.Properties = new Property[] {
                        new Property()
                        {
                             Name = "A",
                             Value = "150"
                        },
                        new Property()
                        {
                            Name = "F",
                            Value = "300"
                        },
                        new Property()
                        {
                            Name = "P",
                            Value = "0"
                        },
                        new Property()
                        {
                            Name = "RT",
                            Value = "10"
                        }
                    };
                    break;
                // Covers any type not listed above, including boss and abyss.
                default:
                    // basic
                    r.Type = (int)pathData.type.line;
                    r.Dir = (int)pathData.dir.down;
                    r.Cycle = false;
                    r.Nodes = new NodeElement[] { };
                    r.Properties = new Property[] {
                        new Property()
                        {
                            Name = "EY",
                            Value = "800"
                        }
                    };
                    break;
            }


            // Wrapped as a one-element array because PathPool is an array and every caller assigns
            // it directly.
            return new PathData[] { r };
            
        }

        /// <summary>
        /// Enters the editor. It shows the mouse, clears Level.Instance.active, takes the level
        /// data and shows wave 0. The first time in, currentWave is -1, so commitData skips. If the
        /// level has no waves, loadWave calls ADD_WAVE, which appends one and loads it.
        /// </summary>
        public override void begin()
        {
            base.begin();

            MainGame.instance.IsMouseVisible = true;
            Level.Instance.active = false;

            data = Level.Instance.GetLevelData();
            // set title
            levelTitle.text = data.LevelTitle;

            loadWave();
        }

        /// <summary>
        /// Undoes begin: hides the mouse and sets Level.Instance.active back.
        /// </summary>
        public override void end()
        {
            base.end();

            MainGame.instance.IsMouseVisible = false;
            Level.Instance.active = true;
        }

        /// <summary>
        /// Handles keys, then marker clicks, then refreshes the info panel before base.update.
        /// </summary>
        public override void update()
        {
            KeyboardState kb = Keyboard.GetState();
            Keys[] currentKeys = kb.GetPressedKeys();

            foreach(Keys key in currentKeys)
            {
                switch (key)
                {
                    // Fires only when Insert was not held on the previous frame, so holding it
                    // adds one marker.
                    case Keys.Insert:
                        if (!lastKeys.Contains(key))
                        {
                            ADD_ENEMY();
                        }
                        break;
                    // Fires on every frame Delete is held. REMOVE_ENEMY ignores repeats once the
                    // marker is gone.
                    case Keys.Delete:
                        REMOVE_ENEMY();
                        break;
                }
            }

            // Saved after the loop, so the next frame compares against this frame's keys.
            lastKeys = currentKeys;

            // The first marker under a left click wins. A click on an unselected marker only
            // selects it, and a second click on the selected marker starts dragging.
            foreach (WaveEntity e in waveEntities) {
                if (e.collidePoint(e.X, e.Y, GameInput.mouseX, GameInput.mouseY) && GameInput.mouseLeftClick)
                {
                    waveEntities.ForEach(x => x.dragging = false);
                    waveEntities.ForEach(x => x.renderObject.color.A = 50);

                    e.renderObject.color.A = 255;

                    if (currentEntity == e) {
                        e.dragging = true;
                    } else {
                        currentEntity = e;
                    }
                    // Returning skips the panel refresh and base.update for this frame, and leaves
                    // the loop before the list is walked further.
                    return;
                }
            }

            if (currentEntity != null)
            {
                // The panel shows raw pool numbers, and the path's Type number for PATH. Empty
                // pools show "NOT SET".
                currentType.text = currentEntity.data.TypePool.Length > 0 ? currentEntity.data.TypePool[0].ToString() : "NOT SET";
                currentTier.text = currentEntity.data.LevelPool.Length > 0 ? currentEntity.data.LevelPool[0].ToString() : "NOT SET";
                currentColor.text = currentEntity.data.ColorPool.Length > 0 ? currentEntity.data.ColorPool[0].ToString(): "NOT SET";
                currentPath.text = currentEntity.data.PathPool.Length > 0 ? currentEntity.data.PathPool[0].Type.ToString() : "NOT SET";
                currentLoadout.text = currentEntity.data.LoadoutPool.Length > 0 ? currentEntity.data.LoadoutPool[0].ToString() : "NOT SET";

                // Keeps a bonus marker on the edge that matches its loadout, so a loadout change
                // moves it at once. This needs a non-empty LoadoutPool.
                if (currentEntity.data.TypePool[0] == (int)enemyData.typePool.bonus) {
                    currentEntity.spawnX = currentEntity.data.LoadoutPool[0] != (int)enemyData.loudoutPool.hyman ? GameData.ACTIVEAREA.Left : GameData.ACTIVEAREA.Right - 1;
                }
            }
            else
            {
                currentType.text = "";
                currentTier.text = "";
                currentColor.text = "";
                currentPath.text = "";
                currentLoadout.text = "";
            }

            

            base.update();
        }

        /// <summary>
        /// Shows wave waveNum, by default after committing the markers on screen to the current
        /// wave. An index out of range changes nothing, except that an empty level gets its first
        /// wave through ADD_WAVE.
        /// </summary>
        public void loadWave(int waveNum = 0, bool overwrite = false) {
            
            // For example, with 3 waves an index of 3 or -1 returns here with the screen
            // untouched.
            if (waveNum >= data.Waves.Length || waveNum < 0) {
                if(data.Waves.Length == 0)
                {
                    ADD_WAVE();
                }
                return;
            }

            // REMOVE_WAVE passes overwrite so the removed wave's markers are not written back.
            if(!overwrite)
                commitData();

            // clear screen
            clearInfo();

            // set wave information
            currentWave = waveNum;
            // currentWave is set before the markers are built, so the next commitData writes to
            // this wave.
            WaveNumber.text = waveNum + "";
            WaveData waveData = data.Waves[waveNum];

            // One marker per spawn, with time taken from its sub-wave and spawnX from MinX.
            // Because commitData later sets MinX and MaxX both to spawnX, a spawn loaded with MinX
            // 200 and MaxX 400 is saved with both at 200.
            foreach (SubWaveData sub in waveData.SubWaveData) {
                double wTime = sub.SubWaveTime;
                foreach (SpawnData spawnData in sub.SpawnData) {
                    WaveEntity entity = new WaveEntity();
                    entity.data = spawnData;
                    entity.time = wTime;
                    entity.spawnX = spawnData.MinX;
                    entity.layer = 0f;

                    entity.renderObject.useStill(AssetLoader.Load<Texture2D>("editor/waveEntity"));
                    entity.renderObject.color = entity.data.ColorPool.Length > 0 ? GameData.ColorRef[entity.data.ColorPool[0]] : Color.White;
                    // Every loaded marker starts dimmed. The selection is not changed here.
                    entity.renderObject.color.A = 50;
                    
                    setVisualsFromData(entity);
                    
                    waveEntities.Add(entity);
                    this.add(entity);
                }
            }
        }

        /// <summary>
        /// Rebuilds the wave on screen from waveEntities and stores it at data.Waves[currentWave].
        /// </summary>
        private void commitData() {

            if (currentWave == -1) return;

            WaveData wData = new WaveData();
            List<SubWaveData> subWaveData = new List<SubWaveData>();
            foreach(WaveEntity entity in waveEntities) {
                // Markers with equal time share a sub-wave. For example, times 500, 0, 500 give
                // two sub-waves: 0 with one spawn, and 500 with two in list order.
                SubWaveData subData = findSubWave(subWaveData, entity.time);

                if(subData == null)
                {
                    subData = new SubWaveData() { SubWaveTime = entity.time, SpawnData = new SpawnData[] { } };
                    subWaveData.Add(subData);
                }

                Array.Resize(ref subData.SpawnData, subData.SpawnData.Length + 1);
                subData.SpawnData[subData.SpawnData.Length - 1] = entity.data;
                // The spawn X range collapses to the marker's x.
                subData.SpawnData[subData.SpawnData.Length - 1].MinX = subData.SpawnData[subData.SpawnData.Length - 1].MaxX = entity.spawnX;
                // Every spawn starts at y -100, above the top of the screen.
                subData.SpawnData[subData.SpawnData.Length - 1].MinY = subData.SpawnData[subData.SpawnData.Length - 1].MaxY = -100;

                if (entity.data.TypePool[0] == (int)enemyData.typePool.bonus)
                {
                    // A bonus starts at y 150, the height of its path nodes.
                    subData.SpawnData[subData.SpawnData.Length - 1].MinY = subData.SpawnData[subData.SpawnData.Length - 1].MaxY = 150;
                }
            }

            // Sub-waves are stored in ascending time, whatever order the markers were added in.
            wData.SubWaveData = subWaveData.OrderBy(x => x.SubWaveTime).ToArray();

            // Grows the array when currentWave is past its end, so the assignment below stays in
            // range.
            if(data.Waves.Length <= currentWave)
            {
                Array.Resize(ref data.Waves, currentWave + 1);
            }

            data.Waves[currentWave] = wData;
        }

        /// <summary>
        /// Linear search with exact double equality: times 500 and 500.5 fall into separate
        /// sub-waves. Returns null when none matches.
        /// </summary>
        private SubWaveData findSubWave(List<SubWaveData> waveData, double time) {
            foreach(SubWaveData sub in waveData) {
                if(sub.SubWaveTime == time) return sub;
            }
            return null;
        }

        /// <summary>
        /// Takes every marker out of the editor and empties the list. currentEntity keeps its
        /// reference.
        /// </summary>
        private void clearInfo() {

            // enemies
            foreach(WaveEntity w in waveEntities) {
                this.remove(w);
            }
            waveEntities.Clear();
        }

        /// <summary>
        /// Writes the markers on screen into the current wave of the level data.
        /// </summary>
        public void updateWave() {
            // Does nothing before a wave has been shown, since commitData skips while currentWave
            // is -1.
            commitData();
        }

        public void Preview() {

        }
    }
}
