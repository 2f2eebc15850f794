/*
 * Wraps a COM HID operation interface for one device and delivers its button notifications as
 * ButtonEventNotify events on the thread that created a hidden control. When both interfaces are
 * given, it also owns a DirectrecDevice and relays that object's author-ID change event. The
 * nested ButtonNotification sink asks AllowButtonEvent whether to proceed, then queues
 * OnButtonEventNotify on the thread pool. In CustomizeEvent mode, for the DS3400 product ID, that
 * method remaps the reported button according to the slider type setting before posting under
 * lockHidAdvise. SetButtonNotifyKind re-registers the sink in a different mode. Dispose runs
 * teardown on the control's thread, disposing the DirectrecDevice before the HID interface is
 * unadvised and released. Reference counting is delegated to ObjectExclusion.
 */
using System;
using olydvmgr;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using DSS.DSSLogger;

namespace DSS.DeviceOperation
{
    /// <summary>
    /// 各デバイスクラスをHIDDeviceクラスから派生させ扱いやすく調整
    /// </summary>
    public class HIDDevice
    {
        /// <summary>
        /// デバイスの機種
        /// </summary>
        private enum DeviceName {
            /// <summary>
            /// Only DS3400 is ever passed, and it is the only value ConvertEventButton acts on.
            /// </summary>
            DS5000 = 0,
            DS3400 = 1
        }

        #region クラス定数
        /// <summary>
        /// クラス名
        /// </summary>
        private const string CLASS_NAME = "HIDDevice";
        #endregion クラス定数

        #region アクセサー

        /// <summary>
        /// DirectrecClass返却
        /// </summary>
        public DirectrecDevice directrecDev
        {
            get
            {
                // This is null when no Directrec interface was given to the constructor, and it
                // becomes null after DisposeHelper.
                return this.directrecDevClass;
            }
        }

