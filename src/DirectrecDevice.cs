/*
 * Wraps a COM Directrec configuration interface for one device. It reads and writes the author ID,
 * the beep and button-click settings, and the function assigned to each customizable button, and
 * it forwards accelerator key notifications from the device. The constructor creates a hidden
 * control on the calling thread and registers the nested AcceleratorNotification sink with Advise.
 * The sink queues each notification to the thread pool. There, OnKeyNotification posts it to the
 * control's thread and waits up to three seconds for it. Most COM failures are caught and returned
 * as ResultCode values instead of being thrown. Dispose sets the release flag, waits for a running
 * sink callback to finish, and then calls Unadvise. It then releases the COM object and asks the
 * parent device and the DeviceController to drop the release thread.
 */
using System;
using System.Collections.Generic;
using olydvmgr;




namespace DSS.DeviceOperation
{
    /// <summary>
    /// Directrec Device クラス
    /// </summary>
    public class DirectrecDevice
    {

        /// <summary>
        /// アクセレーター情報通知クラス
        /// </summary>
        private class AcceleratorNotification : IOLDMAcceleratorNotification
        {
            #region private メンバ変数

            /// <summary>
            /// Subscribers are run on a thread-pool thread, and each one receives an
            /// AcceleratorNotifyEventArgs boxed as object.
            /// </summary>
            private DelegateKeyNotify keyNotifyDelegate;
            /// <summary>
            /// This is true only while OnAcceleratorNotify is running. ReleaseProcess polls it so
            /// that Unadvise never happens in the middle of a callback.
            /// </summary>
            private bool buttonEventProcess;

            #endregion

            #region public メソッド

            /// <summary>
            /// キー通知イベント
            /// </summary>
            public event DelegateKeyNotify keyNotify
            {
                add { keyNotifyDelegate += value; }
                remove { keyNotifyDelegate -= value; }
            }

            /// <summary>
            /// ボタンイベント処理中であるかを取得する
            /// </summary>
            public bool isButtonEventProcess
            {
                get
                {
                    return buttonEventProcess;
                }
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public AcceleratorNotification()
            {


            }
            
            /// <summary>
            /// The COM side calls this method. It does not run the subscribers inline: it wraps the
            /// three values in event args and queues the delegate on the thread pool, so the
            /// callback returns quickly. The two uint values widen to ulong for the args
            /// constructor.
            /// </summary>
            public void OnAcceleratorNotify(ushort param1, uint param2, uint param3)
            {
                // The flag is set before any work so that the busy-wait in ReleaseProcess can see
                // it.
                buttonEventProcess = true;

                if (keyNotifyDelegate != null)
                {
                    try
                    {
                        AcceleratorNotifyEventArgs e = new AcceleratorNotifyEventArgs(param1, param2, param3);
                        // Wrapping the multicast delegate in a WaitCallback runs its whole
                        // invocation list on one pool thread. Any failure while queuing is
                        // swallowed, and the notification is dropped.
                        System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.keyNotifyDelegate), e);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                // The flag is cleared once the work is queued, so it does not cover the handler
                // that runs later on the pool thread.
                buttonEventProcess = false;
            }

            /// <summary>
            /// The signature matches WaitCallback, which lets the delegate be wrapped directly when
            /// it is queued.
            /// </summary>
            public delegate void DelegateKeyNotify(object obj);
            #endregion


        }
        
        /// <summary>
        /// アクセレーターキーイベント用データ保持オブジェクト
        /// </summary>
        public class AcceleratorNotifyEventArgs
        {
            private ushort fVirtKey;
            private System.Windows.Forms.Keys keyCode;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="fVirt">一緒に押下された特別なキー</param>
            /// <param name="key">押下された32ビットのデータ</param>
            /// <param name="reserved">　未定義領域</param>
            public AcceleratorNotifyEventArgs(ushort fVirt,ulong key,ulong reserved)
            {
                this.fVirtKey = fVirt;
                // The key is narrowed to the int-based Keys enum, and the reserved argument is
                // ignored. For example, 0x41 becomes Keys.A. In the default unchecked context,
                // only the low 32 bits are kept.
                this.keyCode = (System.Windows.Forms.Keys)key;
            }

