/*
 * Drives the device library end to end as a console demo. Two recorder objects are plugged onto
 * RecorderBus and the audio endpoint names are set in the environment before the DeviceController
 * singleton is obtained. After subscribing to connection events and starting notification, it
 * lists the devices, prints each one's properties and audio pairing, hooks its author ID, button
 * and key events, and tries to write a new author ID. Simulated input and a third recorder's plug
 * and unplug follow, each followed by Pump so that queued events are handled on this thread.
 * Finally the controller is disposed and the devices are listed once more.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using DSS.DeviceOperation;
using olydvmgr;

// The calling program's part, over the stand-ins: recorders are plugged in through RecorderBus.
static class Program
{
    static void Main()
    {
        // Each recorder gets its own DeviceHandle, which the connection handler prints to tell
        // them apart; both are plugged before notification starts.
        Recorder odi = new Recorder(RecorderKind.Odi) { DeviceHandle = 1, VenderID = 0x7B4, ProductID = 0x218, Mode = 4, SerialNumber = "ODI-0001", Product = "ODI Recorder", Version = 0x00010023 };
        Recorder directrec = new Recorder(RecorderKind.Directrec) { DeviceHandle = 2, VenderID = 0x7B4, ProductID = 0x22A, Mode = 2, SerialNumber = "DR-0002", Product = "Directrec Recorder", Version = 0x00020010 };
        RecorderBus.Plug(odi);
        RecorderBus.Plug(directrec);
        // The machine's audio endpoints, as the AudioProc stand-in lists them.
        Environment.SetEnvironmentVariable("AUDIOPROC_MICROPHONES", "Microphone Control (DVR);Microphone Control (DR)");
        Environment.SetEnvironmentVariable("AUDIOPROC_SPEAKERS", "Speaker Control (DVR);Speaker Control (DR)");

        DeviceController controller = DeviceController.GetInstance();
        // The handler is attached before StartDeviceNotify, so it is in place for any notification
        // raised from then on.
        controller.DeviceConnectionNotify += (sender, e) =>
        {
            string model;
            e.targetDevice.GetModelName(out model);
            Console.WriteLine("event: {0} {1} (handle {2})", e.connectEvent, model, e.targetDevice.GetDeviceHandle());
        };
        controller.StartDeviceNotify();

        Device[] devices;
        controller.GetDeviceList(out devices);
        foreach (Device device in devices)
        {
            string model, serial, version, subVersion;
            DeviceTypeKind type;
            uint mode;
            device.GetModelName(out model);
            device.GetSerialNumber(out serial);
            device.GetVersion(out version, out subVersion);
            device.GetType(out type);
            device.GetMode(out mode);
            Console.WriteLine("recorder: {0}, serial {1}, version {2}, type {3}, mode {4}", model, serial, version, type, mode);

            string microphone, speaker;
            device.GetMicrophone(out microphone);
            device.GetSpeaker(out speaker);
            Console.WriteLine("paired with microphone '{0}' and speaker '{1}'", microphone, speaker);

            string authorID;
            device.GetAuthorID(out authorID);
            // model is declared inside the loop body, so each lambda captures the model of its own
            // recorder, not the last one listed.
            device.AuthorIDChangeNotify += (sender, e) => Console.WriteLine("event: author ID of {0} is now {1}", model, e.authorID);
            device.ButtonEventNotify += (sender, e) => Console.WriteLine("event: button {0} ({1}) on {2}", e.eventButton, e.buttonEvent, model);
            if (device.hidDev.directrecDev != null)
            {
                device.hidDev.directrecDev.keyNotify += (sender, e) => Console.WriteLine("event: key {0} with {1} on {2}", e.accelKey, e.accelFVirt, model);
            }
            // For handle 2 this gives "EXAMPLE2"; any result other than SUCCESS (0) is printed as
            // refused.
            string newAuthorID = "EXAMPLE" + device.GetDeviceHandle();
            bool written = device.SetAuthorID(newAuthorID) == ResultCode.SUCCESS;
            Console.WriteLine("author ID of {0}: {1}, set to {2}: {3}", model, authorID, newAuthorID, written ? "written" : "refused");
        }
        // The simulated press and key only reach the handlers once Pump runs the message loop.
        odi.PressButton((uint)ButtonNotifyButtonKind.ButtonPlay, 1);
        directrec.PressKey((ushort)DirectrecDevice.AccelFVirtValue.Control, (uint)Keys.F9);
        Pump(1000);

        Recorder third = new Recorder(RecorderKind.OdiClassic) { DeviceHandle = 3, VenderID = 0x7B4, ProductID = 0x209, Mode = 4, SerialNumber = "ODI-0003", Product = "Classic Recorder", Version = 0x00010010 };
        RecorderBus.Plug(third);
        Pump(2000);
        RecorderBus.Unplug(third);
        Pump(2000);

        controller.Dispose();
        // The list is read again after Dispose, and only its length is printed.
        controller.GetDeviceList(out devices);
        Console.WriteLine("disposed: {0} recorders listed", devices.Length);
    }

    /// <summary>Runs the message loop for a while, so that events reach this thread.</summary>
    static void Pump(int milliseconds)
    {
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        // With a DoEvents pass every 10 ms, Pump(1000) makes at most about 100 passes, and fewer
        // when DoEvents itself takes time.
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }
}
