/*
 * Wraps a device info COM interface handed in by the caller and builds three helper objects from
 * it: recorder information, system information (which is given the recorder object), and a dealer
 * option object made only when at least one of five optional interfaces can be queried. A hidden
 * control created on the constructing thread carries author ID and active media change
 * notifications onto that thread. These notifications come either from the system information
 * object or from ResetAll. Dispose tears the helpers down in reverse order, releases the COM
 * interface and then disposes the control.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using olydvmgr;
using DSS.DSSLogger;

namespace DSS.DeviceOperation
{
    public class ODIDevice
    {
        /// <summary>
        /// Class label written into every log entry this class produces.
        /// </summary>
        private const string CLASS_NAME = "ODIDevice";        

        /// <summary>
        /// PlaybackSupportInfo.skipSettingIndex and skipSettingUnSupport hold the same values as
        /// the ushort and byte constants here.
        /// </summary>
        public const byte ODI_UNSUPPORT_BYTE_VALUE = 250;
        public const ushort ODI_UNSUPPORT_USHORT_VALUE = 64250;
        public const uint ODI_UNSUPPORT_UINT_VALUE = 4210752250;

        /// <summary>
        /// Set only by the constructor. When it is null, the constructor creates no helpers,
        /// ResetAll returns RESULT_CODE_ERR_ILLEGAL and GetInterfaceFromSDK returns false. Dispose
        /// releases it with ReleaseComObject, so this instance takes over the caller's wrapper.
        /// </summary>
        private olydvmgr.IOLDMOlympusDeviceInfo2 olympusDeviceInterface = null;
        #region ODI class
        /// <summary>
        /// Each helper stays null when the device interface is null and is set back to null by
        /// Dispose; dealerOptionInfoClass also stays null when none of its five interfaces can be
        /// obtained, so users of the properties must check for null.
        /// </summary>
        private RecorderInformation recorderInfoClass = null;
        private SystemInformation systemInfoClass = null;
        private DealerOption dealerOptionInfoClass = null;
        #endregion

        /// <summary>
        /// Hidden control whose handle belongs to the thread that ran the constructor; BeginInvoke
        /// on it queues callbacks on that thread, and they only run while that thread pumps
        /// messages.
        /// </summary>
        private Control invokeControl = null;

        public RecorderInformation recorderInfo
        {
            get { return recorderInfoClass; }
        }
        public SystemInformation systemInfo
        {
            get { return systemInfoClass; }
        }
        public DealerOption dealerOptionInfo
        {
            get { return dealerOptionInfoClass; }
        }

        #region Constractor
        public ODIDevice(olydvmgr.IOLDMOlympusDeviceInfo2 olympusDeviceInfo)
        {
            // Invoke用のコンポーネント
            invokeControl = new Control();
            // Forces the handle to exist now, so Created is true and InvokeRequired compares
            // against this thread; every notification path checks Created and sends nothing when
            // it is false.
            invokeControl.CreateControl();

            // レコーダ制御用インターフェース取得
            this.olympusDeviceInterface = olympusDeviceInfo;
            if (this.olympusDeviceInterface != null)
            {
                // Order matters: SystemInformation receives recorderInfoClass in its constructor,
                // so the recorder object must be built first.
                CreateRecorderInfo();           // recorder info objdcy
                CreateSystemInfo();             // system Information
                CreateDealerOptionInfo();       // dealer option
            }
        }

        /// <summary>
        /// レコーダ情報オブジェクトの生成
        /// </summary>
        private void CreateRecorderInfo()
        {
            recorderInfoClass = new RecorderInformation(this.olympusDeviceInterface);
        }

        /// <summary>
        /// システム情報オブジェクトの生成
        /// </summary>
        private void CreateSystemInfo()
        {
            // The two subscriptions route SystemInformation's notifications through
            // OnChangeAuthorID and OnChangeActiveMedia, which repost them with this ODIDevice as
            // sender.
            systemInfoClass = new SystemInformation(this.olympusDeviceInterface, recorderInfoClass);
            // AuthorIDの変更通知
            systemInfoClass.AuthorIDChangeNotify += new SystemInformation.DelegateAuthorIDChangeNotify(OnChangeAuthorID);
            // アクティブメディアの変更通知
            systemInfoClass.ActiveMediaChangeNotify += new SystemInformation.DelegateChangeActiveMedia(OnChangeActiveMedia);
        }

        /// <summary>
        /// Dealer Option オブジェクトの生成
        /// </summary>
        private void CreateDealerOptionInfo()
        {
            //--- FunctionCustomizeInfo
            IntPtr ptr = IntPtr.Zero;
            bool ret = false;
            COLDMFunctionCustomizeInfo functionCustomizeInterface = null;
            // All five queries follow the same pattern: a failed query only leaves that interface
            // null instead of aborting, so the device may expose any subset of them.
            ret = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMFunctionCustomizeInfo, out ptr);
            if (ret && (ptr != IntPtr.Zero))
            {
                // The wrapper from GetObjectForIUnknown holds its own COM reference, so the raw
                // pointer's reference is released right away; ptr is then reused for the next
                // query.
                functionCustomizeInterface = (COLDMFunctionCustomizeInfo)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //--- CustomizeButtonInfo
            COLDMCustomizeButtonInfo buttonCustomizeInterface = null;
            ret = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMCustomizeButtonInfo, out ptr);
            if (ret && (ptr != IntPtr.Zero))
            {
                buttonCustomizeInterface = (COLDMCustomizeButtonInfo)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //--- FootPedalOperation
            COLDMFootPedalOperation footPedalOperationInfo = null;
            ret = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMFootPedalOperation, out ptr);
            if (ret && (ptr != IntPtr.Zero))
            {
                footPedalOperationInfo = (COLDMFootPedalOperation)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //--- OptionItemNameTable
            COLDMOptionItemNameTable optionItemNameTable = null;
            ret = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMOptionItemNameTable, out ptr);
            if (ret && (ptr != IntPtr.Zero))
            {
                optionItemNameTable = (COLDMOptionItemNameTable)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //--- GreetingMessageTable
            COLDMGreetingMessageTable greetingMessageTableInterface = null;
            ret = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMGreetingMessageTable, out ptr);
            if (ret && (ptr != IntPtr.Zero))
            {
                greetingMessageTableInterface = (COLDMGreetingMessageTable)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //--- 全部Nullの場合はオブジェクトは生成しない.
            if (functionCustomizeInterface != null || buttonCustomizeInterface != null ||
                 footPedalOperationInfo != null || optionItemNameTable != null || greetingMessageTableInterface != null)
            {
                // Example: if only the foot pedal and greeting table queries succeed, DealerOption
                // receives three null arguments; if all five fail, this line is skipped and
                // dealerOptionInfo stays null.
                dealerOptionInfoClass = new DealerOption(functionCustomizeInterface, buttonCustomizeInterface, footPedalOperationInfo
                                                        , optionItemNameTable, greetingMessageTableInterface);
            }
        }

        /// <summary>
        /// インターフェース取得処理
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ptr"></param>
        /// <returns>true:取得成功、false:取得失敗</returns>
        private bool GetInterfaceFromSDK(Guid id, out IntPtr ptr)
        {
            // Cleared first, so every false return leaves ptr zero.
            ptr = IntPtr.Zero;

            if (this.olympusDeviceInterface == null)
            {
                return false;
            }

            try
            {
                // QueryODIInterface fills ptr through ref; a zero pointer and any thrown exception
                // are both reported as false.
                this.olympusDeviceInterface.QueryODIInterface(ref id, ref ptr);
                if (ptr == IntPtr.Zero)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Cleared again in case the call wrote a value before throwing.
                ptr = IntPtr.Zero;
                return false;
            }
        }
        #endregion Constractor

        #region AuthorID事前通知
        /// <summary>
        /// AuthorID変更通知
        /// </summary>
        public delegate void DelegateAuthorIDChangeNotify(object sender, AuthorIDChangeEventArgs e);
        /// <summary>
        /// Internal, unlike ActiveMediaChangeNotify, which is public; both are raised only through
        /// BeginInvoke on invokeControl.
        /// </summary>
        internal event DelegateAuthorIDChangeNotify AuthorIDChangeNotify;

        private void OnChangeAuthorID(object sender, AuthorIDChangeEventArgs e)
        {
            // Drops the notification when nobody listens or the control has no handle. The event
            // args from SystemInformation are passed on unchanged, but the sender becomes this
            // ODIDevice.
            if ((AuthorIDChangeNotify != null) && (invokeControl != null)&& (invokeControl.Created == true))
            {
                try
                {
                    // The inner catch swallows exceptions thrown by subscribers, so they never
                    // reach the message loop. The outer catch covers BeginInvoke itself throwing,
                    // for example when the control's handle no longer exists.
                    IAsyncResult result = invokeControl.BeginInvoke(new MethodInvoker(
                                delegate
                                {
                                    try
                                    {
                                        AuthorIDChangeNotify(this, e);
                                    }
                                    catch (Exception)
                                    {
                                        // ignore user exception.
                                    }
                                }));
                    // Waits at most 2 seconds for the UI handler, so a busy UI thread cannot block
                    // the SDK thread for long. After the timeout the handler may still run later.
                    // On the UI thread itself the handler can only run after this returns, so
                    // there is no wait.
                    if (invokeControl.InvokeRequired)
                    {
                        result.AsyncWaitHandle.WaitOne(2000, false);
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }
        #endregion
        #region アクティブメディア事前通知
        /// <summary>
        /// アクティブメディア変更通知
        /// </summary>
        public delegate void DelegateChangeActiveMedia(object sender, ActiveMediaChangeEventArgs e);
        public event DelegateChangeActiveMedia ActiveMediaChangeNotify;

        private void OnChangeActiveMedia(object sender, ActiveMediaChangeEventArgs e)
        {
            // Same pattern as OnChangeAuthorID: the notification is dropped without a listener or
            // handle, otherwise it is posted to the control's thread and waited on for at most
            // 2000 ms, and only when called from another thread.
            if ((ActiveMediaChangeNotify != null) && (invokeControl != null) && (invokeControl.Created == true))
            {
                try
                {
                    IAsyncResult result = invokeControl.BeginInvoke(new MethodInvoker(
                                delegate
                                {
                                    try
                                    {
                                        ActiveMediaChangeNotify(this, e);
                                    }
                                    catch (Exception)
                                    {
                                        // ignore user exception.
                                    }
                                }));
                    if (invokeControl.InvokeRequired)
                    {
                        result.AsyncWaitHandle.WaitOne(2000, false);
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }
        #endregion
        /// <summary>
        /// Resets the device, then itself announces the state after the reset: an author ID change
        /// carrying an empty ID and an active media change carrying the media read back from the
        /// device. Returns RESULT_CODE_ERR_ILLEGAL without an interface,
        /// RESULT_CODE_ERR_DISCONNECTED when Reset throws, and otherwise RESULT_CODE_OK;
        /// notification failures never change the result.
        /// </summary>
        public ResultCode ResetAll()
        {
            if (this.olympusDeviceInterface == null)
            {
                return ResultCode.RESULT_CODE_ERR_ILLEGAL;
            }

            //---デバイスが切断されていないか確認
            try
            {
                // Any exception from Reset is taken as a disconnection, and no notifications are
                // sent in that case.
                olympusDeviceInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.RESULT_CODE_ERR_DISCONNECTED;
            }

            //---通知
            //  イベント通知に発生順（SDKのイベントは unlockする（解除）の後で
            //  AddObjectが発生する。これ意味が逆となるはずなので
            //  その後の通知に、事前通知のイベントを合わせる。

            //--- AuthorID（解除）
            if ((AuthorIDChangeNotify != null) && (invokeControl != null) && (invokeControl.Created == true))
            {
                // The author ID sent here is always the empty string, not a value read from the
                // device.
                AuthorIDChangeEventArgs e = new AuthorIDChangeEventArgs("");
                try
                {
                    IAsyncResult result = invokeControl.BeginInvoke(new MethodInvoker(
                                delegate
                                {
                                    try
                                    {
                                        AuthorIDChangeNotify(this, e);
                                    }
                                    catch (Exception)
                                    {
                                        // ignore user exception.
                                    }
                                }));
                    if (invokeControl.InvokeRequired)
                    {
                        result.AsyncWaitHandle.WaitOne(2000, false);
                    }
                }
                catch (Exception)
                {
                    // ignore
                }
            }

            //--- アクティブメディア（解除後のメディアが通知される。
            if (ActiveMediaChangeNotify != null)
            {
                // UnSupport is sent when systemInfo or system3Info is null. GetActiveMedia's
                // return value is ignored, and the device is read before the Created check, so the
                // read can happen even when the notification is then dropped.
                MediaSetting	activeMedia = MediaSetting.UnSupport;
                if (this.systemInfo != null && this.systemInfo.system3Info != null)
                {
                    systemInfo.system3Info.GetActiveMedia(out activeMedia);
                }

                if ((invokeControl != null) && (invokeControl.Created == true))
                {
                    ActiveMediaChangeEventArgs e = new ActiveMediaChangeEventArgs(activeMedia);
                    try
                    {
                        IAsyncResult result = invokeControl.BeginInvoke(new MethodInvoker(
                                    delegate
                                    {
                                        try
                                        {
                                            ActiveMediaChangeNotify(this, e);
                                        }
                                        catch (Exception)
                                        {
                                            // ignore user exception.
                                        }
                                    }));
                        if (invokeControl.InvokeRequired)
                        {
                            result.AsyncWaitHandle.WaitOne(2000, false);
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
            }

            // OK is returned even when notifications were skipped, timed out or failed.
            return ResultCode.RESULT_CODE_OK;
        }

        /// <summary>
        /// Disposes the helpers in the reverse of their creation order and then releases the device
        /// interface. Each helper field is set to null after its Dispose; a failed COM release is
        /// logged and leaves olympusDeviceInterface set.
        /// </summary>
        internal void Dispose()
        {
            LogDebug(CLASS_NAME, "Dispose", "[000] Start");

            LogDebug(CLASS_NAME, "Dispose", "[001] dealerOptionInfoClass");
            if (dealerOptionInfoClass != null)
            {
                dealerOptionInfoClass.Dispose();
                dealerOptionInfoClass = null;
            }

            LogDebug(CLASS_NAME, "Dispose", "[002] systemInfoClass");
            if (systemInfoClass != null)
            {
                systemInfoClass.Dispose();
                systemInfoClass = null;
            }

            LogDebug(CLASS_NAME, "Dispose", "[003] recorderInfoClass");
            if (recorderInfoClass != null)
            {
                recorderInfoClass.Dispose();
                recorderInfoClass = null;
            }

            LogDebug(CLASS_NAME, "Dispose", "[004] olympusDeviceInterface");
            if (this.olympusDeviceInterface != null)
            {
                try
                {
                    // ReleaseComObject drops this instance's wrapper reference; if it throws, the
                    // error goes to Trace and the error log.
                    Marshal.ReleaseComObject(olympusDeviceInterface);
                    olympusDeviceInterface = null;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("ERR : Release ODI");
                    LogError(CLASS_NAME, "Dispose", "[004] olympusDeviceInterface FALE\r\n" + ex.Message);
                }
            }

            // The hidden control is disposed on the thread that created it.
            invokeControl.BeginInvoke(new MethodInvoker(invokeControl.Dispose));

            LogDebug(CLASS_NAME, "Dispose", "[999] End");
        }
        /// <summary>
        /// Each of the three log helpers writes the same entry to two file loggers obtained for
        /// different ComponentType values. Exceptions raised while writing are swallowed, so
        /// logging never interrupts the caller.
        /// </summary>
        private void LogInfo(string className, string funcName, string message)
        {
            IDssLog log = LogManager.GetFileLogger(ComponentType.OLYMPUS);
            IDssLog realLog = LogManager.GetFileLogger(ComponentType.DSS);

            try
            {
                log.Info(className, funcName, message);
                realLog.Info(className, funcName, message);
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Same two-logger pattern at error level; Dispose uses it when releasing the COM interface
        /// fails.
        /// </summary>
        private void LogError(string className, string funcName, string message)
        {
            IDssLog log = LogManager.GetFileLogger(ComponentType.OLYMPUS);
            IDssLog realLog = LogManager.GetFileLogger(ComponentType.DSS);

            try
            {
                log.Error(className, funcName, message);
                realLog.Error(className, funcName, message);
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Same pattern at debug level; Dispose uses it to trace each teardown step.
        /// </summary>
        private void LogDebug(string className, string funcName, string message)
        {
            IDssLog log = LogManager.GetFileLogger(ComponentType.OLYMPUS);
            IDssLog realLog = LogManager.GetFileLogger(ComponentType.DSS);

            try
            {
                log.Debug(className, funcName, message);
                realLog.Debug(className, funcName, message);
            }
            catch
            {
                // ignore
            }
        }
    }
}
