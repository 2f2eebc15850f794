/*
 * Holds a version and three support values; Clone returns a shallow field-by-field copy.
 */
using System;

namespace DSS.DeviceOperation
{
    public class DisplaySupportInfo : ICloneable
    {
        public uint version;
        public ushort voicePlay;
        public ushort voiceRec;
        public ushort musicPlay;

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