        /// <summary>
        /// 親の製品個別クラスをセットする。
        /// </summary>
        internal Device parentDevice
        {
            set
            {
                // The parent is pushed down to the DirectrecDevice, whose key notification reads
                // the parent's AcceleratorNotify flag.
                this.parentDeviceClass = value;
                if(this.directrecDevClass != null){
                    this.directrecDevClass.parentDevice = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// ボタン割込みを扱うクラス
        /// </summary>
        private class ButtonNotification : IOLDMButtonNotification
        {
            /// <summary>
            /// Subscribers run on a thread-pool thread and receive a ButtonEventArgs boxed as
            /// object.
            /// </summary>
            private DelegateButtonEventNotify buttonNotifyDelegate;
            /// <summary>
            /// This is true only while OnButtonChange runs. UnAdviseButtonNotify waits on it, and
            /// SetButtonNotifyKind refuses to proceed while it is set.
            /// </summary>
            private bool buttonEventProcess;
            /// <summary>
            /// This is an optional filter. When it is null, every button change is passed on.
            /// </summary>
            private DelegateIsButtonEvent IsButtonEvent;

            #region メソッド
            /// <summary>
            /// デリゲート
            /// </summary>
            /// <param name="e"></param>
            public delegate void DelegateButtonEventNotify(object e);
            public delegate bool DelegateIsButtonEvent();

            /// <summary>
            /// ボタンの状態
            /// </summary>
            private enum ButtonNotifyStartEndKind
            {
                /// <summary>
                /// ボタン押下の通知
                /// </summary>
                Start = 1,
                /// <summary>
                /// ボタンを離した時の通知
                /// </summary>
                End = 2
            }

            /// <summary>
            /// ButtonEventNotifyイベントへの変更通知
            /// </summary>
            public event DelegateButtonEventNotify ButtonEventNotify
            {
                add { this.buttonNotifyDelegate += value; }
                remove { this.buttonNotifyDelegate -= value; }
            }

            public DelegateIsButtonEvent IsButtonEventAllow
            {
                set
                {
                    this.IsButtonEvent = value;
                }
            }
            
            /// <summary>
            /// ボタンイベント処理中であるかを取得する
            /// </summary>
            /// <returns>trueでイベント処理中、falseでイベント処理中でない</returns>
            public bool isButtonEventProcess
            {
                get
                {
                    return this.buttonEventProcess;
                }
            }
            #endregion

            #region OLDM IOLDMButtonNotification メンバ
            /// <summary>
            /// Param1 is read as the button kind and Param2 as the event kind, and Param3 is not
            /// used. The work is queued so that the COM callback returns quickly.
            /// </summary>
            void IOLDMButtonNotification.OnButtonChange(uint Param1, uint Param2, uint Param3)
            {

                // The flag is set before the filter runs, so a waiting unadvise also covers the
                // time spent in the filter.
                this.buttonEventProcess = true;
                
                Trace.WriteLine("Button Event Precess : " + this.buttonEventProcess.ToString());

                try
                {
                    // In HIDDevice the filter is AllowButtonEvent, so changes arriving during
                    // release are dropped here.
                    if (this.IsButtonEvent == null || this.IsButtonEvent())
                    {
                        if (buttonNotifyDelegate != null)
                        {
                            ButtonEventArgs e = new ButtonEventArgs((ButtonNotifyButtonKind)Param1, (ButtonNotifyEventKind)Param2);
                            Trace.WriteLine("Button Event To Thread" + e.buttonEvent.ToString() + e.eventButton.ToString());
                            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.buttonNotifyDelegate), e);

                        }
                    }
                }
                catch (System.Exception)
                {
                }
                
                // The flag is cleared once the work is queued. The queued handler is not covered
                // by it.
                this.buttonEventProcess = false;

                Trace.WriteLine("Button Event Precess : " + this.buttonEventProcess.ToString());
            }
            #endregion
        }

        /// <summary>
        /// デリゲート
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void DelegateButtonEventNotification(object sender, ButtonEventArgs e);

        /// <summary>
        /// デリゲート
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void DelegateAuthorIDChangeNotify(object sender, AuthorIDChangeEventArgs e);

        /// <summary>
        /// The value 1 means customized buttons and 0 means physical ones, matching the mode flag
        /// passed to Advise. SetButtonNotifyKind does not update this field; it changes only
        /// through SelectAdviseKind.
        /// </summary>
        public enum AdviseKind{
            PhysicalEvent = 0,
            CustomizeEvent = 1
        }


        HIDDevice.ButtonNotification buttonNotify;
        /// <summary>
        /// A value of 0 means not registered. UnAdviseButtonNotify skips Unadvise for 0 and resets
        /// the field to 0 afterwards.
        /// </summary>
        uint cookieAdvise;

        /// <summary>
        /// 各製品個別クラスへの参照
        /// </summary>
        Device parentDeviceClass = null;

        /// <summary>
        /// DirectrecDeviceの参照
        /// </summary>
        DirectrecDevice directrecDevClass;

        /// <summary>
        /// OLDMインターフェース
        /// </summary>
        COLDMHIDOperation hidInterface;
        /// <summary>
        /// 解放スレッド保持
        /// </summary>
        private System.Threading.Thread releaseThread;
        /// <summary>
        /// falseで発行を、trueで解放を示す
        /// </summary>
        private bool isReleaseProcess = false;


        // フィールド
        private DelegateButtonEventNotification buttonNotifyDelegate;

        /// <summary>
        /// MainWindowへ通知を行うときに使用
        /// </summary>
        private System.Windows.Forms.Control invokeControl;

        /// <summary>
        /// 現在選択されているボタンイベント受信設定
        /// </summary>
        private AdviseKind selectAdviseKind = AdviseKind.PhysicalEvent;

        /// <summary>
        /// ボタン通知が有効であるか
        /// </summary>
        private bool buttonNotifyEnable = false;

        /// <summary>
        /// 現在選択されているボタンイベント受信設定
        /// </summary>
        public AdviseKind SelectAdviseKind
        {
            get
            {
                return this.selectAdviseKind;
            }
            set
            {
                this.selectAdviseKind = value;
            }
        }

        /// <summary>
        /// ボタンイベント通知
        /// </summary>
        public event DelegateButtonEventNotification ButtonEventNotify
        {
            add { this.buttonNotifyDelegate += value; }
            remove { this.buttonNotifyDelegate -= value; }
        }

        private DelegateAuthorIDChangeNotify authorIDChangeDelegate = null;

        internal event DelegateAuthorIDChangeNotify AuthorIDChangeNotify
        {
            add { this.authorIDChangeDelegate += value; }
            remove { this.authorIDChangeDelegate -= value; }
        }

        /// <summary>
        /// デバイスハンドルを取得する
        /// </summary>
        /// <returns>デバイスハンドル</returns>
        internal uint GetDeviceHandle()
        {
            // This dereferences the parent, so parentDevice must be set before it is called.
            return this.parentDeviceClass.GetDeviceHandle();
        }

        /// <summary>
        /// イベント処理をobjの型チェック後ButtonEventArgsにキャスト
        /// </summary>
        /// <param name="e"></param>
        private void OnButtonEventNotify(object e)
        {
            // Remapping applies only in CustomizeEvent mode, and only when a parent with storage
            // access exists.
            if (this.selectAdviseKind == AdviseKind.CustomizeEvent && this.parentDeviceClass != null && this.parentDeviceClass.storageDev != null)
            {
                //製品依存のコード
                uint DS3400 = 565;
                uint productId = this.parentDeviceClass.GetProductID();

                if (productId == DS3400)
                {
                    FunctionButtonSetting setting = null;
                    // The slider setting is read from the device's storage information. When no
                    // setting is returned, the event passes through unchanged.
                    this.parentDeviceClass.storageDev.odiDev.systemInfo.system3Info.GetFunctionButtonSetting(out setting);

                    if (setting != null)
                    {
                        // The converters change the ButtonEventArgs object in place, so the posted
                        // event carries the remapped button.
                        this.ConvertEventButton(ref e, setting, DeviceName.DS3400);
                    }
                }
            }

            DeviceController devController = DeviceController.GetNowInstance();

            // Nothing is posted without subscribers, while releasing, when no controller exists,
            // or once the controller has begun ending.
            if (this.buttonNotifyDelegate != null && this.invokeControl != null && !this.isReleaseProcess
                && devController != null && !devController.endProcess)
            {
                try
                {
                    Trace.WriteLine("Button Event　To MainWindow" + ((ButtonEventArgs)e).buttonEvent.ToString() + ((ButtonEventArgs)e).eventButton.ToString());

                    // This lock is also held around the Invoke path in Dispose. Checking
                    // buttonNotifyEnable and posting therefore cannot interleave with that path
                    // clearing the flag.
                    lock (this.lockHidAdvise)
                    {
                        // ReleaseProcess disposes the control, so a disposed control is skipped
                        // here rather than posted to.
                        if (this.buttonNotifyEnable && !this.invokeControl.IsDisposed)
                        {
                            System.IAsyncResult iasr;
                            // Unlike the key path in DirectrecDevice, this posts without waiting
                            // for the handler.
                            iasr = this.invokeControl.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate()
                            {
                                try
                                {
                                    this.buttonNotifyDelegate(this, (ButtonEventArgs)e);
                                }
                                catch (System.Exception)
                                {
                                }
                            });
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// The method dispatches on the DS3400 slider type. TypeA and any other type leave the
        /// event unchanged.
        /// </summary>
        private void ConvertEventButton(ref object e, FunctionButtonSetting setting, DeviceName name)
        {
            if (e == null || setting == null)
            {
                return;
            }

            if (name == DeviceName.DS3400)
            {
                switch (setting.slideButtonTypeSetting)
                {
                    case SliderType.TypeA:
                        break;
                    case SliderType.TypeB:
                        this.ConvertEventButtonTypeB(ref e);
                        break;
                    case SliderType.TypeC:
                        this.ConvertEventButtonTypeC(ref e);
                        break;
                }
            }

            return;
        }

        /// <summary>
        /// For a TypeB slider, Rew becomes Stop, FF becomes Play, and Stop becomes Rew. Play and
        /// every other button stay as reported, so a Rew press reaches subscribers as Stop.
        /// </summary>
        private void ConvertEventButtonTypeB(ref object e)
        {
            ButtonEventArgs eArg = e as ButtonEventArgs;

            if (eArg == null)
            {
                return;
            }

            switch (eArg.eventButton)
            {
                case ButtonNotifyButtonKind.ButtonRew:
                    eArg.eventButton = ButtonNotifyButtonKind.ButtonStop;
                    break;
                case ButtonNotifyButtonKind.ButtonFF:
                    eArg.eventButton = ButtonNotifyButtonKind.ButtonPlay;
                    break;
                case ButtonNotifyButtonKind.ButtonStop:
                    eArg.eventButton = ButtonNotifyButtonKind.ButtonRew;
                    break;
                case ButtonNotifyButtonKind.ButtonPlay:
                    break;
                default:
                    break;
            }
            return;
        }

        /// <summary>
        /// For a TypeC slider, only FF is changed, to Play. All other buttons pass through.
        /// </summary>
        private void ConvertEventButtonTypeC(ref object e)
        {
            ButtonEventArgs eArg = e as ButtonEventArgs;

            if (eArg == null)
            {
                return;
            }

            switch (eArg.eventButton)
            {
                case ButtonNotifyButtonKind.ButtonFF:
                    eArg.eventButton = ButtonNotifyButtonKind.ButtonPlay;
                    break;
                default:
                    break;
            }
            return;
        }


        /// <summary>
        /// The event is re-raised with this HIDDevice as the sender instead of the DirectrecDevice.
        /// It runs on whichever thread the Directrec side invoked it on.
        /// </summary>
        private void OnChangeAuthorID(object sender, AuthorIDChangeEventArgs e)
        {
            if (this.authorIDChangeDelegate != null)
            {
                this.authorIDChangeDelegate(this, e);
            }
        }

        /// <summary>
        /// This holds the reference count used by IncrementRef, DecrementRef and CanRemove.
        /// </summary>
        private ObjectExclusion objectexclusion;
        /// <summary>
        /// This lock guards buttonNotifyEnable together with posting a button event.
        /// </summary>
        private object lockHidAdvise;
        /// <summary>
        /// This lock serializes whole Dispose calls, and lockDispose2 serializes DisposeHelper.
        /// </summary>
        private object lockDispose;
        private object lockDispose2;

        /// <summary>
        /// The method returns whatever count ObjectExclusion reports after incrementing.
        /// </summary>
        public int IncrementRef()
        {
            return this.objectexclusion.IncrementRef();
        }

        public int DecrementRef()
        {
            return this.objectexclusion.DecrementRef();
        }

        internal bool CanRemove()
        {
            return this.objectexclusion.CanRemove();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HIDDevice(COLDMHIDOperation hidInfo, COLDMDirectrecConfigurationEx directrecInfo)
        {
            // The locks and the counter are created before anything can raise a callback that uses
            // them.
            this.objectexclusion = new ObjectExclusion();
            this.lockHidAdvise = new object();
            this.lockDispose = new object();
            this.lockDispose2 = new object();

            // This control's thread is where ButtonEventNotify handlers run and where Dispose
            // sends its teardown.
            this.invokeControl = new System.Windows.Forms.Control();
            this.invokeControl.CreateControl();

            this.hidInterface = hidInfo;

            // A DirectrecDevice is built only when both interfaces are present. Otherwise
            // directrecDev stays null.
            if (this.hidInterface != null && directrecInfo != null)
            {
                this.directrecDevClass = new DirectrecDevice(directrecInfo);
                this.directrecDevClass.AuthorIDChangeNotify += new DirectrecDevice.DelegateAuthorIDChangeNotify(this.OnChangeAuthorID);
            }


            this.buttonNotify = new HIDDevice.ButtonNotification();
            this.buttonNotify.ButtonEventNotify += new HIDDevice.ButtonNotification.DelegateButtonEventNotify(this.OnButtonEventNotify);
            // The filter is attached before Advise, so the first callback already respects the
            // release flag.
            this.buttonNotify.IsButtonEventAllow = new HIDDevice.ButtonNotification.DelegateIsButtonEvent(this.AllowButtonEvent);


            if (this.hidInterface != null)
            {
                try
                {
                    // Initial registration uses mode 1, the same one SetButtonNotifyKind uses for
                    // customized buttons. buttonNotifyEnable becomes true only if Advise succeeds.
                    this.hidInterface.Advise(this.buttonNotify, ref this.cookieAdvise, 1);
                    this.buttonNotifyEnable = true;
                }
                catch (System.Exception)
                {

                }

            }


        }
        /// <summary>
        /// ファイルコントロール内でのイベント処理に制限がかかる場合がある。
        /// </summary>
        /// <returns>true:イベント処理を行う false:イベント処理を行わない</returns>
        private bool AllowButtonEvent()
        {
            // Returning false while releasing makes the sink drop incoming button changes.
            return (!this.isReleaseProcess);
        }

        /// <summary>
        /// HIDOperationの値を取得してHIDOperation構造体にして返す
        /// </summary>
        /// <param name="hidOpeInfo">取得したHIDOperation構造体の</param>
        /// <returns>処理の成否</returns>
        public ResultCode GetHIDOperation(out HIDOperation hidOpeInfo)
        {
            hidOpeInfo = null;
            if (this.hidInterface == null)
            {
                return ResultCode.NULL_POINT;
            }

            hidOpeInfo = new HIDOperation();

            // The raw value from the device is cast straight to ButtonType.
            hidOpeInfo.buttonType = (ButtonType)this.hidInterface.ButtonType;

            return ResultCode.SUCCESS;

        }
        
        /// <summary>
        /// ボタン通知の種類を設定
        /// </summary>
        /// <param name="customizeButton">Ture:カスタマイズボタン通知</param>
        /// <returns>処理の成否</returns>
        public ResultCode SetButtonNotifyKind(bool customizeButton)
        {
            if (this.hidInterface == null)
            {
                return ResultCode.NULL_POINT;
            }
            if (this.buttonNotify == null)
            {
                return ResultCode.EXCEPTION_ERROR;
            }

            // The mode is not switched while a sink callback is running, and the caller gets
            // APP_CANNOT_CHANGE_STATME instead.
            if(this.buttonNotify.isButtonEventProcess){
                return ResultCode.APP_CANNOT_CHANGE_STATME;
            }

            try
            {
                // The sink is unregistered and then registered again, and the new cookie is
                // written back. If Advise throws after Unadvise succeeded, the sink stays
                // unregistered and EXCEPTION_ERROR is returned.
                this.hidInterface.Unadvise(this.cookieAdvise);
                
                if (customizeButton)
                {
                    this.hidInterface.Advise(this.buttonNotify, ref this.cookieAdvise, 1);
                }
                else
                {
                    this.hidInterface.Advise(this.buttonNotify, ref this.cookieAdvise, 0);
                }

            }
            catch (System.Exception )
            {
                return ResultCode.EXCEPTION_ERROR;
            }

            return ResultCode.SUCCESS;

        }

        /// <summary>
        /// ボタン通知のUnadvise処理
        /// </summary>
        private void UnAdviseButtonNotify()
        {
            if (this.hidInterface != null && this.buttonNotify != null)
            {

                // This polls every 10 ms until no sink callback is in progress.
                while (this.buttonNotify.isButtonEventProcess)
                {
                    System.Threading.Thread.Sleep(10);
                }

                if (this.cookieAdvise != 0U)
                {
                    try
                    {
                        System.Diagnostics.Trace.WriteLine("Button Unadvise");
                        this.hidInterface.Unadvise(this.cookieAdvise);
                        this.cookieAdvise = 0U;
                        System.Diagnostics.Trace.WriteLine("End Button Unadvise");

                    }
                    catch(System.Exception)
                    {
                        System.Diagnostics.Trace.WriteLine("ERR! : HID Device Unadvise");
                    }
                }
            }
        }


        /// <summary>
        /// クラスに持たしている参照を解放する
        /// </summary>
        internal void Dispose()
        {
            this.LogDebug(CLASS_NAME, "Dispose", "[000] Start");

            lock (this.lockDispose)
            {
                // A null interface means there was nothing to release or teardown already
                // happened, so a repeated Dispose returns here.
                if (this.hidInterface == null)
                {
                    this.LogDebug(CLASS_NAME, "Dispose", "インターフェイスなし");
                    this.LogDebug(CLASS_NAME, "Dispose", "[999] End");
                    return;
                }
                // The flag is set first so that the sink filter and OnButtonEventNotify stop
                // passing events on.
                this.isReleaseProcess = true;
                System.Diagnostics.Trace.WriteLine("Start HID Dispose");

                /* 射影ファイルのロード中などここを呼んだスレッドとは別のスレッドのせいでこのコードが流れた場合はbuttonNotifyDelegateをnullにする事によりフリーズを防ぐ。 */
                if (this.invokeControl != null && this.invokeControl.InvokeRequired)
                {

                    LogDebug(CLASS_NAME, "Dispose", "[001] DisposeHelper()をInvokeで実行");

                    // Invoke blocks until the control's thread has run DisposeHelper, and this
                    // lock is held the whole time. A button event can therefore not be posted
                    // between teardown and clearing buttonNotifyEnable.
                    lock (this.lockHidAdvise)
                    {
                        try
                        {
                            /* ここは必ずUIスレッドへのInvokeである */
                            this.invokeControl.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                            {
                                try
                                {
                                    this.DisposeHelper();
                                }
                                catch (System.Exception e)
                                {
                                    LogError(CLASS_NAME, "Dispose", "delegateに失敗" + Environment.NewLine + e.Message);
                                }
                            });
                        }
                        catch (System.Exception e)
                        {
                            LogError(CLASS_NAME, "Dispose", "Invokeに失敗" + Environment.NewLine + e.Message);
                        }

                        // Clearing this stops OnButtonEventNotify from posting events that were
                        // already queued on the thread pool.
                        this.buttonNotifyEnable = false;
                    }
                }
                else
                {
                    LogDebug(CLASS_NAME, "Dispose", "[001] DisposeHelper()を実行");

                    this.DisposeHelper();
                    // ReleaseProcess resets isReleaseProcess, so an event already queued must not
                    // be posted either.
                    this.buttonNotifyEnable = false;
                }
            }

            LogDebug(CLASS_NAME, "Dispose", "[999] End");
        }

        /* 無理やりメソッド分割しただけ */
        internal void DisposeHelper()
        {
            LogDebug(CLASS_NAME, "DisposeHelper", "[000] Start");
            
            lock (this.lockDispose2)
            {
                if (this.directrecDevClass != null)
                {
                    // The DirectrecDevice is disposed before the HID interface, so its Unadvise
                    // and release happen first.
                    this.directrecDevClass.Dispose();
                    this.directrecDevClass = null;
                }

                ReleaseProcess();
            }

            LogDebug(CLASS_NAME, "DisposeHelper", "[999] End");
        }

        private void ReleaseProcess()
        {
            System.Diagnostics.Trace.WriteLine("HID ReleaseProcess");
            if (this.hidInterface != null)
            {
                // The button sink is unregistered before the COM object is released.
                this.UnAdviseButtonNotify();
                System.Diagnostics.Trace.WriteLine("HID Release");
                try
                {
                    //IUnknown型に変換しCOMオブジェクトの参照カウンタを解放させる
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.hidInterface);
                    this.hidInterface = null;
                    // The hidden control is disposed on the thread that created it.
                    this.invokeControl.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.invokeControl.Dispose));
                }
                catch (System.Exception)
                {
                    // If the release throws, the failure is only traced and the release-thread
                    // cleanup below still runs.
                    System.Diagnostics.Trace.WriteLine("ERR : Release HID");
                }
            }
            System.Diagnostics.Trace.WriteLine("HID Release : Marshal.ReleaseComObject");
            // The release flag goes back to false whether or not an interface was released.
            this.isReleaseProcess = false;

            //parentDeviceクラスにリリーススレッド解放要求をキューで通知
            if (this.parentDeviceClass != null)
            {
                // The parent's RemoveChildReleaseThread runs on the thread pool with releaseThread
                // as its state. The thread gets a name only when it has none.
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.parentDeviceClass.RemoveChildReleaseThread), this.releaseThread);
                if (this.releaseThread != null && this.releaseThread.Name == null)
                {
                    this.releaseThread.Name = "HIDDevice - releaseThread";
                }
            }
            System.Diagnostics.Trace.WriteLine("HID Release : QueueUserWorkItem");
            //デバイスコントローラのスレッド保持リストから解放スレッドを削除してもらいます。
            DeviceController devController = DeviceController.GetNowInstance();
            if (devController != null)
            {
                // The same thread is also removed from the DeviceController's list when a
                // controller exists.
                devController.RemoveReleaseThread(this.releaseThread);
            }

            System.Diagnostics.Trace.WriteLine("HID Release : devController.RemoveReleaseThread(this.releaseThread);");
        }

