/*
 * Appends timestamped lines to log.html in the working directory as HTML, each ending with a line
 * break tag. The first call to log truncates the file and writes a header, and each entry then
 * opens the file in append mode and closes it again. Logging is skipped on Xbox, and any exception
 * turns it off for the rest of the run.
 */
using System;
using System.IO;

namespace DaldeRio.engineCore.utils
{
    public class Logger
    {
        private static Boolean created = false;
        private static Boolean canWrite = true;
        private static void init()
        {
            // FileMode.Create truncates any earlier log, so each run starts a fresh file.
            StreamWriter sw = new StreamWriter(new FileStream("log.html", FileMode.Create, FileAccess.Write));
            sw.BaseStream.Position = sw.BaseStream.Length;
            sw.WriteLine("<br>");
            sw.WriteLine("<hr />");
            sw.WriteLine("created at " + DateTime.Now.ToLongDateString() + " : " + DateTime.Now.ToLongTimeString() + "<br>");
            sw.WriteLine("<hr />");
            sw.Close();
            created = true;
        }

        public static void log(String info)
        {
            if (GameData.XBOX || !canWrite) return;
            try
            {
                if (!created) init();

                String output = DateTime.Now.ToLongTimeString() + ": " + info + "<br>";
                StreamWriter sw = new StreamWriter(new FileStream("log.html", FileMode.Append, FileAccess.Write));
                sw.WriteLine(output);
                sw.Close();
            }
#pragma warning disable 0168
            catch (Exception e)
            {
                // canWrite is static, so a single failure silences every later call.
                canWrite = false;
            }     
#pragma warning restore 0168    
        }

    }
}
