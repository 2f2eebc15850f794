/*
 * Holds a language value and an array of voice guidance file names. Clone copies the array, and
 * because strings are immutable, the copy's names cannot change through the original.
 */
using System;

namespace DSS.DeviceOperation
{
    public class RecordVoiceGuidance : ICloneable
    {
        public uint version;
        public ushort language;
        public ushort numOfVoiceGuidanceFile;
        public string[] voiceGuanceFile;

        public object Clone()
        {
            RecordVoiceGuidance ret = (RecordVoiceGuidance)this.MemberwiseClone();
            if (this.voiceGuanceFile != null)
            {
                ret.voiceGuanceFile = (string[])this.voiceGuanceFile.Clone();
            }
            return ret;
        }
    }
}
