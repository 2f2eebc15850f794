// Part of the device-manager stand-in (see README): the version-3 settings tables.
using System;

namespace olydvmgr
{
    /// <summary>Basic general settings (the author ID of a version-3 recorder lives here).</summary>
    public class BasicGeneralTable : RecorderTable, IOLDMBasicGeneralSetting2
    {
        public byte ActiveMediaLockSetting { get; set; }
        public byte ActiveMediaSetting { get; set; }
        public string AuthorID { get; set; } = "AUTHOR1";
        public byte BeepEnableSetting { get; set; } = 1;
        public byte BeepLockSetting { get; set; }
        public DateTime Clock { get; set; } = new DateTime(2020, 1, 1);
        public byte PriorityLevel { get; set; }
        public byte SleepModeLockSetting { get; set; }
        public byte SleepModeSetting { get; set; } = 1;
        public byte USBModeLockSetting { get; set; }
        public byte USBModeSetting { get; set; }
        public uint Version { get; set; } = 3;
    }

    /// <summary>Basic playback settings.</summary>
    public class BasicPlaybackTable : RecorderTable, IOLDMBasicPlaybackSetting4
    {
        public byte BackSkipIndexSetting { get; set; }
        public byte BackSkipLockSetting { get; set; }
        public ushort BackSkipSetting { get; set; } = 3;
        public byte CueReviewSoundLockSetting { get; set; }
        public byte CueReviewSoundSetting { get; set; } = 1;
        public byte CueReviewSpeedSetting { get; set; } = 1;
        public byte FastPlaybackSpeedLockSetting { get; set; }
        public byte FastPlaybackSpeedSetting { get; set; } = 2;
        public byte ForwardSkipIndexSetting { get; set; }
        public byte ForwardSkipLockSetting { get; set; }
        public ushort ForwardSkipSetting { get; set; } = 3;
        public byte PlaybackModeLockSetting { get; set; }
        public byte PlaybackModeSetting { get; set; }
        public byte SlowPlaybackSpeedSetting { get; set; }
        public byte SpeedModeLockSetting { get; set; }
        public byte SpeedModeSetting { get; set; }
        public uint Version { get; set; } = 3;
        public byte Volume { get; set; } = 15;
    }

    /// <summary>Basic recording settings.</summary>
    public class BasicRecordingTable : RecorderTable, IOLDMBasicRecordingSetting2
    {
        public byte MicrophoneSensitivityLockSetting { get; set; }
        public byte MicrophoneSensitivitySetting { get; set; }
        public byte RecordingFormatLockSetting { get; set; }
        public byte RecordingFormatSetting { get; set; }
        public byte VCVAModeLockSetting { get; set; }
        public byte VCVAModeSetting { get; set; }
        public uint Version { get; set; } = 3;
    }

    /// <summary>Basic display settings.</summary>
    public class BasicDisplayTable : RecorderTable, IOLDMBasicDisplaySetting2
    {
        public byte BacklightLockSetting { get; set; }
        public byte BacklightSetting { get; set; } = 1;
        public byte ContrastLockSetting { get; set; }
        public byte ContrastSetting { get; set; } = 5;
        public byte DateFormatLockSetting { get; set; }
        public byte DateFormatSetting { get; set; }
        public byte LanguageLockSetting { get; set; }
        public byte LanguageSetting { get; set; }
        public byte LEDModeLockSetting { get; set; }
        public byte LEDModeSetting { get; set; } = 1;
        public byte TimeFormatLockSetting { get; set; }
        public byte TimeFormatSetting { get; set; }
        public uint Version { get; set; } = 3;
    }

    /// <summary>Advanced general settings.</summary>
    public class AdvancedGeneralTable : RecorderTable, IOLDMAdvancedGeneralSetting3
    {
        public byte BeepEventTypeLockSetting { get; set; }
        public ushort BeepEventTypeSetting { get; set; } = 1;
        public byte EnableRemovableMediaLockSetting { get; set; }
        public byte EnableRemovableMediaSetting { get; set; } = 1;
        public byte FileDeletePermissionSetting { get; set; } = 1;
        public byte MenuSetPermissionSetting { get; set; } = 1;
        public byte PermissionLockSetting { get; set; }
        public byte RewButtonPermissionSetting { get; set; } = 1;
        public byte SlideSwitchGuideLockSetting { get; set; }
        public byte SlideSwitchGuideSetting { get; set; }
        public string SplashMessage { get; set; } = "";
        public byte SplashMessageLockSetting { get; set; }
        public byte SplashMessageSetting { get; set; }
        public ushort SplashMessageSize { get; set; } = 32;
        public uint Version { get; set; } = 3;
    }

