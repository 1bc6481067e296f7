/*
 * Reads text labels attached to enum members through the StringValue attribute, and converts
 * between pixel and tile coordinates using GameData's tile size.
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
	public class UnitConverter {
		public static Point pixelToTilePoint(Point input) {
			// Floor rather than integer truncation keeps negative pixels in the correct tile: with
			// tileWidth 32, X 33 maps to tile 1 and X -1 to tile -1, not 0.
			return new Point {
				X = ( int )Math.Floor(( float )input.X / GameData.tileWidth),
				Y = ( int )Math.Floor(( float )input.Y / GameData.tileHeight)
			};
		}
		public static Point tilePointToPixel(Point input) {
			// Gives the top-left pixel of the tile, so it undoes pixelToTilePoint only up to the
			// offset within a tile.
			return new Point {
				X = ( int )input.X * (int)GameData.tileWidth,
				Y = ( int )input.Y * (int)GameData.tileHeight
			};
		}
	}
}
