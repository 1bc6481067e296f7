/*
 * Lays out FocusElement controls on a fixed rows-by-columns grid and moves one focus index across
 * it from directional keys or gamepad hat input. Each update clears every element's focus and
 * applies navigation. It then skips empty, hidden or disabled cells, focuses the element at the
 * index, and reports that element as Selected if it was activated. Input comes from one player's
 * input object, with keys looked up by name through reflection, or from any player, depending on
 * CurrentControlMode. AddElementToIndex places the elements and links each one back to this group.
 */
using System;
using System.Linq;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Reflection;

namespace DaldeRio.engineCore.ui
{
    public class FocusGroup
    {
        public enum FocusOrientation
        {
            VERT,
            HORIZ
        }
        
        public enum ControlMode
        {
            PRIMARY_ONLY,
            ANY,
            SPECIFIED
        }

        /// <summary>
        /// PRIMARY_ONLY and SPECIFIED both read from Input; ANY bypasses it and asks every player
        /// at once.
        /// </summary>
        public ControlMode CurrentControlMode = ControlMode.PRIMARY_ONLY;
        /// <summary>
        /// Read only in SPECIFIED mode; when it is null, Input falls back to the primary player.
        /// </summary>
        public PlayerInput SpecifiedController;

        /// <summary>
        /// Gets/Sets whether or not this group is enabled 
        /// Disabling this group will prevent the group from responding user input as 
        /// well as preventing it from rendering the elements contained in this group
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Gets/Sets whether or not to Loop the focus when checking for the next valid element
        ///  ex. (LoopFocus = true) Index of 0 is the first element in the group &
        ///             (index on last element) + 1 == index of 0 (aka FIRST ELEMENT) in the group
        /// </summary>
        public bool LoopFocus
        {
            get { return _loopFocus; }
            set { _loopFocus = value; }
        }

        private bool _enabled = true;
        private bool _loopFocus = true;
        /// <summary>
        /// Compared against FocusOrientation values in update, where it picks the axis for the
        /// fallback search.
        /// </summary>
        private Enum _gOrient = FocusOrientation.HORIZ;

        /// <summary>
        /// Gets the PlayerInput device being used to Navigate this Focus Group
        /// If this group's CurrentControlMode is primary_only, Input defaults to GameInput.PrimaryInput
        /// If this group's CurrentControlMode is specified, Input will check SpecifiedController & default to GameInput.PrimaryInput if null
        /// </summary>
        public PlayerInput Input
        {
            get
            {
                if (CurrentControlMode.Equals(ControlMode.SPECIFIED) && SpecifiedController != null)
                {
                    return SpecifiedController;
                }
                return GameInput.PrimaryInput;
            }
        }

        /// <summary>
        /// Row and column of a cell under the mouse that is not Selectable, reset to -1,-1 at the
        /// start of each update.
        /// </summary>
        private Point _mIndex = new Point(-1, -1);
        /// <summary>
        /// Current focus position with X as the column and Y as the row; the grid itself is indexed
        /// [row, column].
        /// </summary>
        private Point _index = new Point(0, 0);
        /// <summary>
        /// Grid size with X as columns and Y as rows; the one-argument constructor leaves X at 1.
        /// </summary>
        private Point _dim = new Point(1, 1);
        #region element selection

        private FocusElement[,] _elementArray;

        /// <summary>
        /// Cleared at the start of every update and set again only when the focused element reports
        /// Selected, so it holds a value only on those ticks.
        /// </summary>
        private FocusElement _selected;
        /// <summary>
        /// Gets the currently selected item on THIS update tick
        /// </summary>
        public FocusElement Selected
        {
            get { return _selected; }
        }

        private FocusElement _lastSelected;
        /// <summary>
        /// Gets the currently selected item on LAST update tick
        /// </summary>
        public FocusElement LastSelected
        {
            get { return _lastSelected; }
        }


