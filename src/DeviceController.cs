/*
 * Keeps one controller for the devices a COM device manager reports, and pairs each device with
 * microphone and speaker endpoints found through AudioProcWrapper. GetInstance builds it: devices
 * are enumerated, endpoint names are sorted into per-kind match lists, and a DeviceNotifyInfo sink
 * is advised. Sink callbacks are queued by StartProcessEvent and drained on a worker thread into
 * ProcessAddconnectDevice or ProcessDisConnectDevice, which post COM calls and listener events to
 * a hidden Control's thread. Audio pairing is redone by static Wait routines that poll the
 * endpoints for up to 10 seconds. Reference counts and list removal share lockDeviceList, and
 * Dispose runs ReleaseProcess.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using olydvmgr;

using DSS.API;

using DSS.DSSLogger;

namespace DSS.DeviceOperation
{
    public class DeviceController : IDisposable
    {
        /// <summary>
        /// Passed as the class-name argument to LogInfo and LogError.
        /// </summary>
        private const string CLASS_NAME = "DeviceController";
        /// <summary>
        /// Endpoint names are classified by substring after their spaces are removed and both sides
        /// are lowercased, so these markers must stay free of spaces to match at all. The DR
        /// markers are tested before the DVR ones and USB last; a name holding both the DR marker
        /// and USB is treated as DR by the kind functions, yet GetSpecifyMic and GetSpecifySpeaker
        /// still list it under USB too.
        /// </summary>
        private const string minozaDirectrecMic = "MicrophoneControl(DR)";
        private const string minozaDVRMic = "MicrophoneControl(DVR)";
        private const string usbAudioDevice = "USB";
        private const string minozaDirectrecSpeaker = "SpeakerControl(DR)";
        private const string minozaDVRSpeaker = "SpeakerControl(DVR)";
       
        /// <summary>
        /// Bit flags carried in the deviceType argument of connect and disconnect processing. The
        /// values can be ORed, as RestartDeviceManager does with 1 | 2 = 3 to drop both interfaces
        /// at once; tests in this class use (deviceType &amp; flag) != 0.
        /// </summary>
        public enum EventDeviceType
        {
            StorageDevice = 0x00000001,
            HidDevice = 0x00000002,
        }

        /// <summary>
        /// Chooses how ProcessAddconnectDeviceInvoke rebuilds a device: refresh an existing entry,
        /// rebind an entry found in mode change, or add a new Device to connectDeviceList.
        /// </summary>
        public enum ConnectDeviceJobType
        {
            SameDevice = 0x00000001,
            ModeChandeDevice = 0x00000002,
            NewDevice = 0x00000003,
        }

        /// <summary>
        /// Every Device currently known. Adds and removals in ReleaseProcess, NewDevice handling
        /// and the Remove helpers take lockDeviceList; the enumeration loops and FindDeviceClass
        /// read it without that lock.
        /// </summary>
        private List<Device> connectDeviceList = new List<Device>();
        /// <summary>
        /// Set once by ReleaseProcess before teardown. OnDeviceNotify drops every callback while it
        /// is true, and add and disconnect processing stop raising DeviceConnectionNotify.
        /// </summary>
        internal bool endProcess = false;
        /// <summary>
        /// 解放処理中のスレッドのリスト
        /// </summary>
        private List<Thread> releaseThreadList = new List<Thread>();

        /// <summary>
        /// Listeners get EventAddConnection for each device already known when StartDeviceNotify
        /// runs, on the caller's thread, and later add and disconnect events posted to
        /// invokeControl's thread.
        /// </summary>
        public delegate void DelegateDeviceConnectionNotify(object sender, DeviceConnectEventArgs e);
        public event DelegateDeviceConnectionNotify DeviceConnectionNotify;
        /// <summary>
        /// Kind of change reported in DeviceConnectEventArgs.connectEvent.
        /// </summary>
        public enum DeviceConnectEvent
        {
            EventAddConnection = 0x00000001,
            EvendDisConnection = 0x00000002,
        }
        public const int WM_USER = 0x0400;

        /// <summary>
        /// Delegate types for the four static Wait routines; calling BeginInvoke on them runs the
        /// routine on a thread-pool thread, so connect and disconnect processing does not sit
        /// through their polling of up to 10 seconds.
        /// </summary>
        private delegate void ThreadMethodDelegateWaitAddMicrophone(Device targetDevice);
        private delegate void ThreadMethodDelegateWaitAddSpeaker(Device targetDevice);
        private delegate void ThreadMethodDelegateWaitRemoveMicrophone(string mic);
        private delegate void ThreadMethodDelegateWaitRemoveSpeaker(string speaker);

        /// <summary>
        /// COM device manager. ReleaseProcess sets it to null, and Dispose treats null as already
        /// released, so a second Dispose does nothing.
        /// </summary>
        private olydvmgr.COLDeviceManagerClass deviceManager = null;
        private DeviceNotifyInfo deviceNotify = null;
        private olydvmgr.COLDMEnumDevice enumDev = null;
        /// <summary>
        /// Cookie written by Advise and passed back to Unadvise; RestartDeviceManager overwrites it
        /// when it advises the new manager.
        /// </summary>
        private uint cookieAdvise;
        /// <summary>
        /// Hidden control whose handle belongs to the constructing thread; BeginInvoke on it queues
        /// work to that thread's message loop, which is how COM calls and listener events are
        /// serialised onto one thread.
        /// </summary>
        private Control invokeControl = null;

        /// <summary>
        /// The single instance returned by GetInstance and used by every static member; the static
        /// Wait routines read it without a null check.
        /// </summary>
        private static DeviceController devControllerInstance = null;

        /// <summary>
        /// Endpoint names as last enumerated. The Wait routines compare fresh enumerations with
        /// these caches to detect which endpoint appeared or vanished, and edit or replace the
        /// cache afterwards.
        /// </summary>
        private List<string> audioMicDeviceList = null;
        private List<string> audioSpeakerDeviceList = null;
        /// <summary>
        /// 接続されているマイクデバイス一覧とのマッチ状態
        /// </summary>
        private List<AudioDeviceMatchCondition> audioDVRMicMatchingList = new List<AudioDeviceMatchCondition>();
        /// <summary>
        /// Each match list holds endpoint names of one kind in the order found, each paired with
        /// the Device using it or null. Position matters: AddMicMatchList and RemoveMicMatch move
        /// Device assignments one slot along the list, and their speaker counterparts do the same.
        /// </summary>
        private List<AudioDeviceMatchCondition> audioDRMicMatchingList = new List<AudioDeviceMatchCondition>();
        private List<AudioDeviceMatchCondition> audioUSBMicMatchingList = new List<AudioDeviceMatchCondition>();
        private List<AudioDeviceMatchCondition> audioDVRSpeakerMatchingList = new List<AudioDeviceMatchCondition>();
        private List<AudioDeviceMatchCondition> audioDRSpeakerMatchingList = new List<AudioDeviceMatchCondition>();
        private List<AudioDeviceMatchCondition> audioUSBSpeakerMatchingList = new List<AudioDeviceMatchCondition>();

        /// <summary>
        /// Set by StartDeviceNotify and cleared by RestartDeviceManager; add and disconnect
        /// processing raise DeviceConnectionNotify only while it is true.
        /// </summary>
        private bool startEvent = false;

        private object lockDispose = new object();

        /// <summary>
        /// Notifications waiting for OnProcessEventList; added and drained only under
        /// lockProcessEventList.
        /// </summary>
        private List<EventParam> processEventList = new List<EventParam>();
        private object lockProcessEventList = new object();

        /// <summary>
        /// Holds the three raw arguments of one device notification so it can be queued and
        /// replayed in OnProcessEventList.
        /// </summary>
        public struct EventParam
        {
            private uint param1;
            private uint param2;
            private uint param3;

            public uint Param1
            {
                get { return param1; }
                set { param1 = value; }
            }
            public uint Param2
            {
                get { return param2; }
                set { param2 = value; }
            }
            public uint Param3
            {
                get { return param3; }
                set { param3 = value; }
            }
            public EventParam(uint p1, uint p2, uint p3)
            {
                param1 = p1;
                param2 = p2;
                param3 = p3;
            }
        }
        /// <summary>
        /// Worker most recently started by StartProcessEvent; its ThreadState decides whether a new
        /// worker may be started.
        /// </summary>
        private Thread processEventListThread = null;

        /// <summary>
        /// Reference counter that the invoke members forward to: IncrementRefInvoke,
        /// DecrementRefInvoke, CanRemoveInvoke and WaitRemoveInvokeObject.
        /// </summary>
        private ObjectExclusion invokeexclusion = new ObjectExclusion();

        /// <summary>
        /// Guards connectDeviceList for the Remove helpers, the reference-count methods,
        /// ReleaseProcess and the adding of a new Device.
        /// </summary>
        private object lockDeviceList = new object();

        /// <summary>
        /// Class of an endpoint name as decided by GetMicDeviceKind or GetSpeakerDeviceKind; names
        /// of kind Athor are kept out of every match list.
        /// </summary>
        private enum AudioDeviceKind
        {
            Athor,
            MinozaDVR,
            MinozaDR,
            USB
        }

        /// <summary>
        /// Creates the instance lazily without locking. If the constructor throws, the static is
        /// left null and null is returned, so callers must check the result; the next call tries
        /// again.
        /// </summary>
        public static DeviceController GetInstance()
        {
            try
            {
                if (devControllerInstance == null)
                {
                    devControllerInstance = new DeviceController();
                }
            }
            catch (System.Exception /*err*/)
            {
                devControllerInstance = null;
            }
            return devControllerInstance;
        }

        /// <summary>
        /// Returns the current instance without creating one, so a callback never builds a
        /// controller itself; it sees null once the instance has been cleared.
        /// </summary>
        internal static DeviceController GetNowInstance()
        {
            return devControllerInstance;
        }

        /// <summary>
        /// One entry of a match list: a fixed endpoint name and the Device, if any, assigned to it.
        /// The assignment is settable so entries can hand devices along the list.
        /// </summary>
        private class AudioDeviceMatchCondition
        {
            private Device targetDevice = null;
            private string audioDevice = "";
           

            public AudioDeviceMatchCondition(string newAudioDevice, Device matchDevice)
            {
                audioDevice = newAudioDevice;
                targetDevice = matchDevice;
            }

            public string audioDeviceName
            {
                get { return audioDevice; }
            }
            public Device matchingDevice
            {
                get { return targetDevice; }
                set { targetDevice = value; }
            }
        }

        /// <summary>
        /// COM callback sink advised on deviceManager. It ignores callbacks once the controller is
        /// ending, hands setting changes to the thread pool and queues all other notifications for
        /// the worker thread.
        /// </summary>
        private class DeviceNotifyInfo : IOLDMDeviceNotification
        {

            /// <summary>
            /// Codes compared with the first callback argument; only these four are recognised by
            /// this sink.
            /// </summary>
            private enum DeviceEventID
            {
                DeviceNotifyStart = 0x000006BC,
                DeviceConnect = 0x000006BD,
                DeviceDisConnect = 0x000006BE,
                DeviceSettingChange = 0x000006C1,
            }

            /// <summary>
            /// Raised on a thread-pool thread with a DeviceSettingChangeInformation; the controller
            /// subscribes OnChangeDeviceSetting to it in its constructor.
            /// </summary>
            public delegate void DelegateChangeDeviceSetting(object e);
            public event DelegateChangeDeviceSetting ChangeDeviceSetting;

            #region IOLDMDeviceNotification メンバ

            void IOLDMDeviceNotification.OnDeviceErrorNotify(uint Param1, uint Param2, uint Param3)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Ignores callbacks when there is no controller or ReleaseProcess has begun. A setting
            /// change is decoded and dispatched here; any other code, recognised or not, is queued
            /// through StartProcessEvent, and OnProcessEvent later discards codes other than
            /// connect and disconnect.
            /// </summary>
            void IOLDMDeviceNotification.OnDeviceNotify(uint param1, uint param2, uint param3)
            {
                DeviceController controller = GetNowInstance();
                if ((controller == null) || (controller.endProcess))
                {
                    return;
                }

                if (param1 == (uint)DeviceEventID.DeviceSettingChange)
                {
                    // param3 packs the large item in its high 16 bits and the small item in its
                    // low 16 bits: 0x00020005 gives largeItem 2 and changeSmallItem 5.
                    ushort largeItem = (ushort)((param3 & 0xffff0000) >> 16);
                    DeviceSettingChangeLargeItem changeLargeItem = (DeviceSettingChangeLargeItem)largeItem;
                    ushort changeSmallItem = (ushort)(param3 & 0x0000ffff);

                    if (ChangeDeviceSetting != null)
                    {
                        try
                        {
                            DeviceSettingChangeInformation deviceChangeInfo = new DeviceSettingChangeInformation(param2, changeLargeItem, changeSmallItem);
                            // Queueing lets the COM callback return at once; exceptions while
                            // queueing are swallowed, so a lost setting change is not reported.
                            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ChangeDeviceSetting), deviceChangeInfo);
                        }
                        catch(System.Exception /*err*/)
                        {
                        }
                    }

                    return;
                }

                controller.StartProcessEvent(param1, param2, param3);
            }

            /// <summary>
            /// Called from the worker thread for each queued event. param2 is the device handle and
            /// param3 the EventDeviceType flags, for both connect and disconnect.
            /// </summary>
            public void OnProcessEvent(uint param1, uint param2, uint param3)
            {
                DeviceController controller = GetNowInstance();

                if (param1 == (uint)DeviceEventID.DeviceConnect)
                {
                    controller.ProcessAddconnectDevice(param2, param3);
                    return;
                }
                if (param1 == (uint)DeviceEventID.DeviceDisConnect)
                {
                    controller.ProcessDisConnectDevice(param2, param3);
                    return;
                }
            }

            void IOLDMDeviceNotification.OnDeviceNotifyString(uint Param1, uint Param2, string Param3)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            #endregion
        }

        /// <summary>
        /// Pairs a device handle with its EventDeviceType flags.
        /// </summary>
        private class DeviceConnectInformation
        {
            private uint targetHandle;
            private uint eventType;

            public DeviceConnectInformation(uint handle, uint type)
            {
                targetHandle = handle;
                eventType = type;
            }

            public uint deviceHandle
            {
                get { return targetHandle; }
            }
            public uint deviceType
            {
                get { return eventType; }
            }
        }

        /// <summary>
        /// State object carried through the thread pool from OnDeviceNotify to
        /// OnChangeDeviceSetting, holding the handle and both decoded items.
        /// </summary>
        private class DeviceSettingChangeInformation
        {
            private uint targetHandle;
            private DeviceSettingChangeLargeItem largeItem;
            private ushort smallItem;

            public DeviceSettingChangeInformation(uint handle, DeviceSettingChangeLargeItem eventLargeItem, ushort eventSmallItem)
            {
                targetHandle = handle;
                largeItem = eventLargeItem;
                smallItem = eventSmallItem;
            }

            public uint deviceHandle
            {
                get { return targetHandle; }
            }
            public DeviceSettingChangeLargeItem changeLargeItem
            {
                get { return largeItem; }
            }
            public ushort changeSmallItem
            {
                get { return smallItem; }
            }
        }

        /// <summary>
        /// Event data for DeviceConnectionNotify. targetDeviceType carries the EventDeviceType
        /// flags of the triggering notification, or 0 for devices announced by StartDeviceNotify.
        /// </summary>
        public class DeviceConnectEventArgs : EventArgs
        {
            private DeviceController.DeviceConnectEvent myEvent;
            private Device eventDevice;
            private uint eventType;

            public DeviceConnectEventArgs(DeviceController.DeviceConnectEvent DevEvent, Device dev, uint etype)
            {
                myEvent = DevEvent;
                eventDevice = dev;
                eventType = etype;
            }

            public DeviceController.DeviceConnectEvent connectEvent
            {
                get { return myEvent; }
            }
            public Device targetDevice
            {
                get { return eventDevice; }
            }
            public uint targetDeviceType
            {
                get { return eventType; }
            }
        }

        /// <summary>
        /// Drops every device, releases the enumerator and the manager, then creates a new manager,
        /// re-enumerates and advises the same sink again. The audio endpoint caches and match lists
        /// are not rebuilt here. startEvent is cleared, so a later StartDeviceNotify announces the
        /// new device list. If releasing the old manager throws, the method returns with the old
        /// state; if creating the new one throws, the static instance is set to null.
        /// </summary>
        public void RestartDeviceManager()
        {
            if (deviceManager == null)
            {
                return;
            }

            // Each pass removes the head device, either inside ProcessDisConnectDevice or in the
            // check below, so the loop ends when the list is empty.
            while (connectDeviceList.Count != 0)
            {
                Device targetDevice = connectDeviceList[0];
                // Every part of the device goes. A device that is changing mode is kept by
                // ProcessDisConnectDevice, so it is taken off the list here.
                ProcessDisConnectDevice(targetDevice.GetDeviceHandle(), (uint)(EventDeviceType.StorageDevice | EventDeviceType.HidDevice));
                // RemoveDeviceFromList waits in 10 ms steps until the device reports CanRemove, so
                // a device that is still referenced holds this loop.
                if (connectDeviceList.Contains(targetDevice))
                {
                    RemoveDeviceFromList(targetDevice);
                    targetDevice.Dispose();
                }
            }

            // The enumerator is released and nulled first so the re-enumeration below starts from
            // a fresh object.
            if (enumDev != null)
            {
                try
                {
                    Marshal.ReleaseComObject(enumDev);
                    enumDev = null;
                }
                catch (System.Exception /*err*/)
                {
                    System.Diagnostics.Trace.WriteLine("ERR : Release Enum");
                }
            }
            if (deviceNotify != null)
            {
                try
                {
                    // Unadvise uses the cookie from the last Advise; a failure is only traced and
                    // teardown continues.
                    deviceManager.Unadvise(cookieAdvise);
                }
                catch (System.Exception /*err*/)
                {
                    System.Diagnostics.Trace.WriteLine("ERR! : Device Controller Unadvise");
                }
            }
            try
            {
                Marshal.ReleaseComObject(deviceManager);
            }
            catch (System.Exception /*err*/)
            {
                System.Diagnostics.Trace.WriteLine("ERR : Release device manager");
                return;
            }
            startEvent = false;

            try
            {
                // A fresh manager; on failure the static instance is cleared and the next
                // GetInstance runs a full construction.
                deviceManager = new COLDeviceManagerClass();
            }
            catch (System.Exception /*err*/)
            {
                devControllerInstance = null;
                return;
            }
            if ((enumDev == null) && (deviceManager != null))
            {
                deviceManager.EnumDevices(ref enumDev);
            }
            if (enumDev != null)
            {
                COLDMDevice dmDevice = null;
                // DeviceCount is read again on each pass; Next returning null ends the loop early,
                // and every device returned becomes a new Device in connectDeviceList.
                for (int i = 0; i < ((IOLDMEnumDevice)enumDev).DeviceCount; i++)
                {
                    dmDevice = null;
                    ((IOLDMEnumDevice)enumDev).Next(ref dmDevice);
                    if (dmDevice == null)
                    {
                        break;
                    }
                    Device newDevice = new Device(dmDevice);
                    connectDeviceList.Add(newDevice);
                }
            }
            if (deviceNotify != null)
            {
                try
                {
                    // Advising the same DeviceNotifyInfo keeps its ChangeDeviceSetting
                    // subscription; a failure is swallowed and the controller then gets no
                    // callbacks.
                    deviceManager.Advise(deviceNotify, ref cookieAdvise);
                }
                catch (System.Exception /*err*/)
                {
                }
            }
        }


        /// <summary>
        /// Order matters: the control must exist before any BeginInvoke, devices are enumerated
        /// before audio matching because matching reads connectDeviceList, and Advise comes last so
        /// no callback can arrive before the lists exist.
        /// </summary>
        private DeviceController()
        {
            if (deviceManager == null)
            {
                deviceManager = new COLDeviceManagerClass();
            }
            invokeControl = new Control();
            // CreateControl forces the window handle to be made on this thread; BeginInvoke needs
            // a handle, and the posted work runs where that handle's messages are pumped.
            invokeControl.CreateControl();

            if ((enumDev == null) && (deviceManager != null))
            {
                deviceManager.EnumDevices(ref enumDev);
            }
            if (enumDev != null)
            {
                COLDMDevice dmDevice = null;
                for (int i = 0; i < ((IOLDMEnumDevice)enumDev).DeviceCount; i++)
                {
                    dmDevice = null;
                    ((IOLDMEnumDevice)enumDev).Next(ref dmDevice);
                    if (dmDevice == null)
                    {
                        break;
                    }
                    Device newDevice = new Device(dmDevice);
                    connectDeviceList.Add(newDevice);
                }
            }
            // Microphones are enumerated, sorted into kind lists with no device assigned, and then
            // paired with unmatched devices; speakers follow the same three steps.
            GetMicDeviceList(out audioMicDeviceList);
            CreateInitMicMatchList();
            MatchMicAndMinozaDevice();

            GetSpeakerDeviceList(out audioSpeakerDeviceList);
            CreateInitSpeakerMatchList();
            MatchSpeakerAndMinozaDevice();
           

            if (deviceNotify == null)
            {
                deviceNotify = new DeviceNotifyInfo();
                // The sink is created once; RestartDeviceManager reuses it, so this subscription
                // lasts for the controller's life.
                deviceNotify.ChangeDeviceSetting += new DeviceNotifyInfo.DelegateChangeDeviceSetting(OnChangeDeviceSetting);
            }
            if ((deviceManager != null) && (deviceNotify != null))
            {
                try
                {
                    // Advise failures are swallowed, leaving a controller that holds the
                    // enumerated devices but hears no further changes.
                    deviceManager.Advise(deviceNotify, ref cookieAdvise);
                }
                catch (System.Exception /*err*/)
                {
                }
            }
        }

        /// <summary>
        /// 解放処理中のスレッドを登録する
        /// </summary>
        /// <param name="addThread"></param>
        internal void AddReleaseThread(Thread addThread)
        {
            // ReleaseProcess polls the count of this list and waits until every registered thread
            // has removed itself.
            releaseThreadList.Add(addThread);
        }

        /// <summary>
        /// 解放処理中のスレッドを除く
        /// </summary>
        /// <param name="removeThread"></param>
        internal void RemoveReleaseThread(Thread removeThread)
        {
            // Each registered thread must call this when it finishes, or ReleaseProcess keeps
            // waiting.
            releaseThreadList.Remove(removeThread);
        }

        /// <summary>
        /// リソースの解放処理
        /// 完了を待つので、メインからのみ呼び出すこと。
        /// </summary>
        private void ReleaseProcess()
        {
            // Teardown order: stop callbacks, dispose all devices, wait for release threads,
            // release the enumerator, unadvise and release the manager, then dispose the hidden
            // control on its own thread. Dispose calls it while holding lockDispose.
            LogInfo(CLASS_NAME, "ReleaseProcess", "[000] Start");

            System.Diagnostics.Trace.WriteLine("ReleaseProcess\n");
            // Set before anything is released so OnDeviceNotify ignores callbacks that arrive
            // during teardown.
            endProcess = true;

            // すべてのデバイスリストを解放
            lock (lockDeviceList)
            {
                LogInfo(CLASS_NAME, "ReleaseProcess", string.Format("{0}台のデバイスを解放します", connectDeviceList.Count));
                // The index is recomputed from Count each pass and always takes the last element,
                // so with 3 devices it visits 2, 1, 0 and stops when Count is 0. The list lock is
                // held while every device is disposed, so reference-count calls block until
                // disposal finishes.
                for (int i = connectDeviceList.Count - 1; i >= 0; i = connectDeviceList.Count - 1)
                {
                    Device removeDevice = connectDeviceList[i];

                    // HACK: (1) 先に ConnectDeviceListから削除する (TP8 SⅡ の場合例外で即死するので)
                    if (removeDevice != null)
                    {
                        connectDeviceList.RemoveAt(i);
                    }

                    LogInfo(CLASS_NAME, "ReleaseProcess", string.Format("----- Remove Device({0}) -----", i));

                    // HACK: (2) その後後始末をする
                    removeDevice.Dispose();
                }
            }

            LogInfo(CLASS_NAME, "ReleaseProcess", "[001] All devices was removed from connectDeviceList.");

            // スレッドがすべて終了するまで待つ
            while (releaseThreadList.Count > 0)
            {
                System.Diagnostics.Trace.WriteLine("Waite ReleaseProcess");
                // Polls every 100 ms with no time limit; the loop ends only when each thread added
                // through AddReleaseThread has called RemoveReleaseThread.
                Thread.Sleep(100);
            }

            LogInfo(CLASS_NAME, "ReleaseProcess", "[002] All releaseThreadLists finished.");

            Trace.WriteLine("Start DeviceController ReleaseProcess");


            if (enumDev != null)
            {
                try
                {
                    // Release failures are logged and teardown continues, so a failure here does
                    // not stop the manager from being released.
                    Marshal.ReleaseComObject(enumDev);
                    enumDev = null;
                }
                catch (System.Exception err)
                {
                    LogError(CLASS_NAME, "ReleaseProcess", "Release Enum" + Environment.NewLine + err.Message);
                    System.Diagnostics.Trace.WriteLine("ERR : Release Enum");
                }
            }

            LogInfo(CLASS_NAME, "ReleaseProcess", "[003] Marshal.ReleaseComObject finished.");

            if (deviceManager != null)
            {
                if (deviceNotify != null)
                {
                    try
                    {
                        deviceManager.Unadvise(cookieAdvise);
                    }
                    catch (System.Exception err)
                    {
                        LogError(CLASS_NAME, "ReleaseProcess", "Device Controller Unadvise" + Environment.NewLine + err.Message);
                        System.Diagnostics.Trace.WriteLine("ERR! : Device Controller Unadvise");
                    }
                }

                LogInfo(CLASS_NAME, "ReleaseProcess", "[004] deviceManager.Unadvise finished.");

                try
                {
                    // deviceManager is set to null below even if this release throws, which makes
                    // a later Dispose return at once.
                    Marshal.ReleaseComObject(deviceManager);
                }
                catch (System.Exception err)
                {
                    LogError(CLASS_NAME, "ReleaseProcess", "Release device manager" + Environment.NewLine + err.Message);
                    System.Diagnostics.Trace.WriteLine("ERR : Release device manager");
                }

                LogInfo(CLASS_NAME, "ReleaseProcess", "[005] Marshal.ReleaseComObject finished.");

                deviceManager = null;
            }

            // The hidden control is disposed on the thread that created it, after the work already
            // queued to it.
            invokeControl.BeginInvoke(new MethodInvoker(invokeControl.Dispose));

            LogInfo(CLASS_NAME, "ReleaseProcess", "[999] End");
        }

        /// <summary>
        /// 現在接続している額縁一覧の取得
        /// </summary>
        public void GetDeviceList(out Device[] deviceList)
        {
            // Returns a copy of the list at this moment; devices added or removed later do not
            // change the array.
            deviceList = connectDeviceList.ToArray();
        }

        public void StartDeviceNotify()
        {
            // Runs once per startEvent period: a second call does nothing until
            // RestartDeviceManager clears the flag.
            if (startEvent)
            {
                return;
            }
            startEvent = true;
            // すでに接続されているデバイスの通知
            if (DeviceConnectionNotify != null)
            {
                // Devices already known are announced synchronously on the caller's thread with
                // type 0; devices connected later are announced by ProcessAddconnectDeviceInvoke
                // on invokeControl's thread.
                for (int addNum = 0; addNum < connectDeviceList.Count; addNum++)
                {
                    DeviceConnectEventArgs stateEvent = new DeviceConnectEventArgs(DeviceConnectEvent.EventAddConnection,
                        connectDeviceList[addNum],
                        0);
                    DeviceConnectionNotify(this, stateEvent);
                }

            }
        }

        #region Audio Devices Functions
        // Audio用の関数群------------------->        

        /// <summary>
        /// リストから除外リストに含まれる文字列のデバイスを取り除く
        /// </summary>
        private void RemoveSpecifyMic(List<string> nameList, string[] specifyDevice)
        {
            // Removes from nameList each name equal, case-sensitively, to any entry of
            // specifyDevice. After a RemoveAt, i is stepped back so the element that slid into
            // slot i is checked too: [a, b, a] with [a] leaves [b]. Speaker lists are filtered
            // with it as well.
            for (int i = 0; i < nameList.Count; i++)
            {
                for (int j = 0; j < specifyDevice.Length; j++)
                {
                    if (string.Compare(nameList[i], specifyDevice[j], false) == 0)
                    {
                        nameList.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 対応額縁リストから１額縁を取り出す
        /// </summary>
        private void PickOutOneDevice(Device[] deviceList, out Device directrecDevice, out Device dvrDevice)
        {
            // A device is returned for a class only when exactly one device of that class is in
            // deviceList: the first sets the output, a second resets it to null, and it stays null
            // after that. MinozaODI devices count with MinozaDVR; other types are ignored.
            directrecDevice = null;
            dvrDevice = null;

            int directrecCount = 0;
            int dvrCount = 0;
            for (int devCnt = 0; devCnt < deviceList.Length; devCnt++)
            {
                DeviceTypeKind devType;
                deviceList[devCnt].GetType(out devType);
                if (devType == DeviceTypeKind.MinozaDirectrec)
                {
                    directrecCount++;
                    if (directrecCount == 1)
                    {
                        directrecDevice = deviceList[devCnt];
                    }
                    else
                    {
                        directrecDevice = null;
                    }
                }
                else if ((devType == DeviceTypeKind.MinozaDVR) || (devType == DeviceTypeKind.MinozaODI))
                {
                    dvrCount++;
                    if (dvrCount == 1)
                    {
                        dvrDevice = deviceList[devCnt];
                    }
                    else
                    {
                        dvrDevice = null;
                    }
                }
            }
        }

        /// <summary>
        /// マイクデバイス一覧
        /// </summary>
        private int GetMicDeviceList(out List<string> micList)
        {
            // A fresh list is built on each call; names whose lookup fails are skipped, and a null
            // enumerator gives an empty list. The return value is the number of names kept, which
            // the Wait routines compare with the cached count.
            micList = new List<string>();

            IEnumMicrophoneDevice enumMic = AudioProcWrapper.GetEnumMicrophoneDevice();
            if (enumMic != null)
            {
                int micCount = enumMic.GetCount();

                for (int i = 0; i < micCount; i++)
                {
                    string deviceName = "";
                    APErrorCode apErr = (APErrorCode)enumMic.GetDeviceName(i, out deviceName);
                    if (apErr == APErrorCode.APErrorCode_NoError)
                    {
                        micList.Add(deviceName);
                        System.Diagnostics.Trace.WriteLine("GetMic : " + deviceName);
                    }
                }
                Marshal.ReleaseComObject(enumMic);
            }
            return micList.Count;
        }

        /// <summary>
        /// デバイス初期化時に設定するMicList初期化
        /// </summary>
        private void CreateInitMicMatchList()
        {
            // Entries keep enumeration order and start with no device; names of kind Athor are
            // dropped, so the three lists together can be shorter than audioMicDeviceList.
            for (int i = 0; i < audioMicDeviceList.Count; i++)
            {
                AudioDeviceKind kind = GetMicDeviceKind(audioMicDeviceList[i]);
                AudioDeviceMatchCondition micCondition = new AudioDeviceMatchCondition(audioMicDeviceList[i], null);
                if (kind == AudioDeviceKind.MinozaDR)
                {
                    audioDRMicMatchingList.Add(micCondition);
                }
                else if (kind == AudioDeviceKind.MinozaDVR)
                {
                    audioDVRMicMatchingList.Add(micCondition);
                }
                else if (kind == AudioDeviceKind.USB)
                {
                    audioUSBMicMatchingList.Add(micCondition);
                }
            }
        }

        /// <summary>
        /// マッチした額縁の再設定
        /// </summary>
        private void ResetMicMatchCondition(string micName, Device matchDevice)
        {
            // Assigns matchDevice to every entry whose name equals micName exactly, in the list
            // chosen by the name's kind; a name of kind Athor changes nothing.
            List<AudioDeviceMatchCondition> micList = null;
            AudioDeviceKind kind = GetMicDeviceKind(micName);
            if (kind == AudioDeviceKind.MinozaDR)
            {
                micList = audioDRMicMatchingList;
            }
            else if (kind == AudioDeviceKind.MinozaDVR)
            {
                micList = audioDVRMicMatchingList;
            }
            else if (kind == AudioDeviceKind.USB)
            {
                micList = audioUSBMicMatchingList;
            }
            else
            {
                return;
            }
            for (int i = 0; i < micList.Count; i++)
            {
                if (micList[i].audioDeviceName.CompareTo(micName) == 0)
                {
                    micList[i].matchingDevice = matchDevice;
                }
            }
        }

        /// <summary>
        /// マイク追加時の再設定
        /// </summary>
        /// <param name="micName"></param>
        /// <param name="matchDevice"></param>
        private void AddMicMatchList(string micName, Device matchDevice)
        {
            // Inserts a new entry for micName, moves device assignments one slot toward the front
            // from there, and gives the last entry to matchDevice. Example: [A→d1, B→d2] plus a
            // second A inserts at 0, giving [A→d1, A→d2, B→matchDevice], with d1 and d2 told their
            // names by SetMicrophone. A name not yet listed is appended and only its own entry
            // changes.
            List<AudioDeviceMatchCondition> micList = null;
            AudioDeviceKind kind = GetMicDeviceKind(micName);
            if (kind == AudioDeviceKind.MinozaDR)
            {
                micList = audioDRMicMatchingList;
            }
            else if (kind == AudioDeviceKind.MinozaDVR)
            {
                micList = audioDVRMicMatchingList;
            }
            else if (kind == AudioDeviceKind.USB)
            {
                micList = audioUSBMicMatchingList;
            }
            else
            {
                // Endpoints of kind Athor are not tracked; the device is given an empty microphone
                // name instead.
                System.Diagnostics.Trace.WriteLine("new mic not minoza");
                if (matchDevice != null)
                {
                    matchDevice.SetMicrophone("");
                }
                return;
            }
            if (micList == null)
            {
                micList = new List<AudioDeviceMatchCondition>();
            }
            // addPosition stops at the first entry with the same name, or equals Count when there
            // is none.
            int addPosition = 0;
            int i = 0;
            for (; i < micList.Count; i++)
            {
                if (micList[i].audioDeviceName.CompareTo(micName) == 0)
                {
                    break;
                }
                else
                {
                    addPosition++;
                }
            }
            System.Diagnostics.Trace.WriteLine("add position : " + addPosition.ToString());

            AudioDeviceMatchCondition addMic = new AudioDeviceMatchCondition(micName, null);
            micList.Insert(addPosition, addMic);
            // Each entry from addPosition takes the device of the entry after it; the loop stops
            // before the last entry, which is set below.
            for (int counter = addPosition; counter < micList.Count - 1; counter++)
            {
                micList[counter].matchingDevice = micList[counter + 1].matchingDevice;
                if (micList[counter].matchingDevice != null)
                {
                    micList[counter].matchingDevice.SetMicrophone(micList[counter].audioDeviceName);
                }
            }
            micList[micList.Count - 1].matchingDevice = matchDevice;
            if (matchDevice != null)
            {
                System.Diagnostics.Trace.WriteLine("match mic for new device : " + micList[micList.Count - 1].audioDeviceName);
                matchDevice.SetMicrophone(micList[micList.Count - 1].audioDeviceName);
            }
        }
        #region Mic Match Functions
        /// <summary>
        /// マイクマッチの削除
        /// </summary>
        /// <param name="matchMicName"></param>
        /// <param name="deleteMicName"></param>
        /// <returns></returns>
        private string RemoveMicMatch(string matchMicName, string deleteMicName)
        {
            // Drops the entry named deleteMicName from its kind list and returns that name, or an
            // empty string when the kind is Athor, the list is empty or the name is absent. If the
            // entry had a device and is not matchMicName's entry, devices first move one slot
            // toward the front between the two positions. Example: [A→d1, B→d2, C→d3], match A,
            // delete C gives [A→d2, B→d3].
            string targetMicName = "";
            List<AudioDeviceMatchCondition> micList = null;
            AudioDeviceKind kind = GetMicDeviceKind(deleteMicName);
            if (kind == AudioDeviceKind.MinozaDR)
            {
                micList = audioDRMicMatchingList;
            }
            else if (kind == AudioDeviceKind.MinozaDVR)
            {
                micList = audioDVRMicMatchingList;
            }
            else if (kind == AudioDeviceKind.USB)
            {
                micList = audioUSBMicMatchingList;
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("remove mic athor");
                return targetMicName;
            }
            if ((micList == null) || (micList.Count < 1))
            {
                System.Diagnostics.Trace.WriteLine("remove mic no find");
                return targetMicName;
            }
            int removePosition = -1;
            int matchPosition = -1;
            // The loop does not break, so with duplicate names both positions refer to the last
            // entry carrying that name.
            for (int i = 0; i < micList.Count; i++)
            {
                if (micList[i].audioDeviceName.CompareTo(matchMicName) == 0)
                {
                    matchPosition = i;
                }
                if (micList[i].audioDeviceName.CompareTo(deleteMicName) == 0)
                {
                    removePosition = i;
                }
            }
            // A name that is not in the list leaves nothing to remove.
            if (removePosition == -1)
            {
                return targetMicName;
            }
            if ((matchPosition == removePosition) || (micList[removePosition].matchingDevice == null))
            {
                // 消すだけ
                targetMicName = micList[removePosition].audioDeviceName;
                micList.RemoveAt(removePosition);
            }
            else
            {
                // マッチング変更してから消す
                if (matchPosition == -1)
                {
                    // With no entry for matchMicName the shift starts at the front; when
                    // matchPosition lies past removePosition the loop below does nothing and the
                    // entry is simply dropped.
                    matchPosition = 0;
                }
                for (int counter = matchPosition; counter < removePosition; counter++)
                {
                    micList[counter].matchingDevice = micList[counter + 1].matchingDevice;
                    if (micList[counter].matchingDevice != null)
                    {
                        micList[counter].matchingDevice.SetMicrophone(micList[counter].audioDeviceName);
                    }
                }
                targetMicName = micList[removePosition].audioDeviceName;
                micList.RemoveAt(removePosition);
            }
            System.Diagnostics.Trace.WriteLine("remove mic name : " + targetMicName);
            return targetMicName;
        }
        #endregion
        /// <summary>
        /// マイクの識別
        /// </summary>
        private AudioDeviceKind GetMicDeviceKind(string micName)
        {
            // The name is stripped of spaces and lowercased before substring tests, tried in the
            // order DR, DVR, USB. For example "USB Audio Mic" becomes "usbaudiomic", matches
            // neither recorder marker but contains "usb", so it is USB.
            AudioDeviceKind kind = AudioDeviceKind.Athor;
            string micNameDelSpace = micName.Replace(" ", "");
            string micNameDelSpaceLow = micNameDelSpace.ToLower();
            string connectMicName = minozaDirectrecMic.ToLower();
            string connectMicNameFromDVR = minozaDVRMic.ToLower();
            string usbMicName = usbAudioDevice.ToLower();
            if (micNameDelSpaceLow.Contains(connectMicName))
            {
                kind = AudioDeviceKind.MinozaDR;
            }
            else if (micNameDelSpaceLow.Contains(connectMicNameFromDVR))
            {
                kind = AudioDeviceKind.MinozaDVR;
            }
            else if (micNameDelSpaceLow.Contains(usbMicName))
            {
                kind = AudioDeviceKind.USB;
            }
            return kind;
        }

        /// <summary>
        /// デバイスとマイクを初期マッチング
        /// </summary>
        private void MatchMicAndMinozaDevice()
        {
            // Pairs endpoints with devices that have none yet. Something is assigned only when
            // PickOutOneDevice finds a single DR or DVR device; otherwise, and afterwards, devices
            // whose GetFixMicrophone reports ResultCode_NoMicDevice are given an empty name.
            Device directrecDevice = null;
            Device dvrDevice = null;
            Device[] micSupportDeviceList = null;
            GetSupportMicMinozaDevice(out micSupportDeviceList, false);
            if ((micSupportDeviceList == null) || (micSupportDeviceList.Length < 1))
            {
                return;
            }
            PickOutOneDevice(micSupportDeviceList, out directrecDevice, out dvrDevice);
            if ((directrecDevice == null) && (dvrDevice == null))
            {
                SetNoMicrophoneToWaitDevice(micSupportDeviceList);
                return;
            }
            string[] resultDirectRecMicList = null;
            string[] resultDVRMicList = null;
            string[] resultUSBMicList = null;
            GetNoMatchMinozaMic(out resultDirectRecMicList, out resultDVRMicList, out resultUSBMicList);
            MatchMicAndOneDeviceOfKind(resultDirectRecMicList, resultDVRMicList, resultUSBMicList, directrecDevice, dvrDevice);
            SetNoMicrophoneToWaitDevice(micSupportDeviceList);
        }

        /// <summary>
        /// マイク対応の接続デバイス一覧
        /// </summary>
        /// <param name="audioMicMinozaList"></param>
        /// <param name="micMatch">マイクマッチされているデバイスの条件 空なら含める</param>
        private void GetSupportMicMinozaDevice(out Device[] audioMicMinozaList, bool micMatch)
        {
            // Keeps devices whose type query succeeds with no NoMinozaAudio bits, whose mode has
            // the audio bit and not the changing bit, and whose microphone query is not
            // ResultCode_NotMatchingMicDevice. micMatch false keeps those with an empty microphone
            // name, true those with one. The output stays null rather than an empty array when
            // nothing qualifies.
            audioMicMinozaList = null;
            List<Device> supportList = new List<Device>();
            for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
            {
                DeviceTypeKind type;
                ResultCode result = connectDeviceList[cnt].GetType(out type);
                // A result of 0 from the AND means the NoMinozaAudio bits are clear.
                if ((result == ResultCode.ResultCode_SUCCESS) && ((type & DeviceTypeKind.NoMinozaAudio) <= 0))
                {
                    uint mode;
                    connectDeviceList[cnt].GetMode(out mode);
                    if (((mode & (uint)olydvmgr.OLDM_MODE.OLDM_MODE_AUDIO) != 0) && ((mode & (uint)olydvmgr.OLDM_MODE.OLDM_MODE_CHANGING) == 0))
                    {
                        string micName = "";
                        result = connectDeviceList[cnt].GetFixMicrophone(out micName);
                        if (result != ResultCode.ResultCode_NotMatchingMicDevice)
                        {
                            if ((micMatch == false) && (micName == ""))
                            { 
                                // 対象
                                supportList.Add(connectDeviceList[cnt]);
                            }
                            else if ((micMatch == true) && (micName != ""))
                            {
                                supportList.Add(connectDeviceList[cnt]);
                            }
                        }
                    }
                }
            }
            if (supportList.Count > 0)
            {
                audioMicMinozaList = supportList.ToArray();
            }
        }

        /// <summary>
        /// マイクマッチしているマイク一覧
        /// </summary>
        public void GetNoMatchMinozaMic(out string[] directrecMicList, out string[] dvrMicList, out string[] usbMicList)
        {
            // Returns, for each class, the cached endpoints that no device uses: names already
            // fixed on a device are removed from each class list. A name containing more than one
            // marker can appear in two outputs, since each class is selected by substring alone.
            // The outputs are never null.
            directrecMicList = null;
            dvrMicList = null;
            usbMicList = null;

            Device[] supportList = null;
            GetSupportMicMinozaDevice(out supportList, true);
            List<string> matchingMicList = new List<string>();
            if (supportList != null)
            {
                for (int cnt = 0; cnt < supportList.Length; cnt++)
                {
                    string micName = "";
                    ResultCode result = supportList[cnt].GetFixMicrophone(out micName);
                    if ((result == ResultCode.ResultCode_SUCCESS) && (micName != ""))
                    {
                        matchingMicList.Add(micName);
                    }
                }
            }
            string[] matchingMic = matchingMicList.ToArray();


            List<string> directrecMicStringList = null;
            GetSpecifyMic(minozaDirectrecMic, out directrecMicStringList);
            RemoveSpecifyMic(directrecMicStringList, matchingMic);
            List<string> dvrMicStringList = null;
            GetSpecifyMic(minozaDVRMic, out dvrMicStringList);
            RemoveSpecifyMic(dvrMicStringList, matchingMic);
            List<string> usbMicStringList = null;
            GetSpecifyMic(usbAudioDevice, out usbMicStringList);
            RemoveSpecifyMic(usbMicStringList, matchingMic);

            directrecMicList = directrecMicStringList.ToArray();
            dvrMicList = dvrMicStringList.ToArray();
            usbMicList = usbMicStringList.ToArray();
        }

        /// <summary>
        /// マイクリスト取得(制限あり)
        /// </summary>
        private void GetSpecifyMic(string matchString, out List<string> micList)
        {
            // Selects cached microphone names that contain matchString after spaces are removed
            // and both are lowercased; the original spelling is kept in the result.
            micList = new List<string>();
            for (int counter = 0; counter < audioMicDeviceList.Count; counter++)
            {
                string micNameDelSpace = audioMicDeviceList[counter].Replace(" ", "");
                string micNameDelSpaceLow = micNameDelSpace.ToLower();
                string matchMicName = matchString.ToLower();
                if (micNameDelSpaceLow.Contains(matchMicName))
                {
                    micList.Add(audioMicDeviceList[counter]);
                }
            }
        }

        /// <summary>
        /// 额缁とマイック初期マッチング
        /// </summary>
        private void MatchMicAndOneDeviceOfKind(string[] directrecMicList, string[] dvrMicList, string[] usbMicList, Device directrecDevice, Device dvrDevice)
        {
            // A class device gets its class endpoint only when exactly one unpaired endpoint of
            // that class exists; an absent device counts as satisfied. A single unpaired USB
            // endpoint then goes to whichever device is still without one, but only if exactly one
            // is. Example: a DR device, no DR microphones, no DVR device and one USB microphone
            // leaves the DR device with the USB microphone.
            bool matchDirectRecMic = false;
            bool matchDVRMic = false;
            if (directrecDevice != null)
            {
                if (directrecMicList.Length == 1)
                {
                    directrecDevice.SetMicrophone(directrecMicList[0]);
                    matchDirectRecMic = true;
                    ResetMicMatchCondition(directrecMicList[0], directrecDevice);
                }
            }
            else
            {
                matchDirectRecMic = true;
            }
            if (dvrDevice != null)
            {
                if (dvrMicList.Length == 1)
                {
                    dvrDevice.SetMicrophone(dvrMicList[0]);
                    matchDVRMic = true;
                    ResetMicMatchCondition(dvrMicList[0], dvrDevice);
                }
            }
            else
            {
                matchDVRMic = true;
            }
            if (usbMicList.Length == 1)
            {
                // When both devices are still unpaired, neither is given the USB endpoint.
                if ((matchDirectRecMic == false) && (matchDVRMic == true))
                {
                    directrecDevice.SetMicrophone(usbMicList[0]);
                    matchDirectRecMic = true;
                    ResetMicMatchCondition(usbMicList[0], directrecDevice);
                }
                else if ((matchDirectRecMic == true) && (matchDVRMic == false))
                {
                    dvrDevice.SetMicrophone(usbMicList[0]);
                    matchDVRMic = true;
                    ResetMicMatchCondition(usbMicList[0], dvrDevice);
                }
            }
        }

        /// <summary>
        /// マイクがない場合の額縁に対する再設定
        /// </summary>
        private void SetNoMicrophoneToWaitDevice(Device[] deviceList)
        {
            // Each listed device whose microphone query returns ResultCode_NoMicDevice is given an
            // empty name through SetMicrophone.
            for (int cnt = 0; cnt < deviceList.Length; cnt++)
            {
                string micName = "";
                ResultCode result = deviceList[cnt].GetFixMicrophone(out micName);
                if (result == ResultCode.ResultCode_NoMicDevice)
                {
                    deviceList[cnt].SetMicrophone("");
                }
            }
        }

        /// <summary>
        /// 一定時間待ってマイク接続をチェックし結果でマイクマッチする。
        /// </summary>
        /// <param name="mic"></param>
        public static void WaitRemoveMicrophone(string mic)
        {
            // Runs on a pool thread for a disconnecting device. It returns at once unless mic is
            // in the cache, then checks every second for up to 10 s whether the endpoint count
            // changed. On a change the first cached name missing from the fresh list is removed
            // through RemoveMicMatch, or the cache is replaced when nothing was removed. Initial
            // matching runs again at the end even if nothing changed.
            DateTime changeStart = DateTime.Now;
            DateTime changeEnd = changeStart;
            System.TimeSpan waitTime = new TimeSpan(0, 0, 10);
            System.Diagnostics.Trace.WriteLine("WaitRemoveMicrophone : " + mic);
            bool find = false;
            foreach (string listMic in devControllerInstance.audioMicDeviceList)
            {
                if (mic.CompareTo(listMic) == 0)
                {
                    find = true;
                    break;
                }
            }
            if (find == false)
            {
                System.Diagnostics.Trace.WriteLine("No Mic " + mic);
                return;
            }
            bool deviceChange = false;
            // The loop ends when the endpoint count changes or 10 s after the wait started.
            while ((changeEnd.Subtract(changeStart) < waitTime) && (deviceChange == false))
            {
                changeEnd = DateTime.Now;
                List<string> nowDeviceList = null;
                int nowCount = devControllerInstance.GetMicDeviceList(out nowDeviceList);
                System.Diagnostics.Trace.WriteLine("audioMicDeviceList.Count = " + devControllerInstance.audioMicDeviceList.Count.ToString(),"now Device count = " + nowCount.ToString());
                // Only counts are compared: an endpoint swapped for another within the same second
                // leaves the count equal and is not seen here.
                if (nowCount != devControllerInstance.audioMicDeviceList.Count)
                {
                    //デバイスリストと一致しないので、取り外されたマイクを探す
                    string removeMic = "";
                    // If the count grew instead, no cached name is missing, removeMic stays empty,
                    // RemoveMicMatch returns an empty string and the fresh list replaces the
                    // cache.
                    for (int counter = 0; counter < devControllerInstance.audioMicDeviceList.Count; counter++)
                    {
                        string targetMic = devControllerInstance.audioMicDeviceList[counter];
                        int index = nowDeviceList.IndexOf(targetMic);
                        if (index == -1)
                        {
                            removeMic = devControllerInstance.audioMicDeviceList[counter];
                            break;
                        }
                    }
                    System.Diagnostics.Trace.WriteLine("Delete Mic : " + removeMic);
                    string deleteMic = devControllerInstance.RemoveMicMatch(mic, removeMic);
                    if (deleteMic.Length > 0)
                    {
                        devControllerInstance.audioMicDeviceList.Remove(deleteMic);
                    }
                    else
                    {
                        devControllerInstance.audioMicDeviceList = nowDeviceList;
                    }

                    deviceChange = true;
                }
                if (deviceChange == false)
                {
                    Thread.Sleep(1000);
                }
            }
            // Re-pairing uses the updated cache, so a device that lost its endpoint may now take a
            // remaining one of its class.
            devControllerInstance.MatchMicAndMinozaDevice();
            return;
        }

        /// <summary>
        /// 一定時間待ってマイク接続をチェックし結果でマイクマッチする。
        /// </summary>
        /// <param name="targetDevice"></param>
        public static void WaitAddMicrophone(Device targetDevice)
        {
            // Runs on a pool thread after an audio device connects. Each second for up to 10 s it
            // enumerates microphones; the first name not in the cache is added to it and to the
            // match lists with targetDevice. With no new name in time, targetDevice gets an empty
            // microphone name. targetDevice is null for devices flagged NoMinozaAudio.
            DateTime changeStart = DateTime.Now;
            DateTime changeEnd = changeStart;
            System.TimeSpan waitTime = new TimeSpan(0, 0, 10);
            bool find = false;
            // The loop ends once a name not in the cache appears, or 10 s after the wait started.
            while ((find == false) && (changeEnd.Subtract(changeStart) < waitTime))
            {
                changeEnd = DateTime.Now;
                List<string> nowList = null;
                devControllerInstance.GetMicDeviceList(out nowList);
                System.Diagnostics.Trace.WriteLine("now mic count = " + nowList.Count.ToString() + "list mic count = " + devControllerInstance.audioSpeakerDeviceList.Count.ToString());

                for (int cnt = 0; cnt < nowList.Count; cnt++)
                {
                    string micName = nowList[cnt];
                    // IndexOf compares exactly, so an endpoint whose name changed counts as new.
                    int id = devControllerInstance.audioMicDeviceList.IndexOf(micName);
                    if (id < 0)
                    {
                        System.Diagnostics.Trace.WriteLine("Find New Mic");
                        devControllerInstance.audioMicDeviceList.Add(micName);
                        devControllerInstance.AddMicMatchList(micName, targetDevice);
                        find = true;
                        break;
                    }
                }
                // The sleep also runs after a find, so the routine returns about one second after
                // pairing.
                Thread.Sleep(1000);
            }
            if (find == false)
            {
                System.Diagnostics.Trace.WriteLine("No Match Mic");
                if (targetDevice != null)
                {
                    targetDevice.SetMicrophone("");
                }
            }
        }
        #endregion



        #region Speaker Methods
        /// <summary>
        /// スピーカーデバイス一覧
        /// </summary>
        private int GetSpeakerDeviceList(out List<string> speakerList)
        {
            // Same as GetMicDeviceList for speaker endpoints: a fresh list each call, failed names
            // skipped, and a null enumerator giving 0.
            speakerList = new List<string>();
            IEnumSpeakerDevice enumSp = AudioProcWrapper.GetEnumSpeakerDevice();
            if (enumSp != null)
            {
                int spCount = enumSp.GetCount();

                for (int i = 0; i < spCount; i++)
                {
                    string deviceName = "";
                    APErrorCode apErr = (APErrorCode)enumSp.GetDeviceName(i, out deviceName);
                    if (apErr == APErrorCode.APErrorCode_NoError)
                    {
                        speakerList.Add(deviceName);
                        System.Diagnostics.Trace.WriteLine("GetSpeaker : " + deviceName);
                    }
                }
                Marshal.ReleaseComObject(enumSp);
            }
            return speakerList.Count;
        }

        /// <summary>
        /// デバイス初期化時に設定するSpeaker初期化
        /// </summary>
        private void CreateInitSpeakerMatchList()
        {
            // Kind lists start with no device assigned; Athor names are not tracked.
            for (int i = 0; i < audioSpeakerDeviceList.Count; i++)
            {
                AudioDeviceKind kind = GetSpeakerDeviceKind(audioSpeakerDeviceList[i]);
                AudioDeviceMatchCondition speakerCondition = new AudioDeviceMatchCondition(audioSpeakerDeviceList[i], null);
                if (kind == AudioDeviceKind.MinozaDR)
                {
                    audioDRSpeakerMatchingList.Add(speakerCondition);
                }
                else if (kind == AudioDeviceKind.MinozaDVR)
                {
                    audioDVRSpeakerMatchingList.Add(speakerCondition);
                }
                else if (kind == AudioDeviceKind.USB)
                {
                    audioUSBSpeakerMatchingList.Add(speakerCondition);
                }
            }
        }

        /// <summary>
        /// 再設定
        /// </summary>
        private void ResetSpeakerMatchCondition(string speakerName, Device matchDevice)
        {
            // Assigns matchDevice to every entry named speakerName in its kind list; Athor names
            // change nothing.
            List<AudioDeviceMatchCondition> speakerList = null;
            AudioDeviceKind kind = GetSpeakerDeviceKind(speakerName);
            if (kind == AudioDeviceKind.MinozaDR)
            {
                speakerList = audioDRSpeakerMatchingList;
            }
            else if (kind == AudioDeviceKind.MinozaDVR)
            {
                speakerList = audioDVRSpeakerMatchingList;
            }
            else if (kind == AudioDeviceKind.USB)
            {
                speakerList = audioUSBSpeakerMatchingList;
            }
            else
            {
                return;
            }
            for (int i = 0; i < speakerList.Count; i++)
            {
                if (speakerList[i].audioDeviceName.CompareTo(speakerName) == 0)
                {
                    speakerList[i].matchingDevice = matchDevice;
                }
            }
        }

        /// <summary>
        /// 新しいスピーカーを追加する。
        /// </summary>
        private void AddSpeakerMatchList(string speakerName, Device matchDevice)
        {
            // Speaker version of AddMicMatchList: the new entry goes where the first entry of the
            // same name sits or at the end, devices move one slot toward the front from there, and
            // the last entry takes matchDevice. Example: [S→d1] plus a new T gives [S→d1,
            // T→matchDevice].
            List<AudioDeviceMatchCondition> speakerList = null;

            AudioDeviceKind kind = GetSpeakerDeviceKind(speakerName);
            if (kind == AudioDeviceKind.MinozaDR)
            {
                speakerList = audioDRSpeakerMatchingList;
            }
            else if (kind == AudioDeviceKind.MinozaDVR)
            {
                speakerList = audioDVRSpeakerMatchingList;
            }
            else if (kind == AudioDeviceKind.USB)
            {
                speakerList = audioUSBSpeakerMatchingList;
            }
            else
            {
                // Untracked endpoints leave the device with an empty speaker name.
                System.Diagnostics.Trace.WriteLine("no minoza speaker");
                if (matchDevice != null)
                {
                    matchDevice.SetSpeaker("");
                }
                return;
            }
            if (speakerList == null)
            {
                speakerList = new List<AudioDeviceMatchCondition>();
            }
            int addPosition = 0;
            int i = 0;
            for (; i < speakerList.Count; i++)
            {
                if (speakerList[i].audioDeviceName.CompareTo(speakerName) == 0)
                {
                    break;
                }
                else
                {
                    addPosition++;
                }
            }
            System.Diagnostics.Trace.WriteLine("add posidion : " + addPosition.ToString());

            AudioDeviceMatchCondition addSpeaker = new AudioDeviceMatchCondition(speakerName, null);
            speakerList.Insert(addPosition, addSpeaker);
            // Every device that moves is told its new endpoint through SetSpeaker.
            for (int counter = addPosition; counter < speakerList.Count - 1; counter++)
            {
                speakerList[counter].matchingDevice = speakerList[counter + 1].matchingDevice;
                if (speakerList[counter].matchingDevice != null)
                {
                    speakerList[counter].matchingDevice.SetSpeaker(speakerList[counter].audioDeviceName);
                }
            }
            speakerList[speakerList.Count - 1].matchingDevice = matchDevice;
            if (matchDevice != null)
            {
                System.Diagnostics.Trace.WriteLine("match speaker for new device : " + speakerList[speakerList.Count - 1].audioDeviceName);
                matchDevice.SetSpeaker(speakerList[speakerList.Count - 1].audioDeviceName);
            }

        }

        /// <summary>
        /// マッチを削除し、その結果消えたスピーカー名を返します。
        /// </summary>
        private string RemoveSpeakerMatch(string matchSpeakerName, string deleteSpeakerName)
        {
            // Speaker version of RemoveMicMatch: returns the removed name or an empty string, and
            // shifts devices toward the front between the matched and removed entries when the
            // removed entry had a device and differs from the matched one. Example: [S→d1, T→d2],
            // match S, delete T gives [S→d2].
            string targetSpeakerName = "";
            List<AudioDeviceMatchCondition> speakerList = null;
            AudioDeviceKind kind = GetSpeakerDeviceKind(deleteSpeakerName);
            if (kind == AudioDeviceKind.MinozaDR)
            {
                speakerList = audioDRSpeakerMatchingList;
            }
            else if (kind == AudioDeviceKind.MinozaDVR)
            {
                speakerList = audioDVRSpeakerMatchingList;
            }
            else if (kind == AudioDeviceKind.USB)
            {
                speakerList = audioUSBSpeakerMatchingList;
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("remove speaker athor");
                return targetSpeakerName;
            }
            if ((speakerList == null) || (speakerList.Count < 1))
            {
                System.Diagnostics.Trace.WriteLine("remove speaker no find");
                return targetSpeakerName;
            }
            int removePosition = -1;
            int matchPosition = -1;
            // As with microphones, duplicate names leave both positions on the last matching
            // entry.
            for (int i = 0; i < speakerList.Count; i++)
            {
                if (speakerList[i].audioDeviceName.CompareTo(matchSpeakerName) == 0)
                {
                    matchPosition = i;
                }
                if (speakerList[i].audioDeviceName.CompareTo(deleteSpeakerName) == 0)
                {
                    removePosition = i;
                }
            }
            if (removePosition == -1)
            {
                return targetSpeakerName;
            }
            if ((matchPosition == removePosition) || (speakerList[removePosition].matchingDevice == null))
            {
                // 消すだけ
                targetSpeakerName = speakerList[removePosition].audioDeviceName;
                speakerList.RemoveAt(removePosition);
            }
            else
            {
                // マッチング変更してから消す
                if (matchPosition == -1)
                {
                    matchPosition = 0;
                }
                for (int counter = matchPosition; counter < removePosition; counter++)
                {
                    speakerList[counter].matchingDevice = speakerList[counter + 1].matchingDevice;
                    if (speakerList[counter].matchingDevice != null)
                    {
                        speakerList[counter].matchingDevice.SetSpeaker(speakerList[counter].audioDeviceName);
                    }
                }
                targetSpeakerName = speakerList[removePosition].audioDeviceName;
                speakerList.RemoveAt(removePosition);
            }
            System.Diagnostics.Trace.WriteLine("remove speaker name : " + targetSpeakerName);
            return targetSpeakerName;
        }


        /// <summary>
        /// スピーカーの識別
        /// </summary>
        private AudioDeviceKind GetSpeakerDeviceKind(string speakerName)
        {
            // Same classification as for microphones using the speaker markers: spaces removed,
            // lowercased, tested as DR, DVR, then USB.
            AudioDeviceKind kind = AudioDeviceKind.Athor;
            string speakerNameDelSpace = speakerName.Replace(" ", "");
            string speakerNameDelSpaceLow = speakerNameDelSpace.ToLower();
            string connectSpeakerName = minozaDirectrecSpeaker.ToLower();
            string connectSpeakerNameFromDVR = minozaDVRSpeaker.ToLower();
            string usbSpeakerName = usbAudioDevice.ToLower();

            if (speakerNameDelSpaceLow.Contains(connectSpeakerName))
            {
                kind = AudioDeviceKind.MinozaDR;
            }
            else if (speakerNameDelSpaceLow.Contains(connectSpeakerNameFromDVR))
            {
                kind = AudioDeviceKind.MinozaDVR;
            }
            else if (speakerNameDelSpaceLow.Contains(usbSpeakerName))
            {
                kind = AudioDeviceKind.USB;
            }
            return kind;
        }

        /// <summary>
        ///  スピーカーの初期マッチング
        /// </summary>
        private void MatchSpeakerAndMinozaDevice()
        {
            // Same flow as MatchMicAndMinozaDevice, applied to speakers and their NoSpeakerDevice
            // result.
            Device directrecDevice = null;
            Device dvrDevice = null;
            Device[] speakerSupportDeviceList = null;
            GetSupportSpeakerMinozaDevice(out speakerSupportDeviceList, false);
            if ((speakerSupportDeviceList == null) || (speakerSupportDeviceList.Length < 1))
            {
                return;
            }
            PickOutOneDevice(speakerSupportDeviceList, out directrecDevice, out dvrDevice);
            if ((directrecDevice == null) && (dvrDevice == null))
            {
                SetNoSpeakerToWaitDevice(speakerSupportDeviceList);
                return;
            }
            string[] resultDirectRecSpeakerList = null;
            string[] resultDVRSpeakerList = null;
            string[] resultUSBSpeakerList = null;
            GetNoMatchMinozaSpeaker(out resultDirectRecSpeakerList, out resultDVRSpeakerList, out resultUSBSpeakerList);
            MatchSpeakerAndOneDeviceOfKind(resultDirectRecSpeakerList, resultDVRSpeakerList, resultUSBSpeakerList, directrecDevice, dvrDevice);
            SetNoSpeakerToWaitDevice(speakerSupportDeviceList);
        }

        /// <summary>
        /// スピーカー対応の接続デバイス一覧
        /// </summary>
        private void GetSupportSpeakerMinozaDevice(out Device[] audioSpeakerMinozaList, bool speakerMatch)
        {
            // Filter mirrors GetSupportMicMinozaDevice using the speaker query and
            // ResultCode_NotMatchingSpeakerDevice; the output is null when nothing qualifies.
            audioSpeakerMinozaList = null;
            List<Device> supportList = new List<Device>();
            for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
            {
                DeviceTypeKind type;
                ResultCode result = connectDeviceList[cnt].GetType(out type);
                if ((result == ResultCode.ResultCode_SUCCESS) && ((type & DeviceTypeKind.NoMinozaAudio) <= 0))
                {
                    uint mode;
                    connectDeviceList[cnt].GetMode(out mode);
                    if (((mode & (uint)olydvmgr.OLDM_MODE.OLDM_MODE_AUDIO) != 0) && ((mode & (uint)olydvmgr.OLDM_MODE.OLDM_MODE_CHANGING) == 0))
                    {
                        string speakerName = "";
                        result = connectDeviceList[cnt].GetFixSpeaker(out speakerName);
                        if (result != ResultCode.ResultCode_NotMatchingSpeakerDevice)
                        {
                            if ((speakerMatch == false) && (speakerName == ""))
                            {
                                // 対象
                                supportList.Add(connectDeviceList[cnt]);
                            }
                            else if ((speakerMatch == true) && (speakerName != ""))
                            {
                                supportList.Add(connectDeviceList[cnt]);
                            }
                        }
                    }
                }
            }
            if (supportList.Count > 0)
            {
                audioSpeakerMinozaList = supportList.ToArray();
            }
        }

        /// <summary>
        /// スピーカーマッチしていないスピーカー一覧
        /// </summary>
        public void GetNoMatchMinozaSpeaker(out string[] directrecSpeakerList, out string[] dvrSpeakerList, out string[] usbSpeakerList)
        {
            // Returns the cached speakers of each class that no device uses. RemoveSpecifyMic
            // compares names only, so it serves speaker lists as well.
            directrecSpeakerList = null;
            dvrSpeakerList = null;
            usbSpeakerList = null;

            Device[] supportList = null;
            GetSupportSpeakerMinozaDevice(out supportList, true);
            List<string> matchingSpeakerList = new List<string>();
            if (supportList != null)
            {
                for (int cnt = 0; cnt < supportList.Length; cnt++)
                {
                    string speakerName = "";
                    ResultCode result = supportList[cnt].GetFixSpeaker(out speakerName);
                    if ((result == ResultCode.ResultCode_SUCCESS) && (speakerName != ""))
                    {
                        matchingSpeakerList.Add(speakerName);
                    }
                }
            }
            string[] matchingSpeaker = matchingSpeakerList.ToArray();


            List<string> directrecSpeakerStringList = null;
            GetSpecifySpeaker(minozaDirectrecSpeaker, out directrecSpeakerStringList);
            RemoveSpecifyMic(directrecSpeakerStringList, matchingSpeaker);
            List<string> dvrSpeakerStringList = null;
            GetSpecifySpeaker(minozaDVRSpeaker, out dvrSpeakerStringList);
            RemoveSpecifyMic(dvrSpeakerStringList, matchingSpeaker);
            List<string> usbSpeakerStringList = null;
            GetSpecifySpeaker(usbAudioDevice, out usbSpeakerStringList);
            RemoveSpecifyMic(usbSpeakerStringList, matchingSpeaker);

            directrecSpeakerList = directrecSpeakerStringList.ToArray();
            dvrSpeakerList = dvrSpeakerStringList.ToArray();
            usbSpeakerList = usbSpeakerStringList.ToArray();

        }
        /// <summary>
        /// スピーカーリスト取得(制限あり)
        /// </summary>
        private void GetSpecifySpeaker(string matchString, out List<string> speakerList)
        {
            // Substring selection over the cached speakers, with spaces removed and lowercase on
            // both sides.
            speakerList = new List<string>();
            for (int counter = 0; counter < audioSpeakerDeviceList.Count; counter++)
            {
                string speakerNameDelSpace = audioSpeakerDeviceList[counter].Replace(" ", "");
                string speakerNameDelSpaceLow = speakerNameDelSpace.ToLower();
                string matchSpeakerName = matchString.ToLower();
                if (speakerNameDelSpaceLow.Contains(matchSpeakerName))
                {
                    speakerList.Add(audioSpeakerDeviceList[counter]);
                }
            }
        }
        /// <summary>
        /// 额缁とスピーカー初期マッチング
        /// </summary>
        private void MatchSpeakerAndOneDeviceOfKind(string[] directrecSpeakerList, string[] dvrSpeakerList, string[] usbSpeakerList, Device directrecDevice, Device dvrDevice)
        {
            // Unlike the microphone version, a class device takes the first unpaired speaker of
            // its class whenever at least one exists. The USB rule is the same: exactly one USB
            // speaker, given to the device still without one when exactly one is.
            bool matchDirectRecSpeaker = false;
            bool matchDVRSpeaker = false;
            if (directrecDevice != null)
            {
                if (directrecSpeakerList.Length > 0)
                {
                    directrecDevice.SetSpeaker(directrecSpeakerList[0]);
                    matchDirectRecSpeaker = true;
                    ResetSpeakerMatchCondition(directrecSpeakerList[0], directrecDevice);
                }
            }
            else
            {
                matchDirectRecSpeaker = true;
            }
            if (dvrDevice != null)
            {
                if (dvrSpeakerList.Length > 0)
                {
                    dvrDevice.SetSpeaker(dvrSpeakerList[0]);
                    matchDVRSpeaker = true;
                    ResetSpeakerMatchCondition(dvrSpeakerList[0], dvrDevice);
                }
            }
            else
            {
                matchDVRSpeaker = true;
            }
            if (usbSpeakerList.Length == 1)
            {
                if ((matchDirectRecSpeaker == false) && (matchDVRSpeaker == true))
                {
                    directrecDevice.SetSpeaker(usbSpeakerList[0]);
                    matchDirectRecSpeaker = true;
                    ResetSpeakerMatchCondition(usbSpeakerList[0], directrecDevice);
                }
                else if ((matchDirectRecSpeaker == true) && (matchDVRSpeaker == false))
                {
                    dvrDevice.SetSpeaker(usbSpeakerList[0]);
                    matchDVRSpeaker = true;
                    ResetSpeakerMatchCondition(usbSpeakerList[0], dvrDevice);
                }
            }
        }

        /// <summary>
        /// スピーカーがない場合の額縁に対する再設定
        /// </summary>
        private void SetNoSpeakerToWaitDevice(Device[] deviceList)
        {
            // Devices whose speaker query returns ResultCode_NoSpeakerDevice get an empty speaker
            // name.
            for (int cnt = 0; cnt < deviceList.Length; cnt++)
            {
                string spName = "";
                ResultCode result = deviceList[cnt].GetFixSpeaker(out spName);
                if (result == ResultCode.ResultCode_NoSpeakerDevice)
                {
                    deviceList[cnt].SetSpeaker("");
                }
            }
        }

        /// <summary>
        /// 一定時間待ってスピーカー接続をチェックし結果でスピーカーマッチする。                
        /// </summary>
        public static void WaitRemoveSpeaker(string speaker)
        {
            // Speaker twin of WaitRemoveMicrophone: returns unless speaker is cached, polls the
            // count each second for up to 10 s, removes the first missing name through
            // RemoveSpeakerMatch or replaces the cache, then reruns initial speaker matching.
            DateTime changeStart = DateTime.Now;
            DateTime changeEnd = changeStart;
            System.TimeSpan waitTime = new TimeSpan(0, 0, 10);
            System.Diagnostics.Trace.WriteLine("WaitRemoveSpeaker : Speaker = " + speaker);
            bool find = false;
            foreach (string listSpeaker in devControllerInstance.audioSpeakerDeviceList)
            {
                if (speaker.CompareTo(listSpeaker) == 0)
                {
                    find = true;
                    break;
                }
            }
            if (find == false)
            {
                System.Diagnostics.Trace.WriteLine("No Speaker " + speaker);
                return;
            }
            bool deviceChange = false;
            while ((changeEnd.Subtract(changeStart) < waitTime) && (deviceChange == false))
            {
                changeEnd = DateTime.Now;
                List<string> nowDeviceList = null;
                int nowCount = devControllerInstance.GetSpeakerDeviceList(out nowDeviceList);
                System.Diagnostics.Trace.WriteLine("audioSpeakerDeviceList.Count = " + devControllerInstance.audioSpeakerDeviceList.Count.ToString(),"now Device count = " + nowCount.ToString());
                // As with microphones, only the count is compared; a grown count leaves
                // removeSpeaker empty and the cache is replaced.
                if (nowCount != devControllerInstance.audioSpeakerDeviceList.Count)
                {
                    //デバイスリストと一致しないので、取り外されたスピーカーを探す
                    string removeSpeaker = "";
                    for (int counter = 0; counter < devControllerInstance.audioSpeakerDeviceList.Count; counter++)
                    {
                        string targetSpeaker = devControllerInstance.audioSpeakerDeviceList[counter];
                        int index = nowDeviceList.IndexOf(targetSpeaker);
                        if (index == -1)
                        {
                            removeSpeaker = devControllerInstance.audioSpeakerDeviceList[counter];
                            break;
                        }
                    }
                    System.Diagnostics.Trace.WriteLine("Delete Speaker : " + removeSpeaker);
                    string deleteSpeaker = devControllerInstance.RemoveSpeakerMatch(speaker, removeSpeaker);
                    if (deleteSpeaker.Length > 0)
                    {
                        devControllerInstance.audioSpeakerDeviceList.Remove(deleteSpeaker);
                    }
                    else
                    {
                        devControllerInstance.audioSpeakerDeviceList = nowDeviceList;
                    }
                    deviceChange = true;
                }
                if (deviceChange == false)
                {
                    Thread.Sleep(1000);
                }
            }
            devControllerInstance.MatchSpeakerAndMinozaDevice();
            System.Diagnostics.Trace.WriteLine("End WaitRemoveSpeaker");
            return;
        }

        /// <summary>
        /// 一定時間待ってスピーカー接続をチェックし結果でスピーカーマッチする。
        /// </summary>
        public static void WaitAddSpeaker(Device targetDevice)
        {
            // Speaker twin of WaitAddMicrophone: the first enumerated speaker not in the cache is
            // cached and added with targetDevice; after 10 s without one, targetDevice gets an
            // empty speaker name.
            DateTime changeStart = DateTime.Now;
            DateTime changeEnd = changeStart;
            System.TimeSpan waitTime = new TimeSpan(0, 0, 10);
            bool find = false;
            while ((find == false) && (changeEnd.Subtract(changeStart) < waitTime))
            {
                changeEnd = DateTime.Now;
                List<string> nowList = null;
                devControllerInstance.GetSpeakerDeviceList(out nowList);
                System.Diagnostics.Trace.WriteLine("now speaker count = " + nowList.Count.ToString() + "list speaker count = " + devControllerInstance.audioSpeakerDeviceList.Count.ToString());
                for (int cnt = 0; cnt < nowList.Count; cnt++)
                {
                    string spName = nowList[cnt];
                    int id = devControllerInstance.audioSpeakerDeviceList.IndexOf(spName);
                    if (id < 0)
                    {
                        System.Diagnostics.Trace.WriteLine("Find New Speaker : " + spName);
                        devControllerInstance.audioSpeakerDeviceList.Add(spName);
                        devControllerInstance.AddSpeakerMatchList(spName, targetDevice);
                        find = true;
                        break;
                    }
                }
                // Sleeps after a find as well, so the routine returns about one second after
                // pairing.
                Thread.Sleep(1000);
            }
            if (find == false)
            {
                System.Diagnostics.Trace.WriteLine("No Match Speaker");
                if (targetDevice != null)
                {
                    targetDevice.SetSpeaker("");
                }
            }
        }
        #endregion



        /// <summary>
        /// DeviceController解放
        /// </summary>
        public void Dispose()
        {
            // Serialised by lockDispose; runs ReleaseProcess only while deviceManager is set, and
            // ReleaseProcess clears it, so repeated calls just log and return.
            // devControllerInstance is not cleared here.
            lock (lockDispose)
            {
                LogInfo(CLASS_NAME, "Dispose", "[000] Start");

                if (deviceManager == null)
                {
                    LogInfo(CLASS_NAME, "Dispose", "deviceManagerなし");
                    LogInfo(CLASS_NAME, "Dispose", "[999] End");
                    return;
                }

                LogInfo(CLASS_NAME, "Dispose", "[001] ReleaseProcess");
                ReleaseProcess();

                LogInfo(CLASS_NAME, "Dispose", "[999] End");
            }
        }

        /// <summary>
        /// Called on the COM callback thread. While the previous worker reports ThreadState.Running
        /// the lock is released and the call retries every 10 ms; otherwise the event is queued and
        /// a new worker is started. A worker drains everything queued, so one worker can handle
        /// several events.
        /// </summary>
        public void StartProcessEvent(uint param1, uint param2, uint param3)
        {
            int loopCnt = 0;
            while (true)
            {
                if (loopCnt > 0)
                {
                    System.Threading.Thread.Sleep(10);
                }
                lock (lockProcessEventList)
                {
                    if (processEventListThread != null)
                    {
                        if (processEventListThread.ThreadState == System.Threading.ThreadState.Running)
                        {
                            ++loopCnt;
                            continue;
                        }
                        processEventListThread = null;
                    }

                    EventParam eventParam = new EventParam(param1, param2, param3);
                    processEventList.Add(eventParam);

                    // The worker is started while the lock is held, so it cannot drain until this
                    // call leaves the lock.
                    processEventListThread = new System.Threading.Thread(OnProcessEventList);
                    processEventListThread.Name = "DeviceController - OnProcessEventList";
                    processEventListThread.Start();

                    break;
                }
            }
        }

        /// <summary>
        /// Holds lockProcessEventList while dispatching, so StartProcessEvent blocks until every
        /// queued event has been handled, including the waits of up to 5 s and 3 s in
        /// ProcessAddconnectDevice. Events run in arrival order and the queue is then cleared.
        /// </summary>
        private void OnProcessEventList()
        {
            System.Threading.Thread.Sleep(0);

            lock (lockProcessEventList)
            {
                for (int i = 0; i < processEventList.Count; i++)
                {
                    //デバイス通知
                    deviceNotify.OnProcessEvent(processEventList[i].Param1, processEventList[i].Param2, processEventList[i].Param3);
                }
                processEventList.Clear();
            }
        }

        /// <summary>
        /// Returns true when no instance exists; otherwise the answer comes from invokeexclusion.
        /// </summary>
        public static bool CanRemoveInvoke()
        {
            if (devControllerInstance == null)
            {
                return true;
            }
            return devControllerInstance.InnerCanRemoveInvoke();
        }

        internal bool InnerCanRemoveInvoke()
        {
            return invokeexclusion.CanRemove();
        }

        public void WaitRemoveInvokeObject()
        {
            invokeexclusion.WaitRemoveObject();
        }

        /// <summary>
        /// These static wrappers forward to the instance and return 0 when none exists, so a 0
        /// result can also mean there is no controller.
        /// </summary>
        public static int IncrementRefInvoke()
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerIncrementRefInvoke());
            }
            return 0;
        }

        internal int InnerIncrementRefInvoke()
        {
            return invokeexclusion.IncrementRef();
        }

        public static int DecrementRefInvoke()
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerDecrementRefInvoke());
            }
            return 0;
        }

        internal int InnerDecrementRefInvoke()
        {
            return invokeexclusion.DecrementRef();
        }


        /// <summary>
        /// Device overloads count only while the device's handle is in connectDeviceList; otherwise
        /// 0 is returned and no count changes.
        /// </summary>
        public static int IncrementRef(Device device)
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerIncrementRef(device));
            }
            return 0;
        }

        public static int DecrementRef(Device device)
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerDecrementRef(device));
            }
            return 0;
        }
        public static int IncrementRef(HIDDevice hiddevice)
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerIncrementRef(hiddevice));
            }
            return 0;
        }

        public static int DecrementRef(HIDDevice hiddevice)
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerDecrementRef(hiddevice));
            }
            return 0;
        }
        public static int IncrementRef(StorageDevice storagedevice)
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerIncrementRef(storagedevice));
            }
            return 0;
        }
        public static int DecrementRef(StorageDevice storagedevice)
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerDecrementRef(storagedevice));
            }
            return 0;
        }
        public static int IncrementRef(AudioDevice audiodevice)
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerIncrementRef(audiodevice));
            }
            return 0;
        }
        public static int DecrementRef(AudioDevice audiodevice)
        {
            if (devControllerInstance != null)
            {
                return (devControllerInstance.InnerDecrementRef(audiodevice));
            }
            return 0;
        }

        /// <summary>
        /// Waits in 10 ms steps until the device reports CanRemove, then removes it. The lock is
        /// released during each sleep so holders can drop their references; the loop exits only on
        /// removal or a null device.
        /// </summary>
        private void RemoveDeviceFromList(Device device)
        {
            while (true)
            {
                lock (lockDeviceList)
                {
                    if (device == null)
                    {
                        break;
                    }
                    if (device.CanRemove() == true)
                    {
                        connectDeviceList.Remove(device);
                        break;
                    }
                }
                System.Threading.Thread.Sleep(10);
            }
        }
        /// <summary>
        /// Same wait at a position; it exits only once the index is in range and the device there
        /// can be removed.
        /// </summary>
        private void RemoveAtDeviceFromList(int index)
        {
            while (true)
            {
                lock (lockDeviceList)
                {
                    if ((index >= 0) && (index < connectDeviceList.Count) &&
                        (connectDeviceList[index] != null) &&
                        (connectDeviceList[index].CanRemove() == true))
                    {
                        connectDeviceList.RemoveAt(index);
                        break;
                    }
                }
                System.Threading.Thread.Sleep(10);
            }
        }
        /// <summary>
        /// Removes from the front until the list is empty, waiting on each device in turn.
        /// </summary>
        private void ClearDeviceFromList()
        {
            while (true)
            {
                lock (lockDeviceList)
                {
                    if (connectDeviceList.Count == 0)
                    {
                        break;
                    }
                }
                RemoveAtDeviceFromList(0);
            }
        }

        /// <summary>
        /// Counted on the Device itself under DeviceObjectKind.Device; lookup and count run under
        /// lockDeviceList so a removal cannot interleave.
        /// </summary>
        internal int InnerIncrementRef(Device device)
        {
            lock (lockDeviceList)
            {
                if ((device != null) && (FindDeviceClass(device.GetDeviceHandle()) == true))
                {
                    return (device.IncrementRef(DeviceObjectKind.Device));
                }
            }
            return 0;
        }

        internal int InnerDecrementRef(Device device)
        {
            lock (lockDeviceList)
            {
                if ((device != null) && (FindDeviceClass(device.GetDeviceHandle()) == true))
                {
                    return (device.DecrementRef(DeviceObjectKind.Device));
                }
            }
            return 0;
        }

        /// <summary>
        /// The HID object is matched by handle to its owning Device, and the count is kept there
        /// under DeviceObjectKind.Hid.
        /// </summary>
        internal int InnerIncrementRef(HIDDevice hiddevice)
        {
            lock (lockDeviceList)
            {
                if (hiddevice != null)
                {
                    for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
                    {
                        if (hiddevice.GetDeviceHandle() == connectDeviceList[cnt].GetDeviceHandle())
                        {
                            return (connectDeviceList[cnt].IncrementRef(DeviceObjectKind.Hid));
                        }
                    }
                }
            }
            return 0;
        }

        internal int InnerDecrementRef(HIDDevice hiddevice)
        {
            lock (lockDeviceList)
            {
                if (hiddevice != null)
                {
                    for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
                    {
                        if (hiddevice.GetDeviceHandle() == connectDeviceList[cnt].GetDeviceHandle())
                        {
                            return (connectDeviceList[cnt].DecrementRef(DeviceObjectKind.Hid));
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Storage objects are matched by handle the same way and counted under
        /// DeviceObjectKind.Storage.
        /// </summary>
        internal int InnerIncrementRef(StorageDevice storagedevice)
        {
            lock (lockDeviceList)
            {
                if (storagedevice != null)
                {
                    for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
                    {
                        if (storagedevice.GetDeviceHandle() == connectDeviceList[cnt].GetDeviceHandle())
                        {
                            return (connectDeviceList[cnt].IncrementRef(DeviceObjectKind.Storage));
                        }
                    }
                }
            }
            return 0;
        }

        internal int InnerDecrementRef(StorageDevice storagedevice)
        {
            lock (lockDeviceList)
            {
                if (storagedevice != null)
                {
                    for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
                    {
                        if (storagedevice.GetDeviceHandle() == connectDeviceList[cnt].GetDeviceHandle())
                        {
                            return (connectDeviceList[cnt].DecrementRef(DeviceObjectKind.Storage));
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Audio objects are matched by reference to each Device's audioDev rather than by handle.
        /// </summary>
        internal int InnerIncrementRef(AudioDevice audiodevice)
        {
            lock (lockDeviceList)
            {
                if (audiodevice != null)
                {
                    for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
                    {
                        if (audiodevice == connectDeviceList[cnt].audioDev)
                        {
                            return (connectDeviceList[cnt].IncrementRef(DeviceObjectKind.Audio));
                        }
                    }
                }
            }
            return 0;
        }
        internal int InnerDecrementRef(AudioDevice audiodevice)
        {
            lock (lockDeviceList)
            {
                if (audiodevice != null)
                {
                    for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
                    {
                        if (audiodevice == connectDeviceList[cnt].audioDev)
                        {
                            return (connectDeviceList[cnt].DecrementRef(DeviceObjectKind.Audio));
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Writes the same entry to the device log and the common log; exceptions from writing are
        /// swallowed, while the GetFileLogger calls sit outside the try.
        /// </summary>
        private void LogInfo(string className, string funcName, string message)
        {
            IDssLog deviceLog = LogManager.GetFileLogger(ComponentType.DeviceOperation);
            IDssLog commonLog = LogManager.GetFileLogger(ComponentType.Common);
            try
            {
                deviceLog.Info(className, funcName, message);
                commonLog.Info(className, funcName, message);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Error counterpart of LogInfo, with the same two loggers and the same handling.
        /// </summary>
        private void LogError(string className, string funcName, string message)
        {
            IDssLog deviceLog = LogManager.GetFileLogger(ComponentType.DeviceOperation);
            IDssLog commonLog = LogManager.GetFileLogger(ComponentType.Common);
            try
            {
                deviceLog.Error(className, funcName, message);
                commonLog.Error(className, funcName, message);
            }
            catch
            {
            }
        }

        #region デリゲート
        #region Private Delegate

        /// <summary>
        /// Runs on a pool thread. The lookup and notification are posted to invokeControl's thread;
        /// this thread waits at most 1 s and then returns whether or not they ran, and their
        /// exceptions are swallowed.
        /// </summary>
        private void OnChangeDeviceSetting(object deviceChangeInfo)
        {
            DeviceSettingChangeInformation deviceEvent = (DeviceSettingChangeInformation)deviceChangeInfo;
            if (invokeControl != null)
            {
                try
                {
                    IAsyncResult asyncCancel = invokeControl.BeginInvoke((MethodInvoker)delegate()
                    {
                        try
                        {
                            // 通知
                            ProcessChangeDeviceSetting(deviceEvent.deviceHandle, deviceEvent.changeLargeItem, deviceEvent.changeSmallItem);
                        }
                        catch (System.Exception /*err*/)
                        {
                        }
                        return;
                    });
                    asyncCancel.AsyncWaitHandle.WaitOne(1000, false);
                }
                catch (System.Exception /*err*/)
                {

                }
            }
        }

        #endregion
        #region Public Process

        /// <summary>
        /// Runs on the worker thread. The COM lookup is posted to invokeControl's thread with a 5 s
        /// wait, and the event is dropped if it has not finished or gave no device. A known handle
        /// is refreshed as SameDevice; otherwise FindModeChangeDevice runs on the same thread with
        /// a 3 s wait to choose ModeChandeDevice or NewDevice. The final step is posted without
        /// waiting.
        /// </summary>
        public void ProcessAddconnectDevice(uint deviceHandle, uint deviceType)
        {
            COLDMDevice dmDevice = null;
            Device DeviceData = null;
            if (deviceManager == null)
            {
                return;
            }

            try
            {
                IAsyncResult asyncDevice = invokeControl.BeginInvoke((MethodInvoker)delegate()
                {
                    try
                    {
                        // dmDevice is a captured local, so the value written on the control thread
                        // is read here after the wait.
                        deviceManager.GetDevice(deviceHandle, ref dmDevice);
                    }
                    catch (System.Exception /*err*/)
                    {
                    }
                });
                asyncDevice.AsyncWaitHandle.WaitOne(5000, false);
                if ((asyncDevice.IsCompleted == false) || (dmDevice == null))
                {
                    return;
                }
            }
            catch (System.Exception /*err*/)
            {
                return;
            }

            bool find = FindDeviceClass(deviceHandle, out DeviceData);
            if (find == true)
            {
                Trace.WriteLine("Find Same Device.");
                // The refresh is queued only when DeleteDeviceInfo returns true; otherwise the
                // existing entry is left as it is.
                if (DeviceData.DeleteDeviceInfo(dmDevice, false, deviceType) == true)
                {
                    try
                    {
                        // 通知
                        invokeControl.BeginInvoke((MethodInvoker)delegate()
                        {
                            try
                            {
                                ProcessAddconnectDeviceInvoke(DeviceController.ConnectDeviceJobType.SameDevice, DeviceData, dmDevice, deviceType);
                            }
                            catch (System.Exception /*err*/)
                            {
                            }

                        });
                    }
                    catch (System.Exception /*err*/)
                    {
                    }

                }
            }
            else
            {
                try
                {
                    IAsyncResult asyncCancel = invokeControl.BeginInvoke((MethodInvoker)delegate()
                    {
                        try
                        {
                            find = FindModeChangeDevice(dmDevice, deviceType, out DeviceData);
                        }
                        catch
                        { }
                    });
                    // find and DeviceData are written by the posted delegate; a timeout drops the
                    // event before they are read.
                    asyncCancel.AsyncWaitHandle.WaitOne(3000, false);
                    if (asyncCancel.IsCompleted == false)
                    {
                        return;
                    }
                    if (find == true)
                    {
                        Trace.WriteLine("Find Match Changing Device.");
                        if (DeviceData.DeleteDeviceInfo(dmDevice, true, deviceType) == true)
                        {
                            // 通知
                            invokeControl.BeginInvoke((MethodInvoker)delegate()
                            {
                                try
                                {
                                    ProcessAddconnectDeviceInvoke(DeviceController.ConnectDeviceJobType.ModeChandeDevice, DeviceData, dmDevice, deviceType);
                                }
                                catch (System.Exception /*err*/)
                                {
                                }

                            });
                        }
                    }
                    else
                    {
                        Trace.WriteLine("New Device.");
                        // 通知
                        invokeControl.BeginInvoke((MethodInvoker)delegate()
                        {
                            try
                            {
                                ProcessAddconnectDeviceInvoke(DeviceController.ConnectDeviceJobType.NewDevice, DeviceData, dmDevice, deviceType);
                            }
                            catch (System.Exception /*err*/)
                            {
                            }

                        });
                    }
                }
                catch (System.Exception /*err*/)
                {
                }
            }
        }

        /// <summary>
        /// Runs on invokeControl's thread. After the job, audio pairing starts for the device
        /// whatever the job was; for NewDevice, DeviceData is replaced by the newly built Device.
        /// </summary>
        public void ProcessAddconnectDeviceInvoke(ConnectDeviceJobType jobMode, Device DeviceData, COLDMDevice dmDevice, uint deviceType)
        {
            switch (jobMode)
            {
                case ConnectDeviceJobType.SameDevice:
                    // すでにあるデバイスの再設定
                    DeviceData.CreateDeviceInfo(dmDevice, false, deviceType);
                    break;

                case ConnectDeviceJobType.ModeChandeDevice:
                    // マルチのモード変更して再接続したデバイス
                    DeviceData.CreateDeviceInfo(dmDevice, true, deviceType);
                    break;

                case ConnectDeviceJobType.NewDevice:
                    // A new Device is added to the list under lockDeviceList, on the UI thread.
                    DeviceData = new Device(dmDevice);
                    lock (lockDeviceList)
                    {
                        connectDeviceList.Add(DeviceData);
                    }
                    // Listeners hear about a new device only after StartDeviceNotify and before
                    // teardown.
                    if ((startEvent == true) && (DeviceConnectionNotify != null) && (!endProcess))
                    {
                        DeviceConnectEventArgs addEventArgs = new DeviceConnectEventArgs(DeviceConnectEvent.EventAddConnection, DeviceData, deviceType);
                        DeviceConnectionNotify(this, addEventArgs);
                    }
                    break;
            }
            AddAudioDeviceToAddDevice(DeviceData, deviceType);
        }
        /// <summary>
        /// Starts microphone and speaker waits only when the event includes the HID flag and the
        /// device mode has the audio bit; a failed mode or type query stops here.
        /// </summary>
        private void AddAudioDeviceToAddDevice(Device DeviceData, uint deviceType)
        {
            if (DeviceData == null)
            {
                return;
            }

            ResultCode result = ResultCode.ResultCode_FAILURE;
            uint mode = 0;
            result = DeviceData.GetMode(out mode);
            if (result != ResultCode.ResultCode_SUCCESS)
            {
                return;
            }

            if (((deviceType & (uint)EventDeviceType.HidDevice) != 0) && ((mode & (uint)OLDM_MODE.OLDM_MODE_AUDIO) > 0))
            {
                Trace.WriteLine("Now Support Audio Mode And HIDconnect");
                DeviceTypeKind devType;
                result = DeviceData.GetType(out devType);
                if (result != ResultCode.ResultCode_SUCCESS)
                {
                    return;
                }
                ThreadMethodDelegateWaitAddMicrophone addMic = new ThreadMethodDelegateWaitAddMicrophone(DeviceController.WaitAddMicrophone);
                ThreadMethodDelegateWaitAddSpeaker addSpeaker = new ThreadMethodDelegateWaitAddSpeaker(DeviceController.WaitAddSpeaker);
                if ((devType & DeviceTypeKind.NoMinozaAudio) > 0)
                {
                    Trace.WriteLine("No Minoza Audio Device");
                    // Devices flagged NoMinozaAudio still start the wait threads, but with no
                    // target device. A new endpoint is then recorded without being paired to any
                    // recorder.
                    addMic.BeginInvoke(null, null, this);
                    addSpeaker.BeginInvoke(null, null, this);
                }
                else
                {
                    Trace.WriteLine("Minoza Audio Device");
                    addMic.BeginInvoke(DeviceData, null, this);
                    addSpeaker.BeginInvoke(DeviceData, null, this);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. A device in mode change is kept, with audio waits started
        /// only when it is in audio mode and the event carries the HID flag. A storage-only
        /// disconnect of a storage-mode device just clears storage data. Any other case removes the
        /// device: disconnect processing, a posted listener event, removal from the list, audio
        /// waits, then Dispose.
        /// </summary>
        public void ProcessDisConnectDevice(uint deviceHandle, uint deviceType)
        {
            Device DeviceData = null;
            bool result = FindDeviceClass(deviceHandle, out DeviceData);
            if (!result)
            {
                Trace.WriteLine("No Find Match Device");
                return;
            }
            string mic = "";
            string speaker = "";
            // The paired names are read before anything changes, since the wait routines need the
            // names the device held.
            ResultCode rCode = DeviceData.GetFixMicrophone(out mic);
            rCode = DeviceData.GetFixSpeaker(out speaker);

            // Audio Device Remove
            uint mode;
            rCode = DeviceData.GetMode(out mode);
            if (rCode == ResultCode.ResultCode_SUCCESS)
            {
                Trace.WriteLine("mode = " + mode.ToString() + "event type = " + deviceType.ToString());
                if ((mode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
                {
                    Trace.WriteLine("DisConnect Device is Mode Change Device");
                    if (((mode & (uint)OLDM_MODE.OLDM_MODE_AUDIO) > 0) && ((deviceType & (uint)EventDeviceType.HidDevice) != 0))
                    {
                        Trace.WriteLine("DisConnect Device is Audio Device");
                        ThreadMethodDelegateWaitRemoveSpeaker removeSpeaker = new ThreadMethodDelegateWaitRemoveSpeaker(WaitRemoveSpeaker);
                        removeSpeaker.BeginInvoke(speaker, null, this);
                        ThreadMethodDelegateWaitRemoveMicrophone removeMic = new ThreadMethodDelegateWaitRemoveMicrophone(WaitRemoveMicrophone);
                        removeMic.BeginInvoke(mic, null, this);
                    }
                    return;
                }
                else if (((mode & (uint)OLDM_MODE.OLDM_MODE_STORAGE) > 0) && ((deviceType & (uint)EventDeviceType.StorageDevice) != 0) && ((deviceType & (uint)EventDeviceType.HidDevice) == 0))
                {
                    Trace.WriteLine("DisConnect Device is Now Support HID And DisConnect Storage");
                    DeviceData.DeleteStorageInformation();
                    return;
                }
            }
            DeviceData.NotifyDisconnectProcess();

            if ((startEvent == true) && (DeviceConnectionNotify != null) && (!endProcess))
            {
                Trace.WriteLine("DisConnect Device");
                DeviceConnectEventArgs removeEventArgs = new DeviceConnectEventArgs(DeviceConnectEvent.EvendDisConnection, DeviceData, deviceType);
                try
                {
                    // 通知
                    invokeControl.BeginInvoke((MethodInvoker)delegate()
                    {
                        try
                        {
                            ProcessEventNotify(DeviceConnectEvent.EvendDisConnection, DeviceData, deviceType);
                        }
                        catch (System.Exception /*err*/)
                        {
                        }
                    });
                }
                catch (System.Exception /*err*/)
                {
                }
            }

            // Mode is read again after NotifyDisconnectProcess and decides whether audio waits
            // start even when no endpoint was paired.
            uint Mode = 0;
            rCode = DeviceData.GetMode(out Mode);

            // May wait in 10 ms steps until all references to the device are dropped.
            RemoveDeviceFromList(DeviceData);

            // An empty name makes WaitRemoveMicrophone return at once unless an endpoint with an
            // empty name is cached.
            if ((mic != "") || ((Mode & (uint)OLDM_MODE.OLDM_MODE_AUDIO) > 0))
            {
                Trace.WriteLine("Wait Remove Mic");
                ThreadMethodDelegateWaitRemoveMicrophone disconnectCheck = new ThreadMethodDelegateWaitRemoveMicrophone(WaitRemoveMicrophone);
                disconnectCheck.BeginInvoke(mic, null, this);
            }
            if ((speaker != "") || ((Mode & (uint)OLDM_MODE.OLDM_MODE_AUDIO) > 0))
            {
                Trace.WriteLine("Wait Remove Speaker");
                ThreadMethodDelegateWaitRemoveSpeaker disconnectCheck = new ThreadMethodDelegateWaitRemoveSpeaker(WaitRemoveSpeaker);
                disconnectCheck.BeginInvoke(speaker, null, this);
            }

            DeviceData.Dispose();
        }

        /// <summary>
        /// Raises DeviceConnectionNotify directly on the calling thread; callers check for
        /// listeners before posting it.
        /// </summary>
        public void ProcessEventNotify(DeviceConnectEvent e, Device dev, uint mode)
        {
            DeviceConnectEventArgs args = new DeviceConnectEventArgs(e, dev, mode);
            DeviceConnectionNotify(this, args);
        }

        /// <summary>
        /// Forwards the decoded setting change to the Device with this handle; unknown handles are
        /// ignored.
        /// </summary>
        public void ProcessChangeDeviceSetting(uint deviceHandle, DeviceSettingChangeLargeItem changeLargeItem, ushort changeSmallItem)
        {
            Device targetDevice = null;
            bool find = FindDeviceClass(deviceHandle, out targetDevice);
            if (find == false)
            {
                return;
            }
            targetDevice.NotificationChangeDeviceSetting(changeLargeItem, changeSmallItem);
        }
        #endregion
        #endregion
        #region Other Public Function

        public bool FindDeviceClass(uint DeviceHandle, out Device devClass)
        {
            bool find = false;
            devClass = null;
            // Scans the whole list without the lock and keeps the last match, so with duplicate
            // handles the later entry is returned.
            for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
            {
                if (DeviceHandle == connectDeviceList[cnt].GetDeviceHandle())
                {
                    devClass = connectDeviceList[cnt];
                    find = true;
                }
            }
            return find;
        }

        /// <summary>
        /// Finds the device class.
        /// </summary>
        /// <param name="DeviceHandle">The device handle.</param>
        /// <returns></returns>
        public bool FindDeviceClass(uint DeviceHandle)
        {
            // Returns on the first handle match; the reference-count methods call it under
            // lockDeviceList.
            for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
            {
                if (DeviceHandle == connectDeviceList[cnt].GetDeviceHandle())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only HID-type COM devices can be matched. For a device in audio mode, or in MSC mode on
        /// a storage event, the comparison ID comes from GetODIHIDProductID; otherwise its
        /// ProductID is used. The vendor ID and that ID are compared with each known device in mode
        /// change, and the first match is returned.
        /// </summary>
        public bool FindModeChangeDevice(COLDMDevice dmDevice, uint deviceType, out Device devClass)
        {
            devClass = null;
            bool find = false;
            if (((IOLDMDevice)dmDevice).DeviceType != (uint)OLDM_DEVICE_TYPE.OLDM_DEVICE_TYPE_HID)
            {
                return false;
            }
            uint vendorID = 0;
            uint HIDProductID = 0;
            vendorID = ((IOLDMDevice)dmDevice).VenderID;
            // Mode is compared by equality here, not by bit test, so a mode combining the audio
            // bit with other bits takes the ProductID branch.
            if ((((IOLDMDevice)dmDevice).Mode == (uint)OLDM_MODE.OLDM_MODE_AUDIO) ||
                ((((IOLDMDevice)dmDevice).Mode == (uint)OLDM_MODE.OLDM_MODE_MSC) && ((deviceType & (uint)EventDeviceType.StorageDevice) != 0)))
            {
                bool getODI = GetODIHIDProductID(dmDevice, out HIDProductID);
                if (getODI == false)
                {
                    System.Diagnostics.Trace.WriteLine("Failed Get ODI Information.");
                    return false;
                }
            }
            else
            {
                HIDProductID = ((IOLDMDevice)dmDevice).ProductID;
            }
            string messageDevice = "NEW VenderID:" + vendorID.ToString() + "HIDProductID:" + HIDProductID.ToString();
            System.Diagnostics.Trace.WriteLine(messageDevice);

            for (int cnt = 0; cnt < connectDeviceList.Count; cnt++)
            {
                uint chgMode = 0;
                connectDeviceList[cnt].GetMode(out chgMode);
                if ((chgMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
                {
                    System.Diagnostics.Trace.WriteLine("Find ModeChanging Device.");
                    uint devVenderID = connectDeviceList[cnt].GetVenderID();
                    uint devHIDProductID = connectDeviceList[cnt].GetODIHIDProductID();
                    messageDevice = "VenderID:" + devVenderID.ToString() + "HIDProductID:" + devHIDProductID.ToString();
                    System.Diagnostics.Trace.WriteLine(messageDevice);

                    if ((vendorID == devVenderID) && (HIDProductID == devHIDProductID))
                    {
                        System.Diagnostics.Trace.WriteLine("Success Matching Device.");
                        devClass = connectDeviceList[cnt];
                        find = true;
                        break;
                    }
                }
            }
            return find;
        }

        /// <summary>
        /// Gets the sub product ID through a chain of COM interfaces: the configuration interface,
        /// newer one first and then the older, the device info, and the recorder core info. Each
        /// raw pointer is wrapped with GetObjectForIUnknown and then released, as the wrapper holds
        /// its own reference. Any missing interface or exception gives false with hidProductID 0.
        /// </summary>
        private bool GetODIHIDProductID(COLDMDevice dmDevice, out uint hidProductID)
        {
            hidProductID = 0;
            if (((IOLDMDevice)dmDevice).DeviceType != (uint)OLDM_DEVICE_TYPE.OLDM_DEVICE_TYPE_HID)
            {
                return false;
            }
            IntPtr getInterface = new IntPtr();
            try
            {
                // version2 records which configuration interface answered, and decides how the
                // device info is queried below.
                bool version2 = true;
                ((IOLDMDevice)dmDevice).QueryFunctionInterface(ref DeviceManagerID.IID_IOLDMDVRConfiguration2, ref getInterface);
                if (getInterface == (IntPtr)0)
                {
                    version2 = false;
                    ((IOLDMDevice)dmDevice).QueryFunctionInterface(ref DeviceManagerID.IID_IOLDMDVRConfiguration, ref getInterface);
                    if (getInterface == (IntPtr)0)
                    {
                        return false;
                    }
                }

                COLDMDVRConfiguration dvrConfiguration = null;
                dvrConfiguration = (COLDMDVRConfiguration)System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(getInterface);
                System.Runtime.InteropServices.Marshal.Release(getInterface);
                if (dvrConfiguration == null)
                {
                    return false;
                }

                COLDMMinozaDeviceInfo odi = null;
                if (version2)
                {
                    ((IOLDMDVRConfiguration4)dvrConfiguration).QueryMinozaDeviceInfoEx(ref DeviceManagerID.IID_IOLDMMinozaDeviceInfo2, ref getInterface);
                    if (getInterface == (IntPtr)0)
                    {
                        return false;
                    }
                    odi = (COLDMMinozaDeviceInfo)System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(getInterface);
                    System.Runtime.InteropServices.Marshal.Release(getInterface);
                }
                else
                {
                    IOLDMMinozaDeviceInfo nvlDeviceInfo = null;
                    ((IOLDMDVRConfiguration4)dvrConfiguration).QueryMinozaDeviceInfo(ref nvlDeviceInfo);
                    odi = nvlDeviceInfo as COLDMMinozaDeviceInfo;
                }
                if (odi == null)
                {
                    return false;
                }

                COLDMRecorderCoreInfo rci = null;
                ((IOLDMOlympusDeviceInfo2)odi).QueryODIInterface(ref DeviceManagerID.IID_IOLDMRecorderCoreInfo, ref getInterface);
                if (getInterface == (IntPtr)0)
                {
                    return false;
                }
                rci = (COLDMRecorderCoreInfo)System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(getInterface);
                System.Runtime.InteropServices.Marshal.Release(getInterface);
                if (rci == null)
                {
                    return false;
                }
                hidProductID = ((IOLDMRecorderCoreInfo4)rci).ProductIDSub;
            }
            catch (System.Exception /*err*/)
            {
                return false;
            }
            return true;
        }

        #endregion

    }
}
