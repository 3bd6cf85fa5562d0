/*
 * Builds file and folder paths that do not collide with existing entries, optionally prefixed with
 * a timestamp. It finds a free name by probing name(1), name(2) and so on, up to
 * MAX_RECORD_RETRIES. Each method returns true once it has found a free name and writes it through
 * its ref parameter. Paths are joined with a backslash, so path is expected without a trailing
 * separator, and nothing is created on disk.
 */
using System.IO;
using System.Windows.Forms;

namespace SupportLibrary.File
{
    public static class cFile
    {
        public static string PROGRAM_PATH = (new FileInfo(Application.ExecutablePath)).DirectoryName;
        /// <summary>
        /// Timestamp layout for name prefixes; hyphens stand between hours, minutes and seconds
        /// because ':' may not appear in Windows file names.
        /// </summary>
        public static string timeformat = "yyyy-MM-dd HH-mm-ss";
        /// <summary>
        /// Highest suffix probed; when every candidate is taken, the methods return false and hand
        /// back the unsuffixed name.
        /// </summary>
        public static int MAX_RECORD_RETRIES = 100000;

        public static bool GetValidFoldername(ref string valid_folder_name, string path, string folder_name, bool use_time_info, bool folder_name_only)
        {
            bool exit_flag = false;

            string time_info = "";
            if (use_time_info)
            {
                time_info = Time.cTime.GetClockTime(timeformat) + " ";
            }

            valid_folder_name = time_info + folder_name;
            string target_path = path + "\\" + valid_folder_name;
            if (Directory.Exists(target_path))
            {
                // Suffixes here start at (0), unlike the other methods, which start at (1). With
                // path C:\data and folder_name run, an existing C:\data\run gives run(0), or
                // C:\data\run(0) when folder_name_only is false.
                for (int i = 0; i < MAX_RECORD_RETRIES; i++)
                {
                    if (!Directory.Exists(target_path + "(" + i.ToString() + ")"))
                    {
                        valid_folder_name += "(" + i.ToString() + ")";
                        exit_flag = true;
                        break;
                    }
                }
            }
            else
            {
                exit_flag = true;
            }

            if (!folder_name_only)
            {
                valid_folder_name = path + "\\" + valid_folder_name;
            }

            return exit_flag;
        }

        public static bool GetValidFoldername(ref string valid_path, string path)
        {
            bool exit_flag = false;

            string target_path = path;
            if (Directory.Exists(target_path))
            {
                // path is a complete folder path here; if C:\out\run exists and C:\out\run(1) does
                // not, valid_path becomes C:\out\run(1).
                for (int i = 1; i < MAX_RECORD_RETRIES; i++)
                {
                    if (!Directory.Exists(target_path + "(" + i.ToString() + ")"))
                    {
                        target_path += "(" + i.ToString() + ")";
                        exit_flag = true;
                        break;
                    }
                }
            }
            else
            {
                exit_flag = true;
            }

            valid_path = target_path;

            return exit_flag;
        }

        public static bool GetValidFilename(ref string valid_file_name, string path, string name, string extension, bool use_time_info)
        {
            bool exit_flag = false;

            string time_info = "";
            if (use_time_info)
            {
                time_info = Time.cTime.GetClockTime(timeformat) + " ";
            }

            string target_name = path + "\\" + time_info + name;
            if (System.IO.File.Exists(target_name + extension))
            {
                // The suffix goes before the extension, so extension must carry its own dot: with
                // name test and extension .csv, an existing test.csv leads to test(1).csv.
                // valid_file_name is always a full path.
                for (int i = 1; i < MAX_RECORD_RETRIES; i++)
                {
                    if (!System.IO.File.Exists(target_name + "(" + i.ToString() + ")" + extension))
                    {
                        target_name += "(" + i.ToString() + ")";
                        exit_flag = true;
                        break;
                    }
                }
            }
            else
            {
                exit_flag = true;
            }

            valid_file_name = target_name + extension;

            return exit_flag;
        }

        public static bool GetValidFilename(ref string valid_file_name1, ref string valid_file_name2, string path, string name, string extension1, string extension2, bool use_time_info)
        {
            bool exit_flag = false;

            string time_info = "";
            if (use_time_info)
            {
                time_info = Time.cTime.GetClockTime(timeformat) + " ";
            }

            string target_name = path + "\\" + time_info + name;
            // Both files must be free under the same suffix, so the pair shares one base name. If
            // a.csv exists and a(1).bin exists, i = 1 is skipped and a(2).csv with a(2).bin is
            // returned.
            if (System.IO.File.Exists(target_name + extension1) || System.IO.File.Exists(target_name + extension2))
            {
                for (int i = 1; i < MAX_RECORD_RETRIES; i++)
                {
                    if (!System.IO.File.Exists(target_name + "(" + i.ToString() + ")" + extension1))
                    {
                        if (!System.IO.File.Exists(target_name + "(" + i.ToString() + ")" + extension2))
                        {
                            target_name += "(" + i.ToString() + ")";
                            exit_flag = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                exit_flag = true;
            }

            valid_file_name1 = target_name + extension1;
            valid_file_name2 = target_name + extension2;

            return exit_flag;
        }
        public static string[] GetFileList(string path, string search_pattern)
        {
            //使用する検索パータンは"*search_pattern"でお願いします。
            if (Directory.Exists(path))
            {
                return Directory.GetFiles(path, search_pattern);
            }

            // A missing folder gives null, while an existing folder with no matches gives an empty
            // array, so callers must check for both.
            return null;
        }
    }
}