        /// <summary>
        /// propperty to Get/Set the Current focus index in the 2D element array.
        /// inputting a focus element designates which index an element is located. 
        /// </summary>
        public FocusElement CurrentFocus
        {
            // Returns null when the cell at the index is empty.
            get { return _elementArray[_index.Y, _index.X]; }
            set
            {
                // Scans the whole grid. The matching element gets focus only if it is visible and
                // enabled; otherwise the index stays put and every element, the match included,
                // loses focus. Because update rebuilds focus from the index, the index change is
                // what lasts.
                for(_x = 0; _x < _dim.X; ++_x)
                {
                    for(_y = 0; _y < _dim.Y; ++_y)
                    {
                        if(_elementArray[_y,_x] != null && _elementArray[_y,_x] == value && _elementArray[_y, _x].Visible && _elementArray[_y, _x].Enabled)
                        {
                            _index.Y = (int)_y;
                            _index.X = (int)_x;

                            _elementArray[_y,_x].Focus = true;
                        }
                        else if (_elementArray[_y, _x] != null)
                        {
                            _elementArray[_y, _x].Focus = false;
                        }
                    }
                }
            }
        }

        #endregion

        #region constructors

        public FocusGroup(uint yDim)
        {
            // Single-column grid; _dim.X keeps its initial value of 1.
            _dim.Y = (int)yDim;
            _elementArray = new FocusElement[yDim, 1];
        }

        public FocusGroup(uint yDim, uint xDim)
        {
            _dim.Y = (int)yDim;
            _dim.X = (int)xDim;
            _elementArray = new FocusElement[yDim, xDim];
        }

        #endregion

        #region Propperties

        /// <summary>
        /// propperty to Get/Set orientation. 
        /// FocusOrientation.HORIZ = Moving Left/Right Toggles Focus
        /// FocusOrientation.VERT = Moving Up/Down Toggles Focus
        /// </summary>
        public Enum GroupOrientation
        {
            get { return _gOrient; }
            set { _gOrient = value; }
        }
        #endregion

        #region methods

        #region public

        /// <summary>
        /// Specify the index in which a FocusElement is located for this group
        /// </summary>
        /// <param name="element"></param>
        /// <param name="yIndex"></param>
        /// <param name="xIndex"></param>
        public void AddElementToIndex(FocusElement element, uint yIndex, uint xIndex = 0)
        {
            // Overwrites whatever element the cell already held; an index outside the grid throws.
            _elementArray[yIndex, xIndex] = element;
            element.Group = this;
        }

        /// <summary>
        /// Gets the index of the specified Focus element 
        /// </summary>
        /// <param name="element"></param>
        /// <returns>[Y, X] of the element it is located at</returns>
        public int[] GetIndex(FocusElement element)
        {
            int x = 0;
            int y = 0;
            
            // Row-major search, so an element placed in several cells is reported at its first row
            // and then its first column.
            for(y = 0; y < _elementArray.GetLength(0); ++y)
            {
                for(x = 0; x < _elementArray.GetLength(1); ++x)
                {
                    if (_elementArray[y, x] == element)
                    {
                        return new int[] { y,x };
                    }
                }
            }

            // When the element isn't found the result is the one-item array {-1}, not a [Y, X]
            // pair, so check Length before reading index 1.
            return new int[] {-1};
        }

        /// <summary>
        /// Gets the focus element at the provided index
        /// </summary>
        /// <param name="y"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public FocusElement GetElement(uint y, uint x = 0)
        {
            // Throws for an index outside the grid; returns null for an empty cell.
            return _elementArray[y, x];
        }

        /// <summary>
        /// Resets index to 0,0
        /// </summary>
        public void ResetSelected()
        {
            // Moves only the index; the focus flags follow on the next update.
            _index.X = 0;
            _index.Y = 0;
        }
        #endregion
        /// <summary>
        /// Loop counters kept as fields and shared by CurrentFocus and update.
        /// </summary>
        uint _x;
        uint _y;
        uint _attempts;

