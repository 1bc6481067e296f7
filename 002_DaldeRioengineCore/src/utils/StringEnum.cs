/*
 * Reads text labels attached to enum members through the StringValue attribute.
 */
using dataClasses;
using DaldeRio.engineCore.input;
using System;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;

namespace DaldeRio.engineCore.utils {
    public static class StringEnum {
        public class StringValue : Attribute {
            private string _value;

            public StringValue(string value) {
                _value = value;
            }

            public string Value {
                get { return _value; }
            }
        }

        public static string GetStringValue(this Enum value) {
            string output = null;
            Type type = value.GetType();
            // The attribute is read from the field that declares the enum member; a member without
            // StringValue gives null.
            System.Reflection.FieldInfo fi = type.GetField(value.ToString());
            StringValue[] attrs =
               fi.GetCustomAttributes(typeof(StringValue), false) as StringValue[];
            if (attrs.Length > 0) {
                output = attrs[0].Value;
            }
            return output;
        }
    }
}