            /// <summary>
            /// 一緒に押下された特別なキーを取得する
            /// </summary>
            public ushort accelFVirt
            {
                get
                {
                    return this.fVirtKey;
                }

            }
            /// <summary>
            /// 押下された32ビットのデータを取得する
            /// </summary>
            public System.Windows.Forms.Keys accelKey
            {
                get
                {
                    return this.keyCode;
                }
            }

        }
        
        /// <summary>
        /// アクセレーターテーブルのfVirt項目で指定できる値
        /// </summary>
        public enum AccelFVirtValue
        {
            /// <summary>
            /// 　キーコードはASCIIコード
            /// </summary>
            VirtKey = 1, 
            /// <summary>
            /// 未使用
            /// </summary>
            NoInvert = 2, 
            /// <summary>
            /// SHIFT 　キーが同時に押されている
            /// </summary>
            Shift = 4, 
            /// <summary>
            /// 　CTRL キーが同時に押されている
            /// </summary>
            Control = 8,
            /// <summary>
            /// ALT キーが同時に押されている
            /// </summary>
            Alt = 16
        }
        
        #region 変数

        /// <summary>
        /// This is null when no interface was given and after ReleaseProcess. Every public method
        /// checks it before touching the device.
        /// </summary>
        private COLDMDirectrecConfigurationEx directrecInterface;
        private AcceleratorNotification accelNotify;
        /// <summary>
        /// Advise fills this in, and ReleaseProcess passes it to Unadvise.
        /// </summary>
        private uint adviseCookie;
        private DelegateKeyNotification keyNotifyDelegate;
        private DelegateAuthorIDChangeNotify authorIDChangeDelegate;
        /// <summary>
        /// Calls to BeginInvoke on this control run on the thread that created it, which is the
        /// thread that ran the constructor.
        /// </summary>
        private System.Windows.Forms.Control invokeControl;

        /// <summary>
        /// 各製品個別クラスへの参照
        /// </summary>
        Device parentDeviceClass = null;
        /// <summary>
        /// 解放スレッド保持
        /// </summary>
        private System.Threading.Thread releaseThread;
        /// <summary>
        /// falseで発行を、trueで解放を示す
        /// </summary>
        private bool isReleaseProcess;

        #endregion
        
        /// <summary>
        /// デリゲート
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void DelegateAuthorIDChangeNotify(object sender, AuthorIDChangeEventArgs e);

        /// <summary>
        /// AuthorIDChangeNotifyイベントへの変更通知
        /// </summary>
        internal event DelegateAuthorIDChangeNotify AuthorIDChangeNotify
        {
            add { authorIDChangeDelegate += value; }
            remove { authorIDChangeDelegate -= value; }
        }
        

        /// <summary>
        /// デリゲート
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void DelegateKeyNotification(object sender, AcceleratorNotifyEventArgs e);
        
