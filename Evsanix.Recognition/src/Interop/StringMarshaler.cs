/*
 * Encodes strings as NUL-terminated UTF-8 for native calls.
 */
using System.Text;

namespace Evsanix.Recognition.Interop {
    internal static class StringMarshaler {
        /// <summary>
        /// Writes no byte order mark, and invalid surrogates throw instead of being replaced.
        /// </summary>
        static readonly Encoding s_enc = new UTF8Encoding(false, true);

        public static byte[] utf8(this string str) {
            if (str == null) return null;

            var count = s_enc.GetByteCount(str);
            // One extra byte holds the terminator: "é" needs 2 bytes, so 3 are allocated.
            var results = new byte[count + 1];
            count = s_enc.GetBytes(str, 0, str.Length, results, 0);
            results[count] = 0; // null termination
            return results;
        }
    }
}
