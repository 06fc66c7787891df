/*
 * Pairs each Checksum value with a display label and builds a lookup from the numeric value back
 * to its item. The lookup is filled by reflection over this class's static fields, so a new
 * ChecksumItem field is picked up without further registration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evsanix.Recognition.Settings
{
    public class ChecksumItem
    {
        public readonly Checksum value;
        public readonly string label;

        public ChecksumItem(Checksum v, string lbl)
        {
            value = v;
            label = lbl;
        }

        public override string ToString()
        {
            return label;
        }

        /// <summary>
        /// The Checksum enum value cast to uint; this is the dictionary key used by fromValue.
        /// </summary>
        public uint intValue { get { return (uint)value; } }
    }

    public static class Checksums
    {
        public static readonly ChecksumItem none = new ChecksumItem(Checksum.None, "none");
        public static readonly ChecksumItem mod10 = new ChecksumItem(Checksum.Mod10, "mod10");
        public static readonly ChecksumItem mod11 = new ChecksumItem(Checksum.Mod11, "mod11");
        public static readonly ChecksumItem mod1010 = new ChecksumItem(Checksum.Mod1010, "mod1010");
        public static readonly ChecksumItem mod1110 = new ChecksumItem(Checksum.Mod1110, "mod1110");

        /// <summary>
        /// Static initializers run in text order, so the five items above exist before this scan
        /// runs. Moved above them, the fields would still be null. Two items with the same intValue
        /// would make ToDictionary throw.
        /// </summary>
        private static readonly IDictionary<uint, ChecksumItem> dictItems = typeof(Checksums).GetRuntimeFields()
            .Where(fi => fi.IsStatic && fi.FieldType == typeof(ChecksumItem))
            .Select(fi => fi.GetValue(null))
            .Cast<ChecksumItem>()
            .ToArray()
            .ToDictionary((ChecksumItem ci) => ci.intValue);

        /// <summary>
        /// A value with no matching item falls back to none instead of failing.
        /// </summary>
        public static ChecksumItem fromValue(uint value)
        {
            ChecksumItem r;
            if (dictItems.TryGetValue(value, out r)) return r;
            else return none;
        }
    }
}