        /// <summary>
        /// Updates this Focus group
        /// Modifies the focus if input is detected, and updates mouse focus based off of user mouse position
        /// </summary>
        public void update()
        {
            // Last tick's selection moves to LastSelected even when the group is disabled or
            // empty, so such a group reports nothing as Selected.
            _lastSelected = _selected;
            _selected = null;
            if (!_enabled || _elementArray.Length == 0)
            {
                return;
            }

            _mIndex.X = -1;
            _mIndex.Y = -1;
            // Every focus flag is cleared here, and only the element at the final index gets focus
            // back below.
            for (_x = 0; _x < _dim.X; ++_x)
            {
                for (_y = 0; _y < _dim.Y; ++_y)
                {
                    if (_elementArray[_y, _x] != null)
                    {
                        _elementArray[_y, _x].Focus = false;
                        // When several such cells exist, the last one in scan order wins (columns
                        // outer, rows inner).
                        if (_elementArray[_y, _x].MouseFocus && !_elementArray[_y, _x].Selectable)
                        {
                            _mIndex.X = (int)_x;
                            _mIndex.Y = (int)_y;
                        }
                        
                    }
                }
            }
            _attempts = 0;

            // Navigation runs at least once and repeats while the index sits on an unusable cell,
            // with at most one try per grid cell. The pressed state doesn't change within a tick,
            // so each retry moves one more cell the same way and jumps over gaps.
            do
            {
                if (_attempts >= _elementArray.Length)
                {
                    break;
                }
                ++_attempts;
                
                CheckKey();
            }
            while (!CheckElement(_index.Y, _index.X));

            _attempts = 0;
            // If the index is still on an unusable cell (for example no key was pressed and the
            // current element became hidden), it steps forward along the orientation and wraps at
            // the edge. It searches only the current row for HORIZ or the current column for VERT,
            // up to the attempt limit.
            while(!CheckElement(_index.Y, _index.X))
            {
                if(_attempts >= _elementArray.Length)
                {
                    break;
                }
                ++_attempts;
                if(GroupOrientation.Equals(FocusOrientation.HORIZ))
                {
                    IncrementIndex_X(1);
                }
                else
                {
                    IncrementIndex_Y(1);
                }
            }
        

            // The search can fail and leave the index on an empty cell, hence the null check.
            if (_elementArray[_index.Y, _index.X] != null)
            {
                _elementArray[_index.Y, _index.X].Focus = true;
                if (_elementArray[_index.Y, _index.X].Selected)
                {
                    _selected = _elementArray[_index.Y, _index.X];   
                }
            }
        }

