/*
 * Checks rules the controller keeps. A Directrec recorder without its own microphone is paired
 * with the only USB microphone. Endpoint waits end at their limit. The invoke and device critical
 * sections hold counts that delay removal. Folder names keep their positions when one of them
 * cannot be read. The static WaitAdd and WaitRemove calls are made directly, so that endpoint
 * changes set through the environment are taken in before the checks.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DSS.DeviceOperation;
using olydvmgr;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    /// <summary>Rules the library rests on: pairing with a USB microphone, the wait limit, the reference counts, folder slots.</summary>
    [Collection("controller")]
    public class RuleTests
    {
        private readonly ControllerFixture fixture;

        public RuleTests(ControllerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void DirectrecRecorderWithoutItsOwnMicrophoneIsPairedWithTheOnlyUsbMicrophone()
        {
            fixture.SettleAudioWaits();
            ControllerFixture.SetEndpoints("", "");
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Directrec, 2);
            Device device = fixture.Plug(recorder);
            string name;
            // With no endpoints listed, the recorder is left without a fixed microphone once its
            // wait ends.
            ControllerFixture.WaitUntil(() => device.GetFixMicrophone(out name) == ResultCode.NO_NOT_IMPLEMENTED_DEVICE, "the wait for its endpoint ends");

            // A USB microphone comes, unpaired; when the endpoints change again, pairing runs anew.
            ControllerFixture.SetEndpoints("USB Audio Microphone R1", "");
            DeviceController.WaitAddMicrophone(null);
            // The USB microphone is still listed, and a second endpoint has been added, when the
            // removal wait runs. The check below requires the recorder to have been paired with
            // the USB microphone by then.
            ControllerFixture.SetEndpoints("USB Audio Microphone R1;Line In R1", "");
            DeviceController.WaitRemoveMicrophone("USB Audio Microphone R1");

            Assert.Equal(ResultCode.SUCCESS, device.GetMicrophone(out name));
            Assert.Equal("USB Audio Microphone R1", name);
            ControllerFixture.SetEndpoints("", "");
            fixture.Unplug(recorder);
        }

        [Fact]
        public void WaitsForEndpointsThatNeverComeOrGoEndAtTheirLimit()
        {
            fixture.SettleAudioWaits();
            ControllerFixture.SetEndpoints("Line In W", "Line Out W");
            // The endpoints already listed are taken in first, so the waits below find nothing
            // new.
            DeviceController.WaitAddMicrophone(null);
            DeviceController.WaitAddSpeaker(null);
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 2);
            Device device = fixture.Plug(recorder);
            // The wait for this device's microphone has nothing to find and must end within 14 s.
            // The two removal waits, for endpoints that stay listed, must end within 3 s more.
            Task wait = Task.Run(() => DeviceController.WaitAddMicrophone(device));
            Task micStays = Task.Run(() => DeviceController.WaitRemoveMicrophone("Line In W"));
            Task speakerStays = Task.Run(() => DeviceController.WaitRemoveSpeaker("Line Out W"));
            Assert.True(wait.Wait(TimeSpan.FromSeconds(14)), "WaitAddMicrophone did not end");
            Assert.True(micStays.Wait(TimeSpan.FromSeconds(3)), "WaitRemoveMicrophone did not end");
            Assert.True(speakerStays.Wait(TimeSpan.FromSeconds(3)), "WaitRemoveSpeaker did not end");
            string name;
            // A wait that ran out leaves no fixed microphone, and the name is empty.
            Assert.Equal(ResultCode.NO_NOT_IMPLEMENTED_DEVICE, device.GetFixMicrophone(out name));
            Assert.Equal("", name);

            ControllerFixture.SetEndpoints("", "");
            DeviceController.WaitRemoveMicrophone("Line In W");
            DeviceController.WaitRemoveSpeaker("Line Out W");
            fixture.Unplug(recorder);
        }

        [Fact]
        public void DisabledInvokeSectionLeavesTheHolderCounted()
        {
            // While the first section is held, CanRemoveInvoke is false. A second section taken
            // meanwhile reports that it is not enabled, and disposing it does not release the
            // holder's count.
            using (AutoCriticalSectionInvoke holder = new AutoCriticalSectionInvoke())
            {
                Assert.True(holder.IsEnable());
                Assert.False(DeviceController.CanRemoveInvoke());
                using (AutoCriticalSectionInvoke late = new AutoCriticalSectionInvoke())
                {
                    Assert.False(late.IsEnable());
                }
                Assert.False(DeviceController.CanRemoveInvoke());
            }
            // Removal becomes possible only once the holder is disposed, and
            // WaitRemoveInvokeObject then returns.
            Assert.True(DeviceController.CanRemoveInvoke());
            fixture.Controller.WaitRemoveInvokeObject();
        }

        [Fact]
        public void DeviceHeldByASectionStaysUntilTheSectionEnds()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            // A Storage section held on the device keeps it on the controller's list after the
            // disconnect event; the 500 ms pause leaves time for a removal that the section must
            // block.
            using (AutoCriticalSection section = new AutoCriticalSection(device, DeviceObjectKind.Storage))
            {
                Assert.True(section.IsEnable());
                // RecorderBus is used directly because fixture.Unplug would wait for this
                // audio-mode recorder to leave the list, which the held section prevents.
                RecorderBus.Unplug(recorder);
                fixture.WaitForEvent(recorder.DeviceHandle, DeviceController.DeviceConnectEvent.EvendDisConnection);
                Thread.Sleep(500);
                Assert.Contains(device, fixture.ListedDevices());
            }
            ControllerFixture.WaitUntil(() => !fixture.ListedDevices().Contains(device), "the released device leaves the list");
        }

        [Fact]
        public void FolderNamesKeepTheirSlotsAfterAnUnreadableFolder()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            // Folder 2 of set 0 is given a null name. GetDVRConfiguration then reports
            // DVDM_ERROR_GENERAL but still fills the name list.
            recorder.Dvr.NameFolder(0, 2, null);
            Device device = fixture.Plug(recorder);
            DVRConfiguration configuration;
            Assert.Equal(ResultCode.DVDM_ERROR_GENERAL, device.storageDev.GetDVRConfiguration(out configuration));
            // Five names are expected, for folders 1 to 5, with "" in slot 2, so the names after
            // the unreadable folder keep their positions rather than moving up.
            string[] expected = Enumerable.Range(1, 5).Select(i => i == 2 ? "" : recorder.Dvr.get_FolderNameEx(0, (byte)i)).ToArray();
            Assert.Equal(expected, configuration.folderNameList);
            fixture.Unplug(recorder);
        }

    }
}
