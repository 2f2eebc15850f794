/*
 * Wraps one device-manager COM device object and presents it as up to three child objects
 * (storage, HID and audio) plus a cache of device facts in keepData. The constructor and
 * CreateDeviceInfo query the COM object for each function interface, build the matching child, and
 * then fill keepData from the SDK and from those children. DeleteDeviceInfo, SetMode, Reconnect
 * and Dispose tear the children down through the Clear* loops, which poll until a child's
 * CanRemove allows disposal. Each child field has its own lock, and the public accessors return
 * null once NotifyDisconnectProcess has set disconnectProcess. Author-ID and button events from
 * the children are filtered here and re-raised to listeners only while the current
 * DeviceController exists and is not ending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using olydvmgr;
using DSS.DSSLogger;


/**
 * @namespace DSS.DeviceOperation
 * @brief     同クラスライブラリの名前空間
 */
namespace DSS.DeviceOperation
{
    /**
     *	@class Device
     *	@brief このライブラリで管理するデバイスを定義するクラス
     *	@note  デバイスフォルダは１つの機体でストレージとHID情報を持っている
     */
    public partial class Device
    {
        /// <summary>
        /// クラス名
        /// </summary>
        private const string CLASS_NAME = "Device";

        /// <summary>
        /// 最大文字数
        /// </summary>
        private const uint AUTHORID_MAX_LEN = 16;

        /**
         * @class  KeepDataClass
         * @brief  キーデータ内部クラス
         * 
         * @note   C++管理では必要のないものだが.NET管理にともないデバイス情報をここに持ち合わせる
         */
        private class KeepDataClass
        {
            /// <summary>
            /// One instance is created by SetCoreKeepData and then reused across ResetDeviceInfo,
            /// so any field not rewritten there (author ID, audio names, button settings,
            /// accelerator flag) survives a delete-and-recreate cycle.
            /// </summary>
            public uint                   deviceHandle = 0;					///< デバイスハンドル
            public string                 serialNumber = "";					///< シリアル番号
            public uint                   mainVersion = 0;					///< メイン番号
            public uint                   subVersion = 0;						///< サブ番号
            public uint                   venderID = 0;						///< ベンダID
            public uint                   productID = 0;						///< プロダクトID
            public uint                   productID1 = 0;						///< プロダクトID1
            public uint                   productID2 = 0;						///< プロダクトID2
            public uint                   supportMode = 0;					///< サポートモード
            public uint                   deviceMode = 0;						///< デバイスモード
            public uint                   supportChangeMode = 0;				///< 切替可能モード
            public string                 productName = "";					///< プロダクト名
            public string                 modelName = "";						///< モデル名
            /// <summary>
            /// No initializer, so this starts at the enum's zero value; SetModeKeepData,
            /// GetAuthorID, SetAuthorIDToDevice and the audio getters all treat a type of 0 like
            /// MinozaODI or as still to be resolved.
            /// </summary>
            public DeviceTypeKind         deviceType;							///< デバイスタイプ
            public string                 authorID = "";						///< 著作者ID
            public bool                   buttonNotify = true;				///< ボタンイベント通知
            public bool                   acceleratorNotify = true;				///< 加速度ボタンイベント通知
            /// <summary>
            /// OnButtonEventNotify forwards a button event only when this mask shares a bit with
            /// deviceMode, so with this default a storage-only device (SDK mode 1) never forwards
            /// buttons.
            /// </summary>
            public uint                   buttonNotifyMode = (uint)(DeviceModeKind.Audio | DeviceModeKind.Hid | DeviceModeKind.NetworkRec); ///< ボタンイベント通知デバイスモード
            public string                 microphoneName= "";					///< マイク名
            public string                 speakerName = "";						///< スピーカー名
            /// <summary>
            /// SetCoreKeepData clears these for SDK modes 2 and 4, and SetMicrophone, SetSpeaker or
            /// CreateDeviceInfo with audioDeviceReset false set them again; while false,
            /// GetFixMicrophone and GetFixSpeaker return MATCH_CONDITION_FAILURE.
            /// </summary>
            public bool                   micMatchCondition = true;			///< マイク条件合格判定
            public bool                   speakerMatchCondition = true;			///< スピーカー条件合格判定
            public SaveButton             saveButton = SaveButton.NewOrFolder;	///< 保存ボタン
            /// <summary>
            /// Filled through the out parameter of GetCustomizeButtonInfo in KeepMinozaDeviceData
            /// and NotificationChangeDeviceSetting; while it is null GetDealerOptionCustomFunc
            /// returns NO_DEVICE_OBJECT.
            /// </summary>
            public CustomizeButtonInfo    dealerOptionCustomizeButtonInfo = null;	///< ボタン情報
        }

        /// <summary>
        /// COLDMDeviceインターフェイス
        /// </summary>
        private COLDMDevice                 dmDeviceInterface = null;

        /// <summary>
        /// ストレージ操作インターフェイス(IOlyDeviceControlForm相当)
        /// </summary>
        private StorageDevice               storageDevClass = null;

        /// <summary>
        /// HIDデバイスインターフェイス(IOlyHIDMode相当)
        /// </summary>
        private HIDDevice                   hidDevClass = null;

        /// <summary>
        /// 音声制御デバイス
        /// </summary>
        private AudioDevice                 audioDevClass = null;

        // LLでCloseしてObject環境を空けるまで待つリスト
        // UIスレッドが途中で処理を投げている可能性もあるためReleaseComObjectを持っているObjectを待つ
        private List<System.Threading.Thread> childReleaseThreadList = new List<System.Threading.Thread>();

        /// <summary>
        /// Hidへアクセス中の排他カウンタ(自クラスロック変数)
        /// </summary>
        private ObjectExclusion              objectexclusion = new ObjectExclusion();

        /// <summary>
        /// Hidクラス生成用ロック変数
        /// </summary>
        private Object                      lockHidDevice = new object();

        /// <summary>
        /// Storageクラス生成用ロック変数
        /// </summary>
        private Object                      lockStorageDevice = new object();

        /// <summary>
        /// Audioクラス生成用ロック変数
        /// </summary>
        private Object                      lockAudioDevice = new object();

        /// <summary>
        /// Dispose2のロック変数
        /// </summary>
        private Object                      lockDispose2 = new object();

        /// <summary>
        /// Disposeのロック変数
        /// </summary>
        private Object                      lockDispose = new object();

        /// <summary>
        /// 保持データ定義(.net管理)
        /// </summary>
        private KeepDataClass               keepData = null;

        /// <summary>
        /// 切断処理中
        /// </summary>
        private bool                        disconnectProcess = false;

        /// <summary>
        /// Windowsメッセージの交換用(switch文で取得する場合と引数変更があるかも)
        /// </summary>
        private Control                     invokeControl = null;

        /// <summary>
        /// 削除してよいかの確認用
        /// デバイス内オペレーションのロックをかけて同一デバイスの操作の整合化を行う
        /// </summary>
        /// <returns>true:削除可，false:削除不可</returns>
        internal bool CanRemove()
        {
            // Only the device-level counter in objectexclusion is consulted; the child objects'
            // own counters are checked separately by the Clear* loops before each child is
            // disposed.
            return objectexclusion.CanRemove();
        }

        /// <summary>
        /// オペレーションの参照カウンタを進める(イベント発生時の処理利用想定)
        /// デバイス内オペレーションビジー状態へ移行する
        /// </summary>
        /// <param name="objectkind">機能単位種別</param>
        /// <returns>カウンタ値</returns>
        /// <returns>0:対象が存在しない</returns>
        public int IncrementRef(DeviceObjectKind objectkind)
        {
            // The Device kind goes straight to objectexclusion without a lock, while each child
            // kind takes that child's creation lock so a Clear* method cannot dispose and null the
            // child between the null test and the IncrementRef call.
            switch (objectkind)
            {
                case DeviceObjectKind.Device:
                    return objectexclusion.IncrementRef();

                case DeviceObjectKind.Hid:
                     lock (lockHidDevice)
                     {
                         if (hidDevClass != null)
                         {
                             return hidDevClass.IncrementRef();
                         }
                     }
                     break;

                case DeviceObjectKind.Storage:
                     lock (lockStorageDevice)
                     {
                         if (storageDevClass != null)
                         {
                             return storageDevClass.IncrementRef();
                         }
                     }
                     break;

                case DeviceObjectKind.Audio:
                     lock (lockAudioDevice)
                     {
                         if (audioDevClass != null)
                         {
                             return audioDevClass.IncrementRef();
                         }
                     }
                     break;

                default:
                    break;
            }
            // Reached for an unknown kind or when the requested child does not exist; a return of
            // 0 means nothing was counted, so the caller should not issue a matching DecrementRef.
            return 0;
        }

        /// <summary>
        /// オペレーションの参照カウンタを戻す(イベント発生時の戻り処理)
        /// 参照カウンタ値が0になるとビジー状態を解除する
        /// </summary>
        /// <param name="objectkind">機能単位種別</param>
        /// <returns>カウンタ値</returns>
        /// <returns>0:対象が存在しない</returns>
        public int DecrementRef(DeviceObjectKind objectkind)
        {
            // Mirrors IncrementRef under the same locks; each nonzero IncrementRef is expected to
            // be paired with a DecrementRef of the same kind so the child's CanRemove can
            // eventually succeed.
            switch (objectkind)
            {
                case DeviceObjectKind.Device:
                    return objectexclusion.DecrementRef();

                case DeviceObjectKind.Hid:
                    lock (lockHidDevice)
                    {
                        if (hidDevClass != null)
                        {
                            return hidDevClass.DecrementRef();
                        }
                    }
                    break;

                case DeviceObjectKind.Storage:
                    lock (lockStorageDevice)
                    {
                        if (storageDevClass != null)
                        {
                            return storageDevClass.DecrementRef();
                        }
                    }
                    break;

                case DeviceObjectKind.Audio:
                    lock (lockAudioDevice)
                    {
                        if (audioDevClass != null)
                        {
                            return audioDevClass.DecrementRef();
                        }
                    }
                    break;
            }
            // There is no default case; an unknown kind falls through to here and returns 0
            // exactly like a missing child.
            return 0;
        }

        /// <summary>
        /// HIDデバイスのクリア
        /// </summary>
        private void ClearHidDevice()
        {
            LogDebug(CLASS_NAME, "ClearHidDevice", "[000] Start");

            // Polls until the HID child is either gone or removable, with no timeout, so the
            // calling thread blocks for as long as CanRemove keeps returning false.
            while (true)
            {
                LogDebug(CLASS_NAME, "ClearHidDevice", "[001] トライ");

                // The lock covers only the test and the disposal, so threads calling IncrementRef
                // or DecrementRef for the HID child can still get in during the sleep below.
                lock (lockHidDevice)
                {
                    // 二度以上使いまわさないように再チェックする
                    if (hidDevClass == null)
                    {
                        LogDebug(CLASS_NAME, "ClearHidDevice", "hidDevClassなし");
                        // Another caller (Dispose, DeleteDeviceInfo, SetMode, Reconnect) may
                        // already have cleared the child; leaving here makes a repeated clear a
                        // no-op.
                        break;
                    }

                    // 削除してよいかのチェック
                    if (hidDevClass.CanRemove())
                    {
                        // 親デバイスの参照を外して親デバイス側でHIDの解放が来た時に
                        // 参照先のObjectが存在しない扱いにして，親は既にClearに移行したと判定させる
                        hidDevClass.parentDevice = null;

                        // Disposal and nulling happen inside the same lock, so IncrementRef and
                        // DecrementRef see either the live child or null, never a disposed object.
                        hidDevClass.Dispose();
                        hidDevClass = null;
                        break;
                    }
                }

                // Sleeping outside the lock gives the holders of outstanding references the chance
                // to decrement before the next try.
                System.Threading.Thread.Sleep(10);
            }

            // On return hidDevClass is null; a new HID child only appears through CreateHIDClass.
            LogDebug(CLASS_NAME, "ClearHidDevice", "[999] End");
        }

        /// <summary>
        /// StorageDevice情報のクリア
        /// </summary>
        private void ClearStorageDevice()
        {
            // Same polling scheme as ClearHidDevice, applied to the storage child under
            // lockStorageDevice, with no timeout.
            LogDebug(CLASS_NAME, "ClearStorageDevice", "[000] Start");

            while (true)
            {
                LogDebug(CLASS_NAME, "ClearStorageDevice", "[001] トライ");

                lock (lockStorageDevice)
                {
                    // 二度以上使いまわさないように再チェックする
                    if (storageDevClass == null)
                    {
                        LogDebug(CLASS_NAME, "ClearStorageDevice", "storageDevClassなし");
                        // Nothing to clear; DeleteStorageInformation also tests storageDevClass
                        // for null before calling this.
                        break;
                    }

                    // 削除してよいかのチェック
                    if (storageDevClass.CanRemove())
                    {
                        // 親デバイスの参照を外して親デバイス側でStorageの解放が来た時に
                        // 参照先のObjectが存在しない扱いにして，親は既にClearに移行したと判定させる
                        storageDevClass.parentDevice = null;
                        
                        // The back reference to this Device was cut just above, before disposal,
                        // so the child can no longer reach its former parent.
                        storageDevClass.Dispose();
                        storageDevClass = null;
                        break;
                    }
                }

                // Released lock plus a 10 ms wait between tries, as in the HID loop.
                System.Threading.Thread.Sleep(10);
            }

            LogDebug(CLASS_NAME, "ClearStorageDevice", "[999] End");
        }

