/*
 * Holds a string identifier paired with a flag for whether it has been triggered.
 */
namespace DaldeRio.engineCore.achievements
{
    class TrackableID
    {
        public string ID;
        public bool Triggered;
        public TrackableID(string id) { ID = id; }
    }
}
