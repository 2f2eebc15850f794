/*
 * Holds one recorder's descriptive data under a version number: model and serial strings, country,
 * capacity limits, USB identifiers, supported formats and assorted feature flags. Clone is a plain
 * MemberwiseClone; the two strings are immutable, so sharing them between copies is harmless.
 */
using System;
using System.Net.NetworkInformation;

namespace DSS.DeviceOperation
{
    public class RecorderCoreInfo : ICloneable
    {
        public uint version;
        /// <summary>
        /// Both strings start empty rather than null, so they can be read before they are filled
        /// in.
        /// </summary>
        public string modelName = "";
        public string serialNumber = "";
        public Country recorderCountry;
        public ushort maxFile;
        public ushort maxVoiceFolder;
        public ushort maxMisicFolder;
        public byte musicFuncInc;
        public byte numOfMusicFolder;
        public bool dealerOption;
        public ushort venderID;
        public ushort productIDMain;
        public ushort productIDSub;
        public ushort usbClassInf;
        public ushort EncoderFormat;
        public uint EncoderFormatEx;
        public ushort voiceFolderFormat;
        public uint voiceFolderFormatEx;
        public ushort musicFolderFormat;
        public uint musicFolderFormatEx;
        public ushort imageFormat;
        public ushort optionInf;
        public EndianInf endian;
        public byte maxLCDContrast;
        public byte maxVolume;
        public byte externalMic;
        public ushort saveTimer;
        public ushort language;
        public ushort podcast;
        public ButtonType buttonType;
        public SaveButton saveButton;
        public ushort supportSliderType;
        public ushort supportDSS;
        public ushort supportUSB;
        public ushort supportMediaChange;
        public ushort beepEvent;
        public byte supportDownloadFileType;
        public byte supportPinPermissionTiming;
        public byte maxPinPermission;

        /// <summary>
        /// No field is an array, so unlike the info classes with arrays, nothing needs copying
        /// beyond MemberwiseClone.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

}