        /// <summary>
        /// AudioDevice情報のクリア
        /// </summary>
        private void ClearAudioDevice()
        {
            // Same polling scheme for the audio child; unlike the HID and storage loops no parent
            // reference is detached, and CreateAudioClass never sets one.
            LogDebug(CLASS_NAME, "ClearAudioDevice", "[000] Start");

            while (true)
            {
                LogDebug(CLASS_NAME, "ClearAudioDevice", "[001] トライ");

                lock (lockAudioDevice)
                {
                    // 二度以上使いまわさないように再チェックする
                    if (audioDevClass == null)
                    {
                        LogDebug(CLASS_NAME, "ClearAudioDevice", "audioDevなし");
                        break;
                    }

                    // 削除してよいかのチェック
                    if (audioDevClass.CanRemove())
                    {
                        // Runs only after CanRemove agreed, inside lockAudioDevice, so the audio
                        // IncrementRef path cannot race it.
                        audioDevClass.Dispose();
                        audioDevClass = null;
                        break;
                    }
                }

                // Released lock plus a 10 ms wait between tries, as in the other two loops.
                System.Threading.Thread.Sleep(10);
            }

            LogDebug(CLASS_NAME, "ClearAudioDevice", "[999] End");
        }

        /// <summary>
        /// StorageDeviceにアクセスするための処理
        /// </summary>
        public StorageDevice storageDev
        {
            // No lock is taken here; once disconnectProcess is set every caller, including
            // SetModeKeepData and GetAuthorID in this class, sees null and skips storage work even
            // if the child still exists.
            get
            {
                if (disconnectProcess)
                {
                    return null;
                }
                return storageDevClass;
            }
        }

        /// <summary>
        /// HIDDeviceにアクセスするための処理
        /// </summary>
        public HIDDevice hidDev
        {
            // Same disconnect rule as storageDev; CreateHIDClass attaches the button handler
            // through this property, so that handler is skipped when disconnection is already
            // flagged.
            get
            {
                if (disconnectProcess)
                {
                    return null;
                }
                return hidDevClass;
            }
        }

        /// <summary>
		/// AudioDeviceにアクセスするための処理
        /// </summary>
        public AudioDevice audioDev
        {
            // Same disconnect rule; the audio child is otherwise only reached through
            // audioDevClass under lockAudioDevice.
            get
            {
                if (disconnectProcess)
                {
                    return null;
                }
                return audioDevClass;
            }
        }

        /// <summary>
        ///  加速度検知設定
        /// </summary>
        public bool AcceleratorNotify
        {
            // Stored only in keepData; this setter does not send anything to the device.
            set
            {
                keepData.acceleratorNotify = value;
            }

            // Returns the cached flag, true until something sets it otherwise.
            get
            {
                return keepData.acceleratorNotify;
            }
        }

        /// <summary>
        /// ストレージイベントで確認する種類
        /// </summary>
        public HIDDevice.AdviseKind SelectAdviseKind
        {
            set
            {
                // Write-only pass-through; the value is silently dropped when there is no HID
                // child or disconnection has been flagged, because hidDev returns null then.
                if (hidDev != null)
                {

                    hidDev.SelectAdviseKind = value;

                }
            }
        }

        /// <summary>
        /// ModeChangedイベントデリゲート(モード変更処理通知)
        /// </summary>
        public delegate void DelegateModeChangeNotify(object sender , ModeChangeEventArgs e);
            
        /// <summary>
        /// AuthorIDChangedイベントデリゲート(著作者ID変更処理通知)
        /// </summary>
        public delegate void DelegateAuthorIDChangeNotify(object sender, AuthorIDChangeEventArgs e);

        /// <summary>
        /// ButtonEventNotificationイベントデリゲート(ディバイス種ボタンイベント通知)
        /// </summary>
        public delegate void DelegateButtonEventNotify(object sender, ButtonEventArgs e);

        /// <summary>
        /// ChangeDeviceSettingイベントデリゲート(デバイス設定変更通知)
        /// </summary>
        public delegate void DelegateChangeDeviceSetting(object sender, ChangeDeviceSettingEventArgs e);

        /**
         *	@class  ModeChangeEventArgs
         *	@brief  モード変更イベント通知引数クラス
         */
        public class ModeChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Both values are fixed at construction and exposed read-only through deviceMode and
            /// deviceType.
            /// </summary>
            private uint                    nowMode;					///< 現在のモード
            private uint                    nowType;					///< 現在のディバイスタイプ

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="mode">新ディバイスモード</param>
            /// <param name="type">新ディバイスタイプ</param>
            public ModeChangeEventArgs(uint mode, uint type)
            {
                // CreateDeviceInfo passes keepData.deviceMode and its deviceType argument, while
                // DeleteStorageInformation passes the reduced mode and a type of 0.
                nowMode = mode;
                nowType = type;
            }

            /// <summary>
            /// 新ディバイスモードを取得
            /// </summary>
            public uint deviceMode
            {
                get { return nowMode; }
            }

            /// <summary>
            /// 新ディバイスタイプを取得
            /// </summary>
            public uint deviceType
            {
                get { return nowType; }
            }
        }

        /**
         *	@class  ChangeDeviceSettingEventArgs
         *	@brief  デバイス設定変更イベント通知引数クラス
         */
        public class ChangeDeviceSettingEventArgs : EventArgs
        {
            /// <summary>
            /// smallItem is a raw value whose meaning depends on largeItem;
            /// NotificationChangeDeviceSetting casts it to DeviceSettingChangeDVRItem or
            /// DeviceSettingChangeDirectrecItem accordingly.
            /// </summary>
            private DeviceSettingChangeLargeItem largeItem;					///< デバイス設定変更通知用変更対象インターフェース情報
            private ushort                       smallItem;					///< デバイス設定変更通知用個別変更情報

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="changeLargeItem">デバイス設定変更通知用変更対象インターフェース情報</param>
            /// <param name="changeSmallItem">デバイス設定変更通知用個別変更情報</param>
            public ChangeDeviceSettingEventArgs(DeviceSettingChangeLargeItem changeLargeItem, ushort changeSmallItem)
            {
                // Values are stored as given and exposed read-only through changeLargeItem and
                // changeSmallItem.
                largeItem = changeLargeItem;
                smallItem = changeSmallItem;
            }

            /// <summary>
            /// デバイス設定変更通知用変更対象インターフェース情報を取得
            /// </summary>
            public DeviceSettingChangeLargeItem changeLargeItem
            {
                get { return largeItem; }
            }

            /// <summary>
            /// デバイス設定変更通知用個別変更情報を取得
            /// </summary>
            public ushort changeSmallItem
            {
                get { return smallItem; }
            }
        }

        /// <summary>
        /// ModeChangeNotifyを通知するメソッド
        /// </summary>
        public event DelegateModeChangeNotify ModeChangeNotify;

        /// <summary>
        /// AuthorIDChangeNotifyを通知するメソッド
        /// </summary>
        public event DelegateAuthorIDChangeNotify AuthorIDChangeNotify;

        /// <summary>
        /// AuthorIDChangeNotifyをハンドルするメソッド
        /// </summary>
        /// <param name="sender">引数のオブジェクト</param>
        /// <param name="e">引数(変更後の著作者ID)</param>
        private void OnChangeAuthorID(object sender , AuthorIDChangeEventArgs e)
        {
            // The cache is updated before the controller check, so the new ID is kept even when
            // listeners are not told; Flush passes an empty ID and therefore clears the cached
            // value.
            keepData.authorID = e.authorID;

            // 切断処理中はイベント処理を呼ばない
            var ctrl = DeviceController.GetNowInstance();
            // With no current controller, or one that is ending, the event stops here and no
            // listener is called.
            if ((ctrl == null) || (ctrl.endProcess == true))
            {
                // 切断中なのでイベント処理は実施しない
                return;
            }

            // イベントリスナにはイベントデータを引き継いで呼び出す
            if (AuthorIDChangeNotify != null)
            {
                // Invoked synchronously on the thread that called this handler; nothing here
                // marshals the event to a UI thread.
                AuthorIDChangeNotify(this, e);
            }
        }

        /// <summary>
        /// ButtonEventNotifyを通知するメソッド
        /// </summary>
        public event DelegateButtonEventNotify ButtonEventNotify;

        /// <summary>
        /// ButtonEventNotifyをハンドルするメソッド
        /// </summary>
        /// <param name="sender">引数のオブジェクト</param>
        /// <param name="e">引数(ディバイスイベント)</param>
        private void OnButtonEventNotify(object sender, ButtonEventArgs e)
        {
            // 切断処理中はイベント処理を呼ばない
            var ctrl = DeviceController.GetNowInstance();
            // Same controller gate as OnChangeAuthorID, applied before any button filtering.
            if ((ctrl == null) || (ctrl.endProcess == true))
            {
                // 切断中なのでイベント処理は実施しない
                return;
            }

            // 上位へ通知しない
            if (e.eventButton == ButtonNotifyButtonKind.StatusNotify)
            {
                // Status notifications arrive through the same event but are consumed here and
                // never forwarded.
                return;
            }
            // 種別のないボタンイベントは上位へ通知しない
            if (e.buttonEvent == 0)
            {
                // An event whose buttonEvent is 0 carries no kind and is dropped.
                return;
            }
            
            // デバイスモードに対してイベントリスナにはイベントデータを引き継いで呼び出す
            if ((ButtonEventNotify != null) && (keepData.buttonNotify == true) && ((keepData.buttonNotifyMode & keepData.deviceMode) > 0))
            {
                // Example: with the default mask Audio|Hid|NetworkRec and deviceMode Storage (SDK
                // mode 1) the AND is 0 and nothing is forwarded, while deviceMode Hid|Audio (mode
                // 2) passes; SetButtonEventControl can turn buttonNotify off or change the mask.
                ButtonEventNotify(this, e);
            }
        }

        /// <summary>
        /// ディバイスコンストラクタ
        /// </summary>
        /// <param name="deviceInfo">COLDMDeviceインターフェイスの管理用IUnknown</param>
        public Device(COLDMDevice deviceInfo)
        {
            // デリゲートを一度呼んでおく
            //   OSが32bit環境の場合は1回目呼び出し時に遅いという現象が起こるため
            //   ここで呼んでおき，2回目以降の処理を早くしておく
            invokeControl = new Control();
            // Creating the handle here binds invokeControl to the constructing thread;
            // DeleteStorageInformation and Dispose later compare against that thread through
            // InvokeRequired and marshal work onto it.
            invokeControl.CreateControl();

            // Must be stored before the Create* calls, which all query it through
            // GetInterfaceFromSDK. Storage and HID are built before SetKeepData because
            // SetModeKeepData inspects storageDev and hidDev to resolve the device type, and audio
            // comes last because AudioDevice receives the resolved keepData.deviceType.
            dmDeviceInterface = deviceInfo;

            // Storageインターフェイスを持っているか
            CreateStorageClass();

            // HIDインターフェイスを持っているか
            // ※HIDはSupportModeから判定しない
            CreateHIDClass();

            // 保持データ情報の設定
            SetKeepData();

            // 音声制御デバイスインターフェイスを持っているかの確認
            CreateAudioClass();
        }

        /// <summary>
        /// 削除と生成の繰り返し
        /// </summary>
        /// <param name="deviceInfo">COLDMDeviceインターフェイスの管理用IUnknown</param>
        /// <param name="audioDeviceReset">音声情報をリセットするかしないか</param>
        /// <param name="deviceType">オペレーション状態値</param>
        public void ResetDeviceInfo(COLDMDevice deviceInfo, bool audioDeviceReset, uint deviceType)
        {
            // DeleteDeviceInfo fails only for a null deviceInfo, so for any non-null argument the
            // children are always torn down and rebuilt.
            if ( DeleteDeviceInfo(deviceInfo , audioDeviceReset , deviceType) )
            {
                CreateDeviceInfo(deviceInfo , audioDeviceReset , deviceType);
            }
        }

