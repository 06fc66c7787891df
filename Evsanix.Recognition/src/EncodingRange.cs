/*
 * Immutable managed copy of a native encoding range: the encoding name, converted to a managed
 * string, plus its unsigned start and end values.
 */
using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition
{
    public struct EncodingRange
    {
        public string Encoding { get; private set; }
        public uint Start { get; private set; }
        public uint End { get; private set; }

        internal EncodingRange(ScEncodingRange native)
        {
            Encoding = native.Encoding.GetString();
            Start = native.Start;
            End = native.End;
        }
    }
}
