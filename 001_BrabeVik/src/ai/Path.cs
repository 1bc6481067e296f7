using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.utils;
using BrabeVik.objects;
using BrabeVik.xml;

namespace BrabeVik.ai
{
	/// <summary>
	/// Steers an entity along one path: each Update turns its heading toward where the path goes
	/// next, by at most angleThreshold, and sets the entity's velocity to that heading at the given
	/// speed (EntityBase.update then moves it). Positions are screen coordinates of the entity's
	/// centre. Once a path without Cycle has ended, the entity keeps flying on.
	/// </summary>
	public class Path
	{
		public delegate void PathCompleteEventHandler(object sender, EventArgs e);
		public delegate void NodeCompleteEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Raised once when the path ends (never for a path with Cycle).
		/// </summary>
		public event PathCompleteEventHandler PathComplete;

		/// <summary>
		/// Raised at each point reached: a node, the end of a line, each wave of a sine, each leg
		/// of a harmonic.
		/// </summary>
		public event NodeCompleteEventHandler NodeComplete;

		/// <summary>
		/// Heading in radians: 0 is right, PI/2 is down (screen y grows downward).
		/// </summary>
		public double currentAngle;

		/// <summary>
		/// Most the heading turns per update, in radians (loadout AngleChange). Until it is set the
		/// path turns at once.
		/// </summary>
		public float angleThreshold = (float)Math.PI;

		private Data _data;
		private Vector2 _start;
		private Vector2 _dir;			// unit vector of Dir
		private double _dirAngle;		// heading of Dir
		private int _node;				// next node (positional), waves done (sine), legs done (harmonic)
		private Vector2 _target;		// end of the current harmonic leg
		private int _side;				// harmonic: +1 or -1 across Dir for the next sweep
		private bool _back;				// line with Cycle: heading back to the start
		private bool _complete;

		public Path(int startX, int startY, Data data)
		{
			_data = data;
			_start = new Vector2(startX, startY);
			_dir = DirVector(data == null ? 0 : data.Dir);
			_dirAngle = Math.Atan2(_dir.Y, _dir.X);
			currentAngle = _dirAngle;

			Data.NodeData nodes = data as Data.NodeData;
			if (nodes != null && nodes.Nodes.Length > 0)
			{
				setAngleToNode(startX, startY, 0);
			}
			else if (data is Data.PathData && data.Type == (int)pathData.type.harmonic)
			{
				// first sweep goes toward the wider side of the screen
				_side = Across(_start) < AcrossSize() / 2 ? 1 : -1;
				_target = _start + _dir * (float)Range("TMin", "TMax");
			}
		}

		/// <summary>
		/// Aims from (x, y) at the given node and makes it the next one to reach. Node 0 is where a
		/// positional path starts, so spawning calls this with 1. Paths without nodes aim along Dir.
		/// </summary>
		public void setAngleToNode(int x, int y, int node)
		{
			Data.NodeData nodes = _data as Data.NodeData;
			if (nodes == null)
			{
				currentAngle = _dirAngle;
				return;
			}

			_node = node;
			if (node >= 0 && node < nodes.Nodes.Length)
			{
				Vector2 to = nodes.Nodes[node] - new Vector2(x, y);
				if (to != Vector2.Zero)
					currentAngle = Math.Atan2(to.Y, to.X);
			}
		}

		/// <summary>
		/// Called every AI update: steers the entity one step along the path at this speed.
		/// </summary>
		public void Update(EntityBase entity, double velocity)
		{
			if (entity == null)
				return;

			Vector2 pos = new Vector2(entity.centerX, entity.centerY);
			double heading = currentAngle;

			if (_data is Data.NodeData)
				heading = FollowNodes((Data.NodeData)_data, pos, velocity);
			else if (_data is Data.PathData)
			{
				Data.PathData data = (Data.PathData)_data;
				if (_complete)
					heading = _dirAngle;
				else if (data.Type == (int)pathData.type.line)
					heading = FollowLine(data, pos);
				else if (data.Type == (int)pathData.type.harmonic)
					heading = FollowHarmonic(data, pos, velocity);
				else if (data.Type == (int)pathData.type.sine)
					heading = FollowSine(data, pos, velocity);
			}

			currentAngle = Utils.adjustAngleToTargetByAmount(currentAngle, heading, angleThreshold);
			entity.velocity.X = (float)(Math.Cos(currentAngle) * velocity);
			entity.velocity.Y = (float)(Math.Sin(currentAngle) * velocity);
		}