        /// <summary>
        /// ディバイスの情報の削除
        /// </summary>
        /// <param name="deviceInfo">COLDMDeviceインターフェイスの管理用IUnknown</param>
        /// <param name="audioDeviceReset">音声情報をリセットするかしないか</param>
        /// <param name="deviceType">オペレーション状態値</param>
        /// <returns>削除成功true / 失敗false</returns>
        public bool DeleteDeviceInfo(COLDMDevice deviceInfo, bool audioDeviceReset, uint deviceType)
        {
            // A null interface leaves every child, the cache and dmDeviceInterface untouched.
            if (deviceInfo == null)
            {
                return false;
            }

            // The new interface is stored before clearing so that the following CreateDeviceInfo
            // queries it through GetInterfaceFromSDK.
            dmDeviceInterface = deviceInfo;
            // ※HIDとStorageは複合の可能性があるため，
            // サポートモードから判定して分けない。
            // ストレージデバイスの削除
            ClearStorageDevice();

            // HIDデバイスの削除
            ClearHidDevice();

            // 音声デバイスの削除
            ClearAudioDevice();

            // Without a reset the audio names survive, and CreateDeviceInfo then marks them as
            // matching so GetFixMicrophone and GetFixSpeaker can return them again.
            if (audioDeviceReset == true)
            {
                keepData.microphoneName = "";
                keepData.speakerName = "";
            }

            // 全ての子Objectが削除されるまで待つ
            while (childReleaseThreadList.Count != 0)
            {
                // Waits, with no timeout, until every thread registered through
                // AddChildReleaseThread has been removed again through RemoveChildReleaseThread.
                System.Threading.Thread.Sleep(10);
            }

            // Reached only after all three children are null and the release-thread list is empty.
            return true;
        }

        /// <summary>
        /// ディバイスの情報の生成
        /// </summary>
        /// <param name="deviceInfo">COLDMDeviceインターフェイスの管理用IUnknown</param>
        /// <param name="audioDeviceReset">音声情報をリセットするかしないか</param>
        /// <param name="deviceType">オペレーション状態値</param>
        public void CreateDeviceInfo(COLDMDevice deviceInfo , bool audioDeviceReset , uint deviceType)
        {
              // Storageインターフェイスを持っているか
            CreateStorageClass();  

            // HIDインターフェイスを持っているか
            // ※HIDはSupportModeから判定しない
            CreateHIDClass();

            // 保持データ情報の設定
            SetKeepData();

            // 音声制御デバイスインターフェイスを持っているかの確認
            CreateAudioClass();

            // オーディオをリセットしない場合には，機種条件を合格とする
            if (audioDeviceReset == false)
            {
                // Runs after SetKeepData, which sets both flags false for SDK modes 2 and 4;
                // keeping the old audio names means they are treated as already matched.
                keepData.micMatchCondition = true;
                keepData.speakerMatchCondition = true;
            }

            // 通知先のUIスレッド削除時には通知を行わない
            DeviceController nowCtrl = DeviceController.GetNowInstance();
            // deviceMode was just rewritten by SetCoreKeepData, so any OLDM_MODE_CHANGING bit left
            // by SetMode or Reconnect is gone and the listener sees the settled mode.
            if ((ModeChangeNotify != null) && (nowCtrl != null) && (nowCtrl.endProcess == false))
            {
                // モード変更通知
                //  モードはデバイスモード定義ですでになっているはず
                ModeChangeEventArgs e = new ModeChangeEventArgs(keepData.deviceMode , deviceType);
                // Raised directly on the calling thread, unlike the notification in
                // DeleteStorageInformation.
                ModeChangeNotify(this, e);
            }
        }

        /// <summary>
        /// 記録装置操作の化身情報の削除
        /// </summary>
        public void DeleteStorageInformation()
        {
            // Disposeへロック
            lock (lockDispose)
            {
                // モードからStorageフラグの削除
                keepData.deviceMode &= (0xFFFFFFFF ^ (uint)DeviceModeKind.Storage);
                // XOR with all ones gives a mask of every other bit; for example
                // Storage|Audio|Hid|NetworkRec becomes Audio|Hid|NetworkRec. The bit is removed
                // even when no storage child exists.
                if (storageDevClass == null)
                {
                    return;
                }
                // Runs under lockDispose, which Dispose also takes, so the two teardown paths
                // never interleave; the call can block until the storage child becomes removable.
                ClearStorageDevice();

                // 通知先のUIスレッド削除時には通知を行わない
                DeviceController nowCtrl = DeviceController.GetNowInstance();
                // Listeners are told only when one is attached and the controller exists and is
                // not ending.
                if ((ModeChangeNotify != null) && (nowCtrl != null) && (nowCtrl.endProcess == false))
                {
                    // UIスレッドへ処理を移管させる
                    MethodInvoker del = null;
                    IAsyncResult result;

                    // GUIスレッドへモード変更通知
                    ModeChangeEventArgs e = new ModeChangeEventArgs(keepData.deviceMode, 0);
                    // Off the control's thread, the notification is posted with BeginInvoke and
                    // this thread waits up to 1000 ms, then continues whether or not the handler
                    // has finished; exceptions from the handler or the posting are swallowed.
                    if ((invokeControl != null) && (invokeControl.InvokeRequired == true))
                    {
                        try
                        {
                            del = delegate
                            {
                                try
                                {
                                    ModeChangeNotify(this, e);
                                }
                                catch (Exception)
                                {
                                }
                            };
                            // The delegate captures e, which carries the reduced mode and a device
                            // type of 0.
                            result = invokeControl.BeginInvoke(del);
                            // Passing false for exitContext waits without leaving the current
                            // synchronization context.
                            result.AsyncWaitHandle.WaitOne(1000 , false);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // モード変更通知
                        //  モードはデバイスモード定義ですでになっているはず
                        ModeChangeNotify(this, e);
                    }
                }
            }
            // lockDispose has been released by the time control gets here.
            return;
        }
     
        /// <summary>
        /// 保持するデータの取得
        /// </summary>
        private void SetKeepData()
        {
            // With no COM object nothing is filled, and on first construction keepData then stays
            // null.
            if (dmDeviceInterface == null)
            {
                return;
            }

            // ハンドルとかデバイスの取得する
            SetCoreKeepData();

            // デバイス種の取得
            SetModeKeepData();

        }

        /// <summary>
        /// デバイス共通の情報の設定
        /// 基本的にはSDKから取得可能な情報を取得するもの
        /// </summary>
        private void SetCoreKeepData()
        {
            // keepData is created only once, so later calls overwrite just the fields set in this
            // method.
            if (keepData == null)
            {
                keepData = new KeepDataClass();
            }

            if (keepData == null)
            {
                return;
            }

            // All values below are read live from the COM object each time the children are
            // rebuilt.
            keepData.deviceHandle = dmDeviceInterface.DeviceHandle;

            if (dmDeviceInterface.Product != null)
            {
                // TrimEnd with no arguments strips trailing whitespace from the product string.
                keepData.productName = dmDeviceInterface.Product.TrimEnd();
            }
            else
            {
                keepData.productName = "";
            }
            // productID1 and productID2 are not set here; KeepMinozaDeviceData derives them for
            // ODI devices.
            keepData.venderID = dmDeviceInterface.VenderID;				// ベンダーID
            keepData.productID = dmDeviceInterface.ProductID;				// プロダクトID
            keepData.supportMode = dmDeviceInterface.SupportMode;				// サポートモード
            keepData.deviceType = (DeviceTypeKind)dmDeviceInterface.DeviceType;	// ディバイスタイプ
            keepData.serialNumber = dmDeviceInterface.SerialNumber;			// デバイスシリアル
            keepData.mainVersion = dmDeviceInterface.Version;					// バージョン
            keepData.subVersion = dmDeviceInterface.VersionSub;					// サブバージョン

            // SDKのモード値からデバイスモードと切替可能モードを設定する
            if (dmDeviceInterface.Mode == 1)
            {
                // SDK mode 1 maps to storage only, with storage as the single switchable target;
                // the audio match flags are left as they were.
                keepData.deviceMode = (uint)DeviceModeKind.Storage;
                keepData.supportChangeMode = (uint)SupportModeChange.ModeStorage;
                return;
            }
            if (dmDeviceInterface.Mode == 2)
            {
                // SDK mode 2 maps to HID plus audio; the match flags are cleared so audio names
                // must be set again (or kept via CreateDeviceInfo) before the fixed getters return
                // them.
                keepData.deviceMode = (uint)(DeviceModeKind.Hid | DeviceModeKind.Audio);
                keepData.supportChangeMode = (uint)SupportModeChange.ModeHIDAudio;
                keepData.micMatchCondition = false;
                keepData.speakerMatchCondition = false;
                return;
            }
            if (dmDeviceInterface.Mode == 3)
            {
                // SDK mode 3 maps to HID only, with the audio match flags left unchanged.
                keepData.deviceMode = (uint)DeviceModeKind.Hid;
                keepData.supportChangeMode = (uint)SupportModeChange.ModeHID;
                return;
            }
            if (dmDeviceInterface.Mode == 4)
            {
                // SDK mode 4 sets all four mode bits and marks the full switch target; the match
                // flags are cleared as for mode 2.
                keepData.deviceMode = (uint)(DeviceModeKind.Storage | DeviceModeKind.Audio | DeviceModeKind.Hid | DeviceModeKind.NetworkRec);
                keepData.supportChangeMode = (uint)SupportModeChange.ModeFull;
                keepData.micMatchCondition = false;
                keepData.speakerMatchCondition = false;
                return;
            }
            // Any other SDK mode value leaves deviceMode 0 while supportChangeMode keeps its
            // previous value, or its initial 0.
            keepData.deviceMode = 0;
        }

        /// <summary>
        /// デバイス種毎の保持情報設定
        /// 
        /// </summary>
        private void SetModeKeepData()
        {
            // Nothing to do if SetCoreKeepData never created the cache.
            if (keepData == null)
            {
                return;
            }

            // A device type of 0 is resolved to MinozaODI when an ODI storage interface exists
            // or HID/Audio is active. Later checks for ODI-only features then apply to it.
            if (keepData.deviceType == 0)
            {
                // storageDev returns null during disconnection, so the type stays 0 in that case.
                if (storageDev != null)
                {
                    if (storageDev.odiDev != null)
                    {
                        keepData.deviceType = DeviceTypeKind.MinozaODI;
                    }
                }

                // Either check alone is enough: an HID or audio bit in deviceMode resolves the
                // type even without a storage child.
                if ((keepData.deviceMode & ((uint)DeviceModeKind.Hid | (uint)DeviceModeKind.Audio)) > 0)
                {
                    keepData.deviceType = DeviceTypeKind.MinozaODI;
                }
            }

            // モデル名の取得
            keepData.modelName = GetModelName();

            // 著作者ID名の取得
            string authorID = GetAuthorID();
            // An empty result (mode changing, disconnected, unsupported type or a failed read)
            // keeps the previously cached ID instead of clearing it.
            if (authorID != "")
            {
                keepData.authorID = authorID;
            }

            // ODIのデバイス詳細情報の取得(デバイスの対応状態の取得)
            if (keepData.deviceType == DeviceTypeKind.MinozaODI)
            {
                // The model name above was read first; only ODI devices get switch modes, product
                // ID halves, save button and dealer button info.
                KeepMinozaDeviceData();
            }
        }

        /// <summary>
        /// デバイス内の対応機能を取得する
        /// 対応機能は何もない状態（PCを認識する段階）では取得できないが
        /// ある程度時間がたった状態でしかMode変更の判定（ストレージか，ストレージ＋HIDか)はできないため，ここで取得をする
        /// </summary>
        private void KeepMinozaDeviceData()
        {
            // SUCCESS is only an initial value; result is overwritten by GetRecorderCoreInfo
            // before it is tested.
            ResultCode result = ResultCode.SUCCESS;
            // ストレージ，HID切替の対応ビット
            uint supportVersion = 0x07;

            //ChangeToHIDAndStorage対応機種
            if ((keepData.supportMode & (uint)SupportMode.ChangeToHIDAndStorage) > 0)
            {
                // The ChangeToHIDAndStorage bit takes priority, giving ModeStorage|ModeFull;
                // otherwise supportChangeMode keeps the value SetCoreKeepData derived from the SDK
                // mode.
                keepData.supportChangeMode = (uint)(SupportModeChange.ModeStorage | SupportModeChange.ModeFull);
            }
            //ChangeToStorage，ChangeToHID対応機種
            else if ((keepData.supportMode & supportVersion) == supportVersion)
            {
                // All three low bits must be present: a supportMode of 0x07 passes, 0x05 does not.
                keepData.supportChangeMode = (uint)SupportModeChange.ModeStorageHIDAudio;
            }

            // RecorderCoreInformation対応機種の設定
            bool recCoreCheck = false;
            if ((storageDev != null) && (storageDev.odiDev != null))
            {
                if (storageDev.odiDev.recorderInfo != null)
                {
                    RecorderCoreInfo coreInfo = null;
                    // Recorder core info, when readable, overrides both product ID halves, the
                    // save button and possibly the switch modes set above.
                    result = storageDev.odiDev.recorderInfo.GetRecorderCoreInfo(out coreInfo);
                    if (result == ResultCode.SUCCESS)
                    {
                        keepData.productID1 = coreInfo.productIDMain;
                        keepData.productID2 = coreInfo.productIDSub;
                        keepData.saveButton = coreInfo.saveButton;
                        // supportUSB replaces the switch modes only when it is neither ModeAllNot
                        // nor ModeNone; either of those keeps the earlier value.
                        if ((coreInfo.supportUSB != (uint)SupportModeChange.ModeAllNot) && (coreInfo.supportUSB != (uint)SupportModeChange.ModeNone))
                        {
                            keepData.supportChangeMode = coreInfo.supportUSB;
                        }
                        // Set only on a successful read, so a failing recorder info falls back to
                        // the product ID copy below.
                        recCoreCheck = true;
                    }
                }

                // Dealerボタンインターフェイスの情報取得
                if (storageDev.odiDev.dealerOptionInfo != null)
                {
                    // The result is written straight into the cache through the out parameter.
                    storageDev.odiDev.dealerOptionInfo.GetCustomizeButtonInfo(out keepData.dealerOptionCustomizeButtonInfo);
                }
            }

            // RecorderCoreInformationが対応できていない機種の処理
            if (recCoreCheck == false)
            {
                // HIDの場合
                if (((keepData.deviceMode & (uint)DeviceModeKind.Hid) == (uint)DeviceModeKind.Hid) && (hidDev != null))
                {
                    // HID takes precedence: in SDK mode 4 both bits are set, so with a HID child
                    // only productID2 is filled and productID1 keeps its previous value.
                    keepData.productID2 = keepData.productID;
                }
                // Storageの場合
                else if (((keepData.deviceMode & (uint)DeviceModeKind.Storage) == (uint)DeviceModeKind.Storage) && (storageDev != null))
                {
                    // Reached only when HID is inactive or has no child and storage is active with
                    // a child present.
                    keepData.productID1 = keepData.productID;
                }
            }
        }

        /// <summary>
        /// StorageDevクラスの生成
        /// </summary>
        private void CreateStorageClass()
        {
            // pointer is reused for every query below and for the by-ref device-info query.
            IntPtr pointer = IntPtr.Zero;
            bool val = false;
            IOLDMStorageOperation   spsInterface = null;
            IOLDMDVRConfiguration3  settingInterface = null;

            // 記憶装置インターフェイスを持っているか
            val = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMStorageOperation, out pointer);
            if (val == true)
            {
                if (pointer != IntPtr.Zero)
                {
                    // GetObjectForIUnknown gives the runtime wrapper its own reference, so
                    // Marshal.Release drops the one returned by QueryFunctionInterface.
                    spsInterface = (IOLDMStorageOperation)Marshal.GetObjectForIUnknown(pointer);
                    Marshal.Release(pointer);
                }
            }

            // 記憶装置設定インターフェイスを持っているか
            val = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMDVRConfiguration3, out pointer);
            if (val == true)
            {
                if (pointer != IntPtr.Zero)
                {
                    settingInterface = (IOLDMDVRConfiguration3)Marshal.GetObjectForIUnknown(pointer);
                    Marshal.Release(pointer);
                }
            }

