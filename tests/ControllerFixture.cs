using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DSS.DeviceOperation;
using olydvmgr;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    /// <summary>
    /// The calling program's side: one thread that runs a Windows Forms message loop for the whole
    /// run, on which the process-wide controller is created and notifications are started. Tests
    /// hand their calls to it with OnUi and plug recorders in through the stand-in.
    /// </summary>
    public sealed class ControllerFixture : IDisposable
    {
        public static readonly TimeSpan Limit = TimeSpan.FromSeconds(15);

        private readonly Thread uiThread;
        private readonly List<DeviceController.DeviceConnectEventArgs> events = new List<DeviceController.DeviceConnectEventArgs>();
        private Control invoker;
        private static int lastHandle = 100;
        private DateTime lastAudioWaits = DateTime.MinValue;

        public DeviceController Controller { get; private set; }

        public ControllerFixture()
        {
            // The controller's endpoint waits each hold a pool thread for up to 10 s.
            ThreadPool.SetMinThreads(32, 32);
            using (ManualResetEvent ready = new ManualResetEvent(false))
            {
                uiThread = new Thread(() =>
                {
                    invoker = new Control();
                    invoker.CreateControl();
                    Controller = DeviceController.GetInstance();
                    Controller.DeviceConnectionNotify += OnConnection;
                    Controller.StartDeviceNotify();
                    ready.Set();
                    Application.Run();
                });
                uiThread.SetApartmentState(ApartmentState.STA);
                uiThread.IsBackground = true;
                uiThread.Start();
                ready.WaitOne();
            }
        }

        /// <summary>A recorder of the kind with a handle no other test uses, in the given USB mode.</summary>
        public static Recorder NewRecorder(RecorderKind kind, uint mode)
        {
            uint handle = (uint)Interlocked.Increment(ref lastHandle);
            return new Recorder(kind)
            {
                DeviceHandle = handle, VenderID = 0x7B4, ProductID = 0x218, Mode = mode, SupportMode = 7,
                SerialNumber = "SN" + handle, AdminSerialNumber = "ADM" + handle, Product = "Recorder " + handle,
                Manufacture = "Maker", Version = 0x00010023, VersionSub = 0x00020005,
            };
        }

        public T OnUi<T>(Func<T> call)
        {
            return (T)invoker.Invoke(call);
        }

        public void OnUi(Action call)
        {
            invoker.Invoke(call);
        }

        /// <summary>Plugs the recorder in and returns the Device that the add event announced.</summary>
        public Device Plug(Recorder recorder)
        {
            if (StartsAudioWaits(recorder))
            {
                NoteAudioWaits();
            }
            RecorderBus.Plug(recorder);
            return WaitForEvent(recorder.DeviceHandle, DeviceController.DeviceConnectEvent.EventAddConnection).targetDevice;
        }

        /// <summary>
        /// Unplugs the recorder and waits for the disconnect event. The controller starts the waits
        /// for an audio recorder's endpoints to go once it has taken the recorder off its list.
        /// </summary>
        public void Unplug(Recorder recorder)
        {
            RecorderBus.Unplug(recorder);
            Device device = WaitForEvent(recorder.DeviceHandle, DeviceController.DeviceConnectEvent.EvendDisConnection).targetDevice;
            if (StartsAudioWaits(recorder))
            {
                WaitUntil(() => Array.IndexOf(ListedDevices(), device) < 0, "the recorder leaves the list");
                NoteAudioWaits();
            }
        }

        /// <summary>
        /// A recorder that comes or goes in audio mode starts the controller's threads that wait up to
        /// 10 s for its microphone and speaker endpoints to come or go, changing the controller's
        /// endpoint lists; tests of endpoint pairing let them end first.
        /// </summary>
        private static bool StartsAudioWaits(Recorder recorder)
        {
            return recorder.Mode == 2 || recorder.Mode == 4;
        }

        public void NoteAudioWaits()
        {
            lastAudioWaits = DateTime.Now;
        }

        public void SettleAudioWaits()
        {
            TimeSpan left = lastAudioWaits + TimeSpan.FromSeconds(12) - DateTime.Now;
            if (left > TimeSpan.Zero)
            {
                Thread.Sleep(left);
            }
        }

        /// <summary>The machine's endpoints, as the AudioProc stand-in lists them.</summary>
        public static void SetEndpoints(string microphones, string speakers)
        {
            Environment.SetEnvironmentVariable("AUDIOPROC_MICROPHONES", microphones);
            Environment.SetEnvironmentVariable("AUDIOPROC_SPEAKERS", speakers);
        }

        /// <summary>Waits until the waits of the last unplug have ended; then no endpoint that went away is left unpaired.</summary>
        public void WaitForNoUnpairedEndpoint()
        {
            SettleAudioWaits();
            string[] directrec, dvr, usb, directrecSpeakers, dvrSpeakers, usbSpeakers;
            Controller.GetNoMatchMinozaMic(out directrec, out dvr, out usb);
            Controller.GetNoMatchMinozaSpeaker(out directrecSpeakers, out dvrSpeakers, out usbSpeakers);
            Assert.Empty(directrec.Concat(dvr).Concat(usb).Concat(directrecSpeakers).Concat(dvrSpeakers).Concat(usbSpeakers));
        }

        public DeviceController.DeviceConnectEventArgs WaitForEvent(uint handle, DeviceController.DeviceConnectEvent kind)
        {
            DateTime end = DateTime.Now + Limit;
            lock (events)
            {
                while (true)
                {
                    DeviceController.DeviceConnectEventArgs found = events.Find(e => e.connectEvent == kind && e.targetDevice.GetDeviceHandle() == handle);
                    if (found != null)
                    {
                        events.Remove(found);
                        return found;
                    }
                    TimeSpan left = end - DateTime.Now;
                    Assert.True(left > TimeSpan.Zero, "no " + kind + " event for recorder " + handle);
                    Monitor.Wait(events, left);
                }
            }
        }

        public Device[] ListedDevices()
        {
            return OnUi(() => { Device[] list; Controller.GetDeviceList(out list); return list; });
        }

        private void OnConnection(object sender, DeviceController.DeviceConnectEventArgs e)
        {
            lock (events)
            {
                events.Add(e);
                Monitor.PulseAll(events);
            }
        }

        /// <summary>Waits until the condition holds, failing the test past the limit.</summary>
        public static void WaitUntil(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now + Limit;
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting: " + what);
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            OnUi(() => Application.ExitThread());
        }
    }

    [CollectionDefinition("controller")]
    public class ControllerCollection : ICollectionFixture<ControllerFixture>
    {
    }
}
