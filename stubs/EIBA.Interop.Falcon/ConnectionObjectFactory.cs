// Stand-in for the KNX bus driver EIBA.Interop.Falcon, which cannot be had here.

namespace EIBA.Interop.Falcon
{
    public static class ConnectionObjectFactory
    {
        /// <summary>
        /// The stand-in has no bus access and accepts no licence, so every key is refused. FalconAccess
        /// turns the refusal into "no connection".
        /// </summary>
        public static object CreateLicensedConnectionObject(string license, string computername)
        {
            throw new System.Runtime.InteropServices.COMException("The licence is not accepted.");
        }
    }
}
