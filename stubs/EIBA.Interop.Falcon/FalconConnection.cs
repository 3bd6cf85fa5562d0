// Stand-in for the KNX bus driver EIBA.Interop.Falcon, which cannot be had here.

namespace EIBA.Interop.Falcon
{
    /// <summary>
    /// One configured KNX interface. FalconAccess checks for this exact type and reads the four
    /// values as public fields, not properties.
    /// </summary>
    public class FalconConnection
    {
        public string Name;
        public System.Guid guidEdi;
        public string Parameters;
        public int fcmfFlags;
    }
}
