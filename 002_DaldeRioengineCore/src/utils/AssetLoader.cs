/*
 * Loads content through four content managers chosen by a ContentType, so each group can be
 * unloaded on its own, and a failed load returns the type's default instead of throwing. startUp
 * has to run before any load or unload, since it creates the UI, level and debug managers from the
 * main one. It also lists content files as names ready for Load and parses strings into an
 * Entity's public properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using System.IO;
using System.Reflection;
using System.Xml.Schema;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Content;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.objects;


namespace DaldeRio.engineCore.utils
{
    public class AssetLoader {

        static protected ContentManager DEBUG;
        static protected ContentManager CM;
        static protected ContentManager UICM;
        static protected SharedContentManager levelCM;

        public enum ContentType { Level, UI, Default, Debug}

        static public void startUp(ContentManager content)
        {
            Console.WriteLine("ASSETLOADER STARTUP");
            CM = content;
            // UI, level and debug managers share the main root and services but keep their own caches.
            UICM = new ContentManager(CM.ServiceProvider, CM.RootDirectory);
            levelCM = new SharedContentManager(CM.ServiceProvider, CM.RootDirectory);
            DEBUG = new ContentManager(CM.ServiceProvider, CM.RootDirectory);
        }
        static public void Initialize()
        {
            FontManager.Load();
        }
        /// <summary>
        /// Each sheet goes through a throwaway entity's useSpriteSheet, which loads its texture
        /// into the cache for that entity's content type. A sheet with the same Path and Key as the
        /// one before it is skipped.
        /// </summary>
        static public void Preload(SpriteSheet[] assetList)
        {
            Entity loader = new Entity();
            foreach(SpriteSheet spr in assetList)
            {
                loader.renderObject.useSpriteSheet(spr);
            }
            loader = null;
        }
        /// <summary>
        /// Default, and any value not listed, unloads the main manager. Unloading disposes that
        /// manager's assets, so holders have to load them again.
        /// </summary>
        static public void Unload(ContentType contentType)
        {
            switch (contentType)
            {
            case ContentType.Level:
                levelCM.Unload();
                break;


            case ContentType.UI:
                UICM.Unload();
                break;


            case ContentType.Debug:
                DEBUG.Unload();
                break;

            default:
                CM.Unload();
                break;
        }
        }

        /// <summary>
        /// Any exception from the manager, such as a missing asset, is caught. Callers get
        /// default(T), null for reference types, and Debug failures are not logged.
        /// </summary>
        static public T Load<T>(string input, ContentType contentType = ContentType.Default)
        {
            T asset;

            try
            {
                switch (contentType)
                {
                    case ContentType.Level:
                        asset = levelCM.Load<T>(input);
                        break;


                    case ContentType.UI:
                        asset = UICM.Load<T>(input);
                        break;


                    case ContentType.Debug:
                        asset = DEBUG.Load<T>(input);
                        break;

                    default:
                        asset = CM.Load<T>(input);
                        break;
                }
            }
            catch
            {
                if (!contentType.Equals(ContentType.Debug))
                    Console.WriteLine("Loader failed to load: {0}", input);
                return default(T);
            }

            return asset;
        }

        /// <summary>
        /// Tries dir as given, then under the content root, and returns an empty array if neither
        /// exists. Example: "Content/ui/menu.xnb" becomes "ui/menu".
        /// </summary>
        public static string[] GetContentDirFiles(string dir)
        {

            if (!Directory.Exists(dir))
            {
                dir = CM.RootDirectory + "/" + dir;
            }

            if (!Directory.Exists(dir))
            {
                return new string[] { };
            }

            string[] files = Directory.GetFiles(dir);

            for (int i = 0, len = files.Length; i < len; i++)
            {
                string str = files[i];

                // Extensions are cut at the first dot after the directory, so "a.b.xnb" becomes
                // "a"; the result can be passed to Load.
                if (str.IndexOf(".", dir.Length) >= 0)
                {
                    str = str.Remove(str.IndexOf(".", dir.Length));
                }

                if (str.Contains(CM.RootDirectory))
                {
                    // Removes everything up to the root and the following separator, e.g.
                    // "Content/ui/menu" becomes "ui/menu".
                    str = str.Remove(0, str.IndexOf(CM.RootDirectory) + CM.RootDirectory.Length+1);
                }

                str = str.Replace("\\", "/");

                files[i] = str;
            }

            return files;
        }

        /// <summary>
        /// type is a name for Type.GetType, and an unknown name does nothing. The value is
        /// converted with the invariant culture and set only when the property exists, is writable
        /// and has exactly that type. Example: "System.Int32" with "5" sets an int property to 5.
        /// </summary>
        private static void applyProperty(Entity target, string type, string prop, string value)
        {
            Type etype = Type.GetType(type);
            if (etype == null)
            {
                return;
            }

            PropertyInfo propInfo = target.getClass.GetProperty(prop);

            var val = Convert.ChangeType(value, etype, CultureInfo.InvariantCulture);
            if (propInfo == null || val == null || !propInfo.CanWrite)
            {
                return;
            }

            if (propInfo.PropertyType != etype)
            {
                return;
            }

            propInfo.SetValue(target, val, null);
        }

        /// <summary>
        /// Returns the comma-separated items between the first "[" and the first "]", with spaces
        /// removed. Without both brackets the result is empty. Example: "[a, b]" gives "a" and "b".
        /// </summary>
        private static string[] ParseArray(string data)
        {
            string[] re = new string[] { };
            string m = data;
            if (data.Contains("[") && data.Contains("]"))
            {
                int beg = data.IndexOf("[") + 1;
                int end = data.IndexOf("]");
                m = m.Substring(beg, end - beg);
                m = m.Replace(" ", "");
                re = m.Split(',');
            }
            return re;
        }

        /// <summary>
        /// Uses the first two comma parts, and fewer than two does nothing. Example: "1.5,2" sets
        /// (1.5, 2) on a Vector2 property of that name.
        /// </summary>
        private static void ParseVector(Entity target, string prop, string data)
        {
            string[] v = data.Split(',');
            if (v.Length < 2)
            {
                return;
            }

            // Parsed with the invariant culture, as in applyProperty.
            Vector2 re = new Vector2(Convert.ToSingle(v[0], CultureInfo.InvariantCulture), Convert.ToSingle(v[1], CultureInfo.InvariantCulture));

            PropertyInfo propInfo = target.getClass.GetProperty(prop);
            if (propInfo != null && propInfo.PropertyType == typeof(Vector2))
            {
                propInfo.SetValue(target, re, null);
            }
        }

        private static void ParsePoint(Entity target, string prop, string data)
        {
            string[] v = data.Split(',');
            if (v.Length < 2)
            {
                return;
            }

            // Both parts must be integers. Example: "3,4" gives Point(3, 4).
            Point re = new Point(Convert.ToInt32(v[0]), Convert.ToInt32(v[1]));

            PropertyInfo propInfo = target.getClass.GetProperty(prop);

            if (propInfo != null && propInfo.PropertyType == typeof(Point))
            {
                propInfo.SetValue(target, re, null);
            }
        }
    }
}
