/*
 * Keeps the game's persistent settings as public fields and reads or writes them by field name
 * through reflection, so a value can be stored or fetched under a string key. Set copies values
 * from another object by matching field names and parsing each value's text into this object's
 * field type. Get does the reverse: it fills an object supplied by EmptyData with each field's
 * text. Check reports whether another object has a non-null value for every field here, which
 * suits testing a loaded record before calling Set.
 */
using System;
using System.Linq;


namespace DaldeRio.engineCore.file
{
    [Serializable]
    public class SaveData
    {
        /// <summary>
        /// Every lookup uses GetFields or GetField, which see public fields only, so each setting
        /// must stay a public field of a type Set can parse: uint, int, float, bool or string.
        /// </summary>
        public bool NewGame = true;
        public string AchievementProgress = "";
        public float MusicVolume = 1.0f;
        public float SoundVolume = 1.0f;

        public override string ToString()
        {
            string values = "";
            System.Reflection.FieldInfo[] fields = GetType().GetFields();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                // Each field becomes "Name: value" followed by " | ", e.g. "NewGame: True |
                // MusicVolume: 1 | "; the three characters cut afterwards remove the final
                // separator.
                values += field.Name + ": " + field.GetValue(this) + " | ";
            }
            values = values.Substring(0, values.Length - 3);
            return values;
        }

        /// <summary>
        /// Sets a value in the save file
        /// If the data key is wrong it will print out a message to the console
        /// </summary>
        /// <param name="name">Key for the value, as string</param>
        /// <param name="value">The new value of the save data property</param>
        public bool SetProperty(string name, object value)
        {
            // GetField matches the exact name, case included, so "musicvolume" is not found and
            // false is returned with nothing changed.
            System.Reflection.FieldInfo info = GetType().GetField(name);
            if (info == null)
            {
                Console.WriteLine("Data Property " + name + " Not found!");
                return false;
            }

            // SetValue needs a value of the field's own type: MusicVolume takes a float, not a
            // double or a string.
            info.SetValue(this, value);

            return true;
        }

        /// <summary>
        /// Returns the value of a save file property, or null if it doesn't exist.
        /// </summary>
        public object GetProperty(string name)
        {
            System.Reflection.FieldInfo info = GetType().GetField(name);
            if (info == null)
            {
                Console.WriteLine("Data Property " + name + " Not found!");
                return null;
            }
            return info.GetValue(this);
        }

        /// <summary>
        /// Checks to see if all the properties in the other data object
        /// match the ones in this one
        /// </summary>
        public bool Check(object data)
        {
            System.Reflection.FieldInfo[] thisFields = GetType().GetFields();
            foreach (System.Reflection.FieldInfo field in thisFields)
            {
                // Returns false at the first field that is missing on the other object or null
                // there; extra fields on the other object are ignored.
                if (data.GetType().GetField(field.Name) == null)
                    return false;

                if (data.GetType().GetField(field.Name).GetValue(data) == null)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Sets all the fields in this save data object based off
        /// another save data object where the field names match
        /// </summary>
        public void Set(object data)
        {
            System.Reflection.FieldInfo[] thisFields = GetType().GetFields();
            foreach (System.Reflection.FieldInfo field in thisFields)
            {
                if (data.GetType().GetField(field.Name) == null)
                    throw new Exception("Property Missing! " + field.Name);

                // Every value goes through its text form and is parsed back, so the source fields
                // may be strings or any type whose text parses, e.g. "0.5" becomes 0.5f for
                // MusicVolume.
                string val = data.GetType().GetField(field.Name).GetValue(data).ToString();

                // Parsing never throws: unparsable numbers become 0 and GetBool gives false for
                // anything but "1" or "true" in any letter case. Fields of other types are left
                // unchanged.
                if (field.FieldType.Equals(typeof(uint)))
                    field.SetValue(this, GetUInt(val));

                else if (field.FieldType.Equals(typeof(int)))
                    field.SetValue(this, GetInt(val));

                else if (field.FieldType.Equals(typeof(float)))
                    field.SetValue(this, GetFloat(val));

                else if (field.FieldType.Equals(typeof(bool)))
                    field.SetValue(this, GetBool(val));

                else if (field.FieldType.Equals(typeof(string)))
                    field.SetValue(this, val);
            }
        }

        /// <summary>
        /// Gets an object of the same data type from an empty object,
        /// then sets the correct variables and returns it
        /// </summary>
        public object Get()
        {
            // Without an override of EmptyData there is no target object, and null is returned.
            object data = EmptyData();
            if (data == null)
                return data;

            System.Reflection.FieldInfo[] thisFields = GetType().GetFields();

            string val;

            foreach (System.Reflection.FieldInfo field in thisFields)
            {
                // Each field is written to the target as a string, e.g. MusicVolume 1.0f as "1". A
                // target lacking one of these names raises an exception, and fields copied before
                // that point keep their new values.
                val = field.GetValue(this).ToString();

                if (data.GetType().GetField(field.Name) != null)
                    data.GetType().GetField(field.Name).SetValue(data, val);

                else
                    throw new Exception("Property Mismatch! " + field.Name);

            }

            return data;
        }

        /// <summary>
        /// Returns null in this class, so Get only produces an object when a subclass supplies one
        /// here.
        /// </summary>
        protected virtual object EmptyData()
        {
            return null;
        }

        protected uint GetUInt(string input)
        {
            uint val;
            // The TryParse result is ignored; on failure the out value is 0, so "abc" or "-5" both
            // give 0.
            uint.TryParse(input, out val);

            return val;
        }

        protected int GetInt(string input)
        {
            int val;
            int.TryParse(input, out val);

            return val;
        }

        protected float GetFloat(string input)
        {
            float val;
            float.TryParse(input, out val);

            return val;
        }

        protected bool GetBool(string input)
        {
            input = input.ToLower();
            if (input == "1" || input == "true")
                return true;
            return false;
        }
    }
}
