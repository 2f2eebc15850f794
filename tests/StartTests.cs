using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DSS.DeviceOperation;
using olydvmgr;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    /// <summary>J1 start and list, J2 hot-plug, J16 restart and shut down.</summary>
    [Collection("controller")]
    public class StartTests
    {
        private readonly ControllerFixture fixture;

        public StartTests(ControllerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ControllerStartsWithNoRecorderListed()
        {
            Assert.NotNull(fixture.Controller);
            Assert.Same(fixture.Controller, fixture.OnUi(() => DeviceController.GetInstance()));
            Assert.Empty(fixture.ListedDevices());
        }

        [Fact]
        public void HotPluggedRecorderJoinsAndLeavesTheList()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            Assert.Equal(recorder.DeviceHandle, device.GetDeviceHandle());
            Assert.Contains(device, fixture.ListedDevices());

            fixture.Unplug(recorder);
            ControllerFixture.WaitUntil(() => !fixture.ListedDevices().Contains(device), "the unplugged recorder leaves the list");

            Recorder storageOnly = ControllerFixture.NewRecorder(RecorderKind.Odi, 1);
            device = fixture.Plug(storageOnly);
            fixture.Unplug(storageOnly);
            ControllerFixture.WaitUntil(() => !fixture.ListedDevices().Contains(device), "the unplugged storage-mode recorder leaves the list");
        }

        [Fact]
        public void RestartListsTheConnectedRecorderAgainAndAnnouncesIt()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device before = fixture.Plug(recorder);

            fixture.OnUi(() => fixture.Controller.RestartDeviceManager());
            Device[] listed = fixture.ListedDevices();
            Assert.Single(listed);
            Assert.NotSame(before, listed[0]);
            Assert.Equal(recorder.DeviceHandle, listed[0].GetDeviceHandle());

            // The restarted controller announces the recorders it found at the next start.
            fixture.OnUi(() => fixture.Controller.StartDeviceNotify());
            DeviceController.DeviceConnectEventArgs announced = fixture.WaitForEvent(recorder.DeviceHandle, DeviceController.DeviceConnectEvent.EventAddConnection);
            Assert.Same(listed[0], announced.targetDevice);
            Assert.Equal(0u, announced.targetDeviceType);

            fixture.Unplug(recorder);
        }

        /// <summary>The example is the library's start as a program uses it: run it to its end.</summary>
        [Fact]
        public void ExampleAnnouncesPlugsAndUnplugsThenDisposes()
        {
            string folder = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
            ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + Path.Combine(folder, "Example.exe") + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = folder,
            };
            using (Process example = Process.Start(start))
            {
                string output = example.StandardOutput.ReadToEnd();
                Assert.True(example.WaitForExit(60000));
                Assert.Equal(0, example.ExitCode);
                Assert.Contains("event: EventAddConnection", output);
                Assert.Contains("event: EvendDisConnection", output);
                Assert.Contains("paired with microphone 'Microphone Control (DVR)' and speaker 'Speaker Control (DVR)'", output);
                Assert.Contains("disposed: 0 recorders listed", output);
            }
        }
    }
}
