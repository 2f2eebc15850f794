/*
 * Tests that drive the shared device controller through start, hot-plug, restart and announcement,
 * using simulated recorders that the fixture plugs in and unplugs. Each test builds recorders with
 * NewRecorder, plugs them to get the Device the controller lists, and checks the list or the
 * events. It then unplugs them again, because the fixture is shared across the collection and the
 * first test expects an empty list. Calls that touch the controller run through fixture.OnUi, and
 * list changes after an unplug are awaited with WaitUntil. The last test runs the example program
 * in a child process and checks what it prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DSS.DeviceOperation;
using olydvmgr;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    /// <summary>Start and list, hot-plug, restart and shut down.</summary>
    [Collection("controller")]
    public class StartTests
    {
        /// <summary>
        /// Shared by every test class in the "controller" collection, so the controller and its
        /// device list outlive a single test.
        /// </summary>
        private readonly ControllerFixture fixture;

        public StartTests(ControllerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ControllerStartsWithNoRecorderListed()
        {
            Assert.NotNull(fixture.Controller);
            // GetInstance, called on the UI side, must hand back the very controller the fixture
            // holds, not a second one.
            Assert.Same(fixture.Controller, fixture.OnUi(() => DeviceController.GetInstance()));
            // This holds only while every other test unplugs what it plugged, since the fixture is
            // shared.
            Assert.Empty(fixture.ListedDevices());
        }

        [Fact]
        public void HotPluggedRecorderJoinsAndLeavesTheList()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            // The listed Device is tied to the simulated recorder through its handle.
            Assert.Equal(recorder.DeviceHandle, device.GetDeviceHandle());
            Assert.Contains(device, fixture.ListedDevices());

            fixture.Unplug(recorder);
            // Removal does not follow Unplug at once, so the list is polled until the Device drops
            // out.
            ControllerFixture.WaitUntil(() => !fixture.ListedDevices().Contains(device), "the unplugged recorder leaves the list");

            // The second recorder, built with 1 rather than 4, must leave the list by the same
            // path.
            Recorder storageOnly = ControllerFixture.NewRecorder(RecorderKind.Odi, 1);
            device = fixture.Plug(storageOnly);
            fixture.Unplug(storageOnly);
            ControllerFixture.WaitUntil(() => !fixture.ListedDevices().Contains(device), "the unplugged storage-mode recorder leaves the list");
        }

        [Fact]
        public void RestartListsTheConnectedRecordersAgainAndAnnouncesThem()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device before = fixture.Plug(recorder);
            Recorder storageOnly = ControllerFixture.NewRecorder(RecorderKind.Odi, 1);
            Device storageBefore = fixture.Plug(storageOnly);
            Recorder changing = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device changingBefore = fixture.Plug(changing);

            // A restart while a recorder is still changing its mode, with a storage-mode recorder listed.
            Task restart = Task.Run(() => fixture.OnUi(() =>
            {
                Assert.Equal(ResultCode.SUCCESS, changingBefore.SetMode(SetModeKind.HIDAudio));
                fixture.Controller.RestartDeviceManager();
            }));
            // Running the UI work on a pool task lets the test fail after ControllerFixture.Limit
            // instead of hanging if the restart never returns.
            Assert.True(restart.Wait(ControllerFixture.Limit), "RestartDeviceManager did not end");
            fixture.NoteAudioWaits();
            // The changing recorder comes back in its new mode a moment later.
            Thread.Sleep(1000);
            Device[] listed = null;
            // listed is captured inside the predicate, so the array that reached three entries is
            // the one checked below.
            ControllerFixture.WaitUntil(() => (listed = fixture.ListedDevices()).Length == 3, "three recorders listed");
            // Only the sorted handles are compared, so this passes only if the expected array is
            // already in ascending order; the listing order itself is not checked.
            Assert.Equal(new[] { recorder.DeviceHandle, storageOnly.DeviceHandle, changing.DeviceHandle }, listed.Select(d => d.GetDeviceHandle()).OrderBy(h => h));
            // After a restart every Device object is new: none of the instances from before the
            // restart may appear in the list.
            Assert.Empty(listed.Intersect(new[] { before, storageBefore, changingBefore }));
            Device listedAgain = listed.Single(d => d.GetDeviceHandle() == recorder.DeviceHandle);

            // The restarted controller announces the recorders it found at the next start.
            fixture.OnUi(() => fixture.Controller.StartDeviceNotify());
            // The add-connection event for the first recorder must carry the same Device instance
            // the list returned, with type 0.
            DeviceController.DeviceConnectEventArgs announced = fixture.WaitForEvent(recorder.DeviceHandle, DeviceController.DeviceConnectEvent.EventAddConnection);
            Assert.Same(listedAgain, announced.targetDevice);
            Assert.Equal(0u, announced.targetDeviceType);

            // All three are unplugged so the shared controller is left with an empty list.
            fixture.Unplug(recorder);
            fixture.Unplug(storageOnly);
            fixture.Unplug(changing);
        }

        /// <summary>The example is the library's start as a program uses it: run it to its end.</summary>
        [Fact]
        public void ExampleAnnouncesPlugsAndUnplugsThenDisposes()
        {
            // Example.exe is expected beside the test assembly and is started through the running
            // process's own executable, with its quoted path as the one argument.
            string folder = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
            ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + Path.Combine(folder, "Example.exe") + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = folder,
            };
            using (Process example = Process.Start(start))
            {
                // Output is read to its end before WaitForExit, so a full pipe buffer cannot stall
                // the child while the test waits on it.
                string output = example.StandardOutput.ReadToEnd();
                // The example gets up to 60000 ms to finish and must exit with code 0.
                Assert.True(example.WaitForExit(60000));
                Assert.Equal(0, example.ExitCode);
                // Each expected text must appear verbatim in the output: both event names as
                // printed, the microphone and speaker pairing, and a count of 0 after dispose.
                Assert.Contains("event: EventAddConnection", output);
                Assert.Contains("event: EvendDisConnection", output);
                Assert.Contains("paired with microphone 'Microphone Control (DVR)' and speaker 'Speaker Control (DVR)'", output);
                Assert.Contains("disposed: 0 recorders listed", output);
            }
        }
    }
}