        /// <summary>
        /// Checks if the given element is intersecting the mouse pointer
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool hasMouseFocus(FocusElement element)
        {
            // Tests the mouse position against the element's shape placed at the element's own
            // position.
            if (element.collidePoint(element.X, element.Y, GameInput.mouseX, GameInput.mouseY)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the user input for valid navigation
        /// </summary>
        private void CheckKey()
        {
            // Keyboard arrows and hat directions map to the same moves. Directions are applied in
            // the order down, up, right, left, so pressing opposite directions on one tick can
            // cancel out.
            if (InputPressed(GameInput.Key.Down) || InputPressed(GameInput.Key.HatDown)) {

                if (AllowDown())
                {
                    IncrementIndex_Y(1);
                }
            }
            if (InputPressed(GameInput.Key.Up) || InputPressed(GameInput.Key.HatUp)) {

                if (AllowUp())
                {
                    IncrementIndex_Y(-1);
                }
            }
            if (InputPressed(GameInput.Key.Right) || InputPressed(GameInput.Key.HatRight)) {

                if (AllowRight())
                {
                    IncrementIndex_X(1);
                }
            }
            if (InputPressed(GameInput.Key.Left) || InputPressed(GameInput.Key.HatLeft)) {

                if (AllowLeft())
                {
                    IncrementIndex_X(-1);
                }
            }

            if(_index.X < 0)
            {
                _index.X = 0;
            }

            if(_index.Y < 0)
            {
                _index.Y = 0;
            }
        }

        #region ScrollChecks
        /// <summary>
        /// Valid move down if
        /// Looping is true
        /// OR current index is not on last row && Next index down is not null
        /// </summary>
        /// <returns></returns>
        protected bool AllowDown()
        {
            // With looping on every move is allowed, and IncrementIndex_Y wraps around the edge.
            if (LoopFocus)
            {
                return true;
            }
            // With looping off, down is allowed only into a usable cell on the next row. Example
            // with 3 rows: from row 2, 2 < 2 fails, so focus stops there.
            return (_index.Y < _dim.Y - 1 && CheckElement(_index.Y + 1, _index.X));
        }

        /// <summary>
        /// Valid move up if
        /// Looping is true
        /// OR current index is not on first row && Next index up is not null
        /// </summary>
        /// <returns></returns>
        protected bool AllowUp()
        {
            if (LoopFocus)
            {
                return true;
            }
            return (_index.Y > 0 && CheckElement(_index.Y - 1, _index.X));
        }

        /// <summary>
        /// Valid move right if
        /// Looping is true
        /// OR current index is not on last col && Next index rightt is not null
        /// </summary>
        /// <returns></returns>
        protected bool AllowRight()
        {
            if (LoopFocus)
            {
                return true;
            }
            return (_index.X < _dim.X - 1 && CheckElement(_index.Y, _index.X + 1));
        }

        /// <summary>
        /// Valid move left if
        /// Looping is true
        /// OR current index is not on first col && Next index left is not null
        /// </summary>
        /// <returns></returns>
        protected bool AllowLeft()
        {
            if (LoopFocus)
            {
                return true;
            }
            return (_index.X > 0 && CheckElement(_index.Y, _index.X - 1));
        }

        /// <summary>
        /// A cell is usable when it is present, visible and enabled; an index outside the grid
        /// throws instead of returning false.
        /// </summary>
        protected bool CheckElement(int y, int x)
        {
            if(_elementArray[y,x] == null || !_elementArray[y,x].Visible || !_elementArray[y,x].Enabled)
            {
                return false;
            }
            return true;
        }


        #endregion


        /// <summary>
        /// Increments the index in the x-axis
        /// Loops index if going beyond dimmensional length
        /// </summary>
        /// <param name="x"></param>
        public bool IncrementIndex_X(int x)
        {
            _index.X += FP.sign(x);
            // Wraps at either edge and returns true when it does. Example with 4 columns: moving
            // right from column 3 lands on 0, and moving left from 0 lands on 3.
            if(_index.X > _dim.X - 1)
            {
                _index.X = 0;
                return true;
            }
            else if (_index.X < 0)
            {
                _index.X = _dim.X - 1;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Increments the index in the y-axis
        /// Loops index if going beyond dimmensional length
        /// </summary>
        /// <param name="y"></param>
        public bool IncrementIndex_Y(int y)
        {
            _index.Y += FP.sign(y);
            // Same wrap on rows, returning true when the index crossed an edge.
            if (_index.Y > _dim.Y - 1)
            {
                _index.Y = 0;
                return true;
            }
            else if(_index.Y < 0)
            {
                _index.Y = _dim.Y - 1;
                return true;
            }
            return false;
        }
        #endregion


        #region piped input
        public bool InputPressed(GameInput.Key key)
        {
            // In PRIMARY_ONLY and SPECIFIED modes the key's name is looked up as a public field on
            // the input object's runtime type. A missing field or a null value reads as not
            // pressed, and a field of another type fails the Keystroke cast and throws.
            if(!CurrentControlMode.Equals(ControlMode.ANY))
            {
                FieldInfo fi = Input.GetType().GetField(key.ToString());
                if(fi == null)
                {
                    return false;
                }
                Keystroke keypress = (Keystroke)fi.GetValue(Input);
                if(keypress == null)
                {
                    return false;
                }
                return keypress.pressed;
            }

            // ANY mode hands the key straight to GameInput for all players, without reflection.
            return GameInput.anyPlayerPressed(key);
        }

        public bool InputCheck(GameInput.Key key)
        {
            // Same reflective lookup as InputPressed, but returns the keystroke's check state
            // instead of pressed.
            if (!CurrentControlMode.Equals(ControlMode.ANY))
            {
                FieldInfo fi = Input.GetType().GetField(key.ToString());
                if (fi == null)
                {
                    return false;
                }
                Keystroke keypress = (Keystroke)fi.GetValue(Input);
                if (keypress == null)
                {
                    return false;
                }
                return keypress.check;
            }

            return GameInput.anyPlayerCheck(key);
        }

        /// <summary>
        /// Gets/Sets whether or not input should be recorded.
        /// </summary>
        public bool InputLogKeys
        {
            get
            {
                // Reads or writes the log setting of whichever source the current control mode
                // selects, so switching modes switches which setting this property affects.
                if(!CurrentControlMode.Equals(ControlMode.ANY))
                {
                    return Input.keyLog.LogKeys;
                }
                return GameInput.anyPlayerLogKeys;
            }
            set
            {
                if (!CurrentControlMode.Equals(ControlMode.ANY))
                {
                    Input.keyLog.LogKeys = value;
                }
                else
                {
                    GameInput.anyPlayerLogKeys = value;
                }
            }
        }

        /// <summary>
        /// Checks for the last used input click recorded to determine if input was made in a pattern. 
        /// </summary>
        /// <param name="keys">Input pattern to check</param>
        /// <returns>True if pattern is valid</returns>
        public bool InputLogged(GameInput.Key[] keys)
        {
            // Checks the pattern against the same source whose logging InputLogKeys controls.
            if (!CurrentControlMode.Equals(ControlMode.ANY))
            {
                return Input.keyLog.checkLog(keys);
            }

            return GameInput.anyPlayerCheckLog(keys);
        }
        #endregion
    }
}
