/*
 * Loads content by name through static content managers, returning null instead of throwing. Also
 * lists a content folder's files as asset names.
 */
using System.IO;
using System;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DaldeRio.engineCore.utils
{
    class Loader
    {
        // Standard content manager
        protected static ContentManager contentManager;

        // Content managers
        // These are for shared managers only so a level can be loaded in,
        // so it can be shared between the other levels
        protected static SharedContentManager currentLevelContent;
        protected static SharedContentManager nextLevelContent;

        /// <param name="input">Has your short file path in the asset directory appended to it</param>
        public static object load(string input, bool levelContent = false)
        {
            // Every requested name is logged to the console before loading. levelContent picks the
            // shared level manager instead of the standard one.
            System.Console.WriteLine("Loader Loading: {0}", input);
            object result;
            
            try
            {

                // Is this a level specific shared item?
                if (levelContent)
                {
                    // Level content is loaded through nextLevelContent.
                    result = nextLevelContent.Load<object>(input);
                }
                // regular content item?
                else
                {
                    result = contentManager.Load<object>(input);
                }
                
            }
            catch
            {
                // Any exception while loading ends here, so callers must check for null.
                System.Console.WriteLine("Loader failed to load: {0}", input);
                // failed to load!
                return null;
            }
            
            return result;
            
        }

        public static string[] GetContentDirFiles(string dir)
        {
            // Seeing as getdirfiles requires a full path name, lets just try to be cool about it
            if (!Directory.Exists(dir))
            {
                // A folder not found as given is tried again under the content root.
                dir = contentManager.RootDirectory + "/" + dir;
            }
            if (!Directory.Exists(dir))
            {
                // If neither folder exists, the result is an empty array rather than an exception.
                return new string[0];
            }
            string[] files = Directory.GetFiles(dir);
            // Eliminate the stuff we don't need for resources
            for (int i = 0, len = files.Length; i < len; i++)
            {
                // Each path becomes an asset name. For example, with root Content,
                // Content\cutscenes\intro.xnb loses everything from its first dot, then the root
                // and its separator, giving cutscenes/intro.
                string s = files[i];
                if (s.Contains("."))
                {
                    s = s.Remove(s.IndexOf("."));
                }

                if (s.Contains(contentManager.RootDirectory))
                {
                    s = s.Remove(0, contentManager.RootDirectory.Length + 1);
                }
                s = s.Replace("\\", "/");
                files[i] = s;
            }
            return files;
        }

        public static void SetContent(ContentManager content)
        {
            contentManager = content;
        }

    }
}
