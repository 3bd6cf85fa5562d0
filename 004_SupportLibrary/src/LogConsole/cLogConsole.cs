using System;
using System.IO;
using System.Threading;

namespace SupportLibrary.LogConsole
{
    /// <summary>
    /// Handles log (console) writting/printing to text file.
    /// </summary>
    public class cLogConsole
    {
        /// <summary>
        /// Opens debug output.
        /// </summary>
        /// <param name="log_file">name of log file</param>
        /// <returns>true, if open was successfull</returns>
        static public bool OpenOutput(string log_file)
        {
            // Once m_ignore_logging is set, open, close and output all do nothing, and the open
            // and close calls return false.
            if (m_ignore_logging)
            {
                return false;
            }

            // The same lock as Output, so no line is written while the writer is swapped.
            lock (debug_lock)
            {
                try
                {
                    // Close first; the file is closed even when the flush fails.
                    if (log_writer != null)
                    {
                        try
                        {
                            log_writer.Flush();
                        }
                        finally
                        {
                            log_writer.Close();
                        }
                        log_writer = null;
                    }

                    // Open file.
                    log_writer = new StreamWriter(log_file, true);
                    // The seek ensures writes start at the current end of the file.
                    log_writer.BaseStream.Seek(0, SeekOrigin.End);

                    return true;
                }
                catch
                {
                    // Error open file.
                    log_writer = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Close debug output.
        /// </summary>
        /// <returns>true, if close was successfull</returns>
        static public bool CloseOutput()
        {
            if (m_ignore_logging)
            {
                return false;
            }

            // The same lock as Output, so no line is written while the writer is closed.
            lock (debug_lock)
            {
                try
                {
                    if (log_writer != null)
                    {
                        // Flush and close; the file is closed even when the flush fails.
                        try
                        {
                            log_writer.Flush();
                        }
                        finally
                        {
                            log_writer.Close();
                        }
                        log_writer = null;
                    }
                    return true;
                }
                catch
                {
                    // Error close file.
                    log_writer = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Output text to debug output.
        /// </summary>
        /// <param name="text">text to print</param>
        static public void Output(string text)
        {
            if (m_ignore_logging)
            {
                return;
            }

            // Get time.
            string time_str = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            // Output to log file.
            lock (debug_lock)
            {
                try
                {
                    if (log_writer != null)
                    {
                        // Write string.
                        log_writer.WriteLine(time_str + ": " + Thread.CurrentThread.Name + " [ID=" + Thread.CurrentThread.ManagedThreadId + "]: " + text);
                        // Flushing every line costs speed but keeps the log complete if the
                        // process ends abruptly.
                        log_writer.Flush();
                    }
                }
                catch
                {
                    // Error write to file.
                }
            }
        }

        // Variables.
        static private object debug_lock = new object();
        static private StreamWriter log_writer = null;
        static public bool m_ignore_logging = false;
    }
}
