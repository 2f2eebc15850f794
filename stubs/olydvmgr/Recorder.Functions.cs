// Part of the device-manager stand-in (see README): a recorder's function objects, by kind.
using System;

namespace olydvmgr
{
    public partial class Recorder
    {
        // Handed out through QueryFunctionInterface.
        public StorageFunction Storage { get; private set; }
        public DvrFunction Dvr { get; private set; }
        public DeviceInfoFunction DeviceInfo { get; private set; }
        public ControlFunction Control { get; private set; }
        public HidFunction Hid { get; private set; }
        public DirectrecFunction Directrec { get; private set; }
        public AudioFunction Audio { get; private set; }

        // Reached through the device info.
        public CoreInfoTable CoreInfo { get; private set; }
        public DisplaySupportTable DisplaySupport { get; private set; }
        public PlaybackSupportTable PlaybackSupport { get; private set; }
        public RecordSupportTable RecordSupport { get; private set; }
        public VoiceGuidanceTable VoiceGuidance { get; private set; }
        public IconDataTable IconData { get; private set; }
        public FolderStructureTable FolderStructure { get; private set; }
        public BasicGeneralTable BasicGeneral { get; private set; }
        public BasicPlaybackTable BasicPlayback { get; private set; }
        public BasicRecordingTable BasicRecording { get; private set; }
        public BasicDisplayTable BasicDisplay { get; private set; }
        public AdvancedGeneralTable AdvancedGeneral { get; private set; }
        public AdvancedDisplayTable AdvancedDisplay { get; private set; }
        public SecurityTable Security { get; private set; }
        public DictationTable Dictation { get; private set; }
        public WorktypeListTable WorktypeList { get; private set; }
        public AuthorProfileListTable AuthorProfileList { get; private set; }
        public FolderPropertyListTable FolderPropertyList { get; private set; }
        public FunctionButtonTable FunctionButton { get; private set; }
        public FootPedalTable FootPedal { get; private set; }
        public CustomizeButtonsTable CustomizeButtons { get; private set; }
        public FunctionCustomizeTable FunctionCustomize { get; private set; }
        public GeneralMenuTable GeneralMenu { get; private set; }

