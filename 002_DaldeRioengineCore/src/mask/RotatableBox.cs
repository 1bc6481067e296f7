/*
 * Provides a collision mask for a rectangle that can be rotated about an origin point. The four
 * corners are kept relative to the origin. Whenever size, origin or rotation changes, the corners
 * are rotated into translatedPoints, and the axis-aligned bounds (RotLeft..RotBottom) and two edge
 * normals are rebuilt. Collision with a plain mask, a Hitbox or another RotatableBox uses the
 * separating axis test: both shapes' corners are offset by their parents' positions (and a box's
 * own X and Y) and projected onto each shape's axes, and any axis with no overlap proves there is
 * no contact.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DaldeRio.engineCore.mask
{
    public class RotatableBox : Mask
    {
        /// <summary>
        /// Offset from the parent's position, added to the bounds and to the corners in the
        /// separating axis test; changing X or Y leaves the bounds as they are until the next
        /// size, origin or rotation change.
        /// </summary>
        public int X;
        public int Y;
        public Vector2 Origin { get { return _Origin; } set { _Origin = value; createPoints(); }}
        public int Width { get { return _Width; } set { _Width = value; createPoints(); }}
        public int Height { get { return _Height; } set { _Height = value; createPoints(); }}
        public float RotLeft { get; protected set; }
        public float RotTop { get; protected set; }
        public float RotRight { get; protected set; }
        public float RotBottom { get; protected set; }

        private Vector2 _Origin = Vector2.Zero;
        private int _Width;
        private int _Height;
        /// <summary>
        /// NaN never equals anything, so the constructor's first Rotation assignment always gets
        /// past the equality check and runs translateMask, even for angle 0.
        /// </summary>
        private float _Rotation = float.NaN;
        public float Rotation { 
            get { return _Rotation; } 
            set { 
                // Assigning the same angle again skips the recomputation.
                if(_Rotation == value)
                {
                    return;
                }
                _Rotation = value;
                translateMask();
            }
        }
        public Vector2[] translatedPoints { get; protected set; }
        /// <summary>
        /// Unit normals of two adjacent edges; a rectangle needs only two because opposite edges
        /// are parallel.
        /// </summary>
        public Vector2[] axes { get; protected set; }

        private Vector2[] points = new Vector2[4];
        /// <summary>
        /// Axes of an unrotated rectangle, used for shapes that don't supply their own.
        /// </summary>
        private static Vector2[] DEFAULT_AXES = { new Vector2(1,0), new Vector2(0,1)};

        public RotatableBox(int width, int height, int x=0, int y=0, float angle=0)
        {

            translatedPoints = new Vector2[4];
            X = x;
            Y = y;
            _Width = width;
            _Height = height;
            // Corners are built without translating because the Rotation assignment just below
            // fills translatedPoints and axes.
            createPoints(false);
            Rotation = angle;

            collideDelegate<Mask> testMask = collideMask;
            collideDelegate<Hitbox> testHitbox = collideHitbox;
            collideDelegate<RotatableBox> testBox = collideRotatableBox;

            // Each handler is added only if _check has no entry for its type yet.
            if(!_check.ContainsKey(typeof(Mask)))
            {
                _check.Add(typeof(Mask), testMask);
            }
            if (!_check.ContainsKey(typeof(Hitbox)))
            {
                _check.Add(typeof(Hitbox), testHitbox);
            }
            if (!_check.ContainsKey(typeof(RotatableBox)))
            {
                _check.Add(typeof(RotatableBox), testBox);
            }
           
        }

      
        private void createPoints(bool updateTranslate=true)
        {
            // Corners relative to the origin in the order top-left, top-right, bottom-left,
            // bottom-right; getAxes relies on 0-1 and 0-2 being adjacent edges. Example: a 10x4
            // box with origin (5,2) gives (-5,-2), (5,-2), (-5,2), (5,2).
            points[0] = new Vector2(0-Origin.X, 0-Origin.Y);
            points[1] = new Vector2(_Width - Origin.X, 0 - Origin.Y);
            points[2] = new Vector2(0 - Origin.X, _Height - Origin.Y);
            points[3] = new Vector2(_Width - Origin.X, _Height - Origin.Y);

            if(updateTranslate)
            {
                translateMask();
            }
        }

        private void translateMask()
        {
            // Rotates about the Z axis by _Rotation in radians, pivoting on the origin because the
            // corners are relative to it.
            Matrix rotMatrix = Matrix.CreateRotationZ(_Rotation);
            Vector2.Transform(points, ref rotMatrix, translatedPoints);
            // Bounds start from the first corner truncated to int, then widen to the minimum and
            // maximum over all four corners.
            RotLeft = RotRight = (int)translatedPoints[0].X;
            RotTop = RotBottom = (int)translatedPoints[0].Y;
            foreach(Vector2 point in translatedPoints)
            {
                RotLeft = RotLeft < point.X ? RotLeft : point.X;
                RotTop = RotTop < point.Y ? RotTop : point.Y;
                RotRight = RotRight > point.X ? RotRight : point.X;
                RotBottom = RotBottom > point.Y ? RotBottom : point.Y;
                
            }

            // Shifted by X and Y, so the bounds are in the mask's offset space, not world space;
            // collideHitbox adds the parent's position to them.
            RotLeft += X;
            RotRight += X;
            RotTop += Y;
            RotBottom += Y;

            axes = getAxes(translatedPoints);
        }

        protected override bool collideMask(Mask other)
        {
            // The other mask is treated as an axis-aligned rectangle the size of its parent,
            // anchored at the parent's position, and tested on the default axes.
            Vector2[] otherPoints = { new Vector2(0,0), new Vector2(other.parent.Width,0), new Vector2(0,other.parent.Height), new Vector2(other.parent.Width, other.parent.Height)};

            return separatingAxisCollision(other, otherPoints);
        }

        protected virtual bool collideHitbox(Hitbox other)
        {

            // Quick axis-aligned rejection that compares this box's bounds with the hitbox
            // rectangle, both offset by their parents; the exact corners are tested only when
            // these overlap.
            if(parent.X+RotRight > other.parent.X+other._x && parent.Y+RotBottom > other.parent.Y+other._y && parent.X+RotLeft < other.parent.X+other._x+other._width && parent.Y+RotTop <other.parent.Y+other._y+other._height)
            {
                //Create all the points for the hitbox, then run the separating axis check against them

                Vector2[] otherPoints = { new Vector2(other._x, other._y), new Vector2(other._x+other._width, other._y), new Vector2(other._x, other._y+other._height), new Vector2(other._x+other._width, other._y+other._height) };

                return separatingAxisCollision(other, otherPoints);
            }
            return false;
        }

        protected virtual bool collideRotatableBox(RotatableBox other)
        {
            // Each box supplies its own rotated corners, shifted by its offset, and axes, giving
            // the four axes needed for two rectangles.
            return separatingAxisCollision(other, other.translatedPoints.Select(p => new Vector2(p.X + other.X, p.Y + other.Y)).ToArray(), other.axes);
        }

        private bool separatingAxisCollision(Mask other, Vector2[] otherPoints, Vector2[] otherAxes=null)
        {
            if(otherAxes == null)
            {
                otherAxes = DEFAULT_AXES;
            }
            //One big collision combine all other collision types into a single collision check
            Vector2[] pointsA = new Vector2[translatedPoints.Length];
            Vector2[] pointsB = new Vector2[otherPoints.Length];

            //apply x,y offset to any relevent points being used for collision detection between these specific objects
            int i = translatedPoints.Length;
            while((--i)>=0)
            {
                // Corners move to world space by the offset and the parent's position.
                pointsA[i] = new Vector2(translatedPoints[i].X + X + parent.X, translatedPoints[i].Y + Y + parent.Y);
            }
            i = otherPoints.Length;
            while((--i)>=0)
            {
                pointsB[i] = new Vector2(otherPoints[i].X + other.parent.X, otherPoints[i].Y + other.parent.Y);
            }

            //Project and check for overlaps
            Projection projectionA;
            Projection projectionB;

            //Check perpendiculars
            foreach(Vector2 testAxis in axes)
            {
                projectionA = getProjection(testAxis, pointsA);
                projectionB = getProjection(testAxis, pointsB);
                // A single axis without overlap is enough to rule out contact, so the test returns
                // as soon as it finds one.
                if(!projectionA.overlap(projectionB))
                {
                    return false;
                }
            }
            foreach (Vector2 testAxis in otherAxes)
            {
                projectionA = getProjection(testAxis, pointsA);
                projectionB = getProjection(testAxis, pointsB);
                if (!projectionA.overlap(projectionB))
                {
                    return false;
                }
            }

            return true;
        }

        private Vector2[] getAxes(Vector2[] testPoints)
        {
            //Gets each perpendicular to two vectors from the same point
            Vector2[] axes = new Vector2[2];

            // Perpendiculars of the edges from corner 1 to corner 0 and from corner 0 to corner 2,
            // each normalized to unit length.
            axes[0] = perp(testPoints[0]-testPoints[1]);
            axes[0].Normalize();

            axes[1] = perp(testPoints[2] - testPoints[0]);
            axes[1].Normalize();

            return axes;

        }

        private Vector2 perp(Vector2 edge)
        {
            return new Vector2(-edge.Y, edge.X);
        }
     
        private Projection getProjection(Vector2 axis, Vector2[] corners)
        {
            // A projection is the minimum and maximum dot product of all points with the axis.
            // Example: points (0,0) and (3,4) on axis (1,0) give 0..3.
            float min = Vector2.Dot(axis, corners[0]);
            float max = min;
            int i;
            float dotProduct;

            for(i = 1; i <corners.Length; ++i)
            {
                dotProduct = Vector2.Dot(axis, corners[i]);
                if(dotProduct < min)
                {
                    min = dotProduct;
                }
                else if(dotProduct > max)
                {
                    max = dotProduct;
                }
            }

            return new Projection(min, max);
        }

    }

    class Projection
    {
        private float min;
        private float max;

        public Projection(float _min, float _max)
        {
            min = _min;
            max = _max;
        }
        
        public bool overlap(Projection other)
        {
            // Strict comparisons, so ranges that only meet at an end, like 0..3 and 3..5, don't
            // overlap, and shapes that merely touch along an edge don't collide.
            return (max > other.min && min < other.max);
        }

    }
}
