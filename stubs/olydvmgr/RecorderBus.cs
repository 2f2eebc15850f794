// Stand-in for the olydvmgr COM device manager, which these machines do not have (see README).
// It is not a driver: it lists the recorders that the calling side has plugged in and tells the
// advised sinks, from a thread of its own, what the calling side does to them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace olydvmgr
{
    /// <summary>
    /// The calling side's surface of the stand-in: plug in and unplug recorders and raise a setting
    /// change. Notifications reach the advised sinks in order, on the stand-in's own thread.
    /// </summary>
    public static class RecorderBus
    {
        internal const uint DeviceConnect = 0x6BD;
        internal const uint DeviceDisConnect = 0x6BE;
        internal const uint DeviceSettingChange = 0x6C1;

        private static readonly object sync = new object();
        private static readonly List<Recorder> connected = new List<Recorder>();
        private static readonly Dictionary<uint, IOLDMDeviceNotification> sinks = new Dictionary<uint, IOLDMDeviceNotification>();
        private static uint lastCookie;
        private static BlockingCollection<Action> queue;

        /// <summary>Plugs the recorder in: it is listed and the sinks hear of it.</summary>
        public static void Plug(Recorder recorder)
        {
            lock (sync)
            {
                recorder.KeepPluggedInValues();
                connected.Add(recorder);
            }
            uint bits = recorder.EventBits;
            Post(() => Notify(DeviceConnect, recorder.DeviceHandle, bits));
        }

        /// <summary>Unplugs the recorder: it leaves the list and the sinks hear of it.</summary>
        public static void Unplug(Recorder recorder)
        {
            lock (sync)
            {
                if (!connected.Remove(recorder))
                {
                    return;
                }
            }
            uint bits = recorder.EventBits;
            Post(() => Notify(DeviceDisConnect, recorder.DeviceHandle, bits));
        }

        /// <summary>Reports a change of one of the recorder's settings (param3 = large &lt;&lt; 16 | small).</summary>
        public static void ChangeSetting(Recorder recorder, ushort largeItem, ushort smallItem)
        {
            Post(() => Notify(DeviceSettingChange, recorder.DeviceHandle, ((uint)largeItem << 16) | smallItem));
        }

        /// <summary>
        /// A recorder that switches its USB mode goes away and comes back in the new mode, after the
        /// short while a real one takes to enumerate again.
        /// </summary>
        internal static void Reconnect(Recorder recorder, uint oldBits)
        {
            Post(() =>
            {
                Thread.Sleep(300);
                Notify(DeviceDisConnect, recorder.DeviceHandle, oldBits);
                Thread.Sleep(300);
                Notify(DeviceConnect, recorder.DeviceHandle, recorder.EventBits);
            });
        }

        internal static bool IsConnected(Recorder recorder)
        {
            lock (sync)
            {
                return connected.Contains(recorder);
            }
        }

        internal static Recorder[] Connected()
        {
            lock (sync)
            {
                return connected.ToArray();
            }
        }

        internal static Recorder Find(uint handle)
        {
            lock (sync)
            {
                return connected.Find(r => r.DeviceHandle == handle);
            }
        }

        /// <summary>
        /// Advising a sink again (a new manager after the old one was released) replaces its earlier
        /// registration, so each sink hears each event once.
        /// </summary>
        internal static uint Advise(IOLDMDeviceNotification sink)
        {
            lock (sync)
            {
                foreach (KeyValuePair<uint, IOLDMDeviceNotification> entry in new List<KeyValuePair<uint, IOLDMDeviceNotification>>(sinks))
                {
                    if (ReferenceEquals(entry.Value, sink))
                    {
                        sinks.Remove(entry.Key);
                    }
                }
                sinks[++lastCookie] = sink;
                return lastCookie;
            }
        }

        internal static void Unadvise(uint cookie)
        {
            lock (sync)
            {
                sinks.Remove(cookie);
            }
        }

        /// <summary>Runs the action on the stand-in's notification thread, after those posted before it.</summary>
        internal static void Post(Action action)
        {
            lock (sync)
            {
                if (queue == null)
                {
                    queue = new BlockingCollection<Action>();
                    Thread thread = new Thread(() =>
                    {
                        foreach (Action next in queue.GetConsumingEnumerable())
                        {
                            try
                            {
                                next();
                            }
                            catch (Exception e)
                            {
                                Console.Error.WriteLine("olydvmgr stand-in: " + e.Message);
                            }
                        }
                    });
                    thread.Name = "olydvmgr stand-in notifications";
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            queue.Add(action);
        }

        private static void Notify(uint eventID, uint handle, uint param3)
        {
            IOLDMDeviceNotification[] targets;
            lock (sync)
            {
                targets = new List<IOLDMDeviceNotification>(sinks.Values).ToArray();
            }
            foreach (IOLDMDeviceNotification sink in targets)
            {
                sink.OnDeviceNotify(eventID, handle, param3);
            }
        }
    }

    /// <summary>
    /// The device manager: enumerates the recorders plugged in at that moment and takes the sinks
    /// that want to hear of changes.
    /// </summary>
    public class COLDeviceManagerClass
    {
        public void EnumDevices(ref COLDMEnumDevice enumDevice)
        {
            enumDevice = new DeviceEnumerator(RecorderBus.Connected());
        }

        public void GetDevice(uint handle, ref COLDMDevice device)
        {
            device = RecorderBus.Find(handle);
        }

        public void Advise(IOLDMDeviceNotification sink, ref uint cookie)
        {
            cookie = RecorderBus.Advise(sink);
        }

        public void Unadvise(uint cookie)
        {
            RecorderBus.Unadvise(cookie);
        }
    }

    /// <summary>A snapshot of the recorders connected when it was made.</summary>
    internal class DeviceEnumerator : COLDMEnumDevice, IOLDMEnumDevice
    {
        private readonly Recorder[] recorders;
        private int next;

        internal DeviceEnumerator(Recorder[] recorders)
        {
            this.recorders = recorders;
        }

        public int DeviceCount
        {
            get { return recorders.Length; }
        }

        public void Next(ref COLDMDevice device)
        {
            device = next < recorders.Length ? recorders[next++] : null;
        }
    }
}