    /// <summary>Advanced display settings.</summary>
    public class AdvancedDisplayTable : RecorderTable, IOLDMAdvancedDisplaySetting2
    {
        public byte LowerAreaLockSetting { get; set; }
        public byte LowerAreaSetting { get; set; } = 1;
        public byte UpperAreaLockSetting { get; set; }
        public byte UpperAreaSetting { get; set; }
        public uint Version { get; set; } = 3;
    }

    /// <summary>Security settings; the PIN code changes only with the current one.</summary>
    public class SecurityTable : RecorderTable, IOLDMSecuritySetting2
    {
        public byte AuthenticationLockSetting { get; set; }
        public byte EnableUINUnlock { get; set; }
        public byte PINAuthenticationPermissionCount { get; set; } = 5;
        public byte PINAuthenticationTiming { get; set; }
        public byte PINCodeLockSetting { get; set; }
        public byte SupportPINAuthentication { get; set; }
        public uint Version { get; set; } = 3;
        public string PinCode { get; set; } = "";

        public void ChangePINCode(string oldPinCode, string newPinCode)
        {
            if (oldPinCode != PinCode)
            {
                throw new UnauthorizedAccessException("The old PIN code does not match.");
            }
            PinCode = newPinCode;
        }
    }

    /// <summary>Dictation settings.</summary>
    public class DictationTable : RecorderTable, IOLDMDictationSetting2
    {
        public byte DownloadFileLockSetting { get; set; }
        public byte DownloadFileSetting { get; set; }
        public byte DSSModeLockSetting { get; set; }
        public byte DSSModeSetting { get; set; }
        public byte RecordingModeLockSetting { get; set; }
        public byte RecordingModeSetting { get; set; }
        public uint Version { get; set; } = 3;
    }

    /// <summary>Worktype list settings: names and barcode options per worktype, option items per worktype.</summary>
    public class WorktypeListTable : RecorderTable, IOLDMWorktypeList2
    {
        public ushort ActiveWorktypeList { get; set; }
        public ushort NumOfMaxWorktypeList { get; set; } = 10;
        public ushort NumOfWorktypeListEntry { get; set; }
        public byte Prompt { get; set; }
        public byte PromptLock { get; set; }
        public uint Version { get; set; } = 3;
        public byte WorktypeLockSetting { get; set; }

        public string get_WorkTypeName(ushort index) { return At("WorkTypeName", index, ""); }
        public void set_WorkTypeName(ushort index, string value) { Put("WorkTypeName", index, value); }
        public byte get_BarcodeOption(ushort index) { return At("BarcodeOption", index, (byte)0); }
        public void set_BarcodeOption(ushort index, byte value) { Put("BarcodeOption", index, value); }
        public string get_OptionItemLabelName(ushort index, ushort item) { return At("OptionItemLabelName", index + "/" + item, ""); }
        public void set_OptionItemLabelName(ushort index, ushort item, string value) { Put("OptionItemLabelName", index + "/" + item, value); }
        public string get_OptionItemDefault(ushort index, ushort item) { return At("OptionItemDefault", index + "/" + item, ""); }
        public void set_OptionItemDefault(ushort index, ushort item, string value) { Put("OptionItemDefault", index + "/" + item, value); }
        public byte get_OptionItemInput(ushort index, ushort item) { return At("OptionItemInput", index + "/" + item, (byte)0); }
        public void set_OptionItemInput(ushort index, ushort item, byte value) { Put("OptionItemInput", index + "/" + item, value); }
        public byte get_OptionItemInputButtonDefault(ushort index, ushort item) { return At("OptionItemInputButtonDefault", index + "/" + item, (byte)0); }
        public void set_OptionItemInputButtonDefault(ushort index, ushort item, byte value) { Put("OptionItemInputButtonDefault", index + "/" + item, value); }
        public byte get_OptionItemBarcordeStartDigits(ushort index, ushort item) { return At("OptionItemBarcordeStartDigits", index + "/" + item, (byte)0); }
        public void set_OptionItemBarcordeStartDigits(ushort index, ushort item, byte value) { Put("OptionItemBarcordeStartDigits", index + "/" + item, value); }
        public byte get_OptionItemBarcordeStopDigits(ushort index, ushort item) { return At("OptionItemBarcordeStopDigits", index + "/" + item, (byte)0); }
        public void set_OptionItemBarcordeStopDigits(ushort index, ushort item, byte value) { Put("OptionItemBarcordeStopDigits", index + "/" + item, value); }
    }

    /// <summary>Author profile list settings: an author ID and a priority per entry.</summary>
    public class AuthorProfileListTable : RecorderTable, IOLDMAuthorProfileList2
    {
        public AuthorProfileListTable()
        {
            set_AuthorID(0, "AUTHOR1");
        }

        public short ActiveAuthorProfileListEntry { get; set; }
        public byte AuthorProfileLockSetting { get; set; }
        public ushort NumOfAuthorProfileListEntry { get; set; } = 1;
        public ushort NumOfMaxAuthorProfileList { get; set; } = 10;
        public byte PromptLockSetting { get; set; }
        public byte PromptSetting { get; set; }
        public uint Version { get; set; } = 3;

