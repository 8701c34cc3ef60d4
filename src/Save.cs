/*
 * Writes settings as values under one subkey of HKEY_CURRENT_USER through a single shared key
 * handle. Open sets that handle, the Value overloads write through it and Close releases it, so
 * Value works only between Open and Close. Each Write overload runs that whole sequence for a
 * single value. The short results are 0 on success and -1 when the key cannot be opened or
 * created.
 */
namespace WiMax
{
    static class Save
    {
        static Microsoft.Win32.RegistryKey rk;

        /// <summary>
        /// Opens the subkey for writing and creates it when it is missing; returns -1 only if
        /// creating it also yields no key.
        /// </summary>
        public static short Open()
        {
            rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("EVRAFENYellowFin", true);
            if (rk == null)
            {
                rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("EVRAFENYellowFin");
                if (rk == null) return -1;
            }
            return 0;
        }
        public static void Close() { rk.Close(); }

        /// <summary>
        /// short, ushort and uint are not Int32, so SetValue without a kind stores them as text;
        /// for example, 7 is saved as the string "7".
        /// </summary>
        public static short Value(string name, short value)
        {
            rk.SetValue(name, value);
            return 0;
        }

        public static short Value(string name, ushort value)
        {
            rk.SetValue(name, value);
            return 0;
        }

        public static short Value(string name, uint value)
        {
            rk.SetValue(name, value);
            return 0;
        }

        /// <summary>
        /// int is forced into a 64-bit QWORD rather than the 32-bit DWORD SetValue would pick on
        /// its own.
        /// </summary>
        public static short Value(string name, int value)
        {
            rk.SetValue(name, value, Microsoft.Win32.RegistryValueKind.QWord);
            return 0;
        }


        public static short Value(string name, string value)
        {
            rk.SetValue(name, value);
            return 0;
        }

        /// <summary>
        /// performs write without calling Open() or Close() first
        /// </summary>
        public static short Write(string name, short value)
        {
            // Open replaces the shared handle and Close releases it, so a caller partway through
            // its own Open and Value sequence must call Open again after any Write.
            if (Open() == 0)
            {
                Value(name, value);
                Close();
                return 0;
            }
            return -1;
        }
        public static short Write(string name, ushort value)
        {
            if (Open() == 0)
            {
                Value(name, value);
                Close();
                return 0;
            }
            return -1;
        }
        public static short Write(string name, uint value)
        {
            if (Open() == 0)
            {
                Value(name, value);
                Close();
                return 0;
            }
            return -1;
        }
        public static short Write(string name, int value)
        {
            if (Open() == 0)
            {
                Value(name, value);
                Close();
                return 0;
            }
            return -1;
        }

        public static short Write(string name, string value)
        {
            if (Open() == 0)
            {
                Value(name, value);
                Close();
                return 0;
            }
            return -1;
        }
    }
}
