/*
 * Holds folder and file path strings, a voice folder naming format and a numbering byte, with a
 * version. The paths start empty, not null, and a shallow Clone is enough because every field is a
 * string or a number.
 */
using System;
using System.Net.NetworkInformation;

namespace DSS.DeviceOperation
{
    public class RecorderFolderStructure : ICloneable
    {
        public uint version;
        public string systemFolderPath = "";
        public string olGuidFolderPath = "";
        public string recorderFolderPath = "";
        public string voiceFolderPath = "";
        public string musicFolderPath = "";
        public string podcastFolderPath = "";
        public string folderLabelFilePath = "";
        public string voiceFolderNameFormat = "";
        public byte voiceFolderNumberingFormat;

        public object Clone()
        {
            return this.MemberwiseClone();
        }

    }

}
