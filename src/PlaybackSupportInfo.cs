/*
 * Holds playback support values and settings with a version number. Clone copies the object field
 * by field and gives the copy its own arbiter array.
 */
using System;

namespace DSS.DeviceOperation
{
    public class PlaybackSupportInfo : ICloneable
    {
        /// <summary>
        /// 設定値無効値
        /// </summary>
        public const ushort skipSettingIndex = 64250;

        /// <summary>
        /// 非サポート時
        /// </summary>
        public const ushort skipSettingUnSupport = 250;

        public uint version;
        public ushort voicePlayMode;
        public ushort musicPlayMode;
        public PlaySpeed nowSpeed;
        public PlaySpeed minPlaySpeed;
        public PlaySpeed maxPlaySpeed;
        public ushort backSkipSetting;
        public ushort forwardSkipSetting;
        public ushort equalizerMode;
        public byte maxEqualizer;
        public byte wowTechnology;
        public ushort alarmScheduleSetting;
        public byte alarmPattern;
        public byte supportAlarmSound;
        public byte euphonyMode;

        /// <summary>
        /// Every new instance gets an array of eight entries.
        /// </summary>
        public PlayOptionArbiter[] PlayOptionArbiterList = new PlayOptionArbiter[8];

        public object Clone()
        {
            PlaybackSupportInfo ret = (PlaybackSupportInfo)this.MemberwiseClone();
            if (this.PlayOptionArbiterList != null)
            {
                // Array.Clone makes a separate array, so the copy's slots can be reassigned
                // without touching the original, but the copy is shallow: if PlayOptionArbiter is
                // a class, both copies still share the element objects.
                ret.PlayOptionArbiterList = (PlayOptionArbiter[])this.PlayOptionArbiterList.Clone();
            }

            return ret;
        }
    }
}