            // ODI.NET環境で情報を保持する場合には必要
            if ((spsInterface != null) && (settingInterface != null))
            {
                // デバイスインターフェイスを持っているか
                IOLDMOlympusDeviceInfo2 deviceinfoInterface = null;
                // An exception from the device-info query leaves deviceinfoInterface null, yet the
                // storage child is still created below with a null device-info interface.
                try
                {
                    // Odiの場合はインターフェイスが取れなければストレージが使用できない
                    settingInterface.QueryMinozaDeviceInfoEx(ref DeviceManagerID.IID_IOLDMMinozaDeviceInfo2, ref pointer);
                    // Without the device-info interface, no StorageDevice is created and
                    // storageDevClass stays null. The earlier interfaces are released.
                    if (pointer == IntPtr.Zero)
                    {
                        // Without the device-info pointer the storage child is not created and
                        // storageDevClass keeps whatever value it had, which is null after a
                        // Clear.
                        Marshal.ReleaseComObject(spsInterface);
                        Marshal.ReleaseComObject(settingInterface);
                        return;
                    }
                    // Same wrapping and release pattern as for the two earlier interfaces.
                    deviceinfoInterface = (IOLDMOlympusDeviceInfo2)Marshal.GetObjectForIUnknown(pointer);
                    Marshal.Release(pointer);
                }
                catch (Exception)
                {
                    // Only exceptions reach here; a zero pointer took the early return above.
                    deviceinfoInterface = null;
                }
                
                // H.264機種用IFの取得（見つからない場合はNull）
                IOLDMControl deviceControlIF;
                ResultCode result;
                // A failed lookup maps to null, so the H.264 control interface is optional.
                result = GetDeviceControlIF(out deviceControlIF);
                if(result != ResultCode.SUCCESS)
                {
                    deviceControlIF = null;
                }

                // From here the child holds the operation, configuration and device-info
                // interfaces; its parentDevice and author-ID handler are wired up right after.
                storageDevClass = new StorageDevice(spsInterface, settingInterface, deviceinfoInterface);

                if(deviceControlIF != null)
                {
                    // The control interface is released again immediately after the storage child
                    // is built.
                    Marshal.ReleaseComObject(deviceControlIF);
                    deviceControlIF = null;
                }

                // 親デバイス情報を登録する．
                storageDevClass.parentDevice = this;

                // 著作者ID変更通知の追加
                storageDev.AuthorIDChangeNotify += new StorageDevice.DelegateAuthorIDChangeNotify(OnChangeAuthorID);
            }
        }

        /// <summary>
        /// 現在のストレージデバイスをフラッシュする
        /// </summary>
        /// <returns>成功true / 失敗false</returns>
        public bool Flush()
        {
            // Queries the configuration interface afresh instead of going through the storage
            // child, so it depends only on dmDeviceInterface.
            IntPtr pointer = IntPtr.Zero;
            bool bret = false;
            COLDMDVRConfiguration coldmDVRConfiguration = null;
            COLDMMinozaDeviceInfo coldmOlyDevInfo = null;

            // Any failure to obtain the configuration interface ends the flush with false before
            // anything is changed.
            bret = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMDVRConfiguration2, out pointer);
            if (bret == false || pointer == IntPtr.Zero)
            {
                return false;
            }
            // The pointer is released right after wrapping, as in CreateStorageClass.
            coldmDVRConfiguration = (COLDMDVRConfiguration)Marshal.GetObjectForIUnknown(pointer);
            Marshal.Release(pointer);
            if (coldmDVRConfiguration == null)
            {
                return false;
            }
            // This query is outside the try block, so an exception it throws propagates to the
            // caller.
            coldmDVRConfiguration.QueryMinozaDeviceInfoEx(ref DeviceManagerID.IID_IOLDMMinozaDeviceInfo2, ref pointer);
            if (pointer == IntPtr.Zero)
            {
                return false;
            }
            coldmOlyDevInfo = (COLDMMinozaDeviceInfo)Marshal.GetObjectForIUnknown(pointer);
            Marshal.Release(pointer);
            try
            {
                // Only exceptions from Flush itself are turned into a false result.
                coldmOlyDevInfo.Flush();
            }
            catch (Exception)
            {
                return false;
            }
            
            // 著作者ID変更通知
            AuthorIDChangeEventArgs arg = new AuthorIDChangeEventArgs("");
            // An empty ID clears the cached author ID and tells listeners, subject to the
            // controller gate, so the next GetAuthorID reads it from the device again.
            OnChangeAuthorID(this, arg);
            
            // ストレージ関連の一部情報もフラッシュ
            if (storageDev != null)
            {
                // Skipped when there is no storage child or disconnection has been flagged.
                storageDev.AllSetChangeActiveMedia();
            }

            // true means the flush call returned and the cache refresh steps above ran.
            return true;
        }

        /// <summary>
        /// HIDDevクラスの生成
        /// </summary>
        private void CreateHIDClass()
        {
            // A HID child is created only when the HID operation interface exists; the
            // direct-recording interface is optional and may be passed as null.
            IntPtr pointer = IntPtr.Zero;
            bool val = false;
            COLDMHIDOperation   hidInterface = null;

            // HID操作インターフェイスを持っているか
            val = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMHIDOperation, out pointer);
            if (val == true)
            {
                if (pointer != IntPtr.Zero)
                {
                    // Wrapped and released in the same way as the storage interfaces.
                    hidInterface = (COLDMHIDOperation)Marshal.GetObjectForIUnknown(pointer);
                    Marshal.Release(pointer);
                }
            }

            // Devices without the HID operation interface get no HID child, whatever their mode
            // bits say.
            if (hidInterface != null)
            {
                COLDMDirectrecConfigurationEx directrecInterface = null;

                // 動画開始/停止操作用インターフェイスを持っているか
                val = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMDirectrecConfigurationEx, out pointer);
                // A failed query here leaves directrecInterface null and the HID child is still
                // built.
                if (val == true)
                {
                    if (pointer != IntPtr.Zero)
                    {
                        directrecInterface = (COLDMDirectrecConfigurationEx)Marshal.GetObjectForIUnknown(pointer);
                        Marshal.Release(pointer);
                    }
                }

                // Disposeへロック
                lock (lockHidDevice)
                {
                    // HIDデバイスの生成
                    hidDevClass = new HIDDevice(hidInterface, directrecInterface);

                    // 親デバイス情報を登録する．
                    hidDevClass.parentDevice = this;
                }

                // 著作者ID変更通知の追加
                if (hidDevClass != null)
                {
                    // The author-ID handler is attached through hidDevClass, so it is wired even
                    // during disconnection.
                    hidDevClass.AuthorIDChangeNotify += new HIDDevice.DelegateAuthorIDChangeNotify(OnChangeAuthorID);
                }
            }

            // ボタン通知の追加
            if (hidDev != null)
            {
                // The button handler is attached through hidDev, so it is skipped while
                // disconnectProcess is true even though the author-ID handler above was attached.
                hidDev.ButtonEventNotify += new HIDDevice.DelegateButtonEventNotification(OnButtonEventNotify);
            }
        }

        /// <summary>
        /// AudioDeviceクラスの生成
        /// </summary>
        private void CreateAudioClass()
        {
            // The audio child depends only on the audio control interface, not on deviceMode.
            IntPtr pointer = IntPtr.Zero;
            bool val = false;
            COLDMAudioControl audInterface = null;

            // 音声制御動作インターフェイスを持っているか
            val = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMAudioControl, out pointer);
            if (val == true)
            {
                if (pointer != IntPtr.Zero)
                {
                    audInterface = (COLDMAudioControl)Marshal.GetObjectForIUnknown(pointer);
                    Marshal.Release(pointer);
                }
            }

            // ODI.NET環境で情報を保持する場合には必要
            if (audInterface != null)
            {
                // Disposeへロック
                lock (lockAudioDevice)
                {
                    // Receives keepData.deviceType, which is why this runs after SetKeepData in
                    // both the constructor and CreateDeviceInfo.
                    audioDevClass = new AudioDevice(audInterface, keepData.deviceType);
                }
            }
        }

        /// <summary>
        /// 指定されたインターフェイスをSDKから取得する
        /// </summary>
        /// <param name="id">該当コンポーネントのGUID</param>
        /// <param name="ptr">該当コンポーネントのインターフェイス</param>
        /// <returns>成功true / 失敗false</returns>
        private bool GetInterfaceFromSDK(Guid id, out IntPtr ptr)
        {
            // ptr is zero on every failure path; on success the caller owns one reference and must
            // release it.
            ptr = IntPtr.Zero;

            if (dmDeviceInterface == null)
            {
                return false;
            }

            try
            {
                // QueryFunctionInterface reports absence either by leaving ptr zero or by
                // throwing; both become false.
                dmDeviceInterface.QueryFunctionInterface(ref id, ref ptr);
                if (ptr == IntPtr.Zero)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Reset in case the call wrote a value before throwing.
                ptr = IntPtr.Zero;
                return false;
            }
        }

        /// <summary>
        /// H.264機種用の制御インターフェイスを取得する
        /// </summary>
        /// <param name="controlIF">制御インターフェイス(持たない機種ではnull)</param>
        /// <returns>SUCCESS / 持たない場合はNOT_IMPLEMENTED</returns>
        private ResultCode GetDeviceControlIF(out IOLDMControl controlIF)
        {
            // controlIF is null on every failure path.
            controlIF = null;
            IntPtr pointer = IntPtr.Zero;
            // typeof(...).GUID reads the interface's declared GUID, unlike the other lookups,
            // which use DeviceManagerID constants.
            if (GetInterfaceFromSDK(typeof(IOLDMControl).GUID, out pointer) == false)
            {
                return ResultCode.NOT_IMPLEMENTED;
            }
            // Wrapping adds a wrapper reference, so the raw pointer is released and the caller
            // later disposes through ReleaseComObject.
            controlIF = (IOLDMControl)Marshal.GetObjectForIUnknown(pointer);
            Marshal.Release(pointer);
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// モデル名を取得する(.NET管理)
        /// </summary>
        /// <returns>モデル名</returns>
        private string GetModelName()
        {
            // Starts empty so every early exit returns "" rather than null.
            string ret = "";

            // デバイスモードの番号確認
            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0 || disconnectProcess)
            {
                // During a mode change or disconnection nothing is read; GetModelName(out string)
                // then falls back to the cached modelName.
                return ret;
            }

            // 種別，モードに応じて使用するインターフェイスとI/Fのメソッドを切り替える
            if (keepData.deviceType == DeviceTypeKind.MinozaODI)
            {
                // Only an ODI device with storage, ODI and recorder-info objects can supply the
                // model name from the recorder.
                if (storageDev != null)
                {
                    // 9070 Record Mode and PC Mode
                    if (storageDev.odiDev != null)
                    {
                        if (storageDev.odiDev.recorderInfo != null)
                        {
                            string name = "";
                            // A failed read leaves ret empty, which triggers the Product fallback
                            // below.
                            ResultCode result = storageDev.odiDev.recorderInfo.GetModelName(out name);
                            if (result == ResultCode.SUCCESS)
                            {
                                ret = name;
                            }
                        }
                    }
                }
            }

            // Falls back to the SDK product string, which is also what SetCoreKeepData caches as
            // productName.
            if (ret == "")
            {
                if (dmDeviceInterface != null)
                {
                    if (dmDeviceInterface.Product != null)
                    {
                        ret = dmDeviceInterface.Product;
                        if (ret != null)
                        {
                            ret = ret.TrimEnd(null);
                        }
                        else
                        {
                            ret = "";
                        }
                    }
                }
            }

            // ret is never null here, so the final trim always runs and strips trailing whitespace
            // from either source.
            ret = ret.TrimEnd(null);
            return ret;
        }

        /// <summary>
        /// 著作者IDの取得処理
        /// </summary>
        /// <returns>著作者ID</returns>
        private string GetAuthorID()
        {
            // outData and authorid start empty so failures produce "" rather than null.
            string authorid = "";
            string outData = "";
            ResultCode result = ResultCode.SYSTEM_ERROR;

            // デバイスモード番号の確認
            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0 || disconnectProcess)
            {
                // Returns "" while the mode is changing or disconnection is flagged; callers treat
                // that as no fresh value.
                return authorid;
            }

            // 種別，モードに応じて使用するインターフェイスとI/Fのメソッドを切り替える
            if ((keepData.deviceType == DeviceTypeKind.MinozaODI) || (keepData.deviceType == 0))
            {
                // A type of 0 is handled like ODI and read through the storage child.
                if (storageDev != null)
                {
                    // 9070	Record Mode and PC Mode
                    result = storageDev.GetAuthorID(out outData);
                    if (result == ResultCode.SUCCESS)
                    {
                        authorid = outData;
                    }
                }
            }
            else if (keepData.deviceType == DeviceTypeKind.MinozaDirectrec)
            {
                // 9080 運用モード
                if (hidDev != null)
                {
                    if (hidDev.directrecDev != null)
                    {
                        // Direct-recording devices keep the ID on the HID child's direct-recording
                        // object; a missing object leaves the result empty.
                        result = hidDev.directrecDev.GetAuthorID(out outData);
                        if (result == ResultCode.SUCCESS)
                        {
                            authorid = outData;
                        }
                    }
                }
            }

            // 末尾の空白を除去する
            if (authorid != "")
            {
                // Trailing whitespace is removed so comparisons with the cached ID match.
                authorid = authorid.TrimEnd(null);
            }

            // Any other device type yields "".
            return authorid;
        }

        /// <summary>
        /// 著作者IDをデバイスに設定する
        /// </summary>
        /// <param name="authorID">著作者ID</param>
        /// <param name="flush">スキップしない(True)か，する(False)か</param>
        /// <returns>SDKの処理結果</returns>
        private ResultCode SetAuthorIDToDevice(string authorID, bool flush)
        {
            // Stays SYSTEM_ERROR when the needed child or direct-recording object is missing.
            ResultCode result = ResultCode.SYSTEM_ERROR;

            // 著作者ID文字列長の確認
            bool val = CheckAuthorID(authorID);
            // Length is checked in bytes: 1 to 16 under Encoding.Default, and null is rejected.
            if (val == false)
            {
                return ResultCode.BAD_PARAMETER;
            }

            // デバイスモード番号の確認
            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0 || disconnectProcess)
            {
                // The same changing or disconnected state that blocks reads also blocks writes.
                return ResultCode.SYSTEM_ERROR;
            }

            // 種別，モードに応じて使用するインターフェイスとI/Fのメソッドを切り替える
            if ((keepData.deviceType == DeviceTypeKind.MinozaODI) || (keepData.deviceType == 0))
            {
                // A type of 0 is written through the storage child, like ODI.
                if (storageDev != null)
                {
                    // 9070	Record Mode and PC Mode
                    result = storageDev.SetAuthorID(authorID, flush);
                }
            }
            else if (keepData.deviceType == DeviceTypeKind.MinozaDirectrec)
            {
                // 9080 運用モード
                if (hidDev != null)
                {
                    if (hidDev.directrecDev != null)
                    {
                        // The flush flag is not passed on this path; only the storage write
                        // receives it.
                        result = hidDev.directrecDev.SetAuthorID(authorID);
                    }
                }
            }
            else
            {
                // 認識しないデバイス
                result = ResultCode.NOT_IMPLEMENTED;
            }
            // SetAuthorID updates the cached ID only when this is SUCCESS.
            return result;
        }

        /// <summary>
        /// ディバイスを切断する事を通知する(オブジェクトの参照を外してよい)
        /// </summary>
        internal void NotifyDisconnectProcess()
        {
            // Nothing in this class sets it back to false; from now on the child accessors return
            // null and most public operations return DEVICE_DISCONNECTED.
            disconnectProcess = true;
        }

        /// <summary>
        /// 著作者ID長さの判定
        /// バイト配列に代入してからの判定が条件なので外部から使用したい場合はこちら
        /// </summary>
        /// <param name="authorID">著作者IDの総バイト　※ユニコードやシフトJISなどの情報をここに詰め込む</param>
        /// <param name="maxLength">最大登録バイト数</param>
        /// <returns>持った判定</returns>
        public static bool CheckAuthorID(string authorID, int maxLength)
        {
            // The limit is in bytes of Encoding.Default, not characters; under a double-byte code
            // page, 8 two-byte characters give 16 bytes while 9 give 18. Unlike the one-argument
            // overload, null is not tested first.
            byte[] authorIDbyte = System.Text.Encoding.Default.GetBytes(authorID);
            if (authorIDbyte.Length == 0 || authorIDbyte.Length > maxLength)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 著作者ID情報長さの判定
        /// バイト配列に代入してからの判定が条件なので外部から使用したい場合はこちら
        /// </summary>
        /// <param name="authorID">著作者ID</param>
        /// <returns>持った判定</returns>
        public static bool CheckAuthorID(string authorID)
        {
            if (authorID == null)
            {
                return false;
            }
            // Same byte-length rule with the fixed limit AUTHORID_MAX_LEN.
            byte[] authorIDbyte = System.Text.Encoding.Default.GetBytes(authorID);
            // An empty string fails as well, so an author ID can never be set to "".
            if (authorIDbyte.Length == 0 || authorIDbyte.Length > AUTHORID_MAX_LEN)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// StorageデバイスのProductIDを取得する
        /// </summary>
        /// <returns>ODI機器のStorageデバイスのProductID</returns>
        public uint GetODIStorageProductID()
        {
            // Filled only by KeepMinozaDeviceData; otherwise it is 0 or a value kept from before
            // the last reset.
            return keepData.productID1;
        }

        /// <summary>
        /// HIDデバイスのProductIDを取得する
        /// </summary>
        /// <returns>ODI機器のHIDデバイスのProductID</returns>
        public uint GetODIHIDProductID()
        {
            // Filled only by KeepMinozaDeviceData, from recorder core info or from productID for
            // HID mode.
            return keepData.productID2;
        }

        /// <summary>
        /// ベンダーIDを取得する
        /// </summary>
        /// <returns>デバイスのベンダーID</returns>
        public uint GetVenderID()
        {
            return keepData.venderID;
        }

        /// <summary>
        /// プロダクトIDを取得する
        /// </summary>
        /// <returns>デバイスのプロダクトID</returns>
        public uint GetProductID()
        {
            return keepData.productID;
        }

        /// <summary>
        /// デバイスハンドルを取得する
        /// </summary>
        /// <returns>デバイスハンドル</returns>
        public uint GetDeviceHandle()
        {
            return keepData.deviceHandle;
        }

        /// <summary>
        /// デバイスからのイベント発行
        /// </summary>
        public ResultCode SetButtonNotifyKind(bool customizeButton)
        {
            // Directrec機種以外はエラー
            if (keepData.deviceType != DeviceTypeKind.MinozaDirectrec)
            {
                // Only direct-recording devices support this; the check uses the cached type and
                // does not look at the children.
                return ResultCode.NOT_IMPLEMENTED;
            }
            if (this.hidDev == null)
            {
                return ResultCode.NO_DEVICE_OBJECT;
            }

            // hidDev was tested above but is read again here, so a disconnection flagged in
            // between would make this access null.
            return this.hidDev.SetButtonNotifyKind(customizeButton);
        }


        /// <summary>
        /// ボタンイベントを送信するかしないか
        /// </summary>
        /// <param name="sendEvent">true:するfalse:しない</param>
        /// <param name="sendMode">するデバイスモード</param>
        public void SetButtonEventControl(bool sendEvent, uint sendMode)
        {
            // Both values are cached only; OnButtonEventNotify applies them to every later button
            // event.
            keepData.buttonNotify = sendEvent;
            keepData.buttonNotifyMode = sendMode;
            // The transient CHANGING bit is stripped so it cannot match the flag SetMode ORs into
            // deviceMode; for example a sendMode of Hid|CHANGING is stored as Hid.
            if ((keepData.buttonNotifyMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
            {
                keepData.buttonNotifyMode &= 0xFFFFFFFF ^ (uint)OLDM_MODE.OLDM_MODE_CHANGING;
            }
        }

        /// <summary>
        /// デビーラーオプション設定を取得する
        /// </summary>
        /// <param name="btnID">ボタン情報</param>
        /// <param name="mode">運用モード(true)かストレージ(false)</param>
        /// <param name="funcID">ボタンに割り当てされている機能</param>
        /// <returns>エラーコード</returns>
        public ResultCode GetDealerOptionCustomFunc(ButtonID btnID, bool mode, out FunctionID funcID)
        {
            //Default値代入
            funcID = FunctionID.Disable;

            // Button info comes from KeepMinozaDeviceData or a later setting-change notification;
            // without it no lookup is possible.
            if (keepData.dealerOptionCustomizeButtonInfo == null)
            {
                // ボタン情報なし処理操作不可
                return ResultCode.NO_DEVICE_OBJECT;
            }

            // -1 marks not found; funcID stays Disable in that case.
            int index = -1;

            // 対象ボタン情報内容確認
            for (int idx = 0; ((idx < keepData.dealerOptionCustomizeButtonInfo.buttonIDList.Length) && (idx < keepData.dealerOptionCustomizeButtonInfo.numOfEnableButton)); idx++)
            {
                // 引数指定ボタンIDに該当する情報が存在すれば対象ボタンの配列要素を保存
                if (btnID == keepData.dealerOptionCustomizeButtonInfo.buttonIDList[idx])
                {
                    // The loop has no break, so if an ID appears twice among the enabled entries
                    // the last match wins.
                    index = idx;
                }
            }
            // The search covers only the first numOfEnableButton entries, capped by the array
            // length; an ID present only beyond that range is treated as absent.
            if (index == -1)
            {
                // 不正値が入ってきた場合はFunctionIDをデフォルト値として返す
                return ResultCode.NO_DEVICE_OBJECT;
            }
            else
            {
                // 指定された運用モードの機能情報を代入
                if (mode)
                {
                    // The same index selects the function from the main-window list (true) or the
                    // direct-recording list (false).
                    funcID = keepData.dealerOptionCustomizeButtonInfo.mainWindowButtonList[index];
                }
                else
                {
                    funcID = keepData.dealerOptionCustomizeButtonInfo.directRecordingWindowButtonList[index];
                }
                return ResultCode.SUCCESS;
            }
        }

        /// <summary>
        /// 機種が変更出来る場合のデバイスモードを取得する
        /// </summary>
        /// <param name="supportSetMode">Storage(1)/HID Audio(2)/Composite(8) の論理和</param>
        /// <returns>エラーコード</returns>
        public ResultCode GetSupportSetMode(out uint supportSetMode)
        {
            // Returns the cached value; always SUCCESS, even when no switch modes are known.
            supportSetMode = keepData.supportChangeMode;
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// 機種がサポートしているデバイスモードを取得する
        /// </summary>
        /// <param name="supportMode">機種のサポートモード</param>
        /// <returns>エラーコード</returns>
        public ResultCode GetSupportMode(out uint supportMode)
        {
            // Cached from the SDK at the last SetCoreKeepData; always SUCCESS.
            supportMode = keepData.supportMode;
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// デバイスのデバイスモードを取得する
        /// </summary>
        /// <param name="deviceMode">現在設定されているモード Storage(1)/Audio(2)/Hid(4) などの論理和</param>
        /// <returns>エラーコード</returns>
        public ResultCode GetMode(out uint deviceMode)
        {
            deviceMode = keepData.deviceMode;
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// デバイスモードを切り替える
        /// </summary>
        /// <param name="deviceMode">SupportModeDefineに定義</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode SetMode(SetModeKind deviceMode)
        {
            // Checks run in a fixed order: disconnected, not ODI, already changing, then whether
            // the requested mode is allowed and different from the current one.
            if (disconnectProcess)
            {
                return ResultCode.DEVICE_DISCONNECTED;
            }

            // デバイスタイプがODIでないとき
            if (this.keepData.deviceType != DeviceTypeKind.MinozaODI)
            {
                // Only ODI devices can switch modes; a type of 0 is refused here even though other
                // methods treat it like ODI.
                return ResultCode.NOT_IMPLEMENTED;
            }

            // DeviceModeの番号確認
            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
            {
                // A second request is refused until CreateDeviceInfo rewrites deviceMode without
                // the changing bit.
                return ResultCode.MODE_CHANGING;
            }

            // 第2引数と不一致
            if (deviceMode == SetModeKind.Storage)
            {
                // Storage must be among the switch targets and the device must not already be
                // exactly storage-only; from SDK mode 4 (all four bits) a switch to storage is
                // allowed.
                if ((keepData.supportChangeMode & (uint)SupportModeChange.ModeStorage) == 0)
                {
                    return ResultCode.BAD_PARAMETER;
                }
                if (keepData.deviceMode == (uint)DeviceModeKind.Storage)
                {
                    return ResultCode.BAD_PARAMETER;
                }
            }
            else if (deviceMode == SetModeKind.HIDAudio)
            {
                if ((keepData.supportChangeMode & (uint)SupportModeChange.ModeHIDAudio) == 0)
                {
                    return ResultCode.BAD_PARAMETER;
                }
                // HID plus audio is refused when deviceMode already equals exactly Hid|Audio, as
                // set for SDK mode 2.
                if (keepData.deviceMode == ((uint)DeviceModeKind.Hid | (uint)DeviceModeKind.Audio))
                {
                    return ResultCode.BAD_PARAMETER;
                }
            }
            else if (deviceMode == SetModeKind.Composite)
            {
                if ((keepData.supportChangeMode & (uint)SupportModeChange.ModeFull) == 0)
                {
                    return ResultCode.BAD_PARAMETER;
                }
                // Composite is refused whenever the NetworkRec bit is present, which SDK mode 4
                // sets.
                if ((keepData.deviceMode & (uint)DeviceModeKind.NetworkRec) != 0)
                {
                    return ResultCode.BAD_PARAMETER;
                }
            }
            else
            {
                return ResultCode.BAD_PARAMETER;
            }

            // Tested only after validation, so a bad request is reported as BAD_PARAMETER even
            // without a COM object.
            if (dmDeviceInterface == null)
            {
                return ResultCode.NO_DEVICE_OBJECT;
            }

            // ※ここでモードオーバライドしたらSDKから情報の取得が行えないので
            // 先に情報の削除および再取得
            // ストレージデバイスの削除
            ClearStorageDevice();

            // HIDデバイスの削除
            System.Diagnostics.Trace.WriteLine("Dispose HID");

            // Each Clear call can block until its child becomes removable, so SetMode may wait on
            // outstanding references before the mode is written.
            ClearHidDevice();

            // 音声デバイスの削除
            ClearAudioDevice();

            // COLDMDeviceからデバイスモードの変更
            dmDeviceInterface.Mode = (uint)deviceMode;

            // 再確認を抑制させるために値を変更しておく
            keepData.deviceMode |= (uint)OLDM_MODE.OLDM_MODE_CHANGING;
            // From here until CreateDeviceInfo rebuilds the cache, the CHANGING bit makes most
            // getters return MODE_CHANGING and makes GetModelName and GetAuthorID skip device
            // reads.
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// 3G通信機器用デバイスモード切替（自動でデバイスをリコネクトさせる）
        /// </summary>
        /// <param name="deviceMode">SupportModeDefineに定義</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode Reconnect(SetModeKind deviceMode)
        {
            // Same flow as SetMode, except there is no already-in-this-mode check and HIDAudio is
            // not accepted.
            if (disconnectProcess)
            {
                return ResultCode.DEVICE_DISCONNECTED;
            }
            
            // デバイスタイプがODIでないとき
            if (this.keepData.deviceType != DeviceTypeKind.MinozaODI)
            {
                return ResultCode.NOT_IMPLEMENTED;
            }

            // DeviceModeの番号確認
            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
            {
                return ResultCode.MODE_CHANGING;
            }

            // 第2引数と不一致
            if (deviceMode == SetModeKind.Storage)
            {
                // Storage is accepted whenever it is a switch target, even if the device is
                // already storage-only.
                if ((keepData.supportChangeMode & (uint)SupportModeChange.ModeStorage) == 0)
                {
                    return ResultCode.BAD_PARAMETER;
                }
            }
            else if (deviceMode == SetModeKind.Composite)
            {
                if ((keepData.supportChangeMode & (uint)SupportModeChange.ModeFull) == 0)
                {
                    return ResultCode.BAD_PARAMETER;
                }
            }
            else
            {
                // HIDAudio and every other value are rejected for reconnects.
                return ResultCode.BAD_PARAMETER;
            }

            if (dmDeviceInterface == null)
            {
                return ResultCode.NO_DEVICE_OBJECT;
            }

            // ※ここでモードオーバライドしたらSDKから情報の取得が行えないので
            // 先に情報の削除および再取得
            // ストレージデバイスの削除
            ClearStorageDevice();

            // HIDデバイスの削除
            System.Diagnostics.Trace.WriteLine("Dispose HID");

            ClearHidDevice();

            // 音声デバイスの削除
            ClearAudioDevice();

            // COLDMDeviceからデバイスモードの変更
            dmDeviceInterface.Mode = (uint)deviceMode;

            // 再確認を抑制させるために値を変更しておく
            keepData.deviceMode |= (uint)OLDM_MODE.OLDM_MODE_CHANGING;
            // As in SetMode, the children are gone and the CHANGING bit stays set until the device
            // is rebuilt.
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// 記録装置のモデル名を取得する(9060専用コード)
        /// 名称は保持データより渡す
        /// </summary>
        /// <param name="name">モデル名</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetModelName(out string name)
        {
            // Tries a fresh read first and never fails; the fresh value is returned but not
            // written back to the cache.
            name = "";
            if (!disconnectProcess)
            {
                name = GetModelName();
            }

            // An empty fresh read (changing, disconnected or failed) falls back to the cached
            // model name from SetModeKeepData.
            if (name == "")
            {
                name = keepData.modelName;
            }
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// 記録装置のマイク名を取得
        /// </summary>
        /// <param name="micName">登録されているマイク名</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetMicrophone(out string micName)
        {
            // micName is always assigned, even on the early returns.
            micName = "";
            if (disconnectProcess)
            {
                return ResultCode.DEVICE_DISCONNECTED;
            }

            // Any type carrying the NotMinoza bit is refused.
            if ((((int)keepData.deviceType) & (int)DeviceTypeKind.NotMinoza) > 0)
            {
                // Any type with the NotMinoza bit is refused with NO_NOT_IMPLEMENTED_DEVICE, while
                // SetMicrophone reports NOT_IMPLEMENTED for the same case.
                return ResultCode.NO_NOT_IMPLEMENTED_DEVICE;
            }

            // 固定設定のマイク音声取得
            ResultCode result = GetFixMicrophone(out micName);

            // DeviceModeの番号確認
            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
            {
                // The fixed lookup has already run, so micName may be filled even when
                // MODE_CHANGING is returned.
                return ResultCode.MODE_CHANGING;
            }

            // 固定設定のマイク音声が取得できなかったら
            if (result != ResultCode.NO_NOT_IMPLEMENTED_DEVICE)
            {
                // SUCCESS, DISABLED and MATCH_CONDITION_FAILURE are returned as they are; only a
                // missing registered name goes on to the controller candidates.
                return result;
            }

            // 制御側でのコントロール待ち
            DeviceController devCtrl = DeviceController.GetInstance();
            if (devCtrl != null)
            {
                string[] dVR;
                string[] hID;
                string[] tryLight;
                // The controller supplies three candidate lists, and only the first entry of one
                // list is used.
                devCtrl.GetNoMatchMinozaMic(out dVR, out hID, out tryLight);

                // モードから使用情報を選択
                if (keepData.deviceType == DeviceTypeKind.MinozaDirectrec)
                {
                    // Direct-recording devices prefer the dVR list, then tryLight.
                    if (dVR.Length > 0)
                    {
                        micName = dVR[0];
                    }
                    else if (tryLight.Length > 0)
                    {
                        micName = tryLight[0];
                    }
                }
                else if ((keepData.deviceType == 0) || (keepData.deviceType == DeviceTypeKind.MinozaODI))
                {
                    // ODI and type-0 devices prefer the hID list, then tryLight; other types get
                    // no candidate.
                    if (hID.Length > 0)
                    {
                        micName = hID[0];
                    }
                    else if (tryLight.Length > 0)
                    {
                        micName = tryLight[0];
                    }
                }
            }

            // Even when a candidate name was found, the code is NO_NOT_IMPLEMENTED_DEVICE, so
            // callers must look at micName rather than only at the result.
            return ResultCode.NO_NOT_IMPLEMENTED_DEVICE;
        }

        /// <summary>
        /// 記憶装置から固定マイク音声を取得する
        /// </summary>
        /// <param name="micName">マイク名</param>
        /// <returns>エラーコード</returns>
        public ResultCode GetFixMicrophone(out string micName)
        {
            // Order of checks: audio mode bit, then match condition, then an empty registered
            // name.
            micName = "";

            // AudioControl機能が有効であることを確認する
            if ((keepData.deviceMode & (uint)DeviceModeKind.Audio) == 0)
            {
                return ResultCode.DISABLED;
            }

            // Set false by SDK modes 2 and 4 until SetMicrophone or CreateDeviceInfo without audio
            // reset marks it true.
            if (keepData.micMatchCondition == false)
            {
                return ResultCode.MATCH_CONDITION_FAILURE;
            }

             micName = keepData.microphoneName;
             if (micName == "")
             {
                 // An empty name means none has been registered, or DeleteDeviceInfo reset it, and
                 // leads GetMicrophone to ask the controller.
                 return ResultCode.NO_NOT_IMPLEMENTED_DEVICE;
             }

             return ResultCode.SUCCESS;
        }

        /// <summary>
        /// 記録装置のマイク名を設定する
        /// </summary>
        /// <param name="micName">設定するマイク名</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode SetMicrophone(string micName)
        {
            // Updates only the cache; nothing is sent to the device.
            if (disconnectProcess)
            {
                return ResultCode.DEVICE_DISCONNECTED;
            }

            if ((((int)keepData.deviceType) & (int)DeviceTypeKind.NotMinoza) > 0)
            {
                return ResultCode.NOT_IMPLEMENTED;
            }
            
            // AudioControl機能が有効であることを確認する
            if ((keepData.deviceMode & (uint)DeviceModeKind.Audio) == 0)
            {
                return ResultCode.DISABLED;
            }

            // The name is stored as given and marked matching, so GetFixMicrophone returns it on
            // the next call while audio mode is active.
            keepData.microphoneName = micName;
            keepData.micMatchCondition = true;
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// スピーカー名を取得する
        /// </summary>
        /// <param name="speakerName">登録されているスピーカー名</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetSpeaker(out string speakerName)
        {
            // Same flow as GetMicrophone, using the speaker name, its match flag and the
            // controller's speaker candidate lists.
            speakerName = "";
            if (disconnectProcess)
            {
                return ResultCode.DEVICE_DISCONNECTED;
            }

            if ((((int)keepData.deviceType) & (int)DeviceTypeKind.NotMinoza) > 0)
            {
                return ResultCode.NO_NOT_IMPLEMENTED_DEVICE;
            }
            
            // 固定設定のスピーカー音声の取得
            ResultCode ret = GetFixSpeaker(out speakerName);

            // DeviceModeの番号確認
            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
            {
                return ResultCode.MODE_CHANGING;
            }

            // 固定設定のスピーカー音声が取得できなかったら
            if (ret != ResultCode.NO_NOT_IMPLEMENTED_DEVICE)
            {
                return ret;
            }

            // 制御側でのコントロール待ち
            DeviceController devctrl = DeviceController.GetInstance();
            if (devctrl != null)
            {
                string[] dVR;
                string[] hID;
                string[] tryLight;
                devctrl.GetNoMatchMinozaSpeaker(out dVR, out hID, out tryLight);
                // モードから使用情報を選択
                if (keepData.deviceType == DeviceTypeKind.MinozaDirectrec)
                {
                    if (dVR.Length > 0)
                    {
                        speakerName = dVR[0];
                    }
                    else if (tryLight.Length > 0)
                    {
                        speakerName = tryLight[0];
                    }
                }
                else if ((keepData.deviceType == 0) || (keepData.deviceType == DeviceTypeKind.MinozaODI))
                {
                    if (hID.Length > 0)
                    {
                        speakerName = hID[0];
                    }
                    else if (tryLight.Length > 0)
                    {
                        speakerName = tryLight[0];
                    }
                }
            }

            // As for the microphone, a found candidate still comes back with
            // NO_NOT_IMPLEMENTED_DEVICE.
            return ResultCode.NO_NOT_IMPLEMENTED_DEVICE;
        }

        /// <summary>
        /// 記憶装置から固定スピーカー名を取得する
        /// </summary>
        /// <param name="speakerName">登録されているスピーカー名</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetFixSpeaker(out string speakerName)
        {
            // Same three checks as GetFixMicrophone, against the speaker fields.
            speakerName = "";

            // AudioControl機能が有効であることを確認する
            if ((keepData.deviceMode & (uint)DeviceModeKind.Audio) == 0)
            {
                return ResultCode.DISABLED;
            }

            if (keepData.speakerMatchCondition == false)
            {
                return ResultCode.MATCH_CONDITION_FAILURE;
            }
            speakerName = keepData.speakerName;
            if (speakerName == "")
            {
                return ResultCode.NO_NOT_IMPLEMENTED_DEVICE;
            }

            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// スピーカー名を設定する
        /// </summary>
        /// <param name="speakerName">登録するスピーカー名</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode SetSpeaker(string speakerName)
        {
            // Cache-only setter mirroring SetMicrophone.
            if (disconnectProcess)
            {
                return ResultCode.DEVICE_DISCONNECTED;
            }

            if ((((int)keepData.deviceType) & (int)DeviceTypeKind.NotMinoza) > 0)
            {
                return ResultCode.NOT_IMPLEMENTED;
            }

            // AudioControl機能が有効であることを確認する
            if ((keepData.deviceMode & (uint)DeviceModeKind.Audio) == 0)
            {
                return ResultCode.DISABLED;
            }

            // Stored and marked matching; DeleteDeviceInfo with audioDeviceReset true clears it
            // again.
            keepData.speakerName = speakerName;
            keepData.speakerMatchCondition = true;
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// 著作者IDの取得処理
        /// </summary>
        /// <param name="authorIDString">著作者ID</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetAuthorID(out string authorIDString)
        {
            // Never fails: a fresh device read is tried first and the cached value is the answer.
            string authorid ="";
            if (!disconnectProcess)
            {
                authorid = GetAuthorID();
            }

            // 保有とは違えば文書情報を取得する
            if ( (authorid != keepData.authorID) && (authorid != "") )
            {
                // The cache changes only for a non-empty fresh value that differs from it, so a
                // failed read keeps the old ID.
                keepData.authorID = authorid;
            }

            // May be "" if nothing has been cached yet or Flush cleared it.
            authorIDString = keepData.authorID;
            
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// 著作者IDの設定処理
        /// </summary>
        /// <param name="authorIDString">著作者ID</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode SetAuthorID(string authorIDString)
        {
            // Rejected while disconnected or changing; SetAuthorIDToDevice repeats the changing
            // check and adds the byte-length check.
            if (disconnectProcess)
            {
                return ResultCode.DEVICE_DISCONNECTED;
            }

            // DeviceModeの番号確認
            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
            {
                return ResultCode.MODE_CHANGING;
            }

            // Writes with flush set to true; on the direct-recording path the flag is not used.
            ResultCode ret = SetAuthorIDToDevice(authorIDString, true);
            if (ret == ResultCode.SUCCESS)
            {
                // 書き込みに成功したら著作権者IDを更新しておく
                keepData.authorID = authorIDString;
            }
            // On failure the cached ID keeps its previous value.
            return ret;
        }

        /// <summary>
        /// ボタンタイプを取得
        /// </summary>
        /// <param name="type">取得したタイプ値</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetButtonType(out ButtonType type)
        {
            // type is UnKnown on every failure path.
            type = ButtonType.UnKnown;

            // DeviceModeの番号確認
            if (disconnectProcess)
            {
                return ResultCode.DEVICE_DISCONNECTED;
            }

            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
            {
                return ResultCode.MODE_CHANGING;
            }

            // An UnKnown result from both sources is reported as SYSTEM_ERROR.
            type = GetButtonType();
            if( type == ButtonType.UnKnown)
            {
                return ResultCode.SYSTEM_ERROR;
            }
            return ResultCode.SUCCESS;
        }

        private ButtonType GetButtonType()
        {
            // HID is asked first; ODI devices fall back to recorder core info.
            ButtonType type = ButtonType.UnKnown;

            if (disconnectProcess)
            {
                return type;
            }

            ResultCode ret;

            // HIDからタイプを取得する
            if (hidDev != null)
            {
                // A failed HID read leaves type UnKnown and moves on to the storage fallback.
                HIDOperation operation = null;

                ret = hidDev.GetHIDOperation(out operation);
                if (ret == ResultCode.SUCCESS)
                {
                    type = operation.buttonType;
                }
            }

            // 取得失敗，ODIならストレージから補完
            if (type == ButtonType.UnKnown)
            {
                // The fallback needs the full chain of storage, ODI and recorder-info objects on
                // an ODI-typed device.
                if ((keepData.deviceType == DeviceTypeKind.MinozaODI) && (storageDev != null) && (storageDev.odiDev != null) && (storageDev.odiDev.recorderInfo != null))
                {
                    RecorderCoreInfo coreInfo = null;
                    ret = storageDev.odiDev.recorderInfo.GetRecorderCoreInfo(out coreInfo);
                    if (ret == ResultCode.SUCCESS)
                    {
                        type = coreInfo.buttonType;
                    }
                }
            }
            return type;
        }

        /// <summary>
        /// デバイスの種類を取得する
        /// </summary>
        /// <param name="type">取得したタイプ値</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetType(out DeviceTypeKind type)
        {
            // Returns the cached type, possibly resolved from 0 to MinozaODI by SetModeKeepData;
            // always SUCCESS.
            type = keepData.deviceType;
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// デバイスの情報を取得する
        /// </summary>
        /// <param name="devInfo">取得したデバイス情報</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetDeviceInformation(out DeviceInfo devInfo)
        {
            // devInfo stays null on every failure path.
            devInfo = null;

            // DeviceModeの番号確認
            if (disconnectProcess)
            {
                return ResultCode.DEVICE_DISCONNECTED;
            }

            if ((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0)
            {
                return ResultCode.MODE_CHANGING;
            }

            if (dmDeviceInterface == null)
            {
                return ResultCode.NO_DEVICE_OBJECT;
            }
            
            // Values are read live from the COM object rather than from keepData.
            devInfo = new DeviceInfo();

            // Manufacture, AdminSerialNumber and Status are read only here and are not cached.
            devInfo.manufacture = dmDeviceInterface.Manufacture;

            if (dmDeviceInterface.Product != null)
            {
                devInfo.product = dmDeviceInterface.Product;
                if (devInfo.product != null)
                {
                    devInfo.product = devInfo.product.TrimEnd(null);
                }
                else
                {
                    devInfo.product = "";
                }
            }
            else
            {
                devInfo.product = "";
            }
            devInfo.venderID = dmDeviceInterface.VenderID;
            devInfo.productID = dmDeviceInterface.ProductID;
            devInfo.serialNumber = dmDeviceInterface.SerialNumber;
            devInfo.adminSerialNumber = dmDeviceInterface.AdminSerialNumber;
            devInfo.version = dmDeviceInterface.Version;
            // The raw SDK status is cast to DeviceStatus without checking its range.
            devInfo.status = (DeviceStatus)dmDeviceInterface.Status;
            devInfo.deviceHandle = dmDeviceInterface.DeviceHandle;

            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// 保存ボタンの取得
        /// </summary>
        /// <returns>取得した保存ボタン</returns>
        public SaveButton GetSaveButton()
        {
            // NewOrFolder until recorder core info supplies a value in KeepMinozaDeviceData.
            return this.keepData.saveButton;
        }

        /// <summary>
        /// シリアルナンバーの取得
        /// </summary>
        /// <param name="serialNum">取得したシリアルナンバー</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetSerialNumber(out string serialNum)
        {
            serialNum = "";
            // Returns the serial cached at the last SetCoreKeepData, without asking the device.
            if (this.keepData == null)
            {
                return ResultCode.SYSTEM_ERROR;
            }
            serialNum = this.keepData.serialNumber;
            return ResultCode.SUCCESS;
        }

        /// <summary>
        /// メジャー/サブバージョン番号の取得
        /// </summary>
        /// <param name="mainVersion">メジャーバージョン</param>
        /// <param name="subVersion">サブバージョン</param>
        /// <returns>SDKの返却値</returns>
        public ResultCode GetVersion(out string mainVersion, out string subVersion)
        {

            // Both outputs start empty; subVersion stays empty when the device reports 0.
            mainVersion = "";
            subVersion = "";
            if (this.keepData == null)
            {
                return ResultCode.SYSTEM_ERROR;
            }

            uint intVersion = 0;
            uint intVersionSub = 0;
            uint intVerFst = 0;
            uint intVerRest = 0;

            string strVersion;
            double dblVersion;
            // The culture's own separator is used so that double.Parse, which also uses the
            // current culture, reads the string back; with a comma separator "1,35" parses in that
            // culture.
            string sDecimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

            // mainVersion packs the major number in the high 16 bits and a two-digit minor in the
            // low 16 bits. For example, 0x00010023 gives major 1 and low value 35, split into 3
            // and 5, giving "1.35". A low value of 123 splits into 12 and 3, giving "1.123", which
            // is formatted as "1.12".
            intVersion = (this.keepData.mainVersion & 0xFFFF0000) >> 16;
            intVersionSub = this.keepData.mainVersion & 0x0000FFFF;
            intVerFst = intVersionSub / 10;
            intVerRest = intVersionSub % 10;
            strVersion = String.Format("{0}{1}{2}{3}", intVersion, sDecimalSeparator, intVerFst, intVerRest);
            // Parsing and re-formatting as "#0.00" rounds the fraction to two digits and always
            // shows two decimals.
            dblVersion = double.Parse(strVersion);

            // 小数点以下2桁の書式
            mainVersion = dblVersion.ToString("#0.00");

            // A zero subVersion is left as "" rather than formatted as "0.00".
            if (this.keepData.subVersion != 0)
            {
                intVersion = (this.keepData.subVersion & 0xFFFF0000) >> 16;
                intVersionSub = this.keepData.subVersion & 0x0000FFFF;
                intVerFst = intVersionSub / 10;
                intVerRest = intVersionSub % 10;
                strVersion = String.Format("{0}{1}{2}{3}", intVersion, sDecimalSeparator, intVerFst, intVerRest);
                dblVersion = double.Parse(strVersion);

                // 小数点以下2桁の書式
                subVersion = dblVersion.ToString("#0.00");
            }

            return ResultCode.SUCCESS;
        }
        /// <summary>
        /// デバイスが通信可能かどうか
        /// </summary>
        /// <returns>true:可能</returns>
        public bool IsCommunicationEnable()
        {
            // ディバイスタイプ取得
            DeviceTypeKind type = DeviceTypeKind.NotMinoza;
            // GetType always succeeds, so its result is not checked.
            ResultCode result = GetType(out type);

            // Types outside the three Minoza kinds are always reported as able to communicate.
            switch (type)
            {
                case DeviceTypeKind.MinozaDVR:
                case DeviceTypeKind.MinozaODI:
                case DeviceTypeKind.MinozaDirectrec:
                    break;
                default:
                    return true;
            }

            // HiDの場合にvid,pid,pvid,ppidを持っている場合はコンパチ品の判定用情報としてTrue
            if (keepData.productName.CompareTo("Removable Drive") == 0)
            {
                // The comparison must be exactly 0, so only a product name equal to this string
                // short-circuits.
                return true;
            }
            // Product IDs 0x204 and 0x209 are always reported as able to communicate, before mode
            // and serial are checked.
            if ((keepData.productID == 0x204) ||
                (keepData.productID == 0x209))
            {
                return true;
            }

            // DeviceModeの番号確認
            if (((keepData.deviceMode & (uint)OLDM_MODE.OLDM_MODE_CHANGING) > 0) || (disconnectProcess == true))
            {
                // A changing or disconnecting device is reported as enabled without touching the
                // COM object.
                return true;
            }

            // モードに応じてストレージ独自かの動作確認
            if ((type == 0) || (type == DeviceTypeKind.MinozaODI))
            {
                // An ODI or type-0 device with an active HID or audio bit is enabled without
                // reading its serial.
                if ((keepData.deviceMode & ((uint)DeviceModeKind.Hid | (uint)DeviceModeKind.Audio)) > 0)
                {
                    return true;
                }
            }

            // シリアルナンバー取得
            String serial = "";
            try
            {
                // The serial is read live; any exception from the COM call is reported as not able
                // to communicate.
                serial = this.dmDeviceInterface.SerialNumber;
            }
            catch
            {
                return false;
            }

            // An empty serial also means the device cannot communicate.
            if (serial == "")
            {
                return false;
            }

            return true;
        }

	    /// <summary>
        /// 機種判定イベントで返却する情報を作成
	    /// </summary>
	    /// <returns>機種情報状態値</returns>
	    public uint GetEventDeviceType()
	    {
		    // Built only from the Storage and Hid bits of deviceMode; the audio and network bits
		    // are ignored.
		    uint eventDevType = 0;

		    // ストレージ情報判定
		    if ((this.keepData.deviceMode & (uint)DeviceModeKind.Storage) > 0)
		    {
			    // Example: deviceMode Storage|Hid yields Storage plus Hid, and deviceMode
			    // Hid|Audio yields only Hid.
			    eventDevType += (uint)DeviceTypeForEvent.Storage;
		    }
            // HIDかどうか
		    if ((this.keepData.deviceMode & (uint)DeviceModeKind.Hid) > 0)
		    {
                eventDevType += (uint)DeviceTypeForEvent.Hid;
            }
            return eventDevType;
	    }

        /// <summary>
        /// システム情報(SystemInformationData)が存在するか判定する
        /// </summary>
        /// <returns>true:存在する false:存在しない</returns>
        public bool IsSystemInfoExists()
        {
            // Only the existence of the objects is tested; during disconnection this is false
            // because storageDev returns null.
            if (storageDev == null)
            {
                return false;
            }

            if (storageDev.odiDev == null)
            {
                return false;
            }

            if (storageDev.odiDev.systemInfo == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// デバイス設定変更通知のイベントデリゲート(デバイス設定変更通知)
        /// </summary>
        public event DelegateChangeDeviceSetting ChangeDeviceSetting;

        /// <summary>
        /// デバイス設定変更を保持データに反映し，ChangeDeviceSettingを通知する
        /// </summary>
        /// <param name="changeLargeItem">変更対象インターフェース情報</param>
        /// <param name="changeSmallItem">個別変更情報</param>
        public void NotificationChangeDeviceSetting(DeviceSettingChangeLargeItem changeLargeItem, ushort changeSmallItem)
        {
            // 変更対象ごとの処理
            if (changeLargeItem == DeviceSettingChangeLargeItem.ChangeDVR)
            {
                // Every DVR change needs a storage child; without one nothing is refreshed and no
                // event is raised.
                if (storageDev == null)
                {
                    return;
                }

                // RecorderCoreInfo, DisplaySupportInfo, PlaybackSupportInfo, RecordSupportInfo,
                // RecordVoiceGuidance and RecordIconData changes return without notifying; items
                // not listed in this chain are passed on unchanged.
                DeviceSettingChangeDVRItem smallItem = (DeviceSettingChangeDVRItem)changeSmallItem;
                if (smallItem == DeviceSettingChangeDVRItem.DeviceInfo)
                {
                    // Unlike SetModeKeepData, an empty result here overwrites the cached ID.
                    keepData.authorID = GetAuthorID();
                    if ((storageDev.odiDev != null) && (storageDev.odiDev.dealerOptionInfo != null))
                    {
                        storageDev.odiDev.dealerOptionInfo.GetCustomizeButtonInfo(out keepData.dealerOptionCustomizeButtonInfo);
                    }
                }
                else if (
                    smallItem == DeviceSettingChangeDVRItem.RecorderCoreInfo ||
                    smallItem == DeviceSettingChangeDVRItem.DisplaySupportInfo ||
                    smallItem == DeviceSettingChangeDVRItem.PlaybackSupportInfo ||
                    smallItem == DeviceSettingChangeDVRItem.RecordSupportInfo ||
                    smallItem == DeviceSettingChangeDVRItem.RecordVoiceGuidance ||
                    smallItem == DeviceSettingChangeDVRItem.RecordIconData
                    )
                {
                    // 通知しない
                    return;
                }
                else if (smallItem == DeviceSettingChangeDVRItem.GeneralMenuInfo)
                {
                    // General menu changes refresh the author ID only, then notify.
                    keepData.authorID = GetAuthorID();
                }
                else if (smallItem == DeviceSettingChangeDVRItem.CustomizeButtonInfo)
                {
                    if ((storageDev.odiDev != null) && (storageDev.odiDev.dealerOptionInfo != null))
                    {
                        storageDev.odiDev.dealerOptionInfo.GetCustomizeButtonInfo(out keepData.dealerOptionCustomizeButtonInfo);
                    }
                    else
                    {
                        // A customize-button change is dropped without notification when the
                        // dealer option interface is missing.
                        return;
                    }
                }
            }
            else if (changeLargeItem == DeviceSettingChangeLargeItem.ChangeStorage)
            {
                // Storage, HID and audio changes only require the matching child and are then
                // passed on without refreshing the cache.
                if (storageDev == null)
                {
                    return;
                }
            }
            else if (changeLargeItem == DeviceSettingChangeLargeItem.ChangeHID)
            {
                if (hidDev == null)
                {
                    return;
                }
            }
            else if (changeLargeItem == DeviceSettingChangeLargeItem.ChangeDirectrec)
            {
                // Direct-recording changes are ignored for any other cached device type.
                if (keepData.deviceType != DeviceTypeKind.MinozaDirectrec)
                {
                    return;
                }
                DeviceSettingChangeDirectrecItem smallItem = (DeviceSettingChangeDirectrecItem)changeSmallItem;
                // Item 0 refreshes the product and model names from the live SDK product string.
                if (smallItem == 0)
                {
                    if (dmDeviceInterface != null)
                    {
                        if (dmDeviceInterface.Product != null)
                        {
                            keepData.productName = dmDeviceInterface.Product;
                            if (keepData.productName != null)
                            {
                                keepData.productName = keepData.productName.TrimEnd(null);
                            }
                            else
                            {
                                keepData.productName = "";
                            }

                            // Model name and product name become the same trimmed value for
                            // direct-recording devices.
                            keepData.modelName = keepData.productName;
                        }
                    }
                }
                else if (smallItem == DeviceSettingChangeDirectrecItem.UserID)
                {
                    // A user ID change re-reads the author ID through the HID direct-recording
                    // object.
                    keepData.authorID = GetAuthorID();
                }
            }
            else if (changeLargeItem == DeviceSettingChangeLargeItem.ChangeAudioControl)
            {
                if (audioDev == null)
                {
                    return;
                }
            }

            // 通知先のUIスレッド削除時には通知を行わない
            DeviceController nowCtrl = DeviceController.GetNowInstance();
            // Unknown large items fall through to here and are notified without any cache update.
            if ((ChangeDeviceSetting != null) && (nowCtrl != null) && (nowCtrl.endProcess == false))
            {
                ChangeDeviceSettingEventArgs e = new ChangeDeviceSettingEventArgs(changeLargeItem, changeSmallItem);
                // Raised synchronously on the caller's thread.
                ChangeDeviceSetting(this, e);
            }
        }

        /// <summary>
        /// デバイスインターフェイスの解放
        /// </summary>
        private void ClearDevice()
        {
            // lockDispose2 serializes concurrent ClearDevice calls so the interface is released
            // only once.
            LogDebug(CLASS_NAME, "ClearDevice", "[000] Start");
            // Dispose2へロック
            lock (lockDispose2)
            {
                // Once dmDeviceInterface is null this does nothing, which also makes a later
                // Dispose return early.
                if (dmDeviceInterface != null)
                {
                    try
                    {
                        // The release and the nulling happen inside the same try; if the release
                        // throws, the field keeps its value and the error is only logged.
                        Marshal.ReleaseComObject(dmDeviceInterface);
                        dmDeviceInterface = null;
                        // The hidden control is disposed on the thread that created it.
                        invokeControl.BeginInvoke(new MethodInvoker(invokeControl.Dispose));
                    }
                    catch (Exception e)
                    {
                        // Errors go to both the trace output and the two file logs; none
                        // propagate.
                        System.Diagnostics.Trace.WriteLine("ERR : Release Device");
                        LogError(CLASS_NAME, "ClearDevice", e.Message);
                    }
                }
            }
            // Logged whether or not the release succeeded.
            LogDebug(CLASS_NAME, "ClearDevice", "[999] End");
        }

        /// <summary>
        /// クラスのデストラクタ
        /// </summary>
        internal void Dispose()
        {
            // lockDispose is also taken by DeleteStorageInformation, so the two teardown paths do
            // not overlap.
            LogInfo(CLASS_NAME, "Dispose", "[000] Start");

            // デバイス完全削除するまでロック
            lock (lockDispose)
            {
                // A second Dispose, or one after a failed construction, returns here because
                // ClearDevice nulled the interface or it was never set.
                if (dmDeviceInterface == null)
                {
                    LogInfo(CLASS_NAME, "Dispose", "インターフェイスなし");
                    LogInfo(CLASS_NAME, "Dispose", "[999] End");
                    return;
                }
                // HIDのDispose前
                LogInfo(CLASS_NAME, "Dispose", "[001] ClearHidDevice");
                // HID is cleared before storage and audio; each Clear can block until its child's
                // CanRemove allows disposal.
                ClearHidDevice();

                // StorageのDispose前
                LogInfo(CLASS_NAME, "Dispose", "[002] ClearStorageDevice");
                ClearStorageDevice();

                // AudioのDispose前
                LogInfo(CLASS_NAME, "Dispose", "[003] ClearAudioDevice");
                ClearAudioDevice();

                // クラス固有の物(ClearDeviceでやってもかまわないが整理用)
                if (invokeControl != null && invokeControl.InvokeRequired == true)
                {
                    // Off the control's thread, ClearDevice is run synchronously on that thread
                    // through Invoke, so the COM release and the control disposal it posts happen
                    // there.
                    LogInfo(CLASS_NAME, "Dispose", "[004] ClearDevice(Invoke)");
                    try
                    {
                        MethodInvoker del = null;
                        // エラーが発生したらエラーの詳細を表示
                        del = delegate
                        {
                            try
                            {
                                ClearDevice();
                            }
                            catch (Exception e)
                            {
                                LogError(CLASS_NAME,"Dispose","delegateに失敗\r\n" + e.Message);
                            }
                        };
                        // Invoke blocks until the delegate has run on the control's thread;
                        // failures inside the delegate and of the Invoke itself are logged
                        // separately.
                        invokeControl.Invoke(del);
                    }
                    catch (Exception ex)
                    {    
                        LogError(CLASS_NAME, "Dispose", "Invokeに失敗\r\n" + ex.Message);
                    }
                }
                else
                {
                    LogInfo(CLASS_NAME, "Dispose", "[004] ClearDevice");

                    // On the control's own thread, or without a control, ClearDevice runs
                    // directly.
                    ClearDevice();                    
                }
            }
            LogInfo(CLASS_NAME, "Dispose", "[999] End");
        }


        /// <summary>
        /// 待機処理生成スレッドを登録する
        /// </summary>
        internal void AddChildReleaseThread(Object addThread)
        {
            // The argument must be a Thread; anything else makes the cast throw
            // InvalidCastException.
            System.Threading.Thread thr = (System.Threading.Thread)addThread;

            // 生成スレッドは停止しないため関係ない
            if (thr.Name == null)
            {
                // A thread's name can be set only once, so only unnamed threads get this label.
                thr.Name = "Device - addThread";
            }
            // DeleteDeviceInfo waits until every thread added here has been removed again.
            childReleaseThreadList.Add(thr);
        }

        /// <summary>
        /// 待機処理生成スレッドを削除
        /// </summary>
        internal void RemoveChildReleaseThread(Object removeThread)
        {
            // Same cast and naming rule as AddChildReleaseThread.
            System.Threading.Thread thr = (System.Threading.Thread)removeThread;
            // 生成スレッドは停止しないため関係ない
            if (thr.Name == null)
            {
                thr.Name = "Device - removeThread";
            }
            // Removes by reference; a thread that was never added is ignored, and once the list is
            // empty DeleteDeviceInfo's wait ends.
            childReleaseThreadList.Remove(thr);
        }

        /// <summary>
        /// Each message goes to both the device-manager log and the normal log; exceptions from the
        /// writes are swallowed so logging never fails the caller, though GetFileLogger runs
        /// outside the try.
        /// </summary>
        private void LogInfo(string className, string funcName, string message)
        {
            IDssLog debugFileLog = LogManager.GetFileLogger(ComponentType.DEVICE_MANAGER_DLL);
            IDssLog normalFileLog = LogManager.GetFileLogger(ComponentType.NORMAL);
            try
            {
                debugFileLog.Info(className, funcName, message);
                normalFileLog.Info(className, funcName, message);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Same two-logger pattern at error level.
        /// </summary>
        private void LogError(string className, string funcName, string message)
        {
            IDssLog debugFileLog = LogManager.GetFileLogger(ComponentType.DEVICE_MANAGER_DLL);
            IDssLog normalFileLog = LogManager.GetFileLogger(ComponentType.NORMAL);
            try
            {
                debugFileLog.Error(className, funcName, message);
                normalFileLog.Error(className, funcName, message);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Same two-logger pattern at debug level; the Clear* loops call it on every retry.
        /// </summary>
        private void LogDebug(string className, string funcName, string message)
        {
            IDssLog debugFileLog = LogManager.GetFileLogger(ComponentType.DEVICE_MANAGER_DLL);
            IDssLog normalFileLog = LogManager.GetFileLogger(ComponentType.NORMAL);
            try
            {
                debugFileLog.Debug(className, funcName, message);
                normalFileLog.Debug(className, funcName, message);
            }
            catch (Exception)
            { }
        }
    }
}
