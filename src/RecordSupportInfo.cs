/*
 * Holds a version and recording mode, sensitivity, function and timer values; Clone returns a
 * shallow copy.
 */
using System;

namespace DSS.DeviceOperation
{
    public class RecordSupportInfo : ICloneable
    {
        public uint version;
        public uint recMode;
        public byte recSensitivityMode;
        public byte recFunction;
        public ushort recTimerSetting;

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
