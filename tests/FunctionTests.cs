using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DSS.DeviceOperation;
using olydvmgr;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    /// <summary>Mode, author ID, buttons, Directrec, audio control, reset and flush, dealer option.</summary>
    [Collection("controller")]
    public class FunctionTests
    {
        private readonly ControllerFixture fixture;

        public FunctionTests(ControllerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>Waits for one value that a handler hands over, failing past the limit.</summary>
        private static T Await<T>(Action<Action<T>> subscribe) where T : class
        {
            T seen = null;
            ManualResetEvent arrived = new ManualResetEvent(false);
            // Only the first value is kept (seen ?? value), so a second event raised before the
            // wait returns does not replace the one being checked; the signal is set on every
            // call.
            subscribe(value => { seen = seen ?? value; arrived.Set(); });
            // The subscribe action runs on the calling thread and must both attach the handler and
            // start whatever raises it; if nothing arrives within Limit (15 s) the test fails,
            // naming the event type.
            Assert.True(arrived.WaitOne(ControllerFixture.Limit), "no " + typeof(T).Name);
            return seen;
        }

        [Fact]
        public void SetModeReconnectsTheSameDeviceInTheNewMode()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            Device.ModeChangeEventArgs changed = Await<Device.ModeChangeEventArgs>(handOver =>
            {
                device.ModeChangeNotify += (sender, e) => handOver(e);
                // SetMode is called through OnUi, on the thread that created the controller, and
                // inside the subscribe action so that the handler is attached first.
                Assert.Equal(ResultCode.SUCCESS, fixture.OnUi(() => device.SetMode(SetModeKind.HIDAudio)));
            });
            // Switching into the Hid and Audio mode starts the controller's endpoint waits, so
            // their start is noted for tests that later settle them.
            fixture.NoteAudioWaits();
            uint mode;
            device.GetMode(out mode);
            Assert.Equal((uint)(DeviceModeKind.Hid | DeviceModeKind.Audio), changed.deviceMode);
            Assert.Equal(changed.deviceMode, mode);
            Assert.Equal(2u, recorder.Mode);
            Assert.Contains(device, fixture.ListedDevices());
            fixture.Unplug(recorder);
        }

        [Theory]
        [InlineData(RecorderKind.Odi, 4u)]
        [InlineData(RecorderKind.Directrec, 2u)]
        public void AuthorIDIsWrittenReadBackAndAnnounced(RecorderKind kind, uint mode)
        {
            Recorder recorder = ControllerFixture.NewRecorder(kind, mode);
            Device device = fixture.Plug(recorder);
            AuthorIDChangeEventArgs changed = Await<AuthorIDChangeEventArgs>(handOver =>
            {
                device.AuthorIDChangeNotify += (sender, e) => handOver(e);
                // Set on the UI thread, as a program does: it does not wait for its own handlers.
                Stopwatch watch = Stopwatch.StartNew();
                Assert.Equal(ResultCode.SUCCESS, fixture.OnUi(() => device.SetAuthorID("NEWID7")));
                // A SetAuthorID that takes 1.5 s or more fails the test even when the ID was
                // written.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(1.5), "SetAuthorID took " + watch.Elapsed);
            });
            string authorID;
            device.GetAuthorID(out authorID);
            Assert.Equal("NEWID7", authorID);
            Assert.Equal("NEWID7", changed.authorID);
            Assert.Equal("NEWID7", kind == RecorderKind.Odi ? recorder.Dvr.UserID : recorder.Directrec.UserID);

            // The 17-character ID fails CheckAuthorID, and SetAuthorID rejects it with
            // BAD_PARAMETER, leaving NEWID7 in place.
            Assert.False(Device.CheckAuthorID("ABCDEFGHIJKLMNOPQ"));
            Assert.Equal(ResultCode.BAD_PARAMETER, device.SetAuthorID("ABCDEFGHIJKLMNOPQ"));
            device.GetAuthorID(out authorID);
            Assert.Equal("NEWID7", authorID);
            fixture.Unplug(recorder);
        }

        [Fact]
        public void PressedButtonReachesTheDeviceUntilEventsAreTurnedOff()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            ButtonEventArgs pressed = Await<ButtonEventArgs>(handOver =>
            {
                device.ButtonEventNotify += (sender, e) => handOver(e);
                // The second argument, 1, is the event kind; it comes back cast to
                // ButtonNotifyEventKind.
                recorder.PressButton((uint)ButtonNotifyButtonKind.ButtonRew, 1);
            });
            Assert.Equal(ButtonNotifyButtonKind.ButtonRew, pressed.eventButton);
            Assert.Equal((ButtonNotifyEventKind)1, pressed.buttonEvent);

            // Button events are turned off for the Hid|Audio mode flags. Afterwards a press must
            // reach no handler within 1.5 s, including the one attached earlier.
            device.SetButtonEventControl(false, (uint)(DeviceModeKind.Hid | DeviceModeKind.Audio));
            using (ManualResetEvent again = new ManualResetEvent(false))
            {
                device.ButtonEventNotify += (sender, e) => again.Set();
                recorder.PressButton((uint)ButtonNotifyButtonKind.ButtonPlay, 1);
                Assert.False(again.WaitOne(1500));
            }
            fixture.Unplug(recorder);
        }

        [Fact]
        public void DirectrecConfigurationIsKeptAndKeysReachKeyNotify()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Directrec, 2);
            Device device = fixture.Plug(recorder);
            // The Directrec part is reached through the Device's HID part. The recorder was
            // plugged in as the Directrec kind in mode 2.
            DirectrecDevice directrec = device.hidDev.directrecDev;
            ButtonID[] buttons;
            Assert.Equal(ResultCode.SUCCESS, directrec.GetButtonIDListForCustomizeButton(out buttons));
            Assert.Equal(new[] { 1, 2, 3, 4 }, buttons.Select(b => (int)b));

            DirectrecConfigurationInfo wanted = new DirectrecConfigurationInfo
            {
                userID = "DRAUTHOR", beepSound = true, buttonClick = false,
                functionList = new[] { new CustomButtonID { buttonID = (ButtonID)2, functionID = (DirectrecFunctionID)5 } },
            };
            // The configuration assigns function 5 to button 2. Reading it back must return the
            // same userID, the beep and click flags, and that assignment.
            Assert.Equal(ResultCode.SUCCESS, directrec.SetDirectrecConfigurationInfo(wanted, true));
            DirectrecConfigurationInfo read;
            Assert.Equal(ResultCode.SUCCESS, directrec.GetDirectrecConfigurationInfo(out read));
            Assert.Equal("DRAUTHOR", read.userID);
            Assert.True(read.beepSound);
            Assert.False(read.buttonClick);
            Assert.Equal((DirectrecFunctionID)5, read.functionList.Single(f => f.buttonID == (ButtonID)2).functionID);

            DirectrecDevice.AcceleratorNotifyEventArgs key = Await<DirectrecDevice.AcceleratorNotifyEventArgs>(handOver =>
            {
                directrec.keyNotify += (sender, e) => handOver(e);
                // A Control+F5 accelerator pressed on the recorder must arrive on keyNotify with
                // the same key and modifier.
                recorder.PressKey((ushort)DirectrecDevice.AccelFVirtValue.Control, (uint)Keys.F5);
            });
            Assert.Equal(Keys.F5, key.accelKey);
            Assert.Equal((ushort)DirectrecDevice.AccelFVirtValue.Control, key.accelFVirt);
            fixture.Unplug(recorder);
        }

        [Fact]
        public void AudioInformationIsWrittenAndReadBack()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            AudioInformation wanted = new AudioInformation { micSense = (AudioRecSense)1, ledMode = LEDControlMode.App, ledSwitch = (LEDSwitchCondition)1 };
            // The audio information calls report ResultCode.Normal, not SUCCESS.
            Assert.Equal(ResultCode.Normal, device.audioDev.SetAudioInformation(wanted));
            AudioInformation read;
            Assert.Equal(ResultCode.Normal, device.audioDev.GetAudioInformation(out read));
            Assert.Equal(wanted.micSense, read.micSense);
            Assert.Equal(LEDControlMode.App, read.ledMode);
            Assert.Equal(wanted.ledSwitch, read.ledSwitch);
            fixture.Unplug(recorder);
        }

        [Fact]
        public void ResetAllAndFlushBringBackTheRecorderAndAnnounceTheAuthorID()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            // The author ID the recorder starts with is kept, so the test can check that the reset
            // brings it back.
            string pluggedAuthorID = recorder.BasicGeneral.AuthorID;
            Device device = fixture.Plug(recorder);
            Assert.Equal(ResultCode.SUCCESS, device.SetAuthorID("CHANGED"));
            recorder.BasicDisplay.ContrastSetting = 9;

            AuthorIDChangeEventArgs reset = Await<AuthorIDChangeEventArgs>(handOver =>
            {
                device.AuthorIDChangeNotify += (sender, e) => handOver(e);
                Stopwatch watch = Stopwatch.StartNew();
                // ResetAll is called through OnUi and must return within 1.5 s. The
                // AuthorIDChangeNotify it causes must carry the ID the recorder was plugged with,
                // not CHANGED.
                Assert.Equal(ResultCode.RESULT_CODE_OK, fixture.OnUi(() => device.storageDev.odiDev.ResetAll()));
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(1.5), "ResetAll took " + watch.Elapsed);
            });
            Assert.Equal(pluggedAuthorID, reset.authorID);
            string authorID;
            device.GetAuthorID(out authorID);
            Assert.Equal(pluggedAuthorID, authorID);
            BasicDisplaySetting display;
            device.storageDev.odiDev.systemInfo.system3Info.GetBasicDisplaySetting(out display);
            Assert.NotEqual(9, display.contrastSetting);

            AuthorIDChangeEventArgs flushed = Await<AuthorIDChangeEventArgs>(handOver =>
            {
                device.AuthorIDChangeNotify += (sender, e) => handOver(e);
                // Flush must also announce the author ID; only the arrival of the event is
                // checked, not its value.
                Assert.True(device.Flush());
            });
            Assert.NotNull(flushed);
            // The ODI part is taken from the Device before the unplug, so the check after the
            // disconnect can still call it through this local.
            ODIDevice unplugged = device.storageDev.odiDev;
            fixture.Unplug(recorder);
            // The controller releases the recorder's parts after it has announced the disconnect.
            ControllerFixture.WaitUntil(() => unplugged.ResetAll() == ResultCode.RESULT_CODE_ERR_ILLEGAL, "ResetAll of an unplugged recorder is refused");
        }

        [Fact]
        public void DealerOptionGivesTheFunctionAssignedToAButton()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            // The three arrays pair by position: button 7 sits at index 1, so the function asked
            // for with true is 12 (second array) and with false is 14 (third array).
            recorder.CustomizeButtons.SetButtons(new byte[] { 4, 7 }, new byte[] { 11, 12 }, new byte[] { 13, 14 });
            Device device = fixture.Plug(recorder);
            FunctionID function;
            Assert.Equal(ResultCode.SUCCESS, device.GetDealerOptionCustomFunc((ButtonID)7, true, out function));
            Assert.Equal((FunctionID)12, function);
            Assert.Equal(ResultCode.SUCCESS, device.GetDealerOptionCustomFunc((ButtonID)7, false, out function));
            Assert.Equal((FunctionID)14, function);
            // Button 5 is not among the assigned buttons, so the call returns NO_DEVICE_OBJECT and
            // sets the function to Disable.
            Assert.Equal(ResultCode.NO_DEVICE_OBJECT, device.GetDealerOptionCustomFunc((ButtonID)5, true, out function));
            Assert.Equal(FunctionID.Disable, function);
            fixture.Unplug(recorder);
        }
    }
}
