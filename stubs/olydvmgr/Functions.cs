// Part of the device-manager stand-in (see README): the function objects a recorder hands out.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace olydvmgr
{
    /// <summary>Storage operation: the volumes and what the storage supports.</summary>
    public class StorageFunction : RecorderTable, IOLDMStorageOperation
    {
        public uint CardStatus { get; set; }
        public uint NumOfMaxVolume { get; set; } = 2;
        public uint SupportFormat { get; set; } = 0x5;

        public StorageFunction()
        {
            RenameVolume(0, "Internal");
            RenameVolume(1, "SD");
        }

        public string get_LogicalVolume(uint index)
        {
            if (index >= NumOfMaxVolume)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return At<string>("LogicalVolume", index, null);
        }

        /// <summary>Names a volume (0 = the first).</summary>
        public void RenameVolume(uint index, string name)
        {
            Put("LogicalVolume", index, name);
        }
    }

    /// <summary>
    /// IOLDMDVRConfiguration3 as the stand-in serves it through COM: the same slots, with the date
    /// received as the OLE automation date that a caller's DateTime is marshalled to.
    /// </summary>
    [ComImport, Guid("83081CF0-07CC-47DD-A1C8-881A19D2D8C5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IServedDVRConfiguration3
    {
        double DateAndTime { set; }
        byte DownloadProgress { set; }
        uint JobNumber { get; set; }
        string SerialID { get; }
        string UserID { get; set; }
        string get_FolderNameEx(byte volumeNo, byte folderNo);
        void QueryMinozaDeviceInfoEx(ref Guid riid, ref IntPtr ppv);
        void set_FolderName(byte folderNo, string name);
    }

    /// <summary>
    /// DVR configuration (versions 1 to 3 are one object): author ID, job number, date, folder names;
    /// it leads to the recorder's device info.
    /// </summary>
    public class DvrFunction : RecorderTable, IServedDVRConfiguration3, COLDMDVRConfiguration, IOLDMDVRConfiguration4
    {
        private readonly DeviceInfoFunction deviceInfo;
        private readonly BasicGeneralTable general;
        private string userID = "AUTHOR1";

        internal DvrFunction(DeviceInfoFunction deviceInfo, BasicGeneralTable general)
        {
            this.deviceInfo = deviceInfo;
            this.general = general;
        }

        /// <summary>The author ID; on a recorder with the version-3 settings it is the basic general AuthorID.</summary>
        public string UserID
        {
            get { return general != null ? general.AuthorID : userID; }
            set
            {
                if (general != null)
                {
                    general.AuthorID = value;
                }
                else
                {
                    userID = value;
                }
            }
        }

        public string SerialID { get; set; } = "0000000001";
        public uint JobNumber { get; set; }
        public DateTime DateAndTime { get; set; } = new DateTime(2020, 1, 1);

        double IServedDVRConfiguration3.DateAndTime
        {
            set { DateAndTime = DateTime.FromOADate(value); }
        }

        public byte DownloadProgress { get; set; }

        public string get_FolderNameEx(byte volumeNo, byte folderNo)
        {
            return At("FolderName", volumeNo + "/" + folderNo, folderNo >= 1 && folderNo <= 5 ? ((char)('A' + folderNo - 1)).ToString() : null);
        }

        public void set_FolderName(byte folderNo, string name)
        {
            // Without a volume number a folder name is volume 0's, as a read without one reads it.
            NameFolder(0, folderNo, name);
        }

        /// <summary>Names a folder (1..7) on a volume; null leaves it unnamed.</summary>
        public void NameFolder(byte volumeNo, byte folderNo, string name)
        {
            Put("FolderName", volumeNo + "/" + folderNo, name);
        }

        public void QueryMinozaDeviceInfoEx(ref Guid riid, ref IntPtr ppv)
        {
            ppv = riid == typeof(IOLDMMinozaDeviceInfo2).GUID ? ComObject.Wrap(deviceInfo) : IntPtr.Zero;
        }

        public void QueryMinozaDeviceInfo(ref IOLDMMinozaDeviceInfo info)
        {
            info = deviceInfo;
        }
    }

    /// <summary>
    /// The recorder's device info: answers its information, settings and dealer tables by IID.
    /// Its Reset is the whole recorder's.
    /// </summary>
    public class DeviceInfoFunction : RecorderTable, COLDMMinozaDeviceInfo, IOLDMMinozaDeviceInfo, IOLDMMinozaDeviceInfo2, IOLDMOlympusDeviceInfo2
    {
        private readonly Recorder recorder;
        private readonly Dictionary<Guid, object> tables = new Dictionary<Guid, object>();

        internal DeviceInfoFunction(Recorder recorder)
        {
            this.recorder = recorder;
        }

        /// <summary>Answers the table for the IID (and lets the recorder's Reset reach it).</summary>
        internal void Answer(Guid iid, object table)
        {
            tables[iid] = table;
            recorder.AddTable(table);
        }

        public void QueryODIInterface(ref Guid riid, ref IntPtr ppv)
        {
            object table;
            ppv = tables.TryGetValue(riid, out table) ? Marshal.GetIUnknownForObject(table) : IntPtr.Zero;
        }

        void IOLDMOlympusDeviceInfo2.Reset()
        {
            recorder.ResetAll();
        }
    }

    /// <summary>Device control (no member is used; its presence is what counts).</summary>
    public class ControlFunction : RecorderTable, IOLDMControl
    {
    }

    /// <summary>The sinks advised on one function, by cookie.</summary>
    internal class SinkList<T>
    {
        private readonly Dictionary<uint, T> sinks = new Dictionary<uint, T>();
        private uint lastCookie;

        internal uint Add(T sink)
        {
            lock (sinks)
            {
                sinks[++lastCookie] = sink;
                return lastCookie;
            }
        }

        internal void Remove(uint cookie)
        {
            lock (sinks)
            {
                sinks.Remove(cookie);
            }
        }

        internal T[] ToArray()
        {
            lock (sinks)
            {
                return new List<T>(sinks.Values).ToArray();
            }
        }
    }

    /// <summary>HID operation: the button type and the sinks that hear the buttons.</summary>
    public class HidFunction : RecorderTable, COLDMHIDOperation
    {
        internal readonly SinkList<IOLDMButtonNotification> Sinks = new SinkList<IOLDMButtonNotification>();

        public uint ButtonType { get; set; } = 1;

        public void Advise(IOLDMButtonNotification sink, ref uint cookie, uint mode)
        {
            cookie = Sinks.Add(sink);
        }

        public void Unadvise(uint cookie)
        {
            Sinks.Remove(cookie);
        }
    }

    /// <summary>Directrec configuration: author ID, beep, click suppression, customizable buttons, key sinks.</summary>
    public class DirectrecFunction : RecorderTable, COLDMDirectrecConfigurationEx
    {
        internal readonly SinkList<IOLDMAcceleratorNotification> Sinks = new SinkList<IOLDMAcceleratorNotification>();

        public string UserID { get; set; } = "AUTHOR2";
        public byte BeepSound { get; set; } = 1;
        public byte ButtonClickSuppression { get; set; }

        public DirectrecFunction()
        {
            for (byte button = 1; button <= 4; button++)
            {
                SetCustomizable(button, true);
            }
        }

        public byte get_ButtonList(byte index)
        {
            return At("ButtonList", index, (byte)0);
        }

        /// <summary>Makes a button customizable or not (get_ButtonList answers 1 or 0).</summary>
        public void SetCustomizable(byte buttonID, bool customizable)
        {
            Put("ButtonList", buttonID, customizable ? (byte)1 : (byte)0);
        }

        public byte get_CustomButtonID(byte buttonID)
        {
            return At("CustomButtonID", buttonID, (byte)0);
        }

        public void set_CustomButtonID(byte buttonID, byte functionID)
        {
            Put("CustomButtonID", buttonID, functionID);
        }

        public void Advise(IOLDMAcceleratorNotification sink, ref uint cookie)
        {
            cookie = Sinks.Add(sink);
        }

        public void Unadvise(uint cookie)
        {
            Sinks.Remove(cookie);
        }
    }

    /// <summary>Audio control: microphone sensitivity and the LED.</summary>
    public class AudioFunction : RecorderTable, COLDMAudioControl
    {
        public uint MicSense { get; set; }
        public uint LEDCtrlMode { get; set; }
        public uint LEDSwitch { get; set; }
    }

    /// <summary>Dealer option: function customize information.</summary>
    public class FunctionCustomizeTable : RecorderTable, COLDMFunctionCustomizeInfo
    {
        public byte MaxVoiceFolder { get; set; } = 5;
    }

    /// <summary>Dealer option: the customizable buttons and the function each has in the two windows.</summary>
    public class CustomizeButtonsTable : RecorderTable, COLDMCustomizeButtonInfo
    {
        public byte[] ButtonIDs { get; set; }
        public byte[] MainWindowFunctions { get; set; }
        public byte[] DirectRecordingWindowFunctions { get; set; }
        public ushort NumOfEnableButton { get; set; }

        public CustomizeButtonsTable()
        {
            SetButtons(new byte[] { 1, 2, 3 }, new byte[] { 1, 2, 3 }, new byte[] { 4, 5, 6 });
        }

        public ushort NumOfButton
        {
            get { return (ushort)ButtonIDs.Length; }
        }

        /// <summary>Replaces the entries (one per button, the three arrays of one length); all are enabled.</summary>
        public void SetButtons(byte[] buttonIDs, byte[] mainWindowFunctions, byte[] directRecordingWindowFunctions)
        {
            if (mainWindowFunctions.Length != buttonIDs.Length || directRecordingWindowFunctions.Length != buttonIDs.Length)
            {
                throw new ArgumentException("One function of each kind per button.");
            }
            ButtonIDs = (byte[])buttonIDs.Clone();
            MainWindowFunctions = (byte[])mainWindowFunctions.Clone();
            DirectRecordingWindowFunctions = (byte[])directRecordingWindowFunctions.Clone();
            NumOfEnableButton = (ushort)buttonIDs.Length;
        }

        public byte get_ButtonID(ushort index)
        {
            return index < ButtonIDs.Length ? ButtonIDs[index] : (byte)0;
        }

        public byte get_MainWindowFunction(ushort index)
        {
            return index < MainWindowFunctions.Length ? MainWindowFunctions[index] : (byte)0;
        }

        public byte get_DirectRecordingWindowFunction(ushort index)
        {
            return index < DirectRecordingWindowFunctions.Length ? DirectRecordingWindowFunctions[index] : (byte)0;
        }
    }

    /// <summary>Dealer option: foot pedal operation, option item names and greeting messages (no member is used).</summary>
    public class DealerTable : RecorderTable, COLDMFootPedalOperation, COLDMOptionItemNameTable, COLDMGreetingMessageTable
    {
    }

    /// <summary>Settings of a recorder older than the version-3 settings.</summary>
    public class GeneralMenuTable : RecorderTable, IOLDMGeneralMenuInfo
    {
        public byte ActiveMediaSetting { get; set; }
    }
}