        public string get_AuthorID(ushort index) { return At("AuthorID", index, ""); }
        public void set_AuthorID(ushort index, string value) { Put("AuthorID", index, value); }
        public byte get_PriorityLevel(ushort index) { return At("PriorityLevel", index, (byte)0); }
        public void set_PriorityLevel(ushort index, byte value) { Put("PriorityLevel", index, value); }
    }

    /// <summary>Folder property list settings: one entry per voice folder.</summary>
    public class FolderPropertyListTable : RecorderTable, IOLDMFolderPropertyList2
    {
        public FolderPropertyListTable()
        {
            for (ushort index = 0; index < 5; index++)
            {
                set_FolderName(index, ((char)('A' + index)).ToString());
                set_FolderProperty(index, 1);
            }
        }

        public ushort NumOfEntry { get; set; } = 5;
        public uint Version { get; set; } = 3;

        public string get_FolderName(ushort index) { return At("FolderName", index, ""); }
        public void set_FolderName(ushort index, string value) { Put("FolderName", index, value); }
        public byte get_FolderProperty(ushort index) { return At("FolderProperty", index, (byte)0); }
        public void set_FolderProperty(ushort index, byte value) { Put("FolderProperty", index, value); }
        public byte get_FolderPropertyLockSetting(ushort index) { return At("FolderPropertyLockSetting", index, (byte)0); }
        public void set_FolderPropertyLockSetting(ushort index, byte value) { Put("FolderPropertyLockSetting", index, value); }
        public byte get_AssignedWorkType(ushort index) { return At("AssignedWorkType", index, (byte)0); }
        public void set_AssignedWorkType(ushort index, byte value) { Put("AssignedWorkType", index, value); }
        public byte get_DeleteLockFlg(ushort index) { return At("DeleteLockFlg", index, (byte)0); }
        public void set_DeleteLockFlg(ushort index, byte value) { Put("DeleteLockFlg", index, value); }
        public byte get_EncryptionFlg(ushort index) { return At("EncryptionFlg", index, (byte)0); }
        public void set_EncryptionFlg(ushort index, byte value) { Put("EncryptionFlg", index, value); }
        public void set_EncryptionPassward(ushort index, string value) { Put("EncryptionPassward", index, value); }
    }

    /// <summary>Function button settings: a button ID and a function per mode for each entry.</summary>
    public class FunctionButtonTable : RecorderTable, IOLDMFunctionButtonSetting2
    {
        public FunctionButtonTable()
        {
            for (ushort index = 0; index < NumOfFunctionButton; index++)
            {
                set_ButtonID(index, (ushort)(index + 1));
            }
        }

        public byte FunctionButtonListLockSetting { get; set; }
        public ushort NumOfFunctionButton { get; set; } = 3;
        public byte RecButtonModeLockSetting { get; set; }
        public byte RecButtonModeSetting { get; set; }
        public byte SlideButtonTypeLockSetting { get; set; }
        public byte SlideButtonTypeSetting { get; set; }
        public uint Version { get; set; } = 3;

        public byte get_ButtonID(ushort index) { return At("ButtonID", index, (byte)0); }
        public void set_ButtonID(ushort index, ushort id) { Put("ButtonID", index, (byte)id); }
        public byte get_FunctionAtNewMode(ushort index) { return At("FunctionAtNewMode", index, (byte)0); }
        public void set_FunctionAtNewMode(ushort index, byte value) { Put("FunctionAtNewMode", index, value); }
        public byte get_FunctionAtPlayMode(ushort index) { return At("FunctionAtPlayMode", index, (byte)0); }
        public void set_FunctionAtPlayMode(ushort index, byte value) { Put("FunctionAtPlayMode", index, value); }
        public byte get_FunctionAtRecMode(ushort index) { return At("FunctionAtRecMode", index, (byte)0); }
        public void set_FunctionAtRecMode(ushort index, byte value) { Put("FunctionAtRecMode", index, value); }
        public byte get_FunctionAtStopMode(ushort index) { return At("FunctionAtStopMode", index, (byte)0); }
        public void set_FunctionAtStopMode(ushort index, byte value) { Put("FunctionAtStopMode", index, value); }
    }

    /// <summary>Foot pedal settings.</summary>
    public class FootPedalTable : RecorderTable, IOLDMFootPedalSetting2
    {
        public byte FootPedalModeLockSetting { get; set; }
        public byte FootPedalModeSetting { get; set; }
        public byte FunctionAtFF { get; set; }
        public byte FunctionAtLISTEN { get; set; }
        public byte FunctionAtREW { get; set; }
        public uint Version { get; set; } = 3;
    }
}
