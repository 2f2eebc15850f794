// Stand-in for the olydvmgr COM device manager, which these machines do not have (see README).
// It is not a driver: it lists the recorders that the calling side has plugged in and tells the
// advised sinks, from a thread of its own, what the calling side does to them.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.Runtime.CompilerServices
{
    /// <summary>Lets the compiler emit a module initializer for net48.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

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
            // An unplugged recorder takes every part with it: the storage and the HID part.
            Post(() => Notify(DeviceDisConnect, recorder.DeviceHandle, 1u | 2u));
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
    /// The device manager's interface, through which COLDeviceManagerClass is called. The `ref`
    /// interface parameters carry [In, Out]: without it Mono does not pass their values back.
    /// </summary>
    [ComImport, Guid("3E0C5C2B-8B0F-4C61-9F0B-6F1B3C9A7D21"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLDeviceManager
    {
        void EnumDevices([In, Out] ref COLDMEnumDevice enumDevice);
        void GetDevice(uint handle, [In, Out] ref COLDMDevice device);
        void Advise(IOLDMDeviceNotification sink, ref uint cookie);
        void Unadvise(uint cookie);
    }

    /// <summary>
    /// The device manager as a COM class, as the type library declares it: `new` makes a COM
    /// object (so Marshal.ReleaseComObject works on it, as the library expects), whose calls reach
    /// the DeviceManager object through its interface.
    /// </summary>
    [ComImport, Guid("9B7F5E31-2D4A-4E8C-A1F6-0C2B8D3E4F57"), ClassInterface(ClassInterfaceType.None)]
    public class COLDeviceManagerClass : IOLDeviceManager
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void EnumDevices([In, Out] ref COLDMEnumDevice enumDevice);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetDevice(uint handle, [In, Out] ref COLDMDevice device);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Advise(IOLDMDeviceNotification sink, ref uint cookie);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Unadvise(uint cookie);
    }

    /// <summary>
    /// There is no COM class registry here: when the assembly loads, Mono is told (through the
    /// table behind ExtensibleClassFactory, which Mono consults when it creates a COM class) to make
    /// each COLDeviceManagerClass over a new DeviceManager object.
    /// </summary>
    internal static class ManagerActivation
    {
        [ModuleInitializer]
        internal static void Register()
        {
            FieldInfo table = typeof(ExtensibleClassFactory).GetField("hashtable", BindingFlags.NonPublic | BindingFlags.Static);
            ObjectCreationDelegate create = outer => DeviceManager.Create();
            ((Hashtable)table.GetValue(null))[typeof(COLDeviceManagerClass)] = create;
        }
    }

    /// <summary>
    /// The device manager: enumerates the recorders plugged in at that moment and takes the sinks
    /// that want to hear of changes. It is a native COM object whose IOLDeviceManager entries are
    /// written here, so that the enumerator it hands out reaches the caller as a COM object too (the
    /// library releases it before it enumerates again).
    /// </summary>
    internal static class DeviceManager
    {
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int EnumDevicesCall(IntPtr self, ref IntPtr enumDevice);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int GetDeviceCall(IntPtr self, uint handle, ref IntPtr device);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int AdviseCall(IntPtr self, IntPtr sink, ref uint cookie);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int UnadviseCall(IntPtr self, uint cookie);

        private static readonly NativeClass manager = new NativeClass(new[] { typeof(IOLDeviceManager).GUID },
            new EnumDevicesCall(EnumDevices), new GetDeviceCall(GetDevice), new AdviseCall(Advise), new UnadviseCall(Unadvise));

        /// <summary>A new manager object.</summary>
        internal static IntPtr Create()
        {
            return manager.Create();
        }

        private static int EnumDevices(IntPtr self, ref IntPtr enumDevice)
        {
            enumDevice = DeviceEnumerator.Create(RecorderBus.Connected());
            return 0;
        }

        private static int GetDevice(IntPtr self, uint handle, ref IntPtr device)
        {
            Recorder recorder = RecorderBus.Find(handle);
            device = recorder == null ? IntPtr.Zero : ComObject.Wrap(recorder);
            return 0;
        }

        private static int Advise(IntPtr self, IntPtr sink, ref uint cookie)
        {
            cookie = RecorderBus.Advise((IOLDMDeviceNotification)Marshal.GetObjectForIUnknown(sink));
            return 0;
        }

        private static int Unadvise(IntPtr self, uint cookie)
        {
            RecorderBus.Unadvise(cookie);
            return 0;
        }
    }

    /// <summary>
    /// A snapshot of the recorders connected when it was made. It is a native COM object, so that
    /// Next hands each recorder out as a COM object the library can release (a managed enumerator's
    /// answer would reach the caller as the Recorder itself).
    /// </summary>
    internal static class DeviceEnumerator
    {
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int DeviceCountCall(IntPtr self, out int count);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int NextCall(IntPtr self, ref IntPtr device);

        private static readonly Dictionary<IntPtr, Queue<Recorder>> snapshots = new Dictionary<IntPtr, Queue<Recorder>>();
        private static readonly Dictionary<IntPtr, int> counts = new Dictionary<IntPtr, int>();
        private static readonly NativeClass enumerator = new NativeClass(new[] { typeof(COLDMEnumDevice).GUID, typeof(IOLDMEnumDevice).GUID },
            new DeviceCountCall(DeviceCount), new NextCall(Next)) { Freed = Forget };

        internal static IntPtr Create(Recorder[] recorders)
        {
            IntPtr self = enumerator.Create();
            lock (snapshots)
            {
                snapshots[self] = new Queue<Recorder>(recorders);
                counts[self] = recorders.Length;
            }
            return self;
        }

        private static int DeviceCount(IntPtr self, out int count)
        {
            lock (snapshots)
            {
                count = counts[self];
            }
            return 0;
        }

        private static int Next(IntPtr self, ref IntPtr device)
        {
            lock (snapshots)
            {
                Queue<Recorder> left = snapshots[self];
                device = left.Count > 0 ? ComObject.Wrap(left.Dequeue()) : IntPtr.Zero;
            }
            return 0;
        }

        private static void Forget(IntPtr self)
        {
            lock (snapshots)
            {
                snapshots.Remove(self);
                counts.Remove(self);
            }
        }
    }

    /// <summary>
    /// A native COM class: each object is its vtable pointer (IUnknown's entries, then the given
    /// methods) and its reference count, and answers IUnknown and the given IIDs.
    /// </summary>
    internal sealed class NativeClass
    {
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int QueryInterfaceCall(IntPtr self, ref Guid iid, out IntPtr ppv);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint CountCall(IntPtr self);

        private const int E_NOINTERFACE = unchecked((int)0x80004002);
        private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        private readonly Guid[] iids;
        private readonly List<Delegate> entries;
        private IntPtr vtable;

        /// <summary>Answers, for an object, the IIDs that the class does not list; unset, they are refused.</summary>
        internal QueryInterfaceCall Forward { get; set; }

        /// <summary>Called with an object whose last reference went, before its memory is freed.</summary>
        internal Action<IntPtr> Freed { get; set; }

        internal NativeClass(Guid[] iids, params Delegate[] methods)
        {
            this.iids = iids;
            entries = new List<Delegate> { new QueryInterfaceCall(QueryInterface), new CountCall(AddRef), new CountCall(Release) };
            entries.AddRange(methods);
        }

        internal IntPtr Create()
        {
            lock (entries)
            {
                if (vtable == IntPtr.Zero)
                {
                    vtable = Marshal.AllocHGlobal(entries.Count * IntPtr.Size);
                    for (int i = 0; i < entries.Count; i++)
                    {
                        Marshal.WriteIntPtr(vtable, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(entries[i]));
                    }
                }
            }
            IntPtr self = Marshal.AllocHGlobal(IntPtr.Size + sizeof(int));
            Marshal.WriteIntPtr(self, vtable);
            Marshal.WriteInt32(self, IntPtr.Size, 1);
            return self;
        }

        private int QueryInterface(IntPtr self, ref Guid iid, out IntPtr ppv)
        {
            if (iid != IID_IUnknown && Array.IndexOf(iids, iid) < 0)
            {
                ppv = IntPtr.Zero;
                return Forward != null ? Forward(self, ref iid, out ppv) : E_NOINTERFACE;
            }
            AddRef(self);
            ppv = self;
            return 0;
        }

        private uint AddRef(IntPtr self)
        {
            lock (entries)
            {
                int count = Marshal.ReadInt32(self, IntPtr.Size) + 1;
                Marshal.WriteInt32(self, IntPtr.Size, count);
                return (uint)count;
            }
        }

        private uint Release(IntPtr self)
        {
            int count;
            lock (entries)
            {
                count = Marshal.ReadInt32(self, IntPtr.Size) - 1;
                Marshal.WriteInt32(self, IntPtr.Size, count);
            }
            if (count == 0)
            {
                Freed?.Invoke(self);
                Marshal.FreeHGlobal(self);
            }
            return (uint)count;
        }
    }
}
