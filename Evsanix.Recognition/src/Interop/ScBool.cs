/*
 * Maps the native 0/1 boolean to bool and back.
 */
using System;

namespace Evsanix.Recognition.Interop {
    internal enum ScBool : uint {
        SC_TRUE = 1,
        SC_FALSE = 0,
    }

    internal static class ScBoolExt {
        public static ScBool toScBool(this bool v)
        {
            return v ? ScBool.SC_TRUE : ScBool.SC_FALSE;
        }

        public static bool toBool(this ScBool v)
        {
            switch (v) {
                case ScBool.SC_TRUE:
                    return true;
                case ScBool.SC_FALSE:
                    return false;
                // Any native value other than 0 or 1 throws ArgumentException instead of being
                // read as true.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
