/*
 * Static console entry points for writing text and clearing, used without an instance.
 */
namespace SupportLibrary.DebugConsole
{
    public class cDebugConsole
    {
        private static object debug_lock=new object();
        public static void Output(string text)
        {
        }

        public static void Clear()
        {
        }
    }
}
