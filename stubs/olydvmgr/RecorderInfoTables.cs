// Part of the device-manager stand-in (see README): the recorder information tables.
using System;
using System.Drawing;

namespace olydvmgr
{
    /// <summary>Recorder core information (versions 2 and 4 are one object).</summary>
    public class CoreInfoTable : RecorderTable, COLDMRecorderCoreInfo, IOLDMRecorderCoreInfo2, IOLDMRecorderCoreInfo4
    {
        public CoreInfoTable(string modelName, ushort productIDMain, ushort productIDSub)
        {
            ModelName = modelName;
            ProductIDMain = productIDMain;
            ProductIDSub = productIDSub;
        }

        public byte ButtonType { get; set; } = 1;
        public byte Country { get; set; }
        public byte DealerOptionInf { get; set; }
        public ushort EncoderFormat { get; set; } = 1;
        public uint EncoderFormatEx { get; set; } = 1;
        public byte EndianInf { get; set; }
        public byte ExternalMicInf { get; set; } = 1;
        public ushort ImageFormat { get; set; }
        public ushort LanguageInf { get; set; } = 1;
        public byte MaxLCDContrast { get; set; } = 10;
        public byte MaxVolume { get; set; } = 30;
        public string ModelName { get; set; }
        public ushort MusicFolderFormat { get; set; }
        public uint MusicFolderFormatEx { get; set; }
        public byte MusicFuncInf { get; set; }
        public ushort NumOfMaxFile { get; set; } = 200;
        public ushort NumOfMaxMusicFolder { get; set; }
        public byte NumOfMaxPINPermission { get; set; } = 5;
        public ushort NumOfMaxVoiceFolder { get; set; } = 5;
        public byte NumOfSupportMusicFolderTree { get; set; }
        public ushort OptionInf { get; set; }
        public ushort PodCastInf { get; set; }
        public ushort PowerSaveTimerSetting { get; set; }
        public ushort ProductIDMain { get; set; }
        public ushort ProductIDSub { get; set; }
        public byte SaveButton { get; set; }
        public string SerialNumber { get; set; } = "0000000001";
        public ushort SupportBeepEvent { get; set; }
        public byte SupportDownloadFileType { get; set; }
        public ushort SupportDSSMode { get; set; } = 1;
        public ushort SupportMediaChange { get; set; } = 1;
        public byte SupportPINPermissionTiming { get; set; }
        public ushort SupportSliderType { get; set; }
        /// <summary>64250: the recorder tells nothing of its USB modes (the caller keeps what it derived).</summary>
        public ushort SupportUSBMode { get; set; } = 64250;
        public ushort USBClassInf { get; set; }
        public ushort VenderID { get; set; }
        public uint Version { get; set; } = 3;
        public ushort VoiceFolderForamt { get; set; }
        public uint VoiceFolderFormatEx { get; set; }

        uint IOLDMRecorderCoreInfo4.ProductIDSub
        {
            get { return ProductIDSub; }
        }
    }

    /// <summary>Display support information.</summary>
    public class DisplaySupportTable : RecorderTable, IOLDMDisplaySupportInfo
    {
        public ushort MusicModePlay { get; set; }
        public uint Version { get; set; } = 3;
        public ushort VoiceModePlay { get; set; } = 1;
        public ushort VoiceModeRec { get; set; } = 1;
    }

    /// <summary>Playback support information.</summary>
    public class PlaybackSupportTable : RecorderTable, IOLDMPlaybackSupportInfo
    {
        public ushort AlaramScheduleSetting { get; set; }
        public byte AlarmPattern { get; set; }
        public byte AlarmSound { get; set; }
        public ushort BackSkipSetting { get; set; } = 1;
        public ushort EqualizerMode { get; set; }
        public ushort ForwardSkipSetting { get; set; } = 1;
        public byte MaxEqualizer { get; set; }
        public byte MaxPlaySpeed { get; set; } = 2;
        public byte MinPlaySpeed { get; set; }
        public ushort MusicPlayMode { get; set; }
        public byte PlaySpeed { get; set; } = 1;
        public byte SupportEuphonyMode { get; set; }
        public uint Version { get; set; } = 3;
        public ushort VoicePlayMode { get; set; } = 1;
        public byte WowTechnology { get; set; }

