// Interop types of the olydvmgr device-manager stand-in. The real COM type library is not
// available here; these declarations follow the shape tlbimp gives such a library, holding only
// the members the project uses. The GUIDs are the stand-in's own.
using System;
using System.Runtime.InteropServices;

namespace olydvmgr
{
    /// <summary>Device mode bits reported in IOLDMDevice.Mode / COLDMDevice.Mode.</summary>
    public enum OLDM_MODE : uint
    {
        OLDM_MODE_STORAGE = 1,
        OLDM_MODE_MSC = 1,
        OLDM_MODE_AUDIO = 2,
        OLDM_MODE_CHANGING = 16,
    }

    /// <summary>Device types reported in IOLDMDevice.DeviceType.</summary>
    public enum OLDM_DEVICE_TYPE : uint
    {
        OLDM_DEVICE_TYPE_HID = 2,
    }

    // ---- Device manager and devices ----

    /// <summary>Enumerator of connected devices (cast to IOLDMEnumDevice).</summary>
    [ComImport, Guid("00E9B6D4-9E53-4D68-95CC-FF3FC7ACFF75"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMEnumDevice { }

    /// <summary>Enumerator of connected devices.</summary>
    [ComImport, Guid("F6F1C7F4-B5ED-4EA0-BC55-30E4BAFE74EE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMEnumDevice
    {
        int DeviceCount { get; }
        void Next([In, Out] ref COLDMDevice device);
    }

    /// <summary>One connected device.</summary>
    [ComImport, Guid("E1FF1F8E-BEC8-4E78-B615-D7D9DAC25E75"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMDevice
    {
        string AdminSerialNumber { get; }
        uint DeviceHandle { get; }
        uint DeviceType { get; }
        string Manufacture { get; }
        uint Mode { get; set; }
        string Product { get; }
        uint ProductID { get; }
        string SerialNumber { get; }
        uint Status { get; }
        uint SupportMode { get; }
        uint VenderID { get; }
        uint Version { get; }
        uint VersionSub { get; }
        void QueryFunctionInterface(ref Guid riid, ref IntPtr ppv);
    }

    /// <summary>One connected device (the name the device manager's own view uses).</summary>
    [ComImport, Guid("E0ECC42C-9DF0-4446-A638-BB1E5F712743"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMDevice
    {
        uint DeviceType { get; }
        uint Mode { get; }
        uint ProductID { get; }
        uint VenderID { get; }
        void QueryFunctionInterface(ref Guid riid, ref IntPtr ppv);
    }

    // ---- Notification sinks (implemented by the caller) ----

    /// <summary>Device connection, mode and setting notifications.</summary>
    [ComImport, Guid("B0B292A7-16B3-4D47-89EB-93DF6D3AD041"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMDeviceNotification
    {
        void OnDeviceErrorNotify(uint Param1, uint Param2, uint Param3);
        void OnDeviceNotify(uint Param1, uint Param2, uint Param3);
        void OnDeviceNotifyString(uint Param1, uint Param2, string Param3);
    }

    /// <summary>HID button notifications.</summary>
    [ComImport, Guid("E62DFD14-6BE0-4CB5-9F79-247820E7234E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMButtonNotification
    {
        void OnButtonChange(uint Param1, uint Param2, uint Param3);
    }

    /// <summary>Directrec accelerator-key notifications.</summary>
    [ComImport, Guid("CE0CD212-A523-46C9-9F1C-703BD4F4EC71"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMAcceleratorNotification
    {
        void OnAcceleratorNotify(ushort param1, uint param2, uint param3);
    }

    // ---- Function interfaces ----

    /// <summary>Audio control function.</summary>
    [ComImport, Guid("60CD2EDE-53D8-47FD-A586-29D8F1A8FBFC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMAudioControl
    {
        uint LEDCtrlMode { get; set; }
        uint LEDSwitch { get; set; }
        uint MicSense { get; set; }
    }

    /// <summary>HID operation function.</summary>
    [ComImport, Guid("D6695E81-80F9-4EC7-B22C-4C25CA631A23"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMHIDOperation
    {
        uint ButtonType { get; }
        void Advise(IOLDMButtonNotification sink, ref uint cookie, uint mode);
        void Unadvise(uint cookie);
    }

    /// <summary>Directrec configuration function.</summary>
    [ComImport, Guid("7B2954CB-EED3-4C24-BDD0-63D45ACB258F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMDirectrecConfigurationEx
    {
        byte BeepSound { get; set; }
        byte ButtonClickSuppression { get; set; }
        string UserID { get; set; }
        void Advise(IOLDMAcceleratorNotification sink, ref uint cookie);
        byte get_ButtonList(byte index);
        byte get_CustomButtonID(byte buttonID);
        void set_CustomButtonID(byte buttonID, byte functionID);
        void Unadvise(uint cookie);
    }

    /// <summary>Storage operation function.</summary>
    [ComImport, Guid("FAFBE3CA-5265-4441-889D-BD85EA4E90BC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMStorageOperation
    {
        uint CardStatus { get; }
        uint NumOfMaxVolume { get; }
        uint SupportFormat { get; }
        string get_LogicalVolume(uint index);
    }

    /// <summary>DVR configuration function (version 3).</summary>
    [ComImport, Guid("83081CF0-07CC-47DD-A1C8-881A19D2D8C5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMDVRConfiguration3
    {
        DateTime DateAndTime { set; }
        byte DownloadProgress { set; }
        uint JobNumber { get; set; }
        string SerialID { get; }
        string UserID { get; set; }
        string get_FolderNameEx(byte volumeNo, byte folderNo);
        void QueryMinozaDeviceInfoEx(ref Guid riid, ref IntPtr ppv);
        void set_FolderName(byte folderNo, string name);
    }

    /// <summary>Device control function.</summary>
    [ComImport, Guid("B1B2A9E1-FF78-4C65-B62C-9D578748F1C9"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMControl { }

    /// <summary>DVR configuration function (cast to IOLDMDVRConfiguration4).</summary>
    [ComImport, Guid("ED185DF3-5376-4078-98C2-005F443426F6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMDVRConfiguration
    {
        void QueryMinozaDeviceInfoEx(ref Guid riid, ref IntPtr ppv);
    }

    /// <summary>DVR configuration function (version 4).</summary>
    [ComImport, Guid("196E9B9C-3028-4250-8342-5332A57E960C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMDVRConfiguration4
    {
        void QueryMinozaDeviceInfo(ref IOLDMMinozaDeviceInfo info);
        void QueryMinozaDeviceInfoEx(ref Guid riid, ref IntPtr ppv);
    }

    // ---- Recorder information ----

    /// <summary>Recorder information (first version).</summary>
    [ComImport, Guid("E01F5612-3E87-4F4A-BCD4-7A66A100C091"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMMinozaDeviceInfo { }

    /// <summary>Recorder information.</summary>
    [ComImport, Guid("EE4280D6-8549-43DB-B15A-08C875360898"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMMinozaDeviceInfo
    {
        void Flush();
    }

    /// <summary>Recorder information (version 2).</summary>
    [ComImport, Guid("69C01028-291A-425B-9B5E-F61A9E501A2A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMMinozaDeviceInfo2
    {
        void QueryODIInterface(ref Guid riid, ref IntPtr ppv);
    }

    /// <summary>Recorder information (version 2, ODI view).</summary>
    [ComImport, Guid("5D392EFC-F18A-444A-8169-97541C5B085D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMOlympusDeviceInfo2
    {
        void QueryODIInterface(ref Guid riid, ref IntPtr ppv);
        void Reset();
    }

    /// <summary>Recorder core information (cast to IOLDMRecorderCoreInfo4).</summary>
    [ComImport, Guid("B77AE971-0545-44DA-9F77-100BD4C55D83"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMRecorderCoreInfo { }

    /// <summary>Recorder core information (version 4).</summary>
    [ComImport, Guid("102E318C-E9D0-4130-913D-376C4FB9E16D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMRecorderCoreInfo4
    {
        uint ProductIDSub { get; }
    }

    /// <summary>Dealer option: function customize information.</summary>
    [ComImport, Guid("4284BEBF-423A-422F-9704-8BF05EA10C33"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMFunctionCustomizeInfo
    {
        byte MaxVoiceFolder { get; }
    }

    /// <summary>Dealer option: customize button information.</summary>
    [ComImport, Guid("2A2E7A9B-E716-40C3-8536-BFC5C7BD8B2B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMCustomizeButtonInfo
    {
        ushort NumOfButton { get; }
        ushort NumOfEnableButton { get; }
        byte get_ButtonID(ushort index);
        byte get_MainWindowFunction(ushort index);
        byte get_DirectRecordingWindowFunction(ushort index);
    }

    /// <summary>Dealer option: foot pedal operation.</summary>
    [ComImport, Guid("FF811B8C-ACFC-421F-97C0-C392B6FEC1EC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMFootPedalOperation { }

    /// <summary>Dealer option: option item name table.</summary>
    [ComImport, Guid("8077D606-B380-40DD-AE52-7B56AF81EB20"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMOptionItemNameTable { }

    /// <summary>Dealer option: greeting message table.</summary>
    [ComImport, Guid("1C23C572-7838-448A-AE0C-CAD226280F7C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface COLDMGreetingMessageTable { }

    /// <summary>Recorder core information (version 2).</summary>
    [ComImport, Guid("233299C0-3E2C-4E54-AEAA-72BB39830DFD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMRecorderCoreInfo2
    {
        byte ButtonType { get; }
        byte Country { get; }
        byte DealerOptionInf { get; }
        ushort EncoderFormat { get; }
        uint EncoderFormatEx { get; }
        byte EndianInf { get; }
        byte ExternalMicInf { get; }
        ushort ImageFormat { get; }
        ushort LanguageInf { get; }
        byte MaxLCDContrast { get; }
        byte MaxVolume { get; }
        string ModelName { get; }
        ushort MusicFolderFormat { get; }
        uint MusicFolderFormatEx { get; }
        byte MusicFuncInf { get; }
        ushort NumOfMaxFile { get; }
        ushort NumOfMaxMusicFolder { get; }
        byte NumOfMaxPINPermission { get; }
        ushort NumOfMaxVoiceFolder { get; }
        byte NumOfSupportMusicFolderTree { get; }
        ushort OptionInf { get; }
        ushort PodCastInf { get; }
        ushort PowerSaveTimerSetting { get; }
        ushort ProductIDMain { get; }
        ushort ProductIDSub { get; }
        byte SaveButton { get; }
        string SerialNumber { get; }
        ushort SupportBeepEvent { get; }
        byte SupportDownloadFileType { get; }
        ushort SupportDSSMode { get; }
        ushort SupportMediaChange { get; }
        byte SupportPINPermissionTiming { get; }
        ushort SupportSliderType { get; }
        ushort SupportUSBMode { get; }
        ushort USBClassInf { get; }
        ushort VenderID { get; }
        uint Version { get; }
        ushort VoiceFolderForamt { get; }
        uint VoiceFolderFormatEx { get; }
    }

    /// <summary>Display support information.</summary>
    [ComImport, Guid("4A576F5D-1A2B-4E3D-B2DB-58B6E956C40A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMDisplaySupportInfo
    {
        ushort MusicModePlay { get; }
        uint Version { get; }
        ushort VoiceModePlay { get; }
        ushort VoiceModeRec { get; }
    }

    /// <summary>Playback support information.</summary>
    [ComImport, Guid("10C7704A-A0BD-438A-AAA8-CBF874CB1B0C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMPlaybackSupportInfo
    {
        ushort AlaramScheduleSetting { get; }
        byte AlarmPattern { get; }
        byte AlarmSound { get; }
        ushort BackSkipSetting { get; }
        ushort EqualizerMode { get; }
        ushort ForwardSkipSetting { get; }
        byte MaxEqualizer { get; }
        byte MaxPlaySpeed { get; }
        byte MinPlaySpeed { get; }
        ushort MusicPlayMode { get; }
        byte PlaySpeed { get; }
        byte SupportEuphonyMode { get; }
        uint Version { get; }
        ushort VoicePlayMode { get; }
        byte WowTechnology { get; }
        byte get_PlayOptionArbiterInfo(uint index);
    }

    /// <summary>Record support information.</summary>
    [ComImport, Guid("ED97AF34-4D43-4F2F-9A4A-88465B0C1915"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMRecordSupportInfo
    {
        uint RecMode { get; }
        byte RecSensitivityMode { get; }
        ushort RecTimerSetting { get; }
        byte SupportRecMode { get; }
        uint Version { get; }
    }

    /// <summary>Voice guidance files.</summary>
    [ComImport, Guid("CD6CC55D-6D1D-4A2D-A649-A9936AB306EF"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMRecordVoiceGuidance
    {
        ushort NumOfVoiceGuidanceFile { get; }
        uint Version { get; }
        ushort VoiceGuidLanguage { get; }
        byte get_EnumVoiceGuidanceFile(ref string fileName);
    }

    /// <summary>Record icon data.</summary>
    [ComImport, Guid("D1BD9A75-66B9-4DDB-92AA-AB16D86C9411"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMRecordIconData
    {
        ushort IconDataSize { get; }
        ushort NumOfIconEntry { get; }
        uint Version { get; }
        IntPtr get_IconHandle(ushort index);
        void GetIconData(ref byte firstByte);
    }

    /// <summary>Recorder folder structure.</summary>
    [ComImport, Guid("30D1B08C-23F9-472A-B62D-E7F3C72AC44E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMRecorderFolderStructure
    {
        string MusicFolderPath { get; }
        string OLGuideFolderPath { get; }
        string PodcastFolderPath { get; }
        string RecorderFolderPath { get; }
        string SystemFolderPath { get; }
        uint Version { get; }
        string VoiceFolderLabelFilePath { get; }
        string VoiceFolderNameFormat { get; }
        byte VoiceFolderNumberingFormat { get; }
        string VoiceFolderPath { get; }
    }

    // ---- Settings ----

    /// <summary>Settings of recorders older than settings version 3.</summary>
    [ComImport, Guid("8423C4A2-F65D-48A0-95F3-D4BAEB3B918F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMGeneralMenuInfo
    {
        byte ActiveMediaSetting { get; }
    }

    /// <summary>Basic general settings.</summary>
    [ComImport, Guid("EB77215C-5D47-4CC9-A7BF-2FD2E8486447"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMBasicGeneralSetting2
    {
        byte ActiveMediaLockSetting { get; set; }
        byte ActiveMediaSetting { get; set; }
        string AuthorID { get; set; }
        byte BeepEnableSetting { get; set; }
        byte BeepLockSetting { get; set; }
        DateTime Clock { get; set; }
        byte PriorityLevel { get; set; }
        byte SleepModeLockSetting { get; set; }
        byte SleepModeSetting { get; set; }
        byte USBModeLockSetting { get; set; }
        byte USBModeSetting { get; set; }
        uint Version { get; }
        void Flush();
        void Reset();
        void Set();
    }

    /// <summary>Basic playback settings.</summary>
    [ComImport, Guid("8207F821-2499-490C-8381-4373C022EC28"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMBasicPlaybackSetting4
    {
        byte BackSkipIndexSetting { get; set; }
        byte BackSkipLockSetting { get; set; }
        ushort BackSkipSetting { get; set; }
        byte CueReviewSoundLockSetting { get; set; }
        byte CueReviewSoundSetting { get; set; }
        byte CueReviewSpeedSetting { get; set; }
        byte FastPlaybackSpeedLockSetting { get; set; }
        byte FastPlaybackSpeedSetting { get; set; }
        byte ForwardSkipIndexSetting { get; set; }
        byte ForwardSkipLockSetting { get; set; }
        ushort ForwardSkipSetting { get; set; }
        byte PlaybackModeLockSetting { get; set; }
        byte PlaybackModeSetting { get; set; }
        byte SlowPlaybackSpeedSetting { get; set; }
        byte SpeedModeLockSetting { get; set; }
        byte SpeedModeSetting { get; set; }
        uint Version { get; }
        byte Volume { get; set; }
        void Flush();
        void Reset();
        void Set();
    }

    /// <summary>Basic recording settings.</summary>
    [ComImport, Guid("6AF919DA-A228-4CAA-9DEB-5940A9D9C14B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMBasicRecordingSetting2
    {
        byte MicrophoneSensitivityLockSetting { get; set; }
        byte MicrophoneSensitivitySetting { get; set; }
        byte RecordingFormatLockSetting { get; set; }
        byte RecordingFormatSetting { get; set; }
        byte VCVAModeLockSetting { get; set; }
        byte VCVAModeSetting { get; set; }
        uint Version { get; }
        void Flush();
        void Reset();
        void Set();
    }

    /// <summary>Basic display settings.</summary>
    [ComImport, Guid("BE96C68B-BE61-4E88-B553-782B1AA8DF5B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMBasicDisplaySetting2
    {
        byte BacklightLockSetting { get; set; }
        byte BacklightSetting { get; set; }
        byte ContrastLockSetting { get; set; }
        byte ContrastSetting { get; set; }
        byte DateFormatLockSetting { get; set; }
        byte DateFormatSetting { get; set; }
        byte LanguageLockSetting { get; set; }
        byte LanguageSetting { get; set; }
        byte LEDModeLockSetting { get; set; }
        byte LEDModeSetting { get; set; }
        byte TimeFormatLockSetting { get; set; }
        byte TimeFormatSetting { get; set; }
        uint Version { get; }
        void Flush();
        void Reset();
        void Set();
    }

    /// <summary>Advanced general settings.</summary>
    [ComImport, Guid("1C4058C4-BBA2-4512-B965-D6140BE52059"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMAdvancedGeneralSetting3
    {
        byte BeepEventTypeLockSetting { get; set; }
        ushort BeepEventTypeSetting { get; set; }
        byte EnableRemovableMediaLockSetting { get; set; }
        byte EnableRemovableMediaSetting { get; set; }
        byte FileDeletePermissionSetting { get; set; }
        byte MenuSetPermissionSetting { get; set; }
        byte PermissionLockSetting { get; set; }
        byte RewButtonPermissionSetting { get; set; }
        byte SlideSwitchGuideLockSetting { get; set; }
        byte SlideSwitchGuideSetting { get; set; }
        string SplashMessage { get; set; }
        byte SplashMessageLockSetting { get; set; }
        byte SplashMessageSetting { get; set; }
        ushort SplashMessageSize { get; }
        uint Version { get; }
        void Flush();
        void Reset();
        void Set();
    }

    /// <summary>Advanced display settings.</summary>
    [ComImport, Guid("931370E2-ECC8-4066-BDB3-CF512A5EEB39"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMAdvancedDisplaySetting2
    {
        byte LowerAreaLockSetting { get; set; }
        byte LowerAreaSetting { get; set; }
        byte UpperAreaLockSetting { get; set; }
        byte UpperAreaSetting { get; set; }
        uint Version { get; }
        void Flush();
        void Reset();
        void Set();
    }

    /// <summary>Security settings.</summary>
    [ComImport, Guid("24255F2C-3898-4F8B-A37A-F0FF20C2268A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMSecuritySetting2
    {
        byte AuthenticationLockSetting { get; set; }
        byte EnableUINUnlock { get; set; }
        byte PINAuthenticationPermissionCount { get; set; }
        byte PINAuthenticationTiming { get; set; }
        byte PINCodeLockSetting { get; set; }
        byte SupportPINAuthentication { get; set; }
        uint Version { get; }
        void ChangePINCode(string oldPinCode, string newPinCode);
        void Flush();
        void Reset();
        void Set();
    }

    /// <summary>Dictation settings.</summary>
    [ComImport, Guid("5E890C7E-5FC1-4DA5-AC73-BC03C4B01034"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMDictationSetting2
    {
        byte DownloadFileLockSetting { get; set; }
        byte DownloadFileSetting { get; set; }
        byte DSSModeLockSetting { get; set; }
        byte DSSModeSetting { get; set; }
        byte RecordingModeLockSetting { get; set; }
        byte RecordingModeSetting { get; set; }
        uint Version { get; }
        void Flush();
        void Reset();
        void Set();
    }

    /// <summary>Worktype list settings.</summary>
    [ComImport, Guid("69B5B89D-8FEA-4DC9-A6F2-F2CA89CCE0C7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMWorktypeList2
    {
        ushort ActiveWorktypeList { get; set; }
        ushort NumOfMaxWorktypeList { get; }
        ushort NumOfWorktypeListEntry { get; set; }
        byte Prompt { get; set; }
        byte PromptLock { get; set; }
        uint Version { get; }
        byte WorktypeLockSetting { get; set; }
        void Flush();
        byte get_BarcodeOption(ushort index);
        byte get_OptionItemBarcordeStartDigits(ushort index, ushort item);
        byte get_OptionItemBarcordeStopDigits(ushort index, ushort item);
        string get_OptionItemDefault(ushort index, ushort item);
        byte get_OptionItemInput(ushort index, ushort item);
        byte get_OptionItemInputButtonDefault(ushort index, ushort item);
        string get_OptionItemLabelName(ushort index, ushort item);
        string get_WorkTypeName(ushort index);
        void Reset();
        void Set();
        void set_BarcodeOption(ushort index, byte value);
        void set_OptionItemBarcordeStartDigits(ushort index, ushort item, byte value);
        void set_OptionItemBarcordeStopDigits(ushort index, ushort item, byte value);
        void set_OptionItemDefault(ushort index, ushort item, string value);
        void set_OptionItemInput(ushort index, ushort item, byte value);
        void set_OptionItemInputButtonDefault(ushort index, ushort item, byte value);
        void set_OptionItemLabelName(ushort index, ushort item, string value);
        void set_WorkTypeName(ushort index, string value);
    }

    /// <summary>Author profile list settings.</summary>
    [ComImport, Guid("C262E5F7-E4AC-4FE4-9F94-C2C1E65601BC"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMAuthorProfileList2
    {
        short ActiveAuthorProfileListEntry { get; set; }
        byte AuthorProfileLockSetting { get; set; }
        ushort NumOfAuthorProfileListEntry { get; set; }
        ushort NumOfMaxAuthorProfileList { get; }
        byte PromptLockSetting { get; set; }
        byte PromptSetting { get; set; }
        uint Version { get; }
        void Flush();
        string get_AuthorID(ushort index);
        byte get_PriorityLevel(ushort index);
        void Reset();
        void Set();
        void set_AuthorID(ushort index, string value);
        void set_PriorityLevel(ushort index, byte value);
    }

    /// <summary>Folder property list settings.</summary>
    [ComImport, Guid("B7D29F5A-FE39-48D2-97C8-A5C8D33CA197"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMFolderPropertyList2
    {
        ushort NumOfEntry { get; }
        uint Version { get; }
        void Flush();
        byte get_AssignedWorkType(ushort index);
        byte get_DeleteLockFlg(ushort index);
        byte get_EncryptionFlg(ushort index);
        string get_FolderName(ushort index);
        byte get_FolderProperty(ushort index);
        byte get_FolderPropertyLockSetting(ushort index);
        void Reset();
        void Set();
        void set_AssignedWorkType(ushort index, byte value);
        void set_DeleteLockFlg(ushort index, byte value);
        void set_EncryptionFlg(ushort index, byte value);
        void set_EncryptionPassward(ushort index, string value);
        void set_FolderName(ushort index, string value);
        void set_FolderProperty(ushort index, byte value);
        void set_FolderPropertyLockSetting(ushort index, byte value);
    }

    /// <summary>Function button settings.</summary>
    [ComImport, Guid("E2F73C5C-22B1-4EC5-A296-FE4E47DC9BB7"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMFunctionButtonSetting2
    {
        byte FunctionButtonListLockSetting { get; set; }
        ushort NumOfFunctionButton { get; }
        byte RecButtonModeLockSetting { get; set; }
        byte RecButtonModeSetting { get; set; }
        byte SlideButtonTypeLockSetting { get; set; }
        byte SlideButtonTypeSetting { get; set; }
        uint Version { get; }
        void Flush();
        byte get_ButtonID(ushort index);
        byte get_FunctionAtNewMode(ushort index);
        byte get_FunctionAtPlayMode(ushort index);
        byte get_FunctionAtRecMode(ushort index);
        byte get_FunctionAtStopMode(ushort index);
        void Reset();
        void Set();
        void set_ButtonID(ushort index, ushort id);
        void set_FunctionAtNewMode(ushort index, byte value);
        void set_FunctionAtPlayMode(ushort index, byte value);
        void set_FunctionAtRecMode(ushort index, byte value);
        void set_FunctionAtStopMode(ushort index, byte value);
    }

    /// <summary>Foot pedal settings.</summary>
    [ComImport, Guid("8DFC4919-B8FB-4F04-8AAB-55995B3A06CA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDMFootPedalSetting2
    {
        byte FootPedalModeLockSetting { get; set; }
        byte FootPedalModeSetting { get; set; }
        byte FunctionAtFF { get; set; }
        byte FunctionAtLISTEN { get; set; }
        byte FunctionAtREW { get; set; }
        uint Version { get; }
        void Flush();
        void Reset();
        void Set();
    }
}
