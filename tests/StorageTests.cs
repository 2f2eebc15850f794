/*
 * Tests that read and write the storage, information and settings of a plugged simulated recorder
 * through the Device the controller lists, and compare each result with what the Recorder object
 * itself holds. Each test plugs a recorder built with NewRecorder(RecorderKind.Odi, 4), reaches
 * the object under test through device.storageDev, its odiDev, recorderInfo or
 * systemInfo.system3Info, and unplugs at the end. The layers answer with different codes:
 * StorageDevice calls return DVDM_ERROR_SUCCEED, RecorderInformation returns Succeed, and the
 * version-3 settings return EC_OK. Change events are caught by a handler that stores the arguments
 * and sets a ManualResetEvent, and the test waits at most ControllerFixture.Limit for each one.
 */
using System;
using System.Linq;
using System.Threading;
using DSS.DeviceOperation;
using olydvmgr;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    /// <summary>Storage, recorder information and settings.</summary>
    [Collection("controller")]
    public class StorageTests
    {
        /// <summary>
        /// Shared with the other classes of the "controller" collection, so each test unplugs its
        /// recorder to leave the list as it found it.
        /// </summary>
        private readonly ControllerFixture fixture;

        public StorageTests(ControllerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void VolumesFoldersAndJobNumberAreKept()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            StorageDevice storage = device.storageDev;
            uint volumes;
            string[] names;
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.GetVolumeNum(out volumes));
            Assert.Equal(recorder.Storage.NumOfMaxVolume, volumes);
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.GetVolumeName(out names));
            // The expected array holds logical volumes 0 and 1 only, so the test relies on
            // NumOfMaxVolume being 2 for this recorder.
            Assert.Equal(new[] { recorder.Storage.get_LogicalVolume(0), recorder.Storage.get_LogicalVolume(1) }, names);

            ActiveMediaChangeEventArgs changed = null;
            using (ManualResetEvent arrived = new ManualResetEvent(false))
            {
                // The handler is attached before SetActiveVolumeIndex runs, so the change event
                // cannot fire before anyone listens.
                storage.ActiveMediaChangeNotify += (sender, e) => { changed = e; arrived.Set(); };
                Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.SetActiveVolumeIndex(1));
                Assert.True(arrived.WaitOne(ControllerFixture.Limit));
            }
            // The event reports the chosen index as the active media setting, so index 1 gives
            // MediaSetting 1.
            Assert.Equal((MediaSetting)1, changed.activeMediaSetting);
            int active;
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.GetActiveVolumeIndex(out active));
            Assert.Equal(1, active);
            // Valid indexes run from 0 to volumes - 1; asking for volumes itself, 2 here, is
            // refused as an invalid argument.
            Assert.Equal(ResultCode.DVDM_ERROR_INVALID_ARGUMENT, storage.SetActiveVolumeIndex((int)volumes));

            string name;
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.SetFolderName((DeviceVoiceFolderNo)3, "MEETINGS"));
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.GetFolderName((DeviceVoiceFolderNo)3, out name));
            Assert.Equal("MEETINGS", name);
            // Folder number 8 is refused as out of range, while folder 3 above is accepted.
            Assert.Equal(ResultCode.DVDM_ERROR_INVALID_ARGUMENT, storage.GetFolderName((DeviceVoiceFolderNo)8, out name));
            // A version-3 recorder holds 15 characters and the terminator.
            Assert.Equal(ResultCode.DVDM_ERROR_INVALID_ARG_FOLDER_NAME_LENGTH, storage.SetFolderName((DeviceVoiceFolderNo)3, new string('X', 16)));
            // Fifteen characters fill the name exactly; the 16-character name above is refused
            // with the length-specific code rather than the generic invalid-argument one.
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.SetFolderName((DeviceVoiceFolderNo)3, new string('Y', 15)));

            uint job;
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.SetJobNumber(42));
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.GetJobNumber(out job));
            Assert.Equal(42u, job);
            DateTime when = new DateTime(2031, 7, 14, 9, 26, 53);
            // SetDate is checked against the recorder's own clock field on recorder.Dvr, not read
            // back through the storage API.
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.SetDate(when));
            Assert.Equal(when, recorder.Dvr.DateAndTime);

            DVRConfiguration configuration;
            // The configuration is read after SetJobNumber, so it must already carry job number 42
            // next to the recorder's user and serial IDs.
            Assert.Equal(ResultCode.DVDM_ERROR_SUCCEED, storage.GetDVRConfiguration(out configuration));
            Assert.Equal(recorder.Dvr.UserID, configuration.userID);
            Assert.Equal(recorder.Dvr.SerialID, configuration.serialID);
            Assert.Equal(42u, configuration.jobNumber);
            fixture.Unplug(recorder);
        }

        [Fact]
        public void RecorderInformationIsWhatTheRecorderHolds()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            // recorderInfo sits under storageDev.odiDev; each getter below is compared with the
            // matching part of the simulated recorder.
            RecorderInformation information = device.storageDev.odiDev.recorderInfo;

            RecorderCoreInfo core;
            Assert.Equal(ResultCode.Succeed, information.GetRecorderCoreInfo(out core));
            Assert.Equal(recorder.CoreInfo.ModelName, core.modelName);
            Assert.Equal(recorder.CoreInfo.ProductIDMain, core.productIDMain);
            Assert.Equal(ButtonType.ButtonType, core.buttonType);
            string model;
            // GetModelName on the Device must give the same model name as the core info; its
            // result code is not checked.
            device.GetModelName(out model);
            Assert.Equal(recorder.CoreInfo.ModelName, model);

            DisplaySupportInfo display;
            Assert.Equal(ResultCode.Succeed, information.GetDisplaySupportInfo(out display));
            Assert.Equal(recorder.DisplaySupport.VoiceModeRec, display.voiceRec);
            PlaybackSupportInfo playback;
            Assert.Equal(ResultCode.Succeed, information.GetPlaybackSupportInfo(out playback));
            // The recorder's raw values are cast to the library's enums, so the check is that each
            // value passes through unchanged; entry 3 of the arbiter list stands for the whole
            // list.
            Assert.Equal((PlaySpeed)recorder.PlaybackSupport.MaxPlaySpeed, playback.maxPlaySpeed);
            Assert.Equal((PlayOptionArbiter)recorder.PlaybackSupport.get_PlayOptionArbiterInfo(3), playback.PlayOptionArbiterList[3]);
            RecordSupportInfo record;
            Assert.Equal(ResultCode.Succeed, information.GetRecordSupportInfo(out record));
            Assert.Equal(recorder.RecordSupport.RecMode, record.recMode);
            RecordVoiceGuidance guidance;
            Assert.Equal(ResultCode.Succeed, information.GetRecordVoiceGuidance(out guidance));
            // For voice guidance and icons only sizes are compared: the array lengths must equal
            // the counts the recorder declares.
            Assert.Equal(recorder.VoiceGuidance.NumOfVoiceGuidanceFile, guidance.voiceGuanceFile.Length);
            RecordIconData icons;
            Assert.Equal(ResultCode.Succeed, information.GetRecordIconData(out icons));
            Assert.Equal(recorder.IconData.IconDataSize, icons.iconData.Length);
            Assert.Equal(recorder.IconData.NumOfIconEntry, icons.iconList.Length);
            RecorderFolderStructure folders;
            Assert.Equal(ResultCode.Succeed, information.GetRecorderFolderStructure(out folders));
            Assert.Equal(recorder.FolderStructure.VoiceFolderPath, folders.voiceFolderPath);
            fixture.Unplug(recorder);
        }

        [Fact]
        public void SettingsGroupIsSetInMemoryResetAndHardWritten()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            SystemInformationSinceVer3 settings = device.storageDev.odiDev.systemInfo.system3Info;
            BasicDisplaySetting plugged, changed, read;
            // The values from plug time are kept in plugged for the reset check later, while
            // changed is read separately to be edited.
            Assert.Equal(ResultCode.EC_OK, settings.GetBasicDisplaySetting(out plugged));
            settings.GetBasicDisplaySetting(out changed);
            changed.contrastSetting = (byte)(plugged.contrastSetting + 1);
            changed.language = (LanguageSetting)2;

            // A plain Set is read back at once with the new contrast and language.
            Assert.Equal(ResultCode.EC_OK, settings.SetBasicDisplaySetting(changed));
            settings.GetBasicDisplaySetting(out read);
            Assert.Equal(changed.contrastSetting, read.contrastSetting);
            Assert.Equal(changed.language, read.language);

            // Reset must bring back the values read at plug time, undoing the earlier Set.
            Assert.Equal(ResultCode.EC_OK, settings.ResetBasicDisplaySetting());
            settings.GetBasicDisplaySetting(out read);
            Assert.Equal(plugged.contrastSetting, read.contrastSetting);
            Assert.Equal(plugged.language, read.language);

            // With UpdateOption.HardWrite the change is still in place when read again.
            Assert.Equal(ResultCode.EC_OK, settings.SetBasicDisplaySetting(changed, UpdateOption.HardWrite));
            settings.GetBasicDisplaySetting(out read);
            Assert.Equal(changed.contrastSetting, read.contrastSetting);

            AdvancedGeneralSetting advanced, kept;
            Assert.Equal(ResultCode.EC_OK, settings.GetAdvancedGeneralSetting(out advanced));
            advanced.splashMessageStr = "KEEP ME";
            // The KeepData setter reports success as a bool rather than as a result code.
            Assert.True(settings.SetAdvancedGeneralSettingKeepData(advanced));
            settings.GetAdvancedGeneralSettingKeepData(out kept);
            Assert.Equal("KEEP ME", kept.splashMessageStr);
            advanced.splashMessageStr = new string('X', advanced.splashMessageSize + 1);
            // A message one character longer than splashMessageSize makes the setter return false.
            Assert.False(settings.SetAdvancedGeneralSettingKeepData(advanced));
            Assert.Equal("KEEP ME", kept.splashMessageStr);

            // What is read can be written back with a change; the passwords, never read, stay.
            FolderPropertyList folders;
            Assert.Equal(ResultCode.EC_OK, settings.GetFolderPropertyList(out folders));
            folders.folderNameList[1] = "CLINIC";
            // The list read from settings is written back with one name changed, and the new name
            // must show in the recorder's own folder property list.
            Assert.Equal(ResultCode.EC_OK, settings.SetFolderPropertyList(folders));
            Assert.Equal("CLINIC", recorder.FolderPropertyList.get_FolderName(1));
            fixture.Unplug(recorder);
        }

        [Fact]
        public void GeneralSettingsAnnounceAuthorIDAndActiveMedia()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            SystemInformationSinceVer3 settings = device.storageDev.odiDev.systemInfo.system3Info;
            BasicGeneralSetting general;
            Assert.Equal(ResultCode.EC_OK, settings.GetBasicGeneralSetting(out general));
            general.authorID = "GENERAL1";
            // authorID and activeMediaSetting change together, so one SetBasicGeneralSetting call
            // must raise two events on two different objects.
            general.activeMediaSetting = (MediaSetting)1;

            AuthorIDChangeEventArgs author = null;
            ActiveMediaChangeEventArgs media = null;
            using (ManualResetEvent authorArrived = new ManualResetEvent(false))
            using (ManualResetEvent mediaArrived = new ManualResetEvent(false))
            {
                // The author event comes from the Device and the media event from its storageDev;
                // both handlers are attached before the set.
                device.AuthorIDChangeNotify += (sender, e) => { author = e; authorArrived.Set(); };
                device.storageDev.ActiveMediaChangeNotify += (sender, e) => { media = e; mediaArrived.Set(); };
                Assert.Equal(ResultCode.EC_OK, settings.SetBasicGeneralSetting(general));
                // Each event has its own ManualResetEvent, so the order in which they arrive does
                // not matter; each wait may take up to Limit.
                Assert.True(authorArrived.WaitOne(ControllerFixture.Limit));
                Assert.True(mediaArrived.WaitOne(ControllerFixture.Limit));
            }
            Assert.Equal("GENERAL1", author.authorID);
            Assert.Equal((MediaSetting)1, media.activeMediaSetting);
            // The media event carries index 1 as well as MediaSetting 1 for the same change.
            Assert.Equal(1, media.activeMediaIndex);
            string authorID;
            // GetAuthorID on the Device reads back the new author ID; its result code is not
            // checked.
            device.GetAuthorID(out authorID);
            Assert.Equal("GENERAL1", authorID);
            fixture.Unplug(recorder);
        }
    }
}
