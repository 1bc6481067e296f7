/*
 * Static helper hub for the engine. FP holds the current world, the camera offset and shared
 * scratch values. It offers clamping, sign, point and rectangle distances, in-place quicksorts for
 * numeric lists, and stepping of positions toward a target. It also runs one-shot timed callbacks:
 * alarm() registers or re-arms an Alarm in the shared alarms list, and update(), which must be
 * called once per frame, fires every alarm whose target time has passed against
 * GameData.totalTime. Each Alarm computes its own target time when it is created and removes
 * itself from FP.alarms before invoking its callback.
 */
using dataClasses;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace DaldeRio.engineCore.core {
	public class FP {
		
		public FP() {
		}
		
		///////////////////////
		// WORLD AND CAMERA //
		/////////////////////
		/// <summary>
		/// The current World object.
		/// </summary>
		public static World world { get { return _world; } set {
			// Assigning the same world again changes nothing; only a different instance replaces
			// _world.
			if (_world == value) { return; }
			_world = value;
		} }
		/// <summary>
		/// Sets the position of the camera.
		/// </summary>
		/// <param name="x">New X position of the camera.</param>
		/// <param name="y">New Y position of the camera.</param>
		public static void setCamera(float x=0,float y=0) {
			camera.X = x;
			camera.Y = y;
		}
		
		public static Vector2 camera = new Vector2();
		internal static World _world;
		internal static World _goto;
		public static Rectangle screen;
		public static Entity entity;
		
		/////////////
		// CLAMPS //
		///////////
		/// <summary>
		/// Clamps an entity within a rectangle.
		/// </summary>
		/// <param name="e">Entity to clamp.</param>
		/// <param name="x">X position of the rectangle.</param>
		/// <param name="y">Y position of the rectangle.</param>
		/// <param name="width">Width of the rectangle.</param>
		/// <param name="height">Height of the rectangle.</param>
		/// <param name="padding">Padding for the rectangle, 0 by default.</param>
		public static void clampInRect(Entity e, float x, float y, float width, float height, float padding = 0) {
			// The allowed span shrinks by padding on both sides, so with x 0, width 100 and
			// padding 10 the entity's X is held within 10 to 90.
			e.X = MathHelper.Clamp(e.X,x+padding,x+width-padding);
			e.Y = MathHelper.Clamp(e.Y,y+padding,y+height-padding);
		}
		/// <summary>
		/// Clamps a Vector2 within a rectangle.
		/// </summary>
		/// <param name="e">Vector to clamp.</param>
		/// <param name="x">X position of the rectangle.</param>
		/// <param name="y">Y position of the rectangle.</param>
		/// <param name="width">Width of the rectangle.</param>
		/// <param name="height">Height of the rectangle.</param>
		/// <param name="padding">Padding for the rectangle, 0 by default.</param>
		public static void clampInRect(ref Vector2 e, float x, float y, float width, float height, float padding=0) {
			e.X = MathHelper.Clamp(e.X, x + padding, x + width - padding);
			e.Y = MathHelper.Clamp(e.Y, y + padding, y + height - padding);
		}
		/// <summary>
		/// Clamps a float value between a min and max value.
		/// </summary>
		/// <param name="value">The value to clamp.</param>
		/// <param name="min">Minimum range.</param>
		/// <param name="max">Maximum range.</param>
		/// <returns>Clamped value.</returns>
		public static float clamp(float value, float min, float max) {
			// The bounds may come in either order: when max is not above min they act swapped, so
			// clamp(15, 10, 0) first caps 15 at 10, then keeps it at or above 0, returning 10.
			if (max > min) {
				value = value < max ? value : max;
				return value > min ? value : min;
			}
			value = value < min ? value : min;
			return value > max ? value : max;
		}
		/// <summary>
		/// Finds the sign of the float value.
		/// </summary>
		/// <param name="value">Float value to check.</param>
		/// <returns>1 for positive values, -1 for negative values, and 0 for no sign.</returns>
		public static int sign(float value) {
			// A NaN fails both comparisons and so yields 0.
			return value < 0 ? -1 : (value > 0 ? 1 : 0);
		}
		/// <summary>
		/// Gets the distance between two points.
		/// </summary>
		/// <param name="x1">X position of the first point.</param>
		/// <param name="y1">Y position of the first point.</param>
		/// <param name="x2">X position of the second point.</param>
		/// <param name="y2">Y position of the second point.</param>
		/// <returns>The distance.</returns>
		public static float distance(float x1, float y1, float x2=0, float y2=0) {
			// With x2 and y2 left at their defaults this is the distance of (x1, y1) from the
			// origin.
			return (float)Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
		}
		/// <summary>
		/// Gets the distance between two rectangles.
		/// </summary>
		/// <param name="x1">X position of the first rectangle.</param>
		/// <param name="y1">Y position of the first rectangle.</param>
		/// <param name="w1">Width of the first rectangle.</param>
		/// <param name="h1">Height of the first rectangle.</param>
		/// <param name="x2">X position of the second rectangle.</param>
		/// <param name="y2">Y position of the second rectangle.</param>
		/// <param name="w2">Width of the second rectangle.</param>
		/// <param name="h2">Height of the second rectangle.</param>
		/// <returns>The distance.</returns>
		public static float distanceRects(float x1, float y1, float w1, float h1, float x2, float y2, float w2, float h2) {
			// When the X spans overlap (strictly, so touching edges do not count), the rectangles
			// are apart only vertically: the result is 0 if the Y spans overlap too, otherwise the
			// gap between their facing horizontal edges.
			if (x1 < x2 + w2 && x2 < x1 + w1) {
				if (y1 < y2 + h2 && y2 < y1 + h1) return 0;
				if (y1 > y2) return y1 - (y2 + h2);
				return y2 - (y1 + h1);
			}
			// Likewise, overlapping Y spans leave only a horizontal gap; for (0,0,10,10) and
			// (20,0,5,5) the X test fails, the Y test passes, and the result is 20 - (0 + 10) =
			// 10.
			if (y1 < y2 + h2 && y2 < y1 + h1) {
				if (x1 > x2) return x1 - (x2 + w2);
				return x2 - (x1 + w1);
			}
			// Neither span overlaps, so the rectangles sit diagonally and the result is the
			// straight distance between their two nearest corners, chosen by which side the first
			// rectangle lies on.
			if (x1 > x2) {
				if (y1 > y2) return distance(x1, y1, x2 + w2, y2 + h2);
				return distance(x1, y1 + h1, x2 + w2, y2);
			}
			if (y1 > y2) return distance(x1 + w1, y1, x2, y2 + h2);
			return distance(x1 + w1, y1 + h1, x2, y2);
		}
		/// <summary>
		/// Gets the distance between a rectangle and a point.
		/// </summary>
		/// <param name="px">X position of the point.</param>
		/// <param name="py">Y position of the point.</param>
		/// <param name="rx">X position of the rectangle.</param>
		/// <param name="ry">Y position of the rectangle.</param>
		/// <param name="rw">Width of the rectangle.</param>
		/// <param name="rh">Height of the rectangle.</param>
		/// <returns>The distance.</returns>
		public static float distanceRectPoint(float px, float py, float rx, float ry, float rw, float rh) {
			// Unlike distanceRects, the edges count as inside here, so a point on the border is at
			// distance 0; a point within the X span is measured straight up or down to the nearer
			// edge.
			if (px >= rx && px <= rx + rw) {
				if (py >= ry && py <= ry + rh) return 0;
				if (py > ry) return py - (ry + rh);
				return ry - py;
			}
			if (py >= ry && py <= ry + rh) {
				if (px > rx) return px - (rx + rw);
				return rx - px;
			}
			// Outside both spans the nearest corner is used: point (13, 14) against rect (0, 0,
			// 10, 10) is measured to corner (10, 10), giving 5.
			if (px > rx) {
				if (py > ry) return distance(px, py, rx + rw, ry + rh);
				return distance(px, py, rx + rw, ry);
			}
			if (py > ry) return distance(px, py, rx, ry + rh);
			return distance(px, py, rx, ry);
		}
		
		////////////
		// SORT  //
		//////////
		/// <summary>
		/// Sorts the list in the order.
		/// </summary>
		/// <param name="list">List of numbers.</param>
		/// <param name="ascending">If sort is ascending.</param>
		public static void sort(List<int> list, bool ascending = true) {
			// The empty check is required because quicksort would otherwise be called with right =
			// -1 and read the list at index -1; each overload below repeats it.
			if (list.Count == 0) return;
			quicksort(list, 0, list.Count - 1, ascending);
		}
		public static void sort(List<float> list, bool ascending = true) {
			if (list.Count == 0) return;
			quicksort(list, 0, list.Count - 1, ascending);
		}
		public static void sort(List<uint> list, bool ascending = true) {
			if (list.Count == 0) return;
			quicksort(list, 0, list.Count - 1, ascending);
		}
		public static void sort(List<double> list, bool ascending = true) {
			if (list.Count == 0) return;
			quicksort(list, 0, list.Count - 1, ascending);
		}
		/// <summary>
		/// In-place Hoare-style partition: l scans right past values that belong before the pivot,
		/// r scans left past values that belong after it, and the pair is swapped and both move
		/// inward until they cross. Descending order only flips the comparisons, and the float,
		/// uint and double overloads run the same steps.
		/// </summary>
		private static void quicksort(List<int> a, int left, int right, bool ascending) {
			int l = left, r = right, t;
			// The pivot is the value at the middle index; Math.Round rounds halves to even, so
			// left 0 and right 1 give index 0, and 1 and 2 give index 2, always inside the range.
			var p = a[(int)Math.Round((left + right) * 0.5)];

			if (ascending) while (l <= r) {
					while (a[l] < p) l++; while (a[r] > p) r--;
					if (l <= r) { t = a[l]; a[l++] = a[r]; a[r--] = t; }
				} else while (l <= r) {
						while (a[l] > p) l++; while (a[r] < p) r--;
						if (l <= r) { t = a[l]; a[l++] = a[r]; a[r--] = t; }
					}

			// After the scans cross, left..r holds values from the pivot's first side and l..right
			// the rest; each side is recursed into only if it still has two or more elements.
			if (left < r) quicksort(a, left, r, ascending);
			if (l < right) quicksort(a, l, right, ascending);
		}
		private static void quicksort(List<float> a, int left, int right, bool ascending) {
			int l = left, r = right;
			float t; 
			var p = a[(int)Math.Round((left + right) * 0.5)];

			if (ascending) while (l <= r) {
					while (a[l] < p) l++; while (a[r] > p) r--;
					if (l <= r) { t = a[l]; a[l++] = a[r]; a[r--] = t; }
				} else while (l <= r) {
						while (a[l] > p) l++; while (a[r] < p) r--;
						if (l <= r) { t = a[l]; a[l++] = a[r]; a[r--] = t; }
					}

			if (left < r) quicksort(a, left, r, ascending);
			if (l < right) quicksort(a, l, right, ascending);
		}
		private static void quicksort(List<uint> a, int left, int right, bool ascending) {
			int l = left, r = right;
			uint t;
			var p = a[(int)Math.Round((left + right) * 0.5)];

			if (ascending) while (l <= r) {
					while (a[l] < p) l++; while (a[r] > p) r--;
					if (l <= r) { t = a[l]; a[l++] = a[r]; a[r--] = t; }
				} else while (l <= r) {
						while (a[l] > p) l++; while (a[r] < p) r--;
						if (l <= r) { t = a[l]; a[l++] = a[r]; a[r--] = t; }
					}

			if (left < r) quicksort(a, left, r, ascending);
			if (l < right) quicksort(a, l, right, ascending);
		}
		private static void quicksort(List<double> a, int left, int right, bool ascending) {
			int l = left, r = right;
			double t;
			var p = a[(int)Math.Round((left + right) * 0.5)];

			if (ascending) while (l <= r) {
					while (a[l] < p) l++; while (a[r] > p) r--;
					if (l <= r) { t = a[l]; a[l++] = a[r]; a[r--] = t; }
				} else while (l <= r) {
						while (a[l] > p) l++; while (a[r] < p) r--;
						if (l <= r) { t = a[l]; a[l++] = a[r]; a[r--] = t; }
					}

			if (left < r) quicksort(a, left, r, ascending);
			if (l < right) quicksort(a, l, right, ascending);
		}
		private static PropertyInfo getProperty<T>(T target, string prop) {
			return target.GetType().GetProperty(prop);
		}
		public static void sortBy(List<Entity> list, string property, bool ascending = true) {
			quicksortBy(list, 0, list.Count - 1, ascending, property);
		}
		private static void quicksortBy(List<Entity> list, int left, int right, bool ascending, string property) {
		}

		////////////
		// MOVE  //
		//////////
		/// <summary>
		/// Steps the entity towards the target position.
		/// </summary>
		/// <param name="e">The entity.</param>
		/// <param name="x">X position to step towards.</param>
		/// <param name="y">Y position to step towards.</param>
		/// <param name="distance">Distance to step.</param>
		public static void stepTowards(ref Entity e, float x, float y, float distance = 1) {
			// The offset is written into the shared static point field, so after the call FP.point
			// holds either the full offset to the target or the step just taken.
			point.X = x - e.X;
			point.Y = y - e.Y;
			// If the target is within one step the entity lands exactly on it, which also keeps a
			// zero offset away from Vector2.Normalize; from (0,0) toward (3,4) with distance 10 it
			// snaps to (3,4).
			if (distance >= Vector2.Distance(Vector2.Zero,point)) {
				e.X = x;
				e.Y = y;
				return;
			}
			// Otherwise the offset is scaled to the step length: from (0,0) toward (3,4) with
			// distance 1 the entity moves by (0.6, 0.8).
			point = Vector2.Normalize(point) * distance;
			e.X += point.X;
			e.Y += point.Y;
		}
		/// <summary>
		/// Steps the vector towards the target position.
		/// </summary>
		/// <param name="e">The vector.</param>
		/// <param name="x">X position to step towards.</param>
		/// <param name="y">Y position to step towards.</param>
		/// <param name="distance">Distance to step.</param>
		public static void stepTowards(ref Vector2 e, float x, float y, float distance = 1) {
			// Same steps as the Entity overload; e is passed by ref, so the caller's own vector is
			// the one moved.
			point.X = x - e.X;
			point.Y = y - e.Y;
			if (distance >= Vector2.Distance(Vector2.Zero, point)) {
				e.X = x;
				e.Y = y;
				return;
			}
			point = Vector2.Normalize(point) * distance;
			e.X+=point.X;
			e.Y+=point.Y;
		}
		// Fetching data.
		public static Rectangle rect = new Rectangle();
		public static Matrix matrix = new Matrix();
		/// <summary>
		/// Public scratch values shared by all FP helpers; point is overwritten by every
		/// stepTowards call.
		/// </summary>
		public static Vector2 point = new Vector2(), point2 = new Vector2(), zero = new Vector2();
		
		//////////
		// RND //
		////////
		public static Random random = new Random();
			
		///////////
		// ALARM //
		/////////
		public static List<Alarm> alarms = new List<Alarm>();
		/// <summary>
		/// A null callback is ignored. With replaceIfExists, an existing alarm for the same target
		/// object and method name is re-armed to the new delay instead of a second one being added,
		/// so calling this every frame keeps postponing that one alarm.
		/// </summary>
		public static void alarm(double delay, Alarm.callbackDelegate callback, bool replaceIfExists=true) {
			if (callback == null) {
				return;
			}
			if (replaceIfExists) {
				foreach (Alarm a in alarms) {
					if (a.callBackMethod.Target == callback.Target && a.callBackMethod.Method.Name == callback.Method.Name) {
						// The delay is multiplied by 1000 against GameData.totalTime, as in the
						// Alarm constructor: with totalTime 5000 and delay 1.5 the alarm fires
						// once totalTime reaches 6500.
						a.targetTime = GameData.totalTime+delay*1000;
						return;
					}
				}
			}
			alarms.Add(new Alarm(delay, callback));
		}
		public static void removeAlarm(Alarm alarm) {
			if (alarms.Contains(alarm)) {
				alarms.Remove(alarm);
			}
		}
		public static void clearAlarms() {
			alarms.Clear();
		}
		/////////////
		// Update //
		///////////
		public static void update () {
			// The loop runs backward over a copy, because a fired Alarm removes itself from this
			// list and its callback may add, remove or clear alarms; one that an earlier callback
			// removed is skipped, and one added is first checked on the next update.
			Alarm[] current = alarms.ToArray();
			for (int i = current.Length-1; i >= 0; i--){
				if (alarms.Contains(current[i]) && current[i].targetTime <= GameData.totalTime) {
					current[i].callBack();
				}
			}
		}
	}
    public class Alarm {
        public delegate void callbackDelegate();

        public double targetTime;
        private callbackDelegate
            _callBackMethod;

        public callbackDelegate callBackMethod { get { return _callBackMethod; } }

        public Alarm(double delay, callbackDelegate callBack) {
            _callBackMethod = callBack;
            this.targetTime = GameData.totalTime+delay*1000;
        }

        public void callBack() {
			// The alarm deletes itself from FP.alarms before DynamicInvoke calls the delegate
			// through reflection, so each Alarm fires at most once and a callback that re-arms
			// itself through FP.alarm adds a new one.
            FP.removeAlarm(this);
			_callBackMethod.DynamicInvoke();
        }
    }
}
