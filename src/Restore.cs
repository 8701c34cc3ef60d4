/*
 * Reads single settings from a fixed subkey of the current user's registry, falling back to a
 * default the caller supplies. Each Read overload opens the key read-only into the shared field,
 * asks the matching Value overload for the named entry, then closes the key. If the subkey is
 * missing, Read returns the default.
 */
using Microsoft.Win32;

namespace WiMax
{
    internal static class Restore
    {
        /// <summary>
        /// Set by Open and used by Value and Close; it is null when the subkey does not exist.
        /// </summary>
        static RegistryKey rk;

        public static short Open()
        {
            rk = Registry.CurrentUser.OpenSubKey("EVRAFENYellowFin", false);
            // A missing subkey gives -1 here rather than an exception.
            if (rk == null)
                return -1;
            else
                return 0;
        }

        public static void Close()
        {
            rk.Close();
        }

        public static short Value(string name, short def)
        {
            // GetValue yields def when the entry is absent. A stored value outside the short range
            // makes Convert throw instead of falling back.
            return System.Convert.ToInt16(rk.GetValue(name, def));
        }

        public static ushort Value(string name, ushort def)
        {
            return System.Convert.ToUInt16(rk.GetValue(name, def));
        }

        public static uint Value(string name, uint def)
        {
            return System.Convert.ToUInt32(rk.GetValue(name, def));
        }

        public static int Value(string name, int def)
        {
            return System.Convert.ToInt32(rk.GetValue(name, def));
        }

        public static string Value(string name, string value)
        {
            // A cast rather than a conversion, so a stored entry of a non-string kind throws.
            return (string)rk.GetValue(name, value);
        }


        public static short Read(string name, short value)
        {
            short n = value;
            // When Open fails, Close is skipped and the default comes back unchanged.
            if (Open() == 0)
            {
                n = Value(name, value);
                Close();
            }
            return n;
        }

        public static ushort Read(string name, ushort value)
        {
            ushort n = value;
            if (Open() == 0)
            {
                n = Value(name, value);
                Close();
            }
            return n;
        }

        public static uint Read(string name, uint value)
        {
            uint n = value;
            if (Open() == 0)
            {
                n = Value(name, value);
                Close();
            }
            return n;
        }

        public static int Read(string name, int value)
        {
            int n = value;
            if (Open() == 0)
            {
                n = Value(name, value);
                Close();
            }
            return n;
        }

        public static string Read(string name, string value)
        {
            string n = value;
            if (Open() == 0)
            {
                n = Value(name, value);
                Close();
            }
            return n;
        }
    }
}