        /// <summary>
        /// keyNotifyイベントへの変更通知
        /// </summary>
        public event DelegateKeyNotification keyNotify
        {
            add { keyNotifyDelegate += value; }
            remove { keyNotifyDelegate -= value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DirectrecDevice(COLDMDirectrecConfigurationEx directrecInfo)
        {
            // BeginInvoke needs a window handle. Creating the handle here binds the control to the
            // constructing thread.
            this.invokeControl = new System.Windows.Forms.Control();
            this.invokeControl.CreateControl();

            this.directrecInterface = directrecInfo;

            // With a null interface, no sink is registered, and every getter and setter returns
            // NULL_POINT.
            if (this.directrecInterface != null)
            {
                this.accelNotify = new AcceleratorNotification();
                this.accelNotify.keyNotify += new AcceleratorNotification.DelegateKeyNotify(this.OnKeyNotification);
                try
                {
                    // A failed Advise is swallowed. The object stays usable for configuration, but
                    // no key notifications arrive and the cookie keeps its default value of 0.
                    this.directrecInterface.Advise(this.accelNotify, ref this.adviseCookie);
                }
                catch (System.Exception)
                {

                }

            }
        }
        /// <summary>
        /// 主記者IDを取得する。
        /// </summary>
        /// <param name="authorID">主記者ID</param>
        /// <returns>処理結果</returns>
        public ResultCode GetAuthorID(out string authorID)
        {
            // The out value is set first so that it is defined on every return path, including
            // failures.
            authorID = "";
            try
            {
                if (this.directrecInterface == null)
                {
                    return ResultCode.NULL_POINT;
                }
                // The interface can exist while its UserID property is still null, and that case
                // is also reported as NULL_POINT.
                if (this.directrecInterface.UserID == null)
                {
                    return ResultCode.NULL_POINT;
                }
                authorID = this.directrecInterface.UserID;
            }
            catch (System.Exception)
            {
                return ResultCode.EXCEPTION_ERROR;
            }
            
            // TrimEnd(null) strips trailing white space, so a device value of "ABC  " is returned
            // as "ABC".
            if (authorID != null) authorID = authorID.TrimEnd(null);
            else authorID = "";
            
            return ResultCode.SUCCESS;
        }
        /// <summary>
        /// 主記者を設定する
        /// </summary>
        /// <param name="authorID">主記者ID</param>
        /// <returns>処理結果</returns>
        public ResultCode SetAuthorID(string authorID)
        {
            // The value is validated before the device is touched. A rejected ID never reaches the
            // interface.
            if (!Device.CheckAuthorID(authorID))
            {
                return (ResultCode.AUTHORID_VALUE_ERROR);
            }
            if (this.directrecInterface == null)
            {
                return ResultCode.NULL_POINT;
            }
            string authorIDTrimmed;
            try
            {
                // A null UserID is treated the same as a missing interface, so nothing is written.
                if (this.directrecInterface.UserID == null)
                {
                    return ResultCode.NULL_POINT;
                }
                this.directrecInterface.UserID = authorID;

                // The value is read back after writing, so the comparison below checks what the
                // device actually stored.
                authorIDTrimmed = this.directrecInterface.UserID;
            }
            catch (System.Exception)
            {
                return ResultCode.EXCEPTION_ERROR;
            }
            if (authorIDTrimmed != null)
            {
                authorIDTrimmed = authorIDTrimmed.TrimEnd(null);
            }

            // Both sides are compared after trimming. Input "ABC " with a stored "ABC" passes. Any
            // other difference returns EXCEPTION_ERROR and skips the change event.
            if(authorIDTrimmed != authorID.TrimEnd(null))
            {
                return (ResultCode.EXCEPTION_ERROR);
            }
            // The change event is raised only after the write is verified, and it runs on the
            // hidden control's thread.
            if (this.authorIDChangeDelegate != null && this.invokeControl != null)
            { 
                // Listeners receive the trimmed value as read back from the device, not the raw
                // input.
                AuthorIDChangeEventArgs e = new AuthorIDChangeEventArgs(authorIDTrimmed);

                try
                {
                    System.IAsyncResult iasr;
                    iasr = this.invokeControl.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate()
                    {
                        try
                        {
                            this.authorIDChangeDelegate(this, e);
                        }
                        catch (System.Exception)
                        {
                        }
                    });
                    // Waits up to 2 seconds for the UI-thread handler, then returns anyway; the
                    // result of WaitOne is ignored. On the UI thread itself the handler only runs
                    // after this method returns, so there is no wait.
                    if (this.invokeControl.InvokeRequired)
                    {
                        iasr.AsyncWaitHandle.WaitOne(2000, false);
                    }
                }
                catch (System.Exception) { }
            }
            // The method returns SUCCESS even if a handler threw or the two-second wait ran out.
            return (ResultCode.SUCCESS);
        }

        /// <summary>
        /// Directrec設定情報を取得する
        /// </summary>
        /// <returns>処理結果</returns>
        public ResultCode GetDirectrecConfigurationInfo(out DirectrecConfigurationInfo directrecConf)
        {
            // The result stays null only when the interface is missing. If an exception occurs
            // later, the partly filled object is returned together with EXCEPTION_ERROR.
            directrecConf = null;

            try
            {
                if (this.directrecInterface == null)
                {
                    return ResultCode.NULL_POINT;
                }
                
                bool funcErr = false;
                directrecConf = new DirectrecConfigurationInfo();

                // The ID is copied as is here, without the TrimEnd that GetAuthorID applies.
                directrecConf.userID = this.directrecInterface.UserID;

                // The device reports 1 for on. Any other value maps to false.
                if(this.directrecInterface.BeepSound == 1)
                {
                    directrecConf.beepSound = true;
                }
                else
                {
                    directrecConf.beepSound = false;
                }


                // The buttonClick field mirrors the ButtonClickSuppression value directly: 1 gives
                // true.
                if(this.directrecInterface.ButtonClickSuppression == 1)
                {
                    directrecConf.buttonClick = true;
                }
                else
                {
                    directrecConf.buttonClick = false;
                }

 
                ButtonID[] buttonIDList;
                // The result code is not checked. The interface was already found non-null, so
                // this returns SUCCESS with a non-null array.
                this.GetButtonIDListForCustomizeButton(out buttonIDList);
                
                List<CustomButtonID> funcList = new List<CustomButtonID>();

                // One entry is built per customizable button, in ascending button ID order.
                for (int i = 0; i < buttonIDList.Length; i++)
                {
                   
                    byte functionValue = 0;
                    try
                    {
                        functionValue = this.directrecInterface.get_CustomButtonID((byte)buttonIDList[i]);
                    }
                    catch (System.Exception)
                    {
                        // A failed read is recorded, stored as function 0, and the loop goes on,
                        // so the list still has one entry per button.
                        funcErr = true;
                        functionValue = 0;
                    }
                        
                    CustomButtonID customBtn = new CustomButtonID();
                    customBtn.buttonID = buttonIDList[i];
                    customBtn.functionID = (DirectrecFunctionID)functionValue;
                    funcList.Add(customBtn);
                }
                
                // The list is attached even when reads failed, so the caller gets the data
                // alongside DIRECTREC_CUSTOM_BUTTON_GET_ERROR.
                directrecConf.functionList = funcList.ToArray();

                if (funcErr)
                {
                    return (ResultCode.DIRECTREC_CUSTOM_BUTTON_GET_ERROR);
                }

                return (ResultCode.SUCCESS);
            }
            catch (System.Exception)
            {
                return (ResultCode.EXCEPTION_ERROR);
            }

        }

        /// <summary>
        /// Directrec設定情報を設定する
        /// </summary>
        /// <param name="directrecConf">Directrec設定情報</param>
        /// <param name="bSetAll">true:主記者ID・ビープ音・キー音も設定する</param>
        /// <returns>処理結果</returns>
        public ResultCode SetDirectrecConfigurationInfo(DirectrecConfigurationInfo directrecConf, bool bSetAll)
        {
            if (directrecConf == null)
            {
                return ResultCode.PARAM_INVALID;
            }
            if (this.directrecInterface == null)
            {
                return ResultCode.NULL_POINT;
            }

            // This flag collects every failure. Each later step still runs, and all failures are
            // reported as one DIRECTREC_CUSTOM_BUTTON_SET_ERROR.
            bool buttonSetErr = false;

            // When bSetAll is false, only the button functions are written. The author ID and both
            // sound settings stay unchanged.
            if (bSetAll)
            {
                // SetAuthorID may also raise AuthorIDChangeNotify and wait up to two seconds for
                // its handler.
                ResultCode resultCode = this.SetAuthorID(directrecConf.userID);

                if (resultCode != ResultCode.SUCCESS)
                {
                    buttonSetErr = true;
                }

                try
                {
                    if (directrecConf.beepSound)
                    {
                        // This is the inverse of the read in GetDirectrecConfigurationInfo: true
                        // is stored as 1 and false as 0.
                        this.directrecInterface.BeepSound = 1;
                    }
                    else
                    {
                        this.directrecInterface.BeepSound = 0;
                    }
                }
                catch(System.Exception)
                {
                    buttonSetErr = true;
                }

                try
                {
                    if (directrecConf.buttonClick)
                    {
                        this.directrecInterface.ButtonClickSuppression = 1;
                    }
                    else
                    {
                        this.directrecInterface.ButtonClickSuppression = 0;
                    }
                }
                catch (System.Exception)
                {
                    buttonSetErr = true;
                }
            }

            ButtonID[] buttonIDList;
            // The customizable buttons are probed again here, so entries are checked against the
            // device's current list.
            this.GetButtonIDListForCustomizeButton(out buttonIDList);

            /* 入力の妥当性チェックは行わず、入力をそのまま設定する。*/

            for (int i = 0; i < directrecConf.functionList.Length; i++)
            {
                CustomButtonID customBtn = null;
                customBtn = directrecConf.functionList[i];
                            
                // An entry whose button is not customizable is skipped and flagged. For example,
                // with buttons {1, 3}, an entry for button 2 is skipped, later entries are still
                // written, and the result is SET_ERROR.
                if (!this.IsButtonIDForList(customBtn.buttonID, buttonIDList))
                {
                    buttonSetErr = true;
                    continue;
                }
                
                try
                {
                    // Both enum values are narrowed to byte for the COM call. A failure flags the
                    // error and moves on to the next entry.
                    this.directrecInterface.set_CustomButtonID((byte)customBtn.buttonID, (byte)customBtn.functionID);
                }
                catch (System.Exception)
                {
                    buttonSetErr = true;
                    continue;
                }
            }
            
            if (buttonSetErr)
            {
                return (ResultCode.DIRECTREC_CUSTOM_BUTTON_SET_ERROR);
            }

            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// ボタンIDリストを取得する
        /// </summary>
        /// <param name="buttonIDList">カスタマイズ対象ボタンIDリスト取得</param>
        /// <returns>処理結果</returns>
        public ResultCode GetButtonIDListForCustomizeButton(out ButtonID[] buttonIDList)
        {
            // The out array stays null only when the interface is missing. On SUCCESS it is
            // non-null, though it may be empty.
            buttonIDList = null;

            if (this.directrecInterface == null)
            {
                return ResultCode.NULL_POINT;
            }

            List<ButtonID> list = new List<ButtonID>();

            // The loop probes button IDs 1 through 22 inclusive, and each ID costs one COM call.
            for (byte i = 1; i <= 22; i++)
            {
                byte ret;
                try
                {
                    ret = this.directrecInterface.get_ButtonList(i);
                }
                catch(System.Exception)
                {
                    // A failed probe is treated the same as an absent button, so one bad ID does
                    // not abort the scan.
                    ret = 0;
                }

                // Only a reply of exactly 1 marks the button as customizable.
                if (ret == 1)
                {
                    list.Add((ButtonID)i);
                }
            }

            buttonIDList = list.ToArray();

            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// ボタンIDが対象ボタンIDリストに入っているかチェックする
        /// </summary>
        /// <param name="buttonId">ボタンID</param>
        /// <param name="buttonIDList">対象ボタンIDリスト</param>
        /// <returns>true:対象ボタンである, false:対象ボタンでない</returns>
        private bool IsButtonIDForList(ButtonID buttonId, ButtonID[] buttonIDList)
        {
            // A null list contains nothing, so every button is reported as not in the list.
            if (buttonIDList == null)
            {
                return false;
            }

            bool result = false;

            // This is a linear search that stops at the first match.
            for (int i = 0; i < buttonIDList.Length; i++)
            {
                if (buttonId == buttonIDList[i])
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// This runs on a thread-pool thread queued by the sink. Nothing is posted while releasing,
        /// when no controller exists, or once the controller has begun ending.
        /// </summary>
        private void OnKeyNotification(object e)
        {
            DeviceController devController = DeviceController.GetNowInstance();

            if (this.keyNotifyDelegate != null && devController != null && !this.isReleaseProcess
                && this.invokeControl != null && !devController.endProcess)
            {
                // Delivery also depends on the parent device's AcceleratorNotify flag, so the
                // parent must have been set through parentDevice.
                if(this.parentDeviceClass.AcceleratorNotify){
                    try
                    {
                        System.IAsyncResult iasr;
                        iasr = this.invokeControl.BeginInvoke(
                            (System.Windows.Forms.MethodInvoker)delegate()
                        {
                            try
                            {
                                // The object queued by the sink is always an
                                // AcceleratorNotifyEventArgs, so this cast matches what was
                                // queued.
                                keyNotifyDelegate(this, (AcceleratorNotifyEventArgs)e);
                            }
                            catch (System.Exception)
                            {

                            }
                        });
                        // This blocks the pool thread for up to three seconds while the UI handler
                        // runs, and the wait result is ignored. Because this path always runs off
                        // the UI thread, it never waits on itself.
                        iasr.AsyncWaitHandle.WaitOne(3000, false);
                    }
                    catch (System.Exception) { }
                }                                
            }
        }

        internal void Dispose()
        {
            // The flag is set before teardown so that OnKeyNotification stops posting new
            // notifications during release.
            this.isReleaseProcess = true;
            ReleaseProcess();
        }

        private void ReleaseProcess()
        {
            if (this.directrecInterface != null)
            {
                if (this.accelNotify != null)
                {
                    // This polls every 10 ms until no sink callback is inside OnAcceleratorNotify.
                    while (this.accelNotify.isButtonEventProcess)
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                    try
                    {

                        this.directrecInterface.Unadvise(this.adviseCookie);
                    }
                    catch (System.Exception)
                    {
                        // A failed Unadvise is only traced, and the COM object is still released.
                        System.Diagnostics.Trace.WriteLine("ERR! : Directrec Device Unadvise");
                    }
                    
                }
                // This drops the runtime wrapper's reference to the COM object. The field is
                // nulled next, so later calls return NULL_POINT.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.directrecInterface);
                this.directrecInterface = null;
                // The hidden control is disposed on the thread that created it.
                this.invokeControl.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.invokeControl.Dispose));
            }

            // The flag goes back to false once teardown is done, whether or not an interface was
            // present.
            this.isReleaseProcess = false;
            //parentDeviceクラスにリリーススレッド解放要求をキューで通知
            if (this.parentDeviceClass != null)
            {
                // The parent's RemoveChildReleaseThread runs on the thread pool, with
                // releaseThread as its state argument.
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.parentDeviceClass.RemoveChildReleaseThread), this.releaseThread);
            }
            //デバイスコントローラのスレッド保持リストから解放スレッドを削除してもらいます。
            DeviceController devController = DeviceController.GetNowInstance();
            if (devController != null)
            {
                devController.RemoveReleaseThread(this.releaseThread);
            }

        }

        /// <summary>
        /// 親の製品個別クラスをセットする。
        /// </summary>
        internal Device parentDevice
        {
            // The property is write-only. HIDDevice.parentDevice forwards its own value here.
            set
            {
                this.parentDeviceClass = value;
            }
        }


    }
}
