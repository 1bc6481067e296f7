/*
 * Holds credits as plain data: CreditsData has sections, each section has entries, and each entry
 * has a header and a body. Public fields and default constructors give the shape that
 * XmlSerializer reads.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace DaldeRio.engineCore.utils
{
    public class CreditsData
    {
        public Section[] Sections;
    }

    public class Section
    {
        public InfoElement[] InfoElements;
    }

    public class InfoElement
    {
        public string Header;
        public string Body;
    }
}
