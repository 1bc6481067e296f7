/*
 * Wraps an AchievementInfo record and tracks whether the achievement has been earned under one of
 * three rules: a single trigger, a counter that must reach a target, or a set of IDs that must all
 * be triggered. The constructor parses the type string and parameters once. Trigger routes to the
 * matching rule, and every rule ends in CheckAward, which reports true only on the first award.
 * StateToString and StateFromString save and restore progress as a pipe-separated string, and
 * Reset clears it so the achievement must be earned again.
 */
using System;
using System.Linq;

namespace DaldeRio.engineCore.achievements
{
    public class Achievement
    {
        /// <summary>
        /// Ids, in the achievement_data table, of the awards the game triggers by name.
        /// </summary>
        public const uint NH_CLEAR_GAME = 0;
        public const uint NH_CLEAR_GAME_PLUS = 1;
        public const uint NH_FLAWLESS_GAME = 2;
        public const uint NH_PLAY_2P = 4;
        public const uint NH_PLAY_4P = 5;
        public const uint NH_USE_3_BOMBS = 6;
        public const uint NH_PLAY_NO_SHIELDS = 7;
        public const uint NH_BONUS_KILLS = 8;

        public string Name { get { return _data.Name; } }

        public string Type { get { return _data.Type; } }

        public string Description { get { return _data.Description; } }

        public uint PointValue { get { return _data.PointValue; } }

        public bool Secret { get { return _data.Secret; } }

        public bool Achieved { get { return _achieved; } }

        public uint CurrentCount { get { return _currentCount; } }

        public uint TargetCount { get { return _targetCount; } }

        /// <summary>
        /// Source record; the read-only properties above read straight through to it.
        /// </summary>
        private AchievementInfo _data;
        /// <summary>
        /// Parsed once from _data.Type; it decides which of _targetCount and _ids are in use.
        /// </summary>
        private AchievementType _type;
        private bool _achieved;
        private uint _currentCount;
        private uint _targetCount;
        /// <summary>
        /// Created only for TrackId achievements and left null otherwise, which Reset checks before
        /// looping.
        /// </summary>
        TrackableID[] _ids;

        public Achievement(AchievementInfo data)
        {
            _data = data;
            _type = GetTypeFromString(_data.Type);

            if(_type.Equals(AchievementType.Count))
            {
                // The first parameter is the target. If it doesn't parse, TryParse leaves
                // _targetCount at 0, and the first Trigger then awards at once because 0 < 0 fails
                // in UpdateCount.
                uint.TryParse(_data.Parameters[0], out _targetCount);
            }
            else if(_type.Equals(AchievementType.TrackId))
            {
                // Each parameter becomes one tracked ID, and every one must be triggered before
                // the award.
                _ids = new TrackableID[_data.Parameters.Length];
                for(int i=0; i<_data.Parameters.Length; ++i)
                {
                    _ids[i] = new TrackableID(_data.Parameters[i]);
                }
            }
        }

        ///<summary>
        ///Reset the state of the achievement, so the achievement must be retriggered in order to be earned.
        ///</summary>
        public void Reset()
        {
            _achieved = false;
            _currentCount = 0;

            if(_ids != null)
            {
                foreach(TrackableID id in _ids)
                {
                    id.Triggered = false;
                }
            }
        }

        /// <summary>
        /// Compares against the exact enum member names, case included; any other string, including
        /// null, becomes OneTime.
        /// </summary>
        private AchievementType GetTypeFromString(string input)
        {
            if(input == AchievementType.TrackId.ToString())
            {
                return AchievementType.TrackId;
            }
            else if(input == AchievementType.Count.ToString())
            {
                return AchievementType.Count;
            }
            return AchievementType.OneTime;
        }

        public string StateToString()
        {
            // Saved form: the achieved flag "1" or "0", then "|count" for Count (e.g. "0|3"), or
            // "|id-flag" pairs joined by commas for TrackId (e.g. "1|a-1,b-0"); OneTime stores
            // only the flag.
            string returnString = (_achieved ? 1 : 0).ToString();
            if(_type.Equals(AchievementType.Count))
            {
                returnString += '|' + _currentCount.ToString();
            }
            else if(_type.Equals(AchievementType.TrackId))
            {
                returnString += '|' + _ids[0].ID + '-' + (_ids[0].Triggered ? 1 : 0);
                for(int i = 1; i < _ids.Length; ++i)
                {
                    returnString += ',' + _ids[i].ID + '-' + (_ids[i].Triggered ? 1 : 0);
                }
            }

            return returnString;
        }

        public void StateFromString(string input)
        {
            // An empty string means no saved state, so current progress is left as it is.
            if (input == "")
            {
                return;
            }
            string[] split = input.Split('|');
            // Any first field other than "0" counts as achieved.
            _achieved = (split[0] == "0" ? false : true);

            if(_type.Equals(AchievementType.Count))
            {
                // A count that fails to parse resets _currentCount to 0.
                uint.TryParse(split[1], out _currentCount);
            }
            else if(_type.Equals(AchievementType.TrackId))
            {
                string[] idString = split[1].Split(',');
                string[] idSplit;
                TrackableID id;

                // Entries are matched to IDs by name. A saved ID that isn't tracked is skipped,
                // and a tracked ID that is absent from the string keeps its current flag.
                foreach(string idVal in idString)
                {
                    idSplit = idVal.Split('-');
                    id = GetId(idSplit[0]);
                    if (id != null)
                    {
                        id.Triggered = (idSplit[1] == "0" ? false : true);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by exact ID; returns null when nothing matches.
        /// </summary>
        private TrackableID GetId(string id="")
        {
            foreach(TrackableID trackableId in _ids)
            {
                if (trackableId.ID == id)
                {
                    return trackableId;
                }
            }
            return null;
        }
       
        /// <summary>
        /// Returns true only on the call that first awards the achievement. Calls that only make
        /// progress, and every call after the award, return false. Only TrackId achievements use
        /// the id argument.
        /// </summary>
        public bool Trigger(string id="")
        {
            switch(_type)
            {
                case AchievementType.Count:
                    return UpdateCount();
                case AchievementType.TrackId:
                    return RegisterId(id);
                default:
                    return CheckAward();
            }

        }

        private bool UpdateCount()
        {
            // The count is capped at the target, so extra triggers don't grow it. Example with
            // target 3: calls one and two return false, call three reaches 3 and awards, and a
            // fourth stays at 3 and gets false from CheckAward.
            if(_currentCount < _targetCount)
            {
                ++_currentCount;
            }
            if(_currentCount < _targetCount)
            {
                return false;
            }
            return CheckAward();
        }

        private bool RegisterId(string id)
        {
            // An empty id makes no progress and can't award, even when every ID is already
            // triggered.
            if(id == "")
            {
                return false;
            }

            int i = 0;
            // An unknown id changes nothing, but the completeness check below still runs.
            for(; i<_ids.Length; ++i)
            {
                if(_ids[i].ID == id)
                {
                    _ids[i].Triggered = true;
                    break;
                }
            }
            
            // Awards once every tracked ID has been triggered, in any order.
            for(i = 0; i < _ids.Length; ++i)
            {
                if(!_ids[i].Triggered)
                {
                    return false;
                }
            }
            return CheckAward();
        }
        
        /// <summary>
        /// _achieved becomes true only here, so a repeated award attempt changes nothing.
        /// </summary>
        private bool CheckAward()
        {
            if(_achieved)
            {
                return false;
            }
            _achieved = true;

            //This is the only point that should return true. All other locations should return false.
            return true;
        }

        public enum AchievementType
        {
            OneTime,
            TrackId,
            Count
        }
    }
}
