/*
 * Wraps a device's COM audio control object so callers can read and write microphone sensitivity
 * and the activity lamp's control mode and switch, converting between the object's uint properties
 * and enums and reporting each outcome as a ResultCode. GetAudioInformation and
 * SetAudioInformation call the single-item accessors in a fixed order and fold any failure into
 * one error code. The MinozaDirectrec device type has its lamp accessors rejected with
 * UseAPIError, while the aggregate methods skip those accessors for that type. A reference count
 * lets owners decide when the object may be removed, and Dispose releases the COM object. Once the
 * interface is null, the accessors return NotImplemented.
 */
using DSS.DSSLogger;
using olydvmgr;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace DSS.DeviceOperation
{
    /// <summary>
    /// 音声機能のデバイス情報
    /// </summary>
    public class AudioInformation
    {
        /// <summary>
        /// マイク感度
        /// </summary>
        public AudioRecSense micSense;
        /// <summary>
        /// 動作中ランプ制御モード
        /// </summary>
        public LEDControlMode ledMode;
        /// <summary>
        /// 動作中ランプ点灯スイッチ
        /// </summary>
        public LEDSwitchCondition ledSwitch;
    }
    /// <summary>
    /// デバイスの音声情報クラス
    /// </summary>
    public class AudioDevice
    {
        /// <summary>
        /// Used as the class tag in the debug entries Dispose writes.
        /// </summary>
        private const string CLASS_NAME = "AudioDevice";

        /// <summary>
        /// Set by the constructor and released and nulled by Dispose; every accessor checks it for
        /// null before touching the device.
        /// </summary>
        private olydvmgr.COLDMAudioControl audioControlInterface;
        /// <summary>
        /// Fixed at construction; the MinozaDirectrec value changes how each lamp accessor and both
        /// aggregate methods behave.
        /// </summary>
        private DeviceTypeKind deviceType;
        /// <summary>
        /// Holds the reference count behind IncrementRef, DecrementRef and CanRemove; the counting
        /// rule itself lives in ObjectExclusion.
        /// </summary>
        private ObjectExclusion objectexclusion = new ObjectExclusion();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="audioInterface">AUDIOインターフェース</param>
        /// <param name="type">デバイスタイプ</param>
        public AudioDevice(COLDMAudioControl audioInterface, DeviceTypeKind type)
        {
            // A null interface is accepted here without complaint; the object then answers
            // NotImplemented instead of throwing.
            audioControlInterface = audioInterface;
            deviceType = type;
        }
        /// <summary>
        /// 削除可能な場合に、trueを返却する。
        /// </summary>
        /// <returns>true:削除可能, false:削除不可能</returns>
        internal bool CanRemove()
        {
            // The answer comes entirely from the shared counter, so it depends on callers pairing
            // IncrementRef with DecrementRef.
            return objectexclusion.CanRemove();
        }
        /// <summary>
        /// 参照カウンタを1加算する
        /// </summary>
        public int IncrementRef()
        {
            // Each user that calls this needs a matching DecrementRef, or the count that CanRemove
            // relies on never falls back.
            return objectexclusion.IncrementRef();
        }
        
        /// <summary>
        /// 参照カウンタを1減算する
        /// </summary>
        public int DecrementRef()
        {
            return objectexclusion.DecrementRef();
        }

        /// <summary>
        /// 音声情報取得
        /// </summary>
        /// <param name="audioInfo">音声情報</param>
        /// <returns>結果コード</returns>
        public ResultCode GetAudioInformation(out AudioInformation audioInfo)
        {
            // The caller gets null with NotImplemented, but on InstrumentationError it gets an
            // object whose fields may be only partly read.
            audioInfo = null;

            if (audioControlInterface == null)
            {
                return ResultCode.NotImplemented;
            }
            audioInfo = new AudioInformation();

            // Failures are collected rather than returned early, so every item is still attempted
            // after one fails.
            bool anyError = false;
            // The out arguments are fields of the new object, so each accessor writes straight
            // into audioInfo.
            ResultCode rc = GetMicSense(out audioInfo.micSense);
            if (rc != ResultCode.Normal) { anyError = true; }
            // MinozaDirectrec has no lamp support, so both lamp fields are filled with UnSupport
            // without touching the interface and the result can still be Normal.
            if (deviceType == DeviceTypeKind.MinozaDirectrec)
            {
                audioInfo.ledMode = LEDControlMode.UnSupport;
                audioInfo.ledSwitch = LEDSwitchCondition.UnSupport;
            }
            else
            {
                rc = GetLEDControlMode(out audioInfo.ledMode);
                if (rc != ResultCode.Normal) { anyError = true; }
                rc = GetLEDSwitchCondition(out audioInfo.ledSwitch);
                if (rc != ResultCode.Normal) { anyError = true; }
            }
            // いずれの取得で失敗しても処理失敗にしている
            if (anyError)
            {
                // The specific codes from the accessors are discarded here. For example, a lamp
                // mode read that failed while the others succeeded still yields only
                // InstrumentationError.
                return ResultCode.InstrumentationError;
            }

            return ResultCode.Normal;
        }

        /// <summary>
        /// 音声情報設定
        /// </summary>
        /// <param name="audioInfo">音声情報</param>
        /// <returns>結果コード</returns>
        public ResultCode SetAudioInformation(AudioInformation audioInfo)
        {
            // The argument is checked before the interface, so a null argument gives ArgumentError
            // even after Dispose.
            if (audioInfo == null)
            {
                return ResultCode.ArgumentError;
            }

            if (audioControlInterface == null)
            {
                return ResultCode.NotImplemented;
            }

            // Writes go in the order mic sense, lamp mode, lamp switch. A failed write does not
            // stop the later ones, so the device can end up partly updated.
            bool anyError = false;
            ResultCode rc = SetMicSense(audioInfo.micSense);
            if (rc != ResultCode.Normal) { anyError = true; }
            // For MinozaDirectrec the lamp values in audioInfo are ignored, so UnSupport in them
            // does not cause a failure.
            if (deviceType != DeviceTypeKind.MinozaDirectrec)
            {
                // The mode is written before the switch, so SetLEDSwitchCondition reads the mode
                // just written when it decides whether to switch to App temporarily.
                rc = SetLEDControlMode(audioInfo.ledMode);
                if (rc != ResultCode.Normal) { anyError = true; }
                rc = SetLEDSwitchCondition(audioInfo.ledSwitch);
                if (rc != ResultCode.Normal) { anyError = true; }
            }
            // いずれの設定で失敗しても処理失敗にしている
            if (anyError)
            {
                // Setting failures use a different code from GetAudioInformation's
                // InstrumentationError.
                return ResultCode.InstrumentationSettingError;
            }

            return ResultCode.Normal;
        }

        /// <summary>
        /// マイク感度取得
        /// </summary>
        /// <param name="micSense">マイク感度</param>
        /// <returns>結果コード</returns>
        public ResultCode GetMicSense(out AudioRecSense micSense)
        {
            // Dictation is what the caller receives alongside NotImplemented.
            micSense = AudioRecSense.Dictation;
            if (audioControlInterface == null)
            {
                return ResultCode.NotImplemented;
            }
            // The uint is cast with no range check, so a number with no named member still becomes
            // an AudioRecSense value.
            micSense = (AudioRecSense)audioControlInterface.MicSense;

            return ResultCode.Normal;
        }

        /// <summary>
        /// マイク感度設定
        /// </summary>
        /// <param name="micSense">マイク感度</param>
        /// <returns>結果コード</returns>
        public ResultCode SetMicSense(AudioRecSense micSense)
        {
            if (audioControlInterface == null)
            {
                return ResultCode.NotImplemented;
            }
            try
            {
                // Any exception thrown by the COM setter is reduced to UnknownError.
                audioControlInterface.MicSense = (uint)micSense;
            }
            catch (Exception)
            {
                return ResultCode.UnknownError;
            }

            return ResultCode.Normal;
        }

        /// <summary>
        /// 動作中ランプ制御モード取得
        /// </summary>
        /// <param name="ledMode">動作中ランプ制御モード</param>
        /// <returns>結果コード</returns>
        public ResultCode GetLEDControlMode(out LEDControlMode ledMode)
        {
            // Device is what the caller receives alongside NotImplemented.
            ledMode = LEDControlMode.Device;
            if (audioControlInterface == null)
            {
                return ResultCode.NotImplemented;
            }
            // Unlike the aggregate getter, a direct call for this type reports UseAPIError and
            // hands back UnSupport.
            if (deviceType == DeviceTypeKind.MinozaDirectrec)
            {
                ledMode = LEDControlMode.UnSupport;
                return ResultCode.UseAPIError;
            }
            ledMode = (LEDControlMode)audioControlInterface.LEDCtrlMode;

            return ResultCode.Normal;
        }

        /// <summary>
        /// 動作中ランプ制御モード設定
        /// </summary>
        /// <param name="ledMode">動作中ランプ制御モード</param>
        /// <returns>結果コード</returns>
        public ResultCode SetLEDControlMode(LEDControlMode ledMode)
        {
            if (audioControlInterface == null)
            {
                return ResultCode.NotImplemented;
            }
            if (deviceType == DeviceTypeKind.MinozaDirectrec)
            {
                return ResultCode.UseAPIError;
            }
            try
            {
                audioControlInterface.LEDCtrlMode = (uint)ledMode;
            }
            catch (Exception)
            {
                return ResultCode.UnknownError;
            }

            return ResultCode.Normal;
        }

        /// <summary>
        /// 動作中ランプ点灯スイッチ取得
        /// </summary>
        /// <param name="ledSwitch">動作中ランプ点灯スイッチ</param>
        /// <returns>結果コード</returns>
        public ResultCode GetLEDSwitchCondition(out LEDSwitchCondition ledSwitch)
        {
            // Off is what the caller receives alongside NotImplemented.
            ledSwitch = LEDSwitchCondition.Off;
            if (audioControlInterface == null)
            {
                return ResultCode.NotImplemented;
            }
            // As with the control mode, a direct call for this type yields UnSupport and
            // UseAPIError.
            if (deviceType == DeviceTypeKind.MinozaDirectrec)
            {
                ledSwitch = LEDSwitchCondition.UnSupport;
                return ResultCode.UseAPIError;
            }
            ledSwitch = (LEDSwitchCondition)audioControlInterface.LEDSwitch;

            return ResultCode.Normal;
        }

        /// <summary>
        /// 動作中ランプ点灯スイッチ設定
        /// </summary>
        /// <param name="ledSwitch">動作中ランプ点灯スイッチ</param>
        /// <returns>結果コード</returns>
        public ResultCode SetLEDSwitchCondition(LEDSwitchCondition ledSwitch)
        {
            if (audioControlInterface == null)
            {
                return ResultCode.NotImplemented;
            }
            if (deviceType == DeviceTypeKind.MinozaDirectrec)
            {
                return ResultCode.UseAPIError;
            }

            // The mode is read before any write so that it can be restored afterwards.
            LEDControlMode currentMode = (LEDControlMode)audioControlInterface.LEDCtrlMode;

            try
            {
                // 動作中ランプが「機器」に設定されている場合、「アプリ」に切り替える
                if (currentMode == LEDControlMode.Device)
                {
                    // For example, when the mode is Device the writes are App, then the switch,
                    // then Device again. When the mode is App, only the switch is written.
                    audioControlInterface.LEDCtrlMode = (uint)LEDControlMode.App;
                }
                // スイッチ状態を切り替える
                audioControlInterface.LEDSwitch = (uint)ledSwitch;
                // 動作中ランプが「機器」に設定されていた場合、もとに戻す
                if (currentMode == LEDControlMode.Device)
                {
                    audioControlInterface.LEDCtrlMode = (uint)LEDControlMode.Device;
                }
            }
            catch (Exception)
            {
                // If the switch write throws after the mode was changed to App, the mode is put
                // back to Device.
                if (currentMode == LEDControlMode.Device)
                {
                    try
                    {
                        audioControlInterface.LEDCtrlMode = (uint)LEDControlMode.Device;
                    }
                    catch (Exception)
                    {
                    }
                }
                // Whichever write failed, the exception is dropped and UnknownError is returned; a
                // failed restore is also silently ignored.
                return ResultCode.UnknownError;
            }
            return ResultCode.Normal;
        }

        /// <summary>
        /// Internal and not IDisposable, so the owner must call it explicitly. A second call finds
        /// the field null and only logs.
        /// </summary>
        internal void Dispose()
        {
            // ログ出力（デバッグ）
            LogDebug(CLASS_NAME, "Dispose", "[000] Start");

            // インタフェース破棄
            if (audioControlInterface != null)
            {
                // Releasing the runtime callable wrapper and then nulling the field makes later
                // accessor calls return NotImplemented instead of using the released object.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(audioControlInterface);
                audioControlInterface = null;
            }

            // ログ出力（デバッグ）
            LogDebug(CLASS_NAME, "Dispose", "[999] End");
        }

        /// <summary>
        /// Each helper writes the same entry to both the device log and the operator log. Any
        /// exception from the writes is swallowed so that logging cannot break the caller.
        /// </summary>
        private void LogInfo(string className, string funcName, string message)
        {
            // The loggers are looked up again on every call rather than cached in fields.
            IDssLog dssDebugLog = LogManager.GetFileLogger(ComponentType.FileDeviceLog);
            IDssLog dssOperatorLog = LogManager.GetFileLogger(ComponentType.File_OperatorLog);

            try
            {
                dssDebugLog.Info(className, funcName, message);
                dssOperatorLog.Info(className, funcName, message);
            }
            catch { }
        }

        /// <summary>
        /// The same two-log pattern as LogInfo, at error level.
        /// </summary>
        private void LogError(string className, string funcName, string message)
        {
            IDssLog dssDebugLog = LogManager.GetFileLogger(ComponentType.FileDeviceLog);
            IDssLog dssOperatorLog = LogManager.GetFileLogger(ComponentType.File_OperatorLog);

            try
            {
                dssDebugLog.Error(className, funcName, message);
                dssOperatorLog.Error(className, funcName, message);
            }
            catch { }
        }

        /// <summary>
        /// The same two-log pattern, at debug level; this is the level Dispose uses.
        /// </summary>
        private void LogDebug(string className, string funcName, string message)
        {
            IDssLog dssDebugLog = LogManager.GetFileLogger(ComponentType.FileDeviceLog);
            IDssLog dssOperatorLog = LogManager.GetFileLogger(ComponentType.File_OperatorLog);

            try
            {
                dssDebugLog.Debug(className, funcName, message);
                dssOperatorLog.Debug(className, funcName, message);
            }
            catch { }
        }
    }
}