		#region Path kinds

		/// <summary>
		/// Positional: heads for each node in turn; after the last it loops to node 0 with Cycle,
		/// else ends and keeps its heading. Without nodes it flies along Dir.
		/// </summary>
		private double FollowNodes(Data.NodeData data, Vector2 pos, double velocity)
		{
			if (_complete)
				return currentAngle;

			if (_node >= data.Nodes.Length)
			{
				if (data.Cycle && data.Nodes.Length > 0)
					_node = 0;
				else
				{
					End();
					return currentAngle;
				}
			}

			if (Reached(pos, data.Nodes[_node], velocity))
			{
				_node++;
				OnNodeComplete();
				return currentAngle;
			}

			return AngleTo(pos, data.Nodes[_node]);
		}

		/// <summary>
		/// Line: flies along Dir until its centre passes EY (EX when Dir is left or right), then
		/// ends. With Cycle it flies back to the start line and out again, forever.
		/// </summary>
		private double FollowLine(Data.PathData data, Vector2 pos)
		{
			string endName = _dir.Y != 0 ? "EY" : "EX";
			double end = data.Get(endName, double.NaN);
			double startAlong = Vector2.Dot(_start, _dir);
			double along = Vector2.Dot(pos, _dir);

			if (double.IsNaN(end))
				return _dirAngle;

			// end as a distance along Dir; EY times the y part of Dir (+1 or -1)
			double endAlong = end * (_dir.Y != 0 ? _dir.Y : _dir.X);
			bool passed = _back ? along <= startAlong : along >= endAlong;

			if (passed)
			{
				OnNodeComplete();
				if (data.Cycle)
					_back = !_back;
				else
				{
					End();
					return _dirAngle;
				}
			}

			return _back ? AngleTo(_dir, Vector2.Zero) : _dirAngle;
		}

		/// <summary>
		/// Sine: weaves across Dir with amplitude A px, one wave every F px travelled along Dir,
		/// starting at phase P (radians), through the start point. Ends after RT waves unless it
		/// has Cycle or RT is 0. Steers for the point on the curve an eighth of a wave ahead.
		/// </summary>
		private double FollowSine(Data.PathData data, Vector2 pos, double velocity)
		{
			double a = data.Get("A", 0), f = data.Get("F", 0), p = data.Get("P", 0), rt = data.Get("RT", 0);
			double along = Vector2.Dot(pos - _start, _dir);

			if (f <= 0)
				return _dirAngle;

			while (along >= (_node + 1) * f && !_complete)
			{
				_node++;
				OnNodeComplete();
				if (!data.Cycle && rt > 0 && _node >= rt)
				{
					End();
					return _dirAngle;
				}
			}

			double ahead = along + Math.Max(f / 8, velocity);
			double offset = a * (Math.Sin(2 * Math.PI * ahead / f + p) - Math.Sin(p));
			Vector2 across = new Vector2(-_dir.Y, _dir.X);
			Vector2 point = _start + _dir * (float)ahead + across * (float)offset;
			return AngleTo(pos, point);
		}