        public byte get_PlayOptionArbiterInfo(uint index)
        {
            return At("PlayOptionArbiterInfo", index, (byte)0);
        }
    }

    /// <summary>Record support information.</summary>
    public class RecordSupportTable : RecorderTable, IOLDMRecordSupportInfo
    {
        public uint RecMode { get; set; } = 1;
        public byte RecSensitivityMode { get; set; } = 1;
        public ushort RecTimerSetting { get; set; }
        public byte SupportRecMode { get; set; } = 3;
        public uint Version { get; set; } = 3;
    }

    /// <summary>Voice guidance files, enumerated one name a call.</summary>
    public class VoiceGuidanceTable : RecorderTable, IOLDMRecordVoiceGuidance
    {
        private int next;

        public string[] FileNames { get; set; } = { "GUIDE01.WAV", "GUIDE02.WAV" };
        public uint Version { get; set; } = 3;
        public ushort VoiceGuidLanguage { get; set; } = 1;

        public ushort NumOfVoiceGuidanceFile
        {
            get { return (ushort)FileNames.Length; }
        }

        public byte get_EnumVoiceGuidanceFile(ref string fileName)
        {
            string[] names = FileNames;
            if (next >= names.Length)
            {
                next = 0;
                return 0;
            }
            fileName = names[next++];
            return 1;
        }
    }

    /// <summary>Record icon data: the icon bytes and placeholder icon handles.</summary>
    public class IconDataTable : RecorderTable, IOLDMRecordIconData
    {
        private static readonly object sync = new object();
        private static IntPtr placeholder;

        public IconDataTable()
        {
            byte[] bytes = new byte[32];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)i;
            }
            IconBytes = bytes;
        }

        public byte[] IconBytes { get; set; }
        public ushort IconDataSize { get; set; } = 32;
        public ushort NumOfIconEntry { get; set; } = 2;
        public uint Version { get; set; } = 3;

        /// <summary>Fills the caller's buffer of IconDataSize bytes that starts at firstByte.</summary>
        public unsafe void GetIconData(ref byte firstByte)
        {
            fixed (byte* buffer = &firstByte)
            {
                for (int i = 0; i < IconDataSize; i++)
                {
                    buffer[i] = i < IconBytes.Length ? IconBytes[i] : (byte)0;
                }
            }
        }

        /// <summary>The same blank 16x16 icon for every entry.</summary>
        public IntPtr get_IconHandle(ushort index)
        {
            if (index >= NumOfIconEntry)
            {
                return IntPtr.Zero;
            }
            lock (sync)
            {
                if (placeholder == IntPtr.Zero)
                {
                    using (Bitmap blank = new Bitmap(16, 16))
                    {
                        placeholder = blank.GetHicon();
                    }
                }
                return placeholder;
            }
        }
    }

    /// <summary>The recorder's folder structure.</summary>
    public class FolderStructureTable : RecorderTable, IOLDMRecorderFolderStructure
    {
        public string MusicFolderPath { get; set; } = "\\MUSIC";
        public string OLGuideFolderPath { get; set; } = "\\SYSTEM\\GUIDE";
        public string PodcastFolderPath { get; set; } = "\\PODCAST";
        public string RecorderFolderPath { get; set; } = "\\RECORDER";
        public string SystemFolderPath { get; set; } = "\\SYSTEM";
        public uint Version { get; set; } = 3;
        public string VoiceFolderLabelFilePath { get; set; } = "\\SYSTEM\\FOLDERS.TXT";
        public string VoiceFolderNameFormat { get; set; } = "FOLDER_%c";
        public byte VoiceFolderNumberingFormat { get; set; }
        public string VoiceFolderPath { get; set; } = "\\RECORDER";
    }
}