        /// <summary>
        /// The same message is written to both the command-execution logger and the file-control
        /// logger. Exceptions thrown while writing are ignored, but the logger lookups run outside
        /// the try block.
        /// </summary>
        private void LogInfo(string className, string funcName ,string message)
        {
            IDssLog cmdExecLog = LogManager.GetFileLogger(ComponentType.CMD_EXEC_CLASS);
            IDssLog filecontLog = LogManager.GetFileLogger(ComponentType.FILECONT_CLASS);

            try
            {
                cmdExecLog.Info(className, funcName, message);
                filecontLog.Info(className, funcName, message);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Error-level counterpart of LogInfo, written to the same two loggers.
        /// </summary>
        private void LogError(string className, string funcName ,string message)
        {
            IDssLog cmdExecLog = LogManager.GetFileLogger(ComponentType.CMD_EXEC_CLASS);
            IDssLog filecontLog = LogManager.GetFileLogger(ComponentType.FILECONT_CLASS);

            try
            {
                cmdExecLog.Error(className, funcName, message);
                filecontLog.Error(className, funcName, message);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Debug-level counterpart of LogInfo, written to the same two loggers.
        /// </summary>
        private void LogDebug(string className, string funcName ,string message)
        {
            IDssLog cmdExecLog = LogManager.GetFileLogger(ComponentType.CMD_EXEC_CLASS);
            IDssLog filecontLog = LogManager.GetFileLogger(ComponentType.FILECONT_CLASS);

            try
            {
                cmdExecLog.Debug(className, funcName, message);
                filecontLog.Debug(className, funcName, message);
            }
            catch
            {
            }
        }
    }
}
