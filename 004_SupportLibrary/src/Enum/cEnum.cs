/*
 * Converts between enum values and their int or name forms, returning null or default(T) instead
 * of throwing when the input is not a member. Each GetEnum first asks the matching IsFromEnum,
 * then converts with System.Enum.ToObject or Parse inside a try. The ref overloads combine both
 * steps, so a caller gets a success flag and the value together.
 */
using System;

namespace SupportLibrary.Enum
{
    public static class cEnum
    {
        /// <summary>
        /// Convert.ToInt32 reads the underlying value, so an enum value outside the int range
        /// throws an OverflowException here.
        /// </summary>
        static public int GetValue(System.Enum enumeration)
        {
            return Convert.ToInt32(enumeration);
        }

        static public object GetEnum(Type t, int value)
        {
            if (IsFromEnum(t, value))
            {
                try
                {
                    return System.Enum.ToObject(t, value);
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// An undefined value yields default(T), which for an enum is the member with value 0. The
        /// result alone therefore cannot tell the two apart; the ref overload of IsFromEnum returns
        /// the flag as well.
        /// </summary>
        static public T GetEnum<T>(int value)
        {
            object enumeration = GetEnum(typeof(T), value);
            if (enumeration == null)
            {
                return default(T);
            }
            else
            {
                return (T)enumeration;
            }
        }

        static public bool IsFromEnum(Type t, int value)
        {
            try
            {
                object enumeration = System.Enum.ToObject(t, value);
                // ToObject accepts any number, but ToString yields the bare number only when no
                // name matches. For an enum with A = 0 and B = 1, value 1 gives "B" and counts,
                // while value 5 gives "5" and does not. Combinations of Flags members print as
                // names and count too. A non-enum Type throws inside the try and gives false.
                if (enumeration.ToString() != value.ToString())
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        static public bool IsFromEnum<T>(int value)
        {
            return IsFromEnum(typeof(T), value);
        }

        /// <summary>
        /// enumeration is left untouched when false is returned.
        /// </summary>
        static public bool IsFromEnum<T>(int value, ref T enumeration)
        {
            if(IsFromEnum<T>(value))
            {
                enumeration = GetEnum<T>(value);
                return true;
            }
            return false;
        }

        static public object GetEnum(Type t, string value)
        {
            return GetEnum(t, value, false);
        }

        static public object GetEnum(Type t, string value, bool ignore_case)
        {
            if (IsFromEnum(t, value, ignore_case))
            {
                try
                {
                    return System.Enum.Parse(t, value, ignore_case);
                }
                catch
                {
                }
            }
            return null;
        }

        static public T GetEnum<T>(string value, bool ignore_case)
        {
            object enumeration = GetEnum(typeof(T), value, ignore_case);
            if (enumeration == null)
            {
                return default(T);
            }
            else
            {
                return (T)enumeration;
            }
        }

        /// <summary>
        /// Only exact member names are accepted, compared ordinally or ordinally ignoring case;
        /// numeric strings and comma-joined names, which Enum.Parse would take, return false. No
        /// try surrounds GetNames, so a non-enum Type throws out of this method.
        /// </summary>
        static public bool IsFromEnum(Type t, string value, bool ignore_case)
        {
            string[] enum_strings = System.Enum.GetNames(t);
            if (ignore_case)
            {
                foreach (string enum_string in enum_strings)
                {
                    if (enum_string.Equals(value, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            else
            {
                foreach (string enum_string in enum_strings)
                {
                    if (enum_string.Equals(value, StringComparison.Ordinal))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static public bool IsFromEnum<T>(string value, bool ignore_case)
        {
            return IsFromEnum(typeof(T), value, ignore_case);
        }

        static public bool IsFromEnum<T>(string value, bool ignore_case, ref T enumeration)
        {
            if (IsFromEnum<T>(value, ignore_case))
            {
                enumeration = GetEnum<T>(value, ignore_case);
                return true;
            }
            return false;
        }
    }
}