		/// <summary>
		/// Harmonic (space invader): a step along Dir of TMin..TMax px, then a sweep across Dir of
		/// SMin..S px, sides taking turns, never nearer than Pad px to the screen edges; and again,
		/// until it leaves. Each leg reached raises NodeComplete.
		/// </summary>
		private double FollowHarmonic(Data.PathData data, Vector2 pos, double velocity)
		{
			if (Reached(pos, _target, velocity))
			{
				_node++;
				OnNodeComplete();

				if (_node % 2 == 1)
				{
					// sweep: turn back when there is no room left on this side
					double pad = data.Get("Pad", 0);
					double across = Across(_target);
					double length = Range("SMin", "S");
					double to = Clamp(across + _side * length, pad, AcrossSize() - pad);
					if (to == across)
					{
						_side = -_side;
						to = Clamp(across + _side * length, pad, AcrossSize() - pad);
					}
					_side = -_side;
					_target = SetAcross(_target, (float)to);
				}
				else
				{
					// step along Dir
					_target += _dir * (float)Range("TMin", "TMax");
				}
			}

			return AngleTo(pos, _target);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Unit vector of a pathData.dir constant; none (0) and unknown values head down.
		/// </summary>
		private static Vector2 DirVector(int dir)
		{
			switch (dir)
			{
				case (int)pathData.dir.up:
					return new Vector2(0, -1);
				case (int)pathData.dir.left:
					return new Vector2(-1, 0);
				case (int)pathData.dir.right:
					return new Vector2(1, 0);
				default:
					return new Vector2(0, 1);
			}
		}

		private static double AngleTo(Vector2 from, Vector2 to)
		{
			return Math.Atan2(to.Y - from.Y, to.X - from.X);
		}

		/// <summary>
		/// A point counts as reached within one step, or within the turning radius (speed over
		/// turn rate), since a point that close could otherwise be circled for ever.
		/// </summary>
		private bool Reached(Vector2 pos, Vector2 point, double velocity)
		{
			double radius = angleThreshold > 0 ? velocity / angleThreshold : 0;
			return Vector2.Distance(pos, point) <= Math.Max(Math.Max(velocity, radius), 1);
		}

		// random value between two properties of the path data
		private double Range(string min, string max)
		{
			Data.PathData data = (Data.PathData)_data;
			double lo = data.Get(min, 0);
			double hi = data.Get(max, lo);
			return lo + (hi - lo) * Utils.random.NextDouble();
		}

		// across Dir means x for up/down, y for left/right
		private float Across(Vector2 v)
		{
			return _dir.Y != 0 ? v.X : v.Y;
		}

		private Vector2 SetAcross(Vector2 v, float value)
		{
			return _dir.Y != 0 ? new Vector2(value, v.Y) : new Vector2(v.X, value);
		}

		private float AcrossSize()
		{
			return _dir.Y != 0 ? GameData.bufferWidth : GameData.bufferHeight;
		}

		private static double Clamp(double value, double min, double max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		private void End()
		{
			_complete = true;
			if (PathComplete != null)
				PathComplete(this, EventArgs.Empty);
		}

		private void OnNodeComplete()
		{
			if (NodeComplete != null)
				NodeComplete(this, EventArgs.Empty);
		}

		#endregion

		/// <summary>
		/// One path of a spawn's PathPool, read from its level data: NodeData for positional paths
		/// (Type 0), PathData for line, harmonic and sine. Shared by every enemy spawned from it, so
		/// it holds no movement state.
		/// </summary>
		public class Data
		{
			public int Type;		// a pathData.type constant
			public int Dir;			// a pathData.dir constant
			public bool Cycle;		// the path repeats instead of ending

			public Data()
			{
			}

			public Data(dataClasses.levelStructure.PathData data)
			{
				Type = data.Type;
				Dir = data.Dir;
				Cycle = data.Cycle;
			}

			/// <summary>
			/// Positional path: the screen points the entity's centre visits in order.
			/// </summary>
			public class NodeData : Data
			{
				public Vector2[] Nodes;

				public NodeData(dataClasses.levelStructure.PathData data)
					: base(data)
				{
					List<Vector2> nodes = new List<Vector2>();
					if (data.Nodes != null)
					{
						foreach (dataClasses.levelStructure.NodeElement node in data.Nodes)
							nodes.Add(new Vector2(node.X, node.Y));
					}
					Nodes = nodes.ToArray();
				}
			}

			/// <summary>
			/// Line, harmonic or sine path: its numeric Properties by name (EY; TMin, TMax, SMin, S,
			/// Pad; A, F, P, RT).
			/// </summary>
			public class PathData : Data
			{
				public Dictionary<string, double> Properties = new Dictionary<string, double>();

				public PathData(dataClasses.levelStructure.PathData data)
					: base(data)
				{
					if (data.Properties == null)
						return;

					double value;
					foreach (dataClasses.levelStructure.Property property in data.Properties)
					{
						if (property.Name != null && double.TryParse(property.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
							Properties[property.Name] = value;
					}
				}

				/// <summary>
				/// The named property, or fallback when the data leaves it out.
				/// </summary>
				public double Get(string name, double fallback)
				{
					double value;
					return Properties.TryGetValue(name, out value) ? value : fallback;
				}
			}
		}
	}
}