        partial void AddFunctions()
        {
            Hid = new HidFunction();
            Audio = new AudioFunction();
            if (Kind == RecorderKind.Directrec)
            {
                if (DeviceType == 0)
                {
                    DeviceType = 3;
                }
                Directrec = new DirectrecFunction();
                AddFunction(typeof(COLDMHIDOperation).GUID, Hid, Needs.Hid);
                AddFunction(typeof(COLDMDirectrecConfigurationEx).GUID, Directrec, Needs.Hid, comObject: true);
                AddFunction(typeof(COLDMAudioControl).GUID, Audio, Needs.Audio, comObject: true);
                return;
            }

            bool classic = Kind == RecorderKind.OdiClassic;
            if (DeviceType == 0)
            {
                DeviceType = 2;
            }
            DeviceInfo = new DeviceInfoFunction(this);
            AddTable(DeviceInfo);
            CoreInfo = classic ? new CoreInfoTable("ODI-2", 0x0200, 0x0201) { Version = 2 } : new CoreInfoTable("ODI-3", 0x0300, 0x0301);
            DeviceInfo.Answer(typeof(IOLDMRecorderCoreInfo2).GUID, CoreInfo);
            DeviceInfo.Answer(typeof(COLDMRecorderCoreInfo).GUID, CoreInfo);
            DeviceInfo.Answer(typeof(IOLDMDisplaySupportInfo).GUID, DisplaySupport = new DisplaySupportTable());
            DeviceInfo.Answer(typeof(IOLDMPlaybackSupportInfo).GUID, PlaybackSupport = new PlaybackSupportTable());
            DeviceInfo.Answer(typeof(IOLDMRecordSupportInfo).GUID, RecordSupport = new RecordSupportTable());
            DeviceInfo.Answer(typeof(IOLDMRecordVoiceGuidance).GUID, VoiceGuidance = new VoiceGuidanceTable());
            DeviceInfo.Answer(typeof(IOLDMRecordIconData).GUID, IconData = new IconDataTable());
            DeviceInfo.Answer(typeof(IOLDMRecorderFolderStructure).GUID, FolderStructure = new FolderStructureTable());
            if (classic)
            {
                DeviceInfo.Answer(typeof(IOLDMGeneralMenuInfo).GUID, GeneralMenu = new GeneralMenuTable());
            }
            else
            {
                DeviceInfo.Answer(typeof(IOLDMBasicGeneralSetting2).GUID, BasicGeneral = new BasicGeneralTable());
                DeviceInfo.Answer(typeof(IOLDMBasicPlaybackSetting4).GUID, BasicPlayback = new BasicPlaybackTable());
                DeviceInfo.Answer(typeof(IOLDMBasicRecordingSetting2).GUID, BasicRecording = new BasicRecordingTable());
                DeviceInfo.Answer(typeof(IOLDMBasicDisplaySetting2).GUID, BasicDisplay = new BasicDisplayTable());
                DeviceInfo.Answer(typeof(IOLDMAdvancedGeneralSetting3).GUID, AdvancedGeneral = new AdvancedGeneralTable());
                DeviceInfo.Answer(typeof(IOLDMAdvancedDisplaySetting2).GUID, AdvancedDisplay = new AdvancedDisplayTable());
                DeviceInfo.Answer(typeof(IOLDMSecuritySetting2).GUID, Security = new SecurityTable());
                DeviceInfo.Answer(typeof(IOLDMDictationSetting2).GUID, Dictation = new DictationTable());
                DeviceInfo.Answer(typeof(IOLDMWorktypeList2).GUID, WorktypeList = new WorktypeListTable());
                DeviceInfo.Answer(typeof(IOLDMAuthorProfileList2).GUID, AuthorProfileList = new AuthorProfileListTable());
                DeviceInfo.Answer(typeof(IOLDMFolderPropertyList2).GUID, FolderPropertyList = new FolderPropertyListTable());
                DeviceInfo.Answer(typeof(IOLDMFunctionButtonSetting2).GUID, FunctionButton = new FunctionButtonTable());
                DeviceInfo.Answer(typeof(IOLDMFootPedalSetting2).GUID, FootPedal = new FootPedalTable());
            }
            DeviceInfo.Answer(typeof(COLDMFunctionCustomizeInfo).GUID, FunctionCustomize = new FunctionCustomizeTable());
            DeviceInfo.Answer(typeof(COLDMCustomizeButtonInfo).GUID, CustomizeButtons = new CustomizeButtonsTable());
            DealerTable dealerTable = new DealerTable();
            DeviceInfo.Answer(typeof(COLDMFootPedalOperation).GUID, dealerTable);
            DeviceInfo.Answer(typeof(COLDMOptionItemNameTable).GUID, dealerTable);
            DeviceInfo.Answer(typeof(COLDMGreetingMessageTable).GUID, dealerTable);

            Storage = new StorageFunction();
            Dvr = new DvrFunction(DeviceInfo, BasicGeneral);
            Control = new ControlFunction();
            AddFunction(typeof(IOLDMStorageOperation).GUID, Storage, Needs.Storage, comObject: true);
            AddFunction(typeof(IOLDMDVRConfiguration3).GUID, Dvr, Needs.Storage, comObject: true);
            // Device.Flush and the controller's product-ID lookup ask for it in any mode.
            AddFunction(classic ? typeof(COLDMDVRConfiguration).GUID : typeof(IOLDMDVRConfiguration4).GUID, Dvr, Needs.Nothing, comObject: true);
            AddFunction(typeof(IOLDMControl).GUID, Control, Needs.Storage, comObject: true);
            AddFunction(typeof(COLDMHIDOperation).GUID, Hid, Needs.Hid);
            AddFunction(typeof(COLDMAudioControl).GUID, Audio, Needs.Audio, comObject: true);
        }

        /// <summary>A button event: each advised button sink hears it, on the stand-in's thread.</summary>
        public void PressButton(uint button, uint eventKind)
        {
            HidFunction hid = Hid;
            RecorderBus.Post(() =>
            {
                foreach (IOLDMButtonNotification sink in hid.Sinks.ToArray())
                {
                    sink.OnButtonChange(button, eventKind, 0);
                }
            });
        }

        /// <summary>An accelerator key of a Directrec recorder: each advised key sink hears it, on the stand-in's thread.</summary>
        public void PressKey(ushort fVirt, uint key)
        {
            DirectrecFunction directrec = Directrec;
            if (directrec == null)
            {
                return;
            }
            RecorderBus.Post(() =>
            {
                foreach (IOLDMAcceleratorNotification sink in directrec.Sinks.ToArray())
                {
                    sink.OnAcceleratorNotify(fVirt, key, 0);
                }
            });
        }
    }
}
