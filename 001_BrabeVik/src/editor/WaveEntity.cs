/*
 * Places one spawn entry on an editor timeline and converts between its screen position and two
 * stored values: time on the vertical axis and spawnX on the horizontal. Setting time or spawnX
 * moves the entity, and setting X or Y, as dragging does, recomputes them. While dragging is set
 * and the left button stays down, it follows the mouse.
 */
using System;
using dataClasses.levelStructure;
using DaldeRio.engineCore.objects;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore.input;
using System.IO.IsolatedStorage;

namespace BrabeVik.editor {
    public class WaveEntity : Entity {
        public bool dragging;
        private double _time;

        public static double timeCompression = 50;

        public SpawnData data;

        public double time {
            get {
                return _time;
            } set {
                _time = value;
                // Later times sit higher on screen. With timeCompression 50, time 5000 gives Y =
                // 662 - 100 = 562. This writes base.Y directly, so _time keeps the unrounded
                // value.
                base.Y = 662 - (int)Math.Round(value / timeCompression);
            }
        }

        private int _spawnX;
        public static float spaceCompression = 3;

        public int spawnX {
            get {
                return _spawnX;
            }
            set {
                _spawnX = value;
                base.X = 92 + value / spaceCompression;
            }
        }

        public override float Y {
            get {
                return base.Y;
            }
            set {
                // Inverse of the time setter: Y 562 gives (662 - 562) * 50 = 5000.
                _time = ((-value + 720 - 58)) * timeCompression;
                base.Y = value;
            }
        }

        public override float X {
            get {
                return base.X;
            }
            set {
                // Inverse of spawnX: X 192 gives (192 - 92) * 3 = 300, truncated to int.
                _spawnX = (int)((value - 92) * spaceCompression);
                base.X = value;
            }
        }

        public RenderObject tier;

        public WaveEntity() {
            tier = new RenderObject(this) { Y = -4 };
            this.setHitbox(16, 16, 0,0);
        }

        public override void update() {

            if (dragging) {

                if (!GameInput.mouseLeft.check) {
                    dragging = false;
                } else {
                    KeyboardState k = Keyboard.GetState();
                    // Without Shift, dividing and then multiplying by 10 steps the position in
                    // tens for integer mouse coordinates. With Shift held, the entity follows the
                    // mouse offset by 8.
                    if (!(k.IsKeyDown(Keys.LeftShift) || k.IsKeyDown(Keys.RightShift))) {

                        X = (GameInput.mouseX / 10) * 10 - 8;
                        // The step is measured up from 670, and the second assignment flips it
                        // back; its setter fixes _time. For example, mouseY 455 gives 215, then
                        // 210, then Y = 670 - 210 - 8 = 452.
                        Y = ((670 - GameInput.mouseY) / 10) * 10;
                        Y = 670 - Y - 8;
                    } else {
                        X = GameInput.mouseX - 8;
                        Y = GameInput.mouseY - 8;

                    }


                }


            }

            base.update();

        }



        public override void render() {
            base.render();

            tier.render(null);
        }
    }
}
