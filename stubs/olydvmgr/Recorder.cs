// Stand-in for a recorder as the olydvmgr device manager reports it (see RecorderBus.cs, README).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace olydvmgr
{
    /// <summary>The kinds of recorder the stand-in can plug in.</summary>
    public enum RecorderKind
    {
        /// <summary>A DVR/ODI recorder with the version-3 settings.</summary>
        Odi,
        /// <summary>A DVR/ODI recorder of the generation before the version-3 settings.</summary>
        OdiClassic,
        /// <summary>A Directrec recorder (HID with Directrec configuration, and audio).</summary>
        Directrec,
    }

    /// <summary>
    /// One recorder: its identity is what the calling side gives it; it hands out, by IID, the
    /// functions that its kind has in its current USB mode.
    /// </summary>
    public partial class Recorder : COLDMDevice, IOLDMDevice
    {
        /// <summary>What a function needs of the USB mode to be there.</summary>
        [Flags]
        internal enum Needs : uint { Nothing = 0, Storage = 1, Hid = 2, Audio = 4 }

        private class Handout
        {
            internal Guid Iid;
            internal object Target;
            internal Needs Needs;
            internal bool ComObject;
        }

        private readonly List<Handout> functions = new List<Handout>();
        private readonly List<RecorderTable> tables = new List<RecorderTable>();
        private uint mode;

        public RecorderKind Kind { get; private set; }
        public uint DeviceHandle { get; set; }
        public uint DeviceType { get; set; }
        public uint VenderID { get; set; }
        public uint ProductID { get; set; }
        public uint SupportMode { get; set; }
        public string SerialNumber { get; set; }
        public string AdminSerialNumber { get; set; }
        public uint Version { get; set; }
        public uint VersionSub { get; set; }
        public string Product { get; set; }
        public string Manufacture { get; set; }
        public uint Status { get; set; }

        /// <summary>
        /// USB mode: 1 storage, 2 HID and audio, 3 HID, 4 all. Set while plugged in, the recorder
        /// goes away and comes back in the new mode.
        /// </summary>
        public uint Mode
        {
            get { return mode; }
            set
            {
                uint oldBits = EventBits;
                mode = value;
                if (RecorderBus.IsConnected(this))
                {
                    RecorderBus.Reconnect(this, oldBits);
                }
            }
        }

        public Recorder(RecorderKind kind)
        {
            Kind = kind;
            SerialNumber = "";
            AdminSerialNumber = "";
            Product = "";
            Manufacture = "";
            AddFunctions();
        }

        /// <summary>The event-type bits of the connect and disconnect notifications: 1 storage, 2 HID.</summary>
        internal uint EventBits
        {
            get
            {
                Needs present = Present;
                return ((present & Needs.Storage) != 0 ? 1u : 0u) | ((present & Needs.Hid) != 0 ? 2u : 0u);
            }
        }

        private Needs Present
        {
            get
            {
                switch (mode)
                {
                    case 1: return Needs.Storage;
                    case 2: return Needs.Hid | Needs.Audio;
                    case 3: return Needs.Hid;
                    case 4: return Needs.Storage | Needs.Hid | Needs.Audio;
                    default: return Needs.Nothing;
                }
            }
        }

        public void QueryFunctionInterface(ref Guid riid, ref IntPtr ppv)
        {
            Needs present = Present;
            foreach (Handout handout in functions)
            {
                if (handout.Iid == riid && (handout.Needs & present) == handout.Needs)
                {
                    ppv = handout.ComObject ? ComObject.Wrap(handout.Target) : Marshal.GetIUnknownForObject(handout.Target);
                    return;
                }
            }
            ppv = IntPtr.Zero;
        }

        /// <summary>Hands out the target for the IID while the USB mode has what it needs.</summary>
        internal void AddFunction(Guid iid, object target, Needs needs, bool comObject = false)
        {
            functions.Add(new Handout { Iid = iid, Target = target, Needs = needs, ComObject = comObject });
            AddTable(target);
        }

        /// <summary>Lets Reset of the recorder and the plug-in snapshot reach the table.</summary>
        internal void AddTable(object target)
        {
            RecorderTable table = target as RecorderTable;
            if (table != null && !tables.Contains(table))
            {
                tables.Add(table);
            }
        }

        internal void KeepPluggedInValues()
        {
            foreach (RecorderTable table in tables)
            {
                table.Keep();
            }
        }

        /// <summary>Every table back to the values the recorder was plugged in with.</summary>
        internal void ResetAll()
        {
            foreach (RecorderTable table in tables)
            {
                table.Reset();
            }
        }

        partial void AddFunctions();
    }

    /// <summary>
    /// One of a recorder's tables. Its values stay as they are set (Flush and Set keep them);
    /// Reset brings back the values it had when the recorder was plugged in. Plain properties with a
    /// setter are kept by reflection; indexed values are kept with At and Put.
    /// </summary>
    public abstract class RecorderTable
    {
        private Dictionary<string, object> indexed = new Dictionary<string, object>();
        private Dictionary<string, object> keptIndexed = new Dictionary<string, object>();
        private readonly Dictionary<PropertyInfo, object> kept = new Dictionary<PropertyInfo, object>();

        protected T At<T>(string name, object index, T fallback)
        {
            object value;
            return indexed.TryGetValue(name + "/" + index, out value) ? (T)value : fallback;
        }

        protected void Put(string name, object index, object value)
        {
            indexed[name + "/" + index] = value;
        }

        internal void Keep()
        {
            kept.Clear();
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
                {
                    kept[property] = property.GetValue(this, null);
                }
            }
            keptIndexed = new Dictionary<string, object>(indexed);
        }

        public void Reset()
        {
            foreach (KeyValuePair<PropertyInfo, object> entry in kept)
            {
                entry.Key.SetValue(this, entry.Value, null);
            }
            indexed = new Dictionary<string, object>(keptIndexed);
        }

        public void Flush()
        {
        }

        public void Set()
        {
        }
    }

    /// <summary>
    /// A native IUnknown whose QueryInterface answers through the managed object, so that Mono sees
    /// a real COM object (Marshal.ReleaseComObject works on it, as on a real device's interface).
    /// </summary>
    internal static class ComObject
    {
        private static readonly Dictionary<IntPtr, IntPtr> targets = new Dictionary<IntPtr, IntPtr>();
        private static readonly NativeClass wrapper = new NativeClass(new Guid[0]) { Forward = QueryTarget, Freed = Forget };

        internal static IntPtr Wrap(object target)
        {
            IntPtr self = wrapper.Create();
            lock (targets)
            {
                targets[self] = Marshal.GetIUnknownForObject(target);
            }
            return self;
        }

        private static int QueryTarget(IntPtr self, ref Guid iid, out IntPtr ppv)
        {
            IntPtr target;
            lock (targets)
            {
                target = targets[self];
            }
            return Marshal.QueryInterface(target, ref iid, out ppv);
        }

        private static void Forget(IntPtr self)
        {
            lock (targets)
            {
                Marshal.Release(targets[self]);
                targets.Remove(self);
            }
        }
    }
}
