/*
 * Reads and writes a device's setting groups (general, playback, recording, display, security,
 * dictation, worktype, author profile, folder, function button and foot pedal) through COM
 * interfaces, and exposes each group as a plain setting object. The constructor takes a
 * device-info object and a general-setting interface, then queries every other group interface
 * once. A group whose query fails stays null, and calls on that group return
 * EC_ERROR_FUNCTION_FAILED. Each group has a Get that copies properties into a new object, and a
 * Set whose private helper writes every field, keeps going past failures, then commits with Flush
 * or Set. Some flushes and resets raise change events, and Dispose releases the wrappers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DSS.DeviceOperation
{
    /// <summary>
    /// Holds one COM wrapper per setting group, plus a kept copy of the advanced general setting
    /// that is never sent to the device. Nothing in the class takes a lock, so concurrent callers
    /// share the same wrappers and the same kept copy.
    /// </summary>
    public class SystemInformationSinceVer3
    {
        /// <summary>
        /// Number of option items in each worktype entry. The option-item read and write loops run
        /// j from 0 to 9, so each OptionItemData array needs at least this many slots.
        /// </summary>
        public const ushort WORKTYPE_LIST_OPTIONITEM_COUNT = 10;
        /// <summary>
        /// Byte limit for each worktype name, counted with Encoding.Default. A longer name is
        /// skipped and flagged as an error; it is not cut to fit.
        /// </summary>
        public const ushort WORKTYPE_NAME_MAX_LEN = 16;
        /// <summary>
        /// Byte limit for an option item's default text. The check runs only when that item's
        /// input-button default is InputButtonDefault.Default.
        /// </summary>
        public const ushort WORKTYPE_LIST_OPTIONITEM_DEFAULT_MAX_LEN = 20;
        /// <summary>
        /// Length limit passed to Device.CheckAuthorID, both for the general author ID and for
        /// every author ID in the profile list.
        /// </summary>
        public const ushort AUTHORID_MAX_LEN = 16;
        /// <summary>
        /// With PRIORITY_LEVEL_MAX this gives the inclusive range for author profile priority
        /// levels. A level outside 0 to 15, such as 16, is not written and makes the set report
        /// failure.
        /// </summary>
        public const ushort PRIORITY_LEVEL_MIN = 0;
        public const ushort PRIORITY_LEVEL_MAX = 15;
        /// <summary>
        /// Byte limit for a folder encryption password under Encoding.Default. A longer password is
        /// not written, but the folder's encryption flag is still written.
        /// </summary>
        public const ushort FOLDER_PROPERTY_ENCRYPTION_PASSWARD_MAX_LEN = 16;

        /// <summary>
        /// Device-info object that every other group interface is queried from. When it is null, no
        /// group interface is obtained, and the HardWrite branches return before committing.
        /// </summary>
        private olydvmgr.IOLDMOlympusDeviceInfo2 olympusInterface;

        /// <summary>
        /// Supplied by the caller rather than queried in GetInterface, yet Dispose releases it in
        /// the same way as the queried wrappers.
        /// </summary>
        private olydvmgr.IOLDMBasicGeneralSetting2 basicGeneralSettingInterface;
        /// <summary>
        /// Version-4 playback interface. successBasicPlaybackVersion records that it was obtained,
        /// and the version-gated cue-review fields depend on that record.
        /// </summary>
        private olydvmgr.IOLDMBasicPlaybackSetting4 basicPlaybackSettingInterface;
        /// <summary>
        /// Each of these wrappers stays null when its query fails. Every public method for a group
        /// checks its own wrapper first and returns EC_ERROR_FUNCTION_FAILED on null.
        /// </summary>
        private olydvmgr.IOLDMBasicRecordingSetting2 basicRecordingSettingInterface;
        private olydvmgr.IOLDMBasicDisplaySetting2 basicDisplaySettingInterface;
        private olydvmgr.IOLDMAdvancedGeneralSetting3 advancedGeneralSettingInterface;
        private olydvmgr.IOLDMAdvancedDisplaySetting2 advancedDisplaySettingInterface;
        private olydvmgr.IOLDMSecuritySetting2 securitySettingInterface;
        private olydvmgr.IOLDMDictationSetting2 dictationSettingInterface;
        private olydvmgr.IOLDMWorktypeList2 worktypeListInterface;
        private olydvmgr.IOLDMAuthorProfileList2 authorProfileListInterface;
        private olydvmgr.IOLDMFolderPropertyList2 folderPropertyListInterface;
        private olydvmgr.IOLDMFunctionButtonSetting2 functionButtonSettingInterface;
        private olydvmgr.IOLDMFootPedalSetting2 footPedalSettingInterface;
        /// <summary>
        /// Supplies the product ID. The advanced general setters use it to override the menu
        /// permission for two product IDs.
        /// </summary>
        private RecorderInformation recorderInformationClass;

        /// <summary>
        /// Filled only by SetAdvancedGeneralSettingKeepData and returned as the same instance by
        /// GetAdvancedGeneralSettingKeepData. It starts as a new default object and is never
        /// reassigned.
        /// </summary>
        private AdvancedGeneralSetting keepAdvancedGeneral = new AdvancedGeneralSetting();

        /// <summary>
        /// 0 until GetInterface obtains the version-4 playback interface, then 4. The playback
        /// getter and setter compare it with 2 and 4 to decide which cue-review fields to read or
        /// write.
        /// </summary>
        private uint successBasicPlaybackVersion;

        /// <summary>
        /// Stores the supplied objects and queries the group interfaces once. Nothing retries
        /// later, so a group that fails here stays unavailable for the life of the object.
        /// </summary>
        public SystemInformationSinceVer3(olydvmgr.IOLDMOlympusDeviceInfo2 olympusInfo, olydvmgr.IOLDMBasicGeneralSetting2 basicGeneral, RecorderInformation recorderInformation)
        {
            olympusInterface = olympusInfo;
            basicGeneralSettingInterface = basicGeneral;
            recorderInformationClass = recorderInformation;

            GetInterface();
        }

        /// <summary>
        /// システム情報インターフェースの取得
        /// </summary>
        /// <returns></returns>
        private void GetInterface()
        {
            // Without the device-info object no query can be made, so all queried group fields
            // stay null. Only the supplied general-setting interface is usable.
            if (olympusInterface == null)
            {
                return;
            }

            // One pointer variable is reused for every query. GetInterfaceFromSDK zeroes it before
            // each query, so a pointer left over from the previous group is never wrapped.
            IntPtr ptr = new IntPtr();
            bool result;
            
            //BasicPlaybackSetting
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMBasicPlaybackSetting4, out ptr);
            // The zero-pointer test repeats the helper's own test. Only a non-zero pointer from a
            // successful query is passed to GetObjectForIUnknown.
            if (result && ptr != new IntPtr())
            {
                // GetObjectForIUnknown returns a runtime callable wrapper that holds its own
                // reference. That is why the raw pointer can be released right after wrapping; the
                // wrapper is what Dispose frees later.
                basicPlaybackSettingInterface = (olydvmgr.IOLDMBasicPlaybackSetting4)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
                // Set in the same block as the interface, so a value of 4 always means the
                // version-4 playback interface was obtained.
                successBasicPlaybackVersion = 4;
            }

            //BasicRecordingSetting
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMBasicRecordingSetting2, out ptr);
            // Same query, wrap and release sequence as for playback. A failure here leaves only
            // the recording group unavailable and does not stop the queries that follow.
            if (result && ptr != new IntPtr())
            {
                basicRecordingSettingInterface = (olydvmgr.IOLDMBasicRecordingSetting2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //BasicDisplaySetting
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMBasicDisplaySetting2, out ptr);
            if (result && ptr != new IntPtr())
            {
                basicDisplaySettingInterface = (olydvmgr.IOLDMBasicDisplaySetting2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //AdvancedGeneralSetting
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMAdvancedGeneralSetting3, out ptr);
            if (result && ptr != new IntPtr())
            {
                advancedGeneralSettingInterface = (olydvmgr.IOLDMAdvancedGeneralSetting3)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //AdvancedDisplaySetting
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMAdvancedDisplaySetting2, out ptr);
            if (result && ptr != new IntPtr())
            {
                advancedDisplaySettingInterface = (olydvmgr.IOLDMAdvancedDisplaySetting2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //SecuritySetting
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMSecuritySetting2, out ptr);
            if (result && ptr != new IntPtr())
            {
                securitySettingInterface = (olydvmgr.IOLDMSecuritySetting2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //DictationSetting
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMDictationSetting2, out ptr);
            if (result && ptr != new IntPtr())
            {
                dictationSettingInterface = (olydvmgr.IOLDMDictationSetting2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //Worktype List
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMWorktypeList2, out ptr);
            if (result && ptr != new IntPtr())
            {
                worktypeListInterface = (olydvmgr.IOLDMWorktypeList2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //AuthorProfile List
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMAuthorProfileList2, out ptr);
            if (result && ptr != new IntPtr())
            {
                authorProfileListInterface = (olydvmgr.IOLDMAuthorProfileList2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //FolderProperty List
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMFolderPropertyList2, out ptr);
            if (result && ptr != new IntPtr())
            {
                folderPropertyListInterface = (olydvmgr.IOLDMFolderPropertyList2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //FunctionButton Setting
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMFunctionButtonSetting2, out ptr);
            if (result && ptr != new IntPtr())
            {
                functionButtonSettingInterface = (olydvmgr.IOLDMFunctionButtonSetting2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }

            //FootPedal Setting
            result = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMFootPedalSetting2, out ptr);
            // Last group queried. The order of the queries does not matter, because each one
            // depends only on the device-info object.
            if (result && ptr != new IntPtr())
            {
                footPedalSettingInterface = (olydvmgr.IOLDMFootPedalSetting2)Marshal.GetObjectForIUnknown(ptr);
                Marshal.Release(ptr);
            }
        }

        /// <summary>
        /// 機器情報インターフェースポインタ取得
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ptr"></param>
        /// <returns></returns>
        private bool GetInterfaceFromSDK(Guid id, out IntPtr ptr)
        {
            // Zeroed first, so every return path, including the null and exception paths, hands
            // back a zero pointer when it returns false.
            ptr = new IntPtr();

            if (olympusInterface == null)
            {
                return false;
            }

            try
            { 
                // QueryODIInterface fills ptr by reference. A zero pointer after the call means
                // the group is not provided, and that is reported as false rather than as an error
                // code.
                olympusInterface.QueryODIInterface(ref id, ref ptr);
                if (ptr == new IntPtr())
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                // Zeroed again because ptr is passed by reference and may have been written before
                // the exception. A false result must never come with a pointer.
                ptr = new IntPtr();
                return false;
            }
        }

        /// <summary>
        /// アクティブメディア状態変更
        /// </summary>
        public delegate void DelegateChangeActiveMedia(object sender, ActiveMediaChangeEventArgs e);

        /// <summary>
        /// アクティブメディア状態変更
        /// </summary>
        public event DelegateChangeActiveMedia ActiveMediaChangeNotify;

        /// <summary>
        /// 著者ID変更通知
        /// </summary>
        public delegate void DelegateAuthorIDChangeNotify(object sender, AuthorIDChangeEventArgs e);

        /// <summary>
        /// 著者ID変更通知
        /// </summary>
        internal event DelegateAuthorIDChangeNotify AuthorIDChangeNotify;

        #region basic general setting

        /// <summary>
        /// アクティブメディア取得
        /// </summary>
        /// <param name="activeMedia">The active media.</param>
        /// <returns></returns>
        public ResultCode GetActiveMedia(out MediaSetting activeMedia)
        {
            // Set before any check, so the out value is defined on the failure path.
            activeMedia = MediaSetting.UnSupport;

            if ( basicGeneralSettingInterface == null )
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }
 
            // The device holds the media as a byte, and it is cast straight to MediaSetting with
            // no range check. An unknown byte therefore becomes an unnamed enum value.
            activeMedia = (MediaSetting)basicGeneralSettingInterface.ActiveMediaSetting;            

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// アクティブメディア設定
        /// </summary>
        /// <param name="activeMedia">The active media.</param>
        /// <returns></returns>
        public ResultCode SetActiveMedia(MediaSetting activeMedia)
        {
            if (basicGeneralSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // A locked active media setting is refused before any write. The method returns
            // EC_ERROR_FUNCTION_NOT_EXECUTE without touching the device and without raising the
            // event.
            if (basicGeneralSettingInterface.ActiveMediaLockSetting == (byte)LockSetting.Lock)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            try
            {
                // The property write and the commit are separate steps. If this write throws, the
                // method returns before Flush, so nothing is committed.
                basicGeneralSettingInterface.ActiveMediaSetting = (byte)activeMedia;
            }
            catch (Exception )
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            try
            {
                // Flush commits the new media. If Flush throws, EC_ERROR_FLUSH is returned and no
                // event is raised, even though the property write itself succeeded.
                basicGeneralSettingInterface.Flush();
            }
            catch (Exception )
            {
                return ResultCode.EC_ERROR_FLUSH;
            }

            if (ActiveMediaChangeNotify != null)
            {
                // The value is read back from the interface after the flush instead of being taken
                // from the argument, so handlers receive what the interface now holds. Handlers
                // run synchronously on the calling thread.
                MediaSetting activeMediaChange = (MediaSetting)basicGeneralSettingInterface.ActiveMediaSetting;
                ActiveMediaChangeEventArgs args = new ActiveMediaChangeEventArgs(activeMediaChange);
                ActiveMediaChangeNotify(this, args);
            }

            return ResultCode.EC_OK;
        }


        /// <summary>
        /// 基本共通設定取得
        /// </summary>
        /// <param name="basicGeneral">[OUT]基本共通設定</param>
        /// <returns></returns>
        public ResultCode GetBasicGeneralSetting(out BasicGeneralSetting basicGeneral)
        {
            // The out object is null on every failure return, so callers must check the result
            // code before using it.
            basicGeneral = null;

            if (basicGeneralSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            basicGeneral = new BasicGeneralSetting();

            basicGeneral.version = basicGeneralSettingInterface.Version;
            basicGeneral.clock = basicGeneralSettingInterface.Clock;
            basicGeneral.priorityLevel = basicGeneralSettingInterface.PriorityLevel;
            // A null author ID from the interface becomes an empty string and trailing whitespace
            // is cut, so callers always receive a non-null ID.
            if (basicGeneralSettingInterface.AuthorID != null)
            {
                basicGeneral.authorID = basicGeneralSettingInterface.AuthorID;
                if (basicGeneral.authorID != null)
                {
                    basicGeneral.authorID = basicGeneral.authorID.TrimEnd();
                }
                else
                {
                    basicGeneral.authorID = "";
                }
            }
            else
            {
                basicGeneral.authorID = "";
            }

            // The interface holds the USB mode one below SetModeKind. For example, device byte 0
            // becomes SetModeKind value 1, and SetBasicGeneralSettingData subtracts 1 again when
            // writing.
            basicGeneral.usbModeSetting = (SetModeKind)basicGeneralSettingInterface.USBModeSetting + 1;
            basicGeneral.usbModeLockSetting = (LockSetting)basicGeneralSettingInterface.USBModeLockSetting;

            basicGeneral.activeMediaSetting = (MediaSetting)basicGeneralSettingInterface.ActiveMediaSetting;
            basicGeneral.activeMediaLockSetting = (LockSetting)basicGeneralSettingInterface.ActiveMediaLockSetting;

            basicGeneral.beepEnableSetting = (OnOffSetting)basicGeneralSettingInterface.BeepEnableSetting;
            basicGeneral.beepLockSetting = (LockSetting)basicGeneralSettingInterface.BeepLockSetting;

            basicGeneral.sleepModeSetting = (SleepMode)(basicGeneralSettingInterface.SleepModeSetting);
            basicGeneral.sleepModeLockSetting = (LockSetting)basicGeneralSettingInterface.SleepModeLockSetting;

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 基本共通設定設定
        /// </summary>
        /// <param name="basicGeneral">[IN]基本共通設定</param>
        /// <returns></returns>
        public ResultCode SetBasicGeneralSetting(BasicGeneralSetting basicGeneral)
        {
            // The one-argument overload always uses MemoryOnly, which is the flush path that also
            // raises both change events.
            return SetBasicGeneralSetting(basicGeneral, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// 基本共通設定設定
        /// </summary>
        /// <param name="basicGeneral">[IN]基本共通設定</param>
        /// <param name="option">更新オプション</param>
        /// <returns></returns>
        public ResultCode SetBasicGeneralSetting(BasicGeneralSetting basicGeneral, UpdateOption option)
        {
            // The argument is checked before the interface, so a null argument returns
            // EC_ERROR_PARAM even when the group itself is unavailable.
            if (basicGeneral == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (basicGeneralSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // All fields are written before the commit mode is chosen. A rejected field is skipped
            // and reported through the return value, while the fields that were accepted are still
            // committed below.
            bool result = SetBasicGeneralSettingData(basicGeneral);

            // HardWrite commits with Set() and sends no change notifications. The MemoryOnly path
            // flushes. Both report field failures as EC_ERROR_FLUSH_FAILED.
            if (option == UpdateOption.HardWrite)
            {
                // The HardWrite branch also needs the device-info object. Without it nothing is
                // committed, although the field writes above have already reached the interface.
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    basicGeneralSettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    basicGeneralSettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }

                // Raised after every successful flush, whether or not the author ID field changed.
                // The argument carries an empty string rather than the new ID.
                if (AuthorIDChangeNotify != null)
                {
                    AuthorIDChangeEventArgs args = new AuthorIDChangeEventArgs("");
                    AuthorIDChangeNotify(this, args);
                }

                if (ActiveMediaChangeNotify != null)
                {
                    // Read back after the flush, the same way as in SetActiveMedia. Because this
                    // path skips the lock check, the event can report a media value that
                    // SetActiveMedia would have refused.
                    MediaSetting activeMedia = (MediaSetting)basicGeneralSettingInterface.ActiveMediaSetting;
                    ActiveMediaChangeEventArgs args = new ActiveMediaChangeEventArgs(activeMedia);
                    ActiveMediaChangeNotify(this, args);
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                // Reached only on the MemoryOnly branch, so both events have already fired by the
                // time a field failure is reported here.
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 基本共通設定設定(データセット)
        /// </summary>
        /// <param name="basicGeneral">[IN]基本共通設定</param>
        /// <returns>true:全て成功 false:いずれか失敗</returns>
        private bool SetBasicGeneralSettingData(BasicGeneralSetting basicGeneral)
        {
            // Error flag: true means at least one field failed. The method returns its opposite,
            // so the callers see true when every field was accepted.
            bool bRet = false;

            // RTC標準時刻
            try
            {
                // Each field is written in its own try block, so one rejected value does not stop
                // the rest. The writes reach the interface in the order shown.
                basicGeneralSettingInterface.Clock = basicGeneral.clock;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 緊急度設定 
            try
            {
                basicGeneralSettingInterface.PriorityLevel = basicGeneral.priorityLevel;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 著者ID設定
            bool result = Device.CheckAuthorID(basicGeneral.authorID, AUTHORID_MAX_LEN);
            if(!result)
            {
                // errorになっても処理をreturnしないのは以下のprevあたりとの整合性です。
                // prev/next systeminfoもreturnしていません。
                bRet = true;
            }
            else
            {
                // 文字列長制限チェックが無いのでチェックしてからセット
                try
                {
                    // Reached only after CheckAuthorID accepts the ID against AUTHORID_MAX_LEN. A
                    // rejected ID leaves the current author ID on the interface unchanged.
                    basicGeneralSettingInterface.AuthorID = basicGeneral.authorID;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }

            // USBモード設定
            try
            {
                // Reverses the +1 applied in GetBasicGeneralSetting; for example, SetModeKind
                // value 2 is written as byte 1.
                basicGeneralSettingInterface.USBModeSetting = (byte)((basicGeneral.usbModeSetting) - 1);
            }
            catch (Exception)
            {
                bRet = true;
            }

            // USBモードロック設定
            try
            {
                basicGeneralSettingInterface.USBModeLockSetting = (byte)basicGeneral.usbModeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // アクティブメディア設定
            try
            {
                // Writes the active media without the lock check that SetActiveMedia makes. The
                // lock setting itself is written next, in the same pass.
                basicGeneralSettingInterface.ActiveMediaSetting = (byte)basicGeneral.activeMediaSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // アクティブメディアロック設定
            try
            {
                basicGeneralSettingInterface.ActiveMediaLockSetting = (byte)basicGeneral.activeMediaLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // ビープ音使用設定
            try
            {
                basicGeneralSettingInterface.BeepEnableSetting = (byte)basicGeneral.beepEnableSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // ビープ音使用ロック設定
            try
            {
                basicGeneralSettingInterface.BeepLockSetting = (byte)basicGeneral.beepLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // スリープモード設定
            try
            {
                basicGeneralSettingInterface.SleepModeSetting = (byte)basicGeneral.sleepModeSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // スリープモードロック設定
            try
            {
                basicGeneralSettingInterface.SleepModeLockSetting = (byte)basicGeneral.sleepModeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // Turns the error flag into the success result that SetBasicGeneralSetting expects.
            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 基本共通設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetBasicGeneralSetting()
        {
            // No Flush is called after Reset. Both change events follow a successful reset, in the
            // same order as on the MemoryOnly flush path.
            if (basicGeneralSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                basicGeneralSettingInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            if (AuthorIDChangeNotify != null)
            {
                // As after a flush, the author ID event carries an empty string, so handlers
                // receive no ID value in the event.
                AuthorIDChangeEventArgs args = new AuthorIDChangeEventArgs("");
                AuthorIDChangeNotify(this, args);
            }

            if (ActiveMediaChangeNotify != null)
            {
                // The active media is read after the reset, so handlers see the value that the
                // reset left on the interface.
                MediaSetting activeMedia = (MediaSetting)basicGeneralSettingInterface.ActiveMediaSetting;
                ActiveMediaChangeEventArgs args = new ActiveMediaChangeEventArgs(activeMedia);
                ActiveMediaChangeNotify(this, args);
            }

            return ResultCode.EC_OK;
        }
        #endregion

        #region basic playback setting

        /// <summary>
        /// 基本再生設定取得
        /// </summary>
        /// <param name="basicPlayback"></param>
        /// <returns></returns>
        public ResultCode GetBasicPlaybackSetting(out BasicPlaybackSetting basicPlayback)
        {
            // Null on failure. Unlike the recording getter, the reads below are not wrapped in a
            // try block.
            basicPlayback = null;

            if (basicPlaybackSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            basicPlayback = new BasicPlaybackSetting();

            basicPlayback.version = basicPlaybackSettingInterface.Version;
            basicPlayback.volume = basicPlaybackSettingInterface.Volume;
            basicPlayback.playbackModeSetting = (PlayMode)basicPlaybackSettingInterface.PlaybackModeSetting;
            basicPlayback.playbackModeLockSetting = (LockSetting)basicPlaybackSettingInterface.PlaybackModeLockSetting;
            basicPlayback.speedModeSetting = (PlaySpeedMode)basicPlaybackSettingInterface.SpeedModeSetting;
            basicPlayback.speedModeLockSetting = (LockSetting)basicPlaybackSettingInterface.SpeedModeLockSetting;
            basicPlayback.slowPlaybackSpeed = (PlaySpeed)basicPlaybackSettingInterface.SlowPlaybackSpeedSetting;
            basicPlayback.slowPlaybackSpeedLockSetting = (LockSetting)basicPlaybackSettingInterface.SpeedModeLockSetting;
            basicPlayback.fastPlaybackSpeed = (PlaySpeed)basicPlaybackSettingInterface.FastPlaybackSpeedSetting;
            basicPlayback.fastPlaybackSpeedLockSetting = (LockSetting)basicPlaybackSettingInterface.FastPlaybackSpeedLockSetting;
            basicPlayback.backSkipSetting = basicPlaybackSettingInterface.BackSkipSetting;
            basicPlayback.backSkipIndexSetting = (RewMode)basicPlaybackSettingInterface.BackSkipIndexSetting;
            basicPlayback.backSkipLockSetting = (LockSetting)basicPlaybackSettingInterface.BackSkipLockSetting;
            basicPlayback.forwardSkipSetting = basicPlaybackSettingInterface.ForwardSkipSetting;
            basicPlayback.forwardSkipIndexSetting = (SkipInterval)basicPlaybackSettingInterface.ForwardSkipIndexSetting;
            basicPlayback.forwardSkipLockSetting = (LockSetting)basicPlaybackSettingInterface.ForwardSkipLockSetting;
            // 支援外に設定しておく
            basicPlayback.cueReviewSoundSetting = OnOffSetting.UnSupport;
            // Cue-review fields start with the unsupported markers and are replaced below only
            // when the interface version has them. The marker byte is whatever
            // ODI_UNSUPPORT_BYTE_VALUE holds.
            basicPlayback.cueReviewSpeedSetting = ODIDevice.ODI_UNSUPPORT_BYTE_VALUE;
            basicPlayback.cueReviewSoundLockSetting = LockSetting.UnSupport;

            // Ver2以降の場合、追加項目の設定を行う
            if (successBasicPlaybackVersion >= 2)
            {
                // Sound and its lock exist from version 2 onward. successBasicPlaybackVersion is 4
                // whenever this method gets this far, so both this block and the next one run.
                basicPlayback.cueReviewSoundSetting = (OnOffSetting)basicPlaybackSettingInterface.CueReviewSoundSetting;
                basicPlayback.cueReviewSoundLockSetting = (LockSetting)basicPlaybackSettingInterface.CueReviewSoundLockSetting;
            }

            // Ver4以降の場合、追加項目の設定を行う
            if (successBasicPlaybackVersion >= 4)
            {
                // Speed exists only from version 4. Below that version, the field keeps
                // ODI_UNSUPPORT_BYTE_VALUE.
                basicPlayback.cueReviewSpeedSetting = basicPlaybackSettingInterface.CueReviewSpeedSetting;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 基本再生設定設定
        /// </summary>
        /// <param name="basicPlayback"></param>
        /// <returns></returns>
        public ResultCode SetBasicPlaybackSetting(BasicPlaybackSetting basicPlayback)
        {
            // Defaults to MemoryOnly like the other groups. Playback has no change event, so
            // nothing else differs.
            return SetBasicPlaybackSetting(basicPlayback, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// 基本再生設定設定
        /// </summary>
        /// <param name="basicPlayback"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetBasicPlaybackSetting(BasicPlaybackSetting basicPlayback, UpdateOption option)
        {
            if (basicPlayback == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (basicPlaybackSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // All playback fields are written before the commit. Playback raises no event on
            // either branch.
            bool result = SetBasicPlaybackSettingData(basicPlayback);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    basicPlaybackSettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                // A successful Set does not hide field failures: any rejected field still makes
                // the HardWrite branch return EC_ERROR_FLUSH_FAILED.
                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    // A throw from Flush takes precedence. EC_ERROR_FLUSH is returned even when
                    // some fields were also rejected.
                    basicPlaybackSettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 基本再生設定設定(データ部分)
        /// </summary>
        /// <param name="basicPlayback"></param>
        /// <returns>true:成功 false:失敗</returns>
        private bool SetBasicPlaybackSettingData(BasicPlaybackSetting basicPlayback)
        {
            // Error flag with the same meaning as in the general helper; the method inverts it on
            // return.
            bool bRet = false;

            // 音量設定
            try
            {
                // Volume is written as its raw value, with no enum cast and no range check here.
                basicPlaybackSettingInterface.Volume = basicPlayback.volume;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 再生モード設定
            try
            {
                basicPlaybackSettingInterface.PlaybackModeSetting = (byte)basicPlayback.playbackModeSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 再生モードロック設定
            try
            {
                basicPlaybackSettingInterface.PlaybackModeLockSetting = (byte)basicPlayback.playbackModeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 再生スピードモード設定 
            try
            {
                basicPlaybackSettingInterface.SpeedModeSetting = (byte)basicPlayback.speedModeSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 再生スピードモードロック 
            try
            {
                basicPlaybackSettingInterface.SpeedModeLockSetting = (byte)basicPlayback.speedModeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 再生倍速設定
            try
            {
                basicPlaybackSettingInterface.SlowPlaybackSpeedSetting = (byte)basicPlayback.slowPlaybackSpeed;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 再生倍速ロック設定
            try
            {
                basicPlaybackSettingInterface.SpeedModeLockSetting = (byte)basicPlayback.slowPlaybackSpeedLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // FF倍速設定
            try
            {
                basicPlaybackSettingInterface.FastPlaybackSpeedSetting = (byte)basicPlayback.fastPlaybackSpeed;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // FF倍速ロック設定
            try
            {
                basicPlaybackSettingInterface.FastPlaybackSpeedLockSetting = (byte)basicPlayback.fastPlaybackSpeedLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // REW秒送り 
            try
            {
                basicPlaybackSettingInterface.BackSkipSetting = basicPlayback.backSkipSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // REW秒送り選択 
            try
            {
                basicPlaybackSettingInterface.BackSkipIndexSetting = (byte)basicPlayback.backSkipIndexSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // REW秒送りロック 
            try
            {
                basicPlaybackSettingInterface.BackSkipLockSetting = (byte)basicPlayback.backSkipLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // FF秒送り設定 
            try
            {
                basicPlaybackSettingInterface.ForwardSkipSetting = basicPlayback.forwardSkipSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // FF秒送り選択 
            try
            {
                basicPlaybackSettingInterface.ForwardSkipIndexSetting = (byte)basicPlayback.forwardSkipIndexSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // FF秒送りロック 
            try
            {
                basicPlaybackSettingInterface.ForwardSkipLockSetting = (byte)basicPlayback.forwardSkipLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // Ver2以降の場合、追加項目の設定を行う
            if (successBasicPlaybackVersion >= 2)
            {
                // キュー・レビュー音 
                try
                {
                    // Gated the same way as the read, so a field the interface version lacks is
                    // never written.
                    basicPlaybackSettingInterface.CueReviewSoundSetting = (byte)basicPlayback.cueReviewSoundSetting;
                }
                catch (Exception)
                {
                    bRet = true;
                }

                // キュー・レビュー音ロック 
                try
                {
                    basicPlaybackSettingInterface.CueReviewSoundLockSetting = (byte)basicPlayback.cueReviewSoundLockSetting;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }

            // Ver4以降の場合、追加項目の設定を行う
            if (successBasicPlaybackVersion >= 4)
            {
                // キュー・レビュー 再生送りの再生速度 
                try
                {
                    // Written as a raw byte, and only from version 4 onward.
                    basicPlaybackSettingInterface.CueReviewSpeedSetting = basicPlayback.cueReviewSpeedSetting;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 基本再生設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetBasicPlaybackSetting()
        {
            if (basicPlaybackSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                // No Flush follows the reset and no event is raised. Whatever commit behaviour the
                // reset has belongs to the interface.
                basicPlaybackSettingInterface.Reset();
            }
            catch (Exception )
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }

        #endregion

        #region  basic recording setting

        /// <summary>
        /// 基本録音設定取得
        /// </summary>
        /// <param name="basicRecording"></param>
        /// <returns></returns>
        public ResultCode GetBasicRecordingSetting(out BasicRecordingSetting basicRecording)
        {
            basicRecording = null;

            // Unlike the other getters, these reads are inside a try block. A failed read returns
            // EC_ERROR_FUNCTION_NOT_EXECUTE with a partly filled object still in the out
            // parameter.
            try
            {
                if (basicRecordingSettingInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                basicRecording = new BasicRecordingSetting();

                basicRecording.version = basicRecordingSettingInterface.Version;
                basicRecording.recordingFormatSetting = (RecMode)basicRecordingSettingInterface.RecordingFormatSetting;
                basicRecording.recordingFormatLockSetting = (LockSetting)basicRecordingSettingInterface.RecordingFormatLockSetting;
                basicRecording.microphoneSensitivitySetting = (RecSensitivity)basicRecordingSettingInterface.MicrophoneSensitivitySetting;

                basicRecording.microphoneSensitivityLockSetting = (LockSetting)basicRecordingSettingInterface.MicrophoneSensitivityLockSetting;

                basicRecording.vcvaModeSetting = (OnOffSetting)basicRecordingSettingInterface.VCVAModeSetting;
                basicRecording.vcvaModeLockSetting = (LockSetting)basicRecordingSettingInterface.VCVAModeLockSetting;

                return ResultCode.EC_OK;

            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }
        }

        /// <summary>
        /// 基本録音設定設定
        /// </summary>
        /// <param name="basicRecording"></param>
        /// <returns></returns>
        public ResultCode SetBasicRecordingSetting(BasicRecordingSetting basicRecording)
        {
            return SetBasicRecordingSetting(basicRecording, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// 基本録音設定設定
        /// </summary>
        /// <param name="basicRecording"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetBasicRecordingSetting(BasicRecordingSetting basicRecording, UpdateOption option)
        {
            if (basicRecording == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (basicRecordingSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // Same commit rules as the other groups. Recording raises no event.
            bool result = SetBasicRecordingSettingData(basicRecording);

            // On the HardWrite branch, an exception from Set maps to EC_ERROR_FLUSH_FAILED, the
            // same code a rejected field gives, so the caller cannot tell the two apart.
            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    basicRecordingSettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    basicRecordingSettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 基本録音設定設定(データ部分)
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        private bool SetBasicRecordingSettingData(BasicRecordingSetting basicRecording)
        {
            bool bRet = false;

            // 録音形式設定
            try
            {
                // Six fields, each in its own try block. A rejected value sets the flag and the
                // remaining writes still run.
                basicRecordingSettingInterface.RecordingFormatSetting = (byte)basicRecording.recordingFormatSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 録音形式ロック設定 
            try
            {
                basicRecordingSettingInterface.RecordingFormatLockSetting = (byte)basicRecording.recordingFormatLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // マイク入力レベル設定 
            try
            {
                basicRecordingSettingInterface.MicrophoneSensitivitySetting = (byte)basicRecording.microphoneSensitivitySetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // マイク入力レベルロック設定
            try
            {
                basicRecordingSettingInterface.MicrophoneSensitivityLockSetting = (byte)basicRecording.microphoneSensitivityLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // VCVAモード設定
            try
            {
                basicRecordingSettingInterface.VCVAModeSetting = (byte)basicRecording.vcvaModeSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // VCVAモードロック設定
            try
            {
                basicRecordingSettingInterface.VCVAModeLockSetting = (byte)basicRecording.vcvaModeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 基本録音設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetBasicRecordingSetting()
        {
            if (basicRecordingSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                basicRecordingSettingInterface.Reset();
            }
            catch (Exception )
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }

        #endregion

        #region basic display setting

        /// <summary>
        /// 基本表示設定取得
        /// </summary>
        /// <param name="basicDisplay"></param>
        /// <returns></returns>
        public ResultCode GetBasicDisplaySetting(out BasicDisplaySetting basicDisplay)
        {
            basicDisplay = null;

            // Null wrapper returns before the object is created, so the out parameter stays null.
            if (basicDisplaySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            basicDisplay = new BasicDisplaySetting();

            basicDisplay.version = basicDisplaySettingInterface.Version;
            basicDisplay.backlightSetting = (OnOffSetting)basicDisplaySettingInterface.BacklightSetting;
            basicDisplay.backlightLockSetting = (LockSetting)basicDisplaySettingInterface.BacklightLockSetting;
            basicDisplay.ledModeSetting = (OnOffSetting)basicDisplaySettingInterface.LEDModeSetting;
            basicDisplay.ledModeLockSetting = (LockSetting)basicDisplaySettingInterface.LEDModeLockSetting;
            // Contrast is copied as a raw number. Every other display field is cast to an enum or
            // to LockSetting.
            basicDisplay.contrastSetting = basicDisplaySettingInterface.ContrastSetting;
            basicDisplay.contrastLockSetting = (LockSetting)basicDisplaySettingInterface.ContrastLockSetting;
            basicDisplay.dateFormatSetting = (DateFormat)basicDisplaySettingInterface.DateFormatSetting;
            basicDisplay.dateFormatLockSetting = (LockSetting)basicDisplaySettingInterface.DateFormatLockSetting;
            basicDisplay.timeFormatSetting = (TimeFormat)basicDisplaySettingInterface.TimeFormatSetting;
            basicDisplay.timeFormatLockSetting = (LockSetting)basicDisplaySettingInterface.TimeFormatLockSetting;
            basicDisplay.language = (LanguageSetting)basicDisplaySettingInterface.LanguageSetting;
            basicDisplay.languageLockSetting = (LockSetting)basicDisplaySettingInterface.LanguageLockSetting;

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 基本表示設定設定
        /// </summary>
        /// <param name="basicDisplay"></param>
        /// <returns></returns>
        public ResultCode SetBasicDisplaySetting(BasicDisplaySetting basicDisplay)
        {
            return SetBasicDisplaySetting(basicDisplay, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// 基本表示設定設定
        /// </summary>
        /// <param name="basicDisplay"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetBasicDisplaySetting(BasicDisplaySetting basicDisplay, UpdateOption option)
        {
            if (basicDisplay == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (basicDisplaySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // 更新データを配置
            bool result = SetBasicDisplaySettingData(basicDisplay);

            // Display has no change event, so on success the two branches differ only in how they
            // commit.
            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    basicDisplaySettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    basicDisplaySettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 基本表示設定設定（内部処理）
        /// </summary>
        /// <param name="basicDisplay"></param>
        private bool SetBasicDisplaySettingData(BasicDisplaySetting basicDisplay)
        {
            bool bRet = false;

            // バックライト設定
            try
            {
                basicDisplaySettingInterface.BacklightSetting = (byte)basicDisplay.backlightSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // バックライトロック設定
            try
            {
                basicDisplaySettingInterface.BacklightLockSetting = (byte)basicDisplay.backlightLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // LEDモード設定
            try
            {
                basicDisplaySettingInterface.LEDModeSetting = (byte)basicDisplay.ledModeSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // LEDモードロック設定
            try
            {
                basicDisplaySettingInterface.LEDModeLockSetting = (byte)basicDisplay.ledModeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // コントラスト設定
            try
            {
                // Contrast is the only display value written without an enum cast, and its range
                // is not checked before the write.
                basicDisplaySettingInterface.ContrastSetting = basicDisplay.contrastSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // コントラストロック設定
            try
            {
                basicDisplaySettingInterface.ContrastLockSetting = (byte)basicDisplay.contrastLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 日付フォーマット設定
            try
            {
                basicDisplaySettingInterface.DateFormatSetting = (byte)basicDisplay.dateFormatSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 日付フォーマットロック設定
            try
            {
                basicDisplaySettingInterface.DateFormatLockSetting = (byte)basicDisplay.dateFormatLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 時刻表示フォーマット設定
            try
            {
                basicDisplaySettingInterface.TimeFormatSetting = (byte)basicDisplay.timeFormatSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 時刻表示フォーマットロック設定
            try
            {
                basicDisplaySettingInterface.TimeFormatLockSetting = (byte)basicDisplay.timeFormatLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 言語設定
            try
            {
                // The language is written as a byte cast of the enum, so the enum's numeric values
                // must match the device's codes.
                basicDisplaySettingInterface.LanguageSetting = (byte)basicDisplay.language;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 言語ロック設定
            try
            {
                basicDisplaySettingInterface.LanguageLockSetting = (byte)basicDisplay.languageLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 基本表示設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetBasicDisplaySetting()
        {
            if (basicDisplaySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                // Reset returns EC_ERROR_FUNCTION_NOT_EXECUTE on a throw, the same code that every
                // group reset uses.
                basicDisplaySettingInterface.Reset();
            }
            catch (Exception )
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }
        #endregion

        #region Advanced General Setting

        /// <summary>
        /// 詳細共通設定取得
        /// </summary>
        /// <param name="advancedGeneral"></param>
        /// <returns></returns>
        public ResultCode GetAdvancedGeneralSetting(out AdvancedGeneralSetting advancedGeneral)
        {
            advancedGeneral = null;

            if ( advancedGeneralSettingInterface == null )
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            advancedGeneral = new AdvancedGeneralSetting();

            advancedGeneral.version = advancedGeneralSettingInterface.Version;

            // Device value 64250 is shown to callers as 250, and the setter turns 250 back into
            // 64000 + 250. Any other value passes through unchanged in both directions.
            if (advancedGeneralSettingInterface.BeepEventTypeSetting == 64250)
            {
                advancedGeneral.beepEventTypeSetting = 250;
            }
            else
            {
                advancedGeneral.beepEventTypeSetting = advancedGeneralSettingInterface.BeepEventTypeSetting;
            }
 
            advancedGeneral.beepEventTypeLockSetting = (LockSetting)advancedGeneralSettingInterface.BeepEventTypeLockSetting;
            advancedGeneral.slideSwitchGuideSetting = (OnOffSetting)advancedGeneralSettingInterface.SlideSwitchGuideSetting;
            advancedGeneral.slideSwitchGuideLockSetting = (LockSetting)advancedGeneralSettingInterface.SlideSwitchGuideLockSetting;
            advancedGeneral.enableRemovableMedia = (EnableSetting)advancedGeneralSettingInterface.EnableRemovableMediaSetting;
            advancedGeneral.enableRemovableMediaLockSetting = (LockSetting)advancedGeneralSettingInterface.EnableRemovableMediaLockSetting;
            advancedGeneral.permissionLockSetting = (LockSetting)advancedGeneralSettingInterface.PermissionLockSetting;
            advancedGeneral.fileDeletePermissionSetting = (EditFlag)advancedGeneralSettingInterface.FileDeletePermissionSetting;
            advancedGeneral.menuSetPermissionSetting = (EditFlag)advancedGeneralSettingInterface.MenuSetPermissionSetting;
            advancedGeneral.rewSetPermissionSetting = (EditFlag)advancedGeneralSettingInterface.RewButtonPermissionSetting;
            advancedGeneral.splashMessageSetting = (SplashMessage)advancedGeneralSettingInterface.SplashMessageSetting;
            advancedGeneral.splashMessageLockSetting = (LockSetting)advancedGeneralSettingInterface.SplashMessageLockSetting;

            // Returned together with the text. SetAdvancedGeneralSettingData instead reads the
            // limit from the interface, while the keep-only setter uses this field from the
            // caller's object.
            advancedGeneral.splashMessageSize = advancedGeneralSettingInterface.SplashMessageSize;
            // A null message becomes an empty string and trailing whitespace is cut, the same
            // handling as the author ID.
            if (advancedGeneralSettingInterface.SplashMessage != null)
            {
                advancedGeneral.splashMessageStr = advancedGeneralSettingInterface.SplashMessage;
                if (advancedGeneral.splashMessageStr != null)
                {
                    advancedGeneral.splashMessageStr = advancedGeneral.splashMessageStr.TrimEnd();
                }
                else
                {
                    advancedGeneral.splashMessageStr = "";
                }
            }
            else
            {
                advancedGeneral.splashMessageStr = "";
            }
            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 詳細共通設定設定
        /// </summary>
        /// <param name="advancedGeneral"></param>
        /// <returns></returns>
        public ResultCode SetAdvancedGeneralSetting(AdvancedGeneralSetting advancedGeneral)
        {
            return SetAdvancedGeneralSetting(advancedGeneral, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// 詳細共通設定設定
        /// </summary>
        /// <param name="advancedGeneral"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetAdvancedGeneralSetting(AdvancedGeneralSetting advancedGeneral, UpdateOption option)
        {
            if (advancedGeneral == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (advancedGeneralSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // Every field is written before the commit choice. Advanced general raises no event on
            // either branch.
            bool result = SetAdvancedGeneralSettingData(advancedGeneral);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    advancedGeneralSettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    advancedGeneralSettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 詳細共通設定設定（内部処理）
        /// </summary>
        /// <param name="advancedGeneral"></param>
        private bool SetAdvancedGeneralSettingData(AdvancedGeneralSetting advancedGeneral)
        {
            bool bRet = false;
            // Stays 0 if the size read below fails, so any non-empty message then fails the length
            // check and is not written.
            ushort maxSplashMessageStrLen = 0;

            // ビープ再生条件設定
            // 拡張設定用に存在するKeywordサウンド使用時用の固定値と、250msが重なるため、
            // この設定は特別扱い

            try
            {
                // For example, 250 is written as 64250, while 500 is written as 500.
                if (advancedGeneral.beepEventTypeSetting == 250)
                {
                    advancedGeneralSettingInterface.BeepEventTypeSetting = 64000 + 250;

                }
                else
                {
                    advancedGeneralSettingInterface.BeepEventTypeSetting = advancedGeneral.beepEventTypeSetting;
                }

            }
            catch (Exception)
            {
                bRet = true;
            }

            // ビープ再生条件ロック設定
            try
            {
                advancedGeneralSettingInterface.BeepEventTypeLockSetting = (byte)advancedGeneral.beepEventTypeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // スライドSW案内音声設定 
            try
            {
                advancedGeneralSettingInterface.SlideSwitchGuideSetting = (byte)advancedGeneral.slideSwitchGuideSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // スライドSW案内音声ロック設定 
            try
            {
                advancedGeneralSettingInterface.SlideSwitchGuideLockSetting = (byte)advancedGeneral.slideSwitchGuideLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // CF/SD使用設定
            try
            {
                advancedGeneralSettingInterface.EnableRemovableMediaSetting = (byte)(advancedGeneral.enableRemovableMedia);
            }
            catch (Exception)
            {
                bRet = true;
            }

            // CF/SD使用ロック設定
            try
            {
                advancedGeneralSettingInterface.EnableRemovableMediaLockSetting = (byte)advancedGeneral.enableRemovableMediaLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 機能制限ロック設定
            try
            {
                advancedGeneralSettingInterface.PermissionLockSetting = (byte)advancedGeneral.permissionLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 削除制限設定
            try
            {
                advancedGeneralSettingInterface.FileDeletePermissionSetting = (byte)advancedGeneral.fileDeletePermissionSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // DS-2600のチェック
            try
            {
                // The product ID decides the menu permission. For IDs 565 and 564, the caller's
                // menuSetPermissionSetting is ignored and EditFlag.Allowed is written instead. If
                // reading the ID throws, no menu permission is written and the set reports
                // failure.
                ulong productId = recorderInformationClass.GetProductID();

                const ulong DS2600_ORIGINAL = 565;
                const ulong DS2600_EDQP = 564;
                if (productId == DS2600_ORIGINAL || productId == DS2600_EDQP)
                {
                    // DS-2600の場合は登録できないので登録を行わず, 製品仕様規定値を設定する.
                    advancedGeneralSettingInterface.MenuSetPermissionSetting = (byte)EditFlag.Allowed;
                }
                else
                {
                    // メニュー設定制限設定
                    advancedGeneralSettingInterface.MenuSetPermissionSetting = (byte)advancedGeneral.menuSetPermissionSetting;
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            // REWボタン操作制限
            try
            {
                advancedGeneralSettingInterface.RewButtonPermissionSetting = (byte)advancedGeneral.rewSetPermissionSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 起動メッセージ設定
            try
            {
                advancedGeneralSettingInterface.SplashMessageSetting = (byte)advancedGeneral.splashMessageSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 起動メッセージロック設定
            try
            {
                advancedGeneralSettingInterface.SplashMessageLockSetting = (byte)advancedGeneral.splashMessageLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // Length Check
            try
            {
                // The limit comes from the interface, not from the caller's splashMessageSize.
                maxSplashMessageStrLen = advancedGeneralSettingInterface.SplashMessageSize;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // Translate to ASCII count
            byte[] byteStr = Encoding.Default.GetBytes(advancedGeneral.splashMessageStr);
            if (byteStr.Length > maxSplashMessageStrLen)
            {
                bRet = true;
            }
            else
            {
                // 起動メッセージ設定
                try
                {
                    advancedGeneralSettingInterface.SplashMessage = advancedGeneral.splashMessageStr;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 詳細共通設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetAdvancedGeneralSetting()
        {
            if (advancedGeneralSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                advancedGeneralSettingInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 詳細共通設定取得(保存しておいた値)
        /// </summary>
        /// <param name="advancedGeneral"></param>
        /// <returns></returns>
        public ResultCode GetAdvancedGeneralSettingKeepData(out AdvancedGeneralSetting advancedGeneral)
        {
            ResultCode result = ResultCode.EC_OK;
            // Returns the kept instance itself, not a copy, so changes the caller makes to it
            // change the kept state.
            advancedGeneral = keepAdvancedGeneral;

            if (advancedGeneral == null)
            {
                result = ResultCode.EC_ERROR_PARAM;
            }

            return result;
        }

        /// <summary>
        /// 詳細共通設定設定(保存のみ)
        /// </summary>
        /// <param name="advancedGeneral"></param>
        /// <returns></returns>
        public bool SetAdvancedGeneralSettingKeepData(AdvancedGeneralSetting advancedGeneral)
        {
            // Returns true when every field was kept, and false when any copy or the length check
            // failed. Unlike the device setters it returns bool, and it sends nothing to the
            // device.
            bool bRet = false;
            ushort maxSplashMessageStrLen = 0;

            // ビープ再生条件設定
            // 拡張設定用に存在するKeywordサウンド使用時用の固定値と、250msが重なるため、
            // この設定は特別扱い
            try
            {
                if (advancedGeneral.beepEventTypeSetting == 250)
                {

                    // Stored already converted, so the kept object holds 64250 for 250.
                    // GetAdvancedGeneralSettingKeepData hands that value back without the reverse
                    // mapping that GetAdvancedGeneralSetting applies.
                    keepAdvancedGeneral.beepEventTypeSetting = 64000 + 250;

                }
                else
                {
                    keepAdvancedGeneral.beepEventTypeSetting = advancedGeneral.beepEventTypeSetting;
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            // ビープ再生条件ロック設定
            try
            {
                // Plain field copies between two objects. The try blocks follow the same layout as
                // the device setter.
                keepAdvancedGeneral.beepEventTypeLockSetting = advancedGeneral.beepEventTypeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // スライドSW案内音声設定 
            try
            {
                keepAdvancedGeneral.slideSwitchGuideSetting = advancedGeneral.slideSwitchGuideSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // スライドSW案内音声ロック設定 
            try
            {
                keepAdvancedGeneral.slideSwitchGuideLockSetting = advancedGeneral.slideSwitchGuideLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // CF/SD使用設定
            try
            {
                keepAdvancedGeneral.enableRemovableMedia = advancedGeneral.enableRemovableMedia;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // CF/SD使用ロック設定
            try
            {
                keepAdvancedGeneral.enableRemovableMediaLockSetting = advancedGeneral.enableRemovableMediaLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 機能制限ロック設定
            try
            {
                keepAdvancedGeneral.permissionLockSetting = advancedGeneral.permissionLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 削除制限設定
            try
            {
                keepAdvancedGeneral.fileDeletePermissionSetting = advancedGeneral.fileDeletePermissionSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // DS-2600のチェック
            try
            {
                // Still asks the recorder information object for the product ID, so the kept menu
                // permission matches what the device setter would write for the same product.
                ulong productId = recorderInformationClass.GetProductID();

                const ulong DS2600_ORIGINAL = 565;
                const ulong DS2600_EDQP = 564;
                if (productId == DS2600_ORIGINAL || productId == DS2600_EDQP)
                {
                    // DS-2600の場合は登録できないので登録を行わず, 製品仕様規定値を設定する.
                    keepAdvancedGeneral.menuSetPermissionSetting = EditFlag.Allowed;
                }
                else
                {
                    // メニュー設定制限設定
                    keepAdvancedGeneral.menuSetPermissionSetting = advancedGeneral.menuSetPermissionSetting;
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            // REWボタン操作制限設定
            try
            {
                keepAdvancedGeneral.rewSetPermissionSetting = advancedGeneral.rewSetPermissionSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 起動メッセージ設定
            try
            {
                keepAdvancedGeneral.splashMessageSetting = advancedGeneral.splashMessageSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 起動メッセージロック設定
            try
            {
                keepAdvancedGeneral.splashMessageLockSetting = advancedGeneral.splashMessageLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // Length Check
            try
            {
                // The length limit comes from the setting being kept.
                maxSplashMessageStrLen = advancedGeneral.splashMessageSize;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // Translate to ASCII count
            byte[] byteStr = Encoding.Default.GetBytes(advancedGeneral.splashMessageStr);
            // A message over the caller's own splashMessageSize is not kept, and the previously
            // kept text stays.
            if (byteStr.Length > maxSplashMessageStrLen)
            {
                bRet = true;
            }
            else
            {
                // 起動メッセージ設定
                try
                {
                    keepAdvancedGeneral.splashMessageStr = advancedGeneral.splashMessageStr;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Advanced Display Setting

        /// <summary>
        /// 詳細表示設定取得
        /// </summary>
        /// <param name="advancedDisplay"></param>
        /// <returns></returns>
        public ResultCode GetAdvancedDisplaySetting(out AdvancedDisplaySetting advancedDisplay)
        {
            advancedDisplay = null;

            if (advancedDisplaySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            advancedDisplay = new AdvancedDisplaySetting();

            advancedDisplay.version = advancedDisplaySettingInterface.Version;
            // Upper and lower areas are each a DisplayAreaSetting. The setter orders its writes so
            // the two areas never hold the same value between writes.
            advancedDisplay.upperAreaSetting = (DisplayAreaSetting)advancedDisplaySettingInterface.UpperAreaSetting;
            advancedDisplay.upperAreaLockSetting = (LockSetting)advancedDisplaySettingInterface.UpperAreaLockSetting;
            advancedDisplay.lowerAreaSetting = (DisplayAreaSetting)advancedDisplaySettingInterface.LowerAreaSetting;
            advancedDisplay.lowerAreaLockSetting = (LockSetting)advancedDisplaySettingInterface.LowerAreaLockSetting;

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 詳細表示設定設定
        /// </summary>
        /// <param name="advancedDisplay"></param>
        /// <returns></returns>
        public ResultCode SetAdvancedDisplaySetting(AdvancedDisplaySetting advancedDisplay)
        {
            // Defaults to MemoryOnly. Advanced display raises no event.
            return SetAdvancedDisplaySetting(advancedDisplay, UpdateOption.MemoryOnly);
        }         

        /// <summary>
        /// 詳細表示設定設定
        /// </summary>
        /// <param name="advancedDisplay"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetAdvancedDisplaySetting(AdvancedDisplaySetting advancedDisplay, UpdateOption option)
        {
            if (advancedDisplay == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (advancedDisplaySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            bool result = SetAdvancedDisplaySettingData(advancedDisplay);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    advancedDisplaySettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    advancedDisplaySettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 詳細表示設定設定(データ)
        /// </summary>
        /// <param name="advancedDisplay"></param>
        /// <returns></returns>
        private bool SetAdvancedDisplaySettingData(AdvancedDisplaySetting advancedDisplay)
        {
            bool bRet = false;

            // Equal requested areas are refused outright. Neither area is written, only the lock
            // settings below, and the result is false.
            if (advancedDisplay.upperAreaSetting != advancedDisplay.lowerAreaSetting)
            {
                // Each area is a separate property write, so the order matters: the wrong order
                // would briefly give both areas the same value. In this branch, the requested
                // upper is the value the lower area holds now.
                if (advancedDisplaySettingInterface.LowerAreaSetting == (byte)advancedDisplay.upperAreaSetting)
                {
                    if (advancedDisplaySettingInterface.UpperAreaSetting == (byte)advancedDisplay.lowerAreaSetting)
                    {
                        // Full swap. A value from 0 to 3 that neither area holds is first parked
                        // in the lower area, and that parking write's result is not checked. For
                        // example, with the device at upper 0 and lower 1 and a request for upper
                        // 1 and lower 0: lower becomes 2, then upper becomes 1, then lower becomes
                        // 0.
                        for (int i = 0; i < 4; ++i)
                        {			// エリアを入れ替えるので...
                            if ((byte)i != advancedDisplaySettingInterface.UpperAreaSetting
                                && (byte)i != advancedDisplaySettingInterface.LowerAreaSetting)
                            {
                                // 以前のエリアと
                                SetAdvancedDisplaySettingLowerData((DisplayAreaSetting)i);
                                break;
                            }
                        }
                        if (!SetAdvancedDisplaySettingUpperData(advancedDisplay.upperAreaSetting))
                        {			// 上指定→下指定
                            bRet = true;
                        }
                        if (!SetAdvancedDisplaySettingLowerData(advancedDisplay.lowerAreaSetting))
                        {			// 下指定→上指定
                            bRet = true;
                        }
                    }
                    else
                    {
                        // Lower is written first. For example, a device at upper 0, lower 1 asked
                        // for upper 1, lower 2 goes through (0,2) and then (1,2). Writing upper
                        // first would pass through (1,1).
                        if (!SetAdvancedDisplaySettingLowerData(advancedDisplay.lowerAreaSetting))
                        {			// まずは下指定、そして上指定
                            bRet = true;
                        }
                        if (!SetAdvancedDisplaySettingUpperData(advancedDisplay.upperAreaSetting))
                        {
                            bRet = true;
                        }
                    }
                }
                else if (advancedDisplaySettingInterface.UpperAreaSetting == (byte)advancedDisplay.lowerAreaSetting)
                {
                    // Upper is written first. For example, a device at upper 0, lower 1 asked for
                    // upper 2, lower 0 goes through (2,1) and then (2,0).
                    if (!SetAdvancedDisplaySettingUpperData(advancedDisplay.upperAreaSetting))
                    {			// まずは上指定、そして下指定
                        bRet = true;
                    }
                    if (!SetAdvancedDisplaySettingLowerData(advancedDisplay.lowerAreaSetting))
                    {
                        bRet = true;
                    }
                }
                else
                {
                    // Neither requested value is held by the other area, so either order keeps the
                    // areas distinct; upper is written first.
                    if (!SetAdvancedDisplaySettingUpperData(advancedDisplay.upperAreaSetting))
                    {
                        bRet = true;
                    }
                    if (!SetAdvancedDisplaySettingLowerData(advancedDisplay.lowerAreaSetting))
                    {
                        bRet = true;
                    }
                }
            }
            else
            {
                bRet = true;
            }

            // 上エリアロック設定
            try
            {
                // The lock settings are written in every case, including when the area request was
                // refused.
                advancedDisplaySettingInterface.UpperAreaLockSetting = (byte)advancedDisplay.upperAreaLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 下エリアロック設定
            try
            {
                advancedDisplaySettingInterface.LowerAreaLockSetting = (byte)advancedDisplay.lowerAreaLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (bRet)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 詳細表示設定設定(データ)
        /// </summary>
        /// <param name="upperAreaSetting"></param>
        /// <returns></returns>
        private bool SetAdvancedDisplaySettingUpperData(DisplayAreaSetting upperAreaSetting)
        {
            // Returns false instead of throwing, so the caller can fold the failure into its own
            // flag and carry on.
            try
            {
                advancedDisplaySettingInterface.UpperAreaSetting = (byte)upperAreaSetting;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 詳細表示設定設定(データ)
        /// </summary>
        /// <param name="lowerAreaSetting"></param>
        /// <returns></returns>
        private bool SetAdvancedDisplaySettingLowerData(DisplayAreaSetting lowerAreaSetting)
        {
            try
            {
                // Lower-area counterpart of the helper above, with the same false-on-exception
                // contract.
                advancedDisplaySettingInterface.LowerAreaSetting = (byte)lowerAreaSetting;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 詳細表示設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetAdvancedDisplaySetting()
        {
            if (advancedDisplaySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                advancedDisplaySettingInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }

        #endregion

        #region Security Setting

        /// <summary>
        /// セキュリティ設定取得
        /// </summary>
        /// <param name="securityInfo"></param>
        /// <returns></returns>
        public ResultCode GetSecuritySetting(out SecuritySetting securityInfo)
        {
            // The out object is null when the security interface is unavailable.
            securityInfo = null;

            if (securitySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            securityInfo = new SecuritySetting();

            securityInfo.version = securitySettingInterface.Version;

            securityInfo.pinCodeLockSettng = (LockSetting)securitySettingInterface.PINCodeLockSetting;

            // PINコード
            securityInfo.pinCode = "";

            // 旧PINコード
            securityInfo.oldPinCode = "";

            // The PIN fields set just above are always empty strings. A Get followed by a Set
            // therefore passes two empty strings to SetPinCode.
            securityInfo.authenticationLockSetting = (LockSetting)securitySettingInterface.AuthenticationLockSetting;
            securityInfo.supportPINAuthentication = (OnOffSetting)securitySettingInterface.SupportPINAuthentication;
            
            securityInfo.pinAuthenticationTiming = (Timing)securitySettingInterface.PINAuthenticationTiming;
            // The permission count is copied as a number, without an enum cast.
            securityInfo.pinAuthenticationCount = securitySettingInterface.PINAuthenticationPermissionCount;
            securityInfo.enableUINUnlock = (OnOffSetting)securitySettingInterface.EnableUINUnlock;

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// セキュリティ設定設定
        /// </summary>
        /// <param name="securityInfo"></param>
        /// <returns></returns>
        public ResultCode SetSecuritySetting(SecuritySetting securityInfo)
        {
            return SetSecuritySetting(securityInfo, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// セキュリティ設定設定
        /// </summary>
        /// <param name="securityInfo"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetSecuritySetting(SecuritySetting securityInfo, UpdateOption option)
        {
            if (securityInfo == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (securitySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // The helper writes the PIN through SetPinCode, which flushes on its own before the
            // commit choice below is made.
            bool result = SetSecuritySettingData(securityInfo);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    securitySettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    securitySettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// セキュリティ設定設定(データ)
        /// </summary>
        /// <returns></returns>
        private bool SetSecuritySettingData(SecuritySetting securityInfo)
        {
            // true→エラーフラグ
            bool bRet = false;

            // PINコードロック設定
            try
            {
                // Written first, so the Flush inside SetPinCode commits this lock setting as well,
                // even on the HardWrite branch.
                securitySettingInterface.PINCodeLockSetting = (byte)securityInfo.pinCodeLockSettng;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // PINコードの変更
            switch(SetPinCode(securityInfo.oldPinCode,securityInfo.pinCode))
            {
            // SetPinCode runs on every security set. Any result other than EC_OK marks the set as
            // failed, and the remaining fields are still written.
            case ResultCode.EC_OK:
                break;
            default:
                bRet = true;
                break;
            }

            // 認証ロック設定
            try
            {
                // The fields after the PIN change are not covered by SetPinCode's flush. They
                // reach the device only through the commit in SetSecuritySetting.
                securitySettingInterface.AuthenticationLockSetting = (byte)securityInfo.authenticationLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 認証設定 
            try
            {
                securitySettingInterface.SupportPINAuthentication = (byte)securityInfo.supportPINAuthentication;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 認証タイミング 
            try
            {
                securitySettingInterface.PINAuthenticationTiming = (byte)securityInfo.pinAuthenticationTiming;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 認証回数 
            try
            {
                // The count is written as its raw value, with no range check here.
                securitySettingInterface.PINAuthenticationPermissionCount = securityInfo.pinAuthenticationCount;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // UNLOCKボタンの認証 
            try
            {
                securitySettingInterface.EnableUINUnlock = (byte)securityInfo.enableUINUnlock;
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region PIN認証

        /// <summary>
        /// デバイスへのPinコード変更要求
        /// </summary>
        /// <param name="oldPinCode"></param>
        /// <param name="newPinCode"></param>
        /// <returns></returns>
        public ResultCode SetPinCode(string oldPinCode, string newPinCode)
        {
            // Public, and also called from SetSecuritySettingData. It always flushes right after
            // the change, so a PIN change is committed without Set.
            if (securitySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }
            
            try
            {
                // An exception from either the change or the flush returns
                // EC_ERROR_FUNCTION_NOT_EXECUTE, so the caller cannot tell which step failed.
                securitySettingInterface.ChangePINCode(oldPinCode, newPinCode);
                securitySettingInterface.Flush();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// セキュリティ設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetSecuritySetting()
        {
            if (securitySettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                // Reset is not followed by Flush, unlike the PIN change above.
                securitySettingInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }
        #endregion

        #region Dictation Setting

        /// <summary>
        /// ディクテーション設定取得
        /// </summary>
        /// <param name="dictationInfo"></param>
        /// <returns></returns>
        public ResultCode GetDictationSetting(out DictationSetting dictationInfo)
        {
            // The out object is null when the dictation interface is unavailable.
            dictationInfo = null;

            if (dictationSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            dictationInfo = new DictationSetting();

            dictationInfo.version = dictationSettingInterface.Version;
            dictationInfo.dssModeSetting = (DSSMode)dictationSettingInterface.DSSModeSetting;
            dictationInfo.dssModeLockSetting = (LockSetting)dictationSettingInterface.DSSModeLockSetting;
            dictationInfo.recordingModeSetting = (RecFunction)dictationSettingInterface.RecordingModeSetting;
            dictationInfo.recordingModeLockSetting = (LockSetting)dictationSettingInterface.RecordingModeLockSetting;
            dictationInfo.downloadFileSetting = (DownloadSetting)dictationSettingInterface.DownloadFileSetting;
            dictationInfo.downloadFileLockSetting = (LockSetting)dictationSettingInterface.DownloadFileLockSetting;

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// ディクテーション設定設定
        /// </summary>
        /// <param name="dictationInfo"></param>
        /// <returns></returns>
        public ResultCode SetDictationSetting(DictationSetting dictationInfo)
        {
            return SetDictationSetting(dictationInfo, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// ディクテーション設定設定
        /// </summary>
        /// <param name="dictationInfo"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetDictationSetting(DictationSetting dictationInfo, UpdateOption option)
        {
            if (dictationInfo == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (dictationSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // Same commit rules as the other groups. Dictation raises no event.
            bool result = SetDictationSettingData(dictationInfo);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    dictationSettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    dictationSettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// ディクテーション設定設定(内部処理)
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        private bool SetDictationSettingData(DictationSetting dictationInfo)
        {
            bool bRet = false;

            // DSS会議モード設定
            try
            {
                // Six fields in the same order as the getter reads them, each in its own try
                // block.
                dictationSettingInterface.DSSModeSetting = (byte)dictationInfo.dssModeSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // DSS会議モードロック設定
            try
            {
                dictationSettingInterface.DSSModeLockSetting = (byte)dictationInfo.dssModeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 録音可否設定
            try
            {
                dictationSettingInterface.RecordingModeSetting = (byte)dictationInfo.recordingModeSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 録音可否ロック設定
            try
            {
                dictationSettingInterface.RecordingModeLockSetting = (byte)dictationInfo.recordingModeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // ファイルダウンロード可否設定
            try
            {
                dictationSettingInterface.DownloadFileSetting = (byte)dictationInfo.downloadFileSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // ファイルダウンロード可否ロック設定
            try
            {
                dictationSettingInterface.DownloadFileLockSetting = (byte)dictationInfo.downloadFileLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ディクテーション設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetDictationSetting()
        {
            if (dictationSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                // Reset on the dictation interface only. No other group is touched.
                dictationSettingInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }
        #endregion

        #region Work Type List

        /// <summary>
        /// 業務設定取得
        /// </summary>
        /// <param name="workTypeInfo"></param>
        /// <returns></returns>
        public ResultCode GetWorkTypeList(out WorkTypeList workTypeInfo)
        {
            workTypeInfo = null;

            if (worktypeListInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // Error flag for the per-entry read passes. The header fields above are not guarded by
            // it.
            bool result = false;

            workTypeInfo = new WorkTypeList();

            workTypeInfo.version = worktypeListInterface.Version;
            workTypeInfo.promptSetting = (OnOffSetting)worktypeListInterface.Prompt;
            workTypeInfo.promptLockSetting = (LockSetting)worktypeListInterface.PromptLock;
            workTypeInfo.maxWorkTypeList = (ushort)worktypeListInterface.NumOfMaxWorktypeList;
            // The registered entry count drives every per-entry read loop below, so each array
            // normally holds one item per registered entry.
            workTypeInfo.workTypeListEntry = (ushort)worktypeListInterface.NumOfWorktypeListEntry;
            workTypeInfo.activeWorkTypeList = (ushort)worktypeListInterface.ActiveWorktypeList;

            workTypeInfo.workTypeLockSetting = (LockSetting)worktypeListInterface.WorktypeLockSetting;



            ushort i;
            List<string> workTypeNameList = new List<string>();
            string workTypeName;
            // One try block surrounds the whole loop. A failure on entry k leaves the names of
            // entries 0 to k-1 in the array and sets the flag.
            try
            {
                for (i = 0; i < workTypeInfo.workTypeListEntry; ++i)
                {
                    // A null name becomes an empty string before trimming, so every element of the
                    // array is non-null.
                    workTypeName = (string)worktypeListInterface.get_WorkTypeName(i);
                    if (workTypeName == null)
                    {
                        workTypeName = "";
                    }
                    workTypeName = workTypeName.TrimEnd();

                    workTypeNameList.Add(workTypeName);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            workTypeInfo.workTypeNameList = workTypeNameList.ToArray();


            List<BarcodeOption> barcodeOptionList = new List<BarcodeOption>();
            BarcodeOption barcodeOption;
            try
            {
                for (i = 0; i < workTypeInfo.workTypeListEntry; ++i)
                {
                    // Read in a separate pass from the names, so a failure in the name pass does
                    // not stop the barcode options.
                    barcodeOption = (BarcodeOption)worktypeListInterface.get_BarcodeOption(i);

                    barcodeOptionList.Add(barcodeOption);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            workTypeInfo.barcodeOptionList = barcodeOptionList.ToArray();


            List<OptionItemData> optionItemDataList = null;
            // The helper creates its list before any check, so ToArray below runs even when the
            // helper returns false.
            bool retResult = GetOptionItemData(out optionItemDataList, workTypeInfo.workTypeListEntry);
            if (retResult == false)
            {
                result = true;
            }

            workTypeInfo.optionItemDataList = optionItemDataList.ToArray();

            // Any failed pass returns EC_ERROR_FUNCTION_FAILED, but the partly filled object still
            // goes to the caller through the out parameter.
            if (result)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// オプションアイテム情報取得
        /// </summary>
        /// <param name="optionItemDataList"></param>
        /// <returns></returns>
        private bool GetOptionItemData(out List<OptionItemData> optionItemDataList, ushort workTypeListEntry)
        {
            // Created first, so the caller receives a list even on the early false return.
            optionItemDataList = new List<OptionItemData>();
            
            if (worktypeListInterface == null)
            {
                return false;
            }

            bool result = false;            
            try
            {
                // Reads 10 option items for each entry, indexed by entry i and item j. The whole
                // nested loop shares one try block, so an error drops the entry being read and all
                // later entries.
                for (ushort i = 0; i < workTypeListEntry; ++i)
                {
                    ushort j;
                    OptionItemData optionItemData = new OptionItemData();
                    for (j = 0; j < WORKTYPE_LIST_OPTIONITEM_COUNT; ++j)
                    {
                        // Indexing writes into arrays that OptionItemData creates itself. Each
                        // needs at least WORKTYPE_LIST_OPTIONITEM_COUNT slots, or the loop throws
                        // into the catch.
                        optionItemData.labelList[j] = (string)worktypeListInterface.get_OptionItemLabelName(i, j);
                        if (optionItemData.labelList[j] == null)
                        {
                            optionItemData.labelList[j] = "";
                        }
                        optionItemData.labelList[j] = optionItemData.labelList[j].TrimEnd();



                        optionItemData.inputList[j] = (OnOffSetting)worktypeListInterface.get_OptionItemInput(i, j);



                        optionItemData.inputButtonDefaultList[j] = (InputButtonDefault)worktypeListInterface.get_OptionItemInputButtonDefault(i, j);



                        // Start and stop digits are cast to byte as they are read.
                        optionItemData.barcordStartDigitsList[j] = (byte)worktypeListInterface.get_OptionItemBarcordeStartDigits(i, j);



                        optionItemData.barcordStopDigitsList[j] = (byte)worktypeListInterface.get_OptionItemBarcordeStopDigits(i, j);



                        // Default text gets the same null-to-empty and trim handling as the label.
                        optionItemData.defaultList[j] = (string)worktypeListInterface.get_OptionItemDefault(i, j);
                        if (optionItemData.defaultList[j] == null)
                        {
                            optionItemData.defaultList[j] = "";
                        }
                        optionItemData.defaultList[j] = optionItemData.defaultList[j].TrimEnd();
                    }

                    optionItemDataList.Add(optionItemData);
                }
            }
            catch (Exception)
            {
                result = true;
            }

            if (result)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 業務設定設定
        /// </summary>
        /// <param name="workTypeInfo"></param>
        /// <returns></returns>
        public ResultCode SetWorkTypeList(WorkTypeList workTypeInfo)
        {
            // Defaults to MemoryOnly. Worktype raises no event on either branch.
            return SetWorkTypeList(workTypeInfo, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// 業務設定設定
        /// </summary>
        /// <param name="workTypeInfo"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetWorkTypeList(WorkTypeList workTypeInfo, UpdateOption option)
        {
            if (workTypeInfo == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (worktypeListInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // The helper can change the caller's object: it clamps workTypeListEntry when that
            // exceeds the device maximum.
            bool result = SetWorkTypeListData(workTypeInfo);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    worktypeListInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    worktypeListInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 業務設定設定(データ)
        /// </summary>
        /// <param name="workTypeInfo"></param>
        /// <returns></returns>
        private bool SetWorkTypeListData(WorkTypeList workTypeInfo)
        {
            bool bRet = false;
            ushort maxWorkTypeList = 0;

            // The device maximum bounds every list written below. It is read once, before any
            // write.
            maxWorkTypeList = worktypeListInterface.NumOfMaxWorktypeList;

            // メニュープロンプト設定
            try
            {
                worktypeListInterface.Prompt = (byte)workTypeInfo.promptSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // メニュープロンプトロック設定
            try
            {
                worktypeListInterface.PromptLock = (byte)workTypeInfo.promptLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 業務設定ロック設定
            try
            {
                worktypeListInterface.WorktypeLockSetting = (byte)workTypeInfo.workTypeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 業務名リストの登録件数が最大件数を超えていないかをチェック
            if (workTypeInfo.workTypeNameList.Length > maxWorkTypeList)
            {
                // More names than the maximum is flagged, but the loop below still writes the
                // names that are in range.
                bRet = true;
            }

            ushort i;
            byte[] byteStr;
            try
            {
                // Bounded by both the entry count and the array length, so a short array writes
                // fewer names without throwing. For example, a count of 3 with two names writes
                // names 0 and 1 only.
                for (i = 0; i < workTypeInfo.workTypeListEntry && i < workTypeInfo.workTypeNameList.Length; ++i)
                {
                    byteStr = Encoding.Default.GetBytes(workTypeInfo.workTypeNameList[i]);
                    // An over-long name is skipped, not cut, and that index keeps its old name on
                    // the interface.
                    if (byteStr.Length > WORKTYPE_NAME_MAX_LEN)
                    {
                        bRet = true;
                        continue;
                    }

                    worktypeListInterface.set_WorkTypeName(i, workTypeInfo.workTypeNameList[i]);
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 1リスト以上指定していた場合の登録リスト数エラー対応
            if (workTypeInfo.workTypeListEntry > maxWorkTypeList)
            {
                bRet = true;
                // The caller's object is changed in place. For example, 12 entries against a
                // maximum of 10 writes 10 and leaves 10 in workTypeListEntry.
                workTypeInfo.workTypeListEntry = maxWorkTypeList;
            }

            // 業務名リスト登録数
            try
            {
                worktypeListInterface.NumOfWorktypeListEntry = workTypeInfo.workTypeListEntry;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // アクティブ業務が登録数よりも大きくなっていないかをチェック
            if (workTypeInfo.activeWorkTypeList > workTypeInfo.workTypeListEntry)
            {
                // Compared with the entry count after clamping. A value equal to the count passes;
                // a larger one is not written.
                bRet = true;
            }
            else
            {
                // アクティブ業務リスト
                try
                {
                    worktypeListInterface.ActiveWorktypeList = workTypeInfo.activeWorkTypeList;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }
            
            // バーコード設定指定リスト数が最大値を超えていないかをチェック
            if (workTypeInfo.barcodeOptionList.Length > maxWorkTypeList)
            {
                bRet = true;
            }

            try
            {
                // Bounded by the maximum rather than the entry count, so slots beyond the
                // registered entries can also receive barcode options.
                for (i = 0; i < maxWorkTypeList && i < workTypeInfo.barcodeOptionList.Length; ++i)
                {
                    // バーコード設定
                    worktypeListInterface.set_BarcodeOption(i, (byte)workTypeInfo.barcodeOptionList[i]);
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            // データ配置
            bool result = SetOptionItemData(workTypeInfo, maxWorkTypeList);
            // SetOptionItemData returns true when it saw an error, the reverse of the other
            // helpers, so true here is what sets the flag.
            if (result == true)
            {
                bRet = true;
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// オプションアイテムデータ配置
        /// </summary>
        /// <param name="workTypeInfo"></param>
        /// <param name="maxWorkTypeList"></param>
        /// <returns></returns>
        private bool SetOptionItemData(WorkTypeList workTypeInfo, ushort maxWorkTypeList)
        {
            // Returns true when an error was seen. A null argument or a null interface returns
            // false, and a null option list returns true.
            if (workTypeInfo == null)
            {
                return false;
            }

            if (worktypeListInterface == null)
            {
                return false;
            }

            if (workTypeInfo.optionItemDataList == null)
            {
                return true;
            }

            // true→エラー
            // false→状態変更しない
            bool bRet = false;

            // オプションアイテムリスト数が不正の場合は登録できるだけ登録する
            if (workTypeInfo.optionItemDataList.Length > maxWorkTypeList)
            {
                bRet = true;
            }

            // Every slot up to the device maximum is written, not only the registered entries.
            // Slots the caller did not supply get the filler values built below.
            for (ushort i = 0; i < maxWorkTypeList; ++i)
            {
                // 渡された値が不足している場合は空の文字列をセットする
                ushort j;
                OptionItemData optionItemData = null;
                if (i < workTypeInfo.optionItemDataList.Length)
                {
                    optionItemData = workTypeInfo.optionItemDataList[i];
                }
                else
                {
                    // Filler item written to each of the 10 items: empty label and default, input
                    // On, button Default, and barcode digits 1 and 2.
                    optionItemData = new OptionItemData();
                    for (j = 0; j < WORKTYPE_LIST_OPTIONITEM_COUNT; ++j)
                    {
                        optionItemData.labelList[j] = "";

                        optionItemData.defaultList[j] = "";
                        optionItemData.inputList[j] = OnOffSetting.On;
                        optionItemData.inputButtonDefaultList[j] = InputButtonDefault.Default;
                        optionItemData.barcordStartDigitsList[j] = 1;
                        optionItemData.barcordStopDigitsList[j] = 2;
                    }
                }

                // A null element in the caller's array skips that slot without raising the flag.
                if (optionItemData != null)
                {
                    // 配列数が不正の場合は値をセットせずに次へ
                    if (optionItemData.labelList.Length > WORKTYPE_LIST_OPTIONITEM_COUNT ||
                        optionItemData.inputList.Length > WORKTYPE_LIST_OPTIONITEM_COUNT ||
                        optionItemData.inputButtonDefaultList.Length > WORKTYPE_LIST_OPTIONITEM_COUNT ||
                        optionItemData.barcordStartDigitsList.Length > WORKTYPE_LIST_OPTIONITEM_COUNT ||
                        optionItemData.barcordStopDigitsList.Length > WORKTYPE_LIST_OPTIONITEM_COUNT ||
                        optionItemData.defaultList.Length > WORKTYPE_LIST_OPTIONITEM_COUNT)
                    {
                        // Arrays longer than 10 are flagged, but their first 10 items are still
                        // written. Arrays shorter than 10 throw inside the loop, and the catch
                        // records that.
                        bRet = true;
                    }

                    try
                    {
                        // For each item the writes go in a fixed order: label, input, button
                        // default, start digits, stop digits, then default text.
                        for (j = 0; j < WORKTYPE_LIST_OPTIONITEM_COUNT; ++j)
                        {
                            worktypeListInterface.set_OptionItemLabelName(i, j, optionItemData.labelList[j]);
                            worktypeListInterface.set_OptionItemInput(i, j, (byte)optionItemData.inputList[j]);
                            worktypeListInterface.set_OptionItemInputButtonDefault(i, j, (byte)optionItemData.inputButtonDefaultList[j]);
                            worktypeListInterface.set_OptionItemBarcordeStartDigits(i, j, optionItemData.barcordStartDigitsList[j]);
                            worktypeListInterface.set_OptionItemBarcordeStopDigits(i, j, optionItemData.barcordStopDigitsList[j]);

                            // The default text is length-checked only when the item uses
                            // InputButtonDefault.Default; otherwise it is written unchecked. For
                            // example, a 21-byte default with the Default button is skipped, while
                            // the earlier writes for that item stay in place.
                            if (optionItemData.inputButtonDefaultList[j].Equals(InputButtonDefault.Default))
                            {
                                // A null default with the Default button is flagged, and the loop
                                // moves on to the next item.
                                if (optionItemData.defaultList[j] == null)
                                {
                                    bRet = true;
                                }
                                else
                                {
                                    byte[] byteStr = Encoding.Default.GetBytes(optionItemData.defaultList[j]);
                                    if (byteStr.Length > WORKTYPE_LIST_OPTIONITEM_DEFAULT_MAX_LEN)
                                    {
                                        bRet = true;
                                        continue;
                                    }
                                    else
                                    {
                                        // 初期値が使用できる場合のみ登録
                                        worktypeListInterface.set_OptionItemDefault(i, j, optionItemData.defaultList[j]);
                                    }
                                }
                            }
                            else
                            {
                                // 初期値が使用できない場合は、規定値を登録
                                worktypeListInterface.set_OptionItemDefault(i, j, optionItemData.defaultList[j]);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        bRet = true;
                    }
                }
            }

            // Writes that already succeeded stay on the interface whatever the flag says; the flag
            // only reports failures to the caller.
            return bRet;
        }

        /// <summary>
        /// 業務設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetWorkTypeList()
        {
            if (worktypeListInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                // Reset on the worktype list only. The option items and barcode options belong to
                // the same interface.
                worktypeListInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }
        #endregion

        #region Author Profile List

        /// <summary>
        /// 著者プロフィール設定取得
        /// </summary>
        /// <param name="authorProfileInfo"></param>
        /// <returns></returns>
        public ResultCode GetAuthorProfileList(out AuthorProfileList authorProfileInfo)
        {
            authorProfileInfo = null;

            if (authorProfileListInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            bool result = false;

            authorProfileInfo = new AuthorProfileList();

            authorProfileInfo.version = authorProfileListInterface.Version;
            authorProfileInfo.promptSetting = (OnOffSetting)authorProfileListInterface.PromptSetting;
            authorProfileInfo.promptLockSetting = (LockSetting)authorProfileListInterface.PromptLockSetting;
            // The device maximum and the current count are cast to ushort. The active entry is
            // kept as a short.
            authorProfileInfo.numOfMaxAuthorProfileList = (ushort)authorProfileListInterface.NumOfMaxAuthorProfileList;
            authorProfileInfo.numOfAuthorProfileList = (ushort)authorProfileListInterface.NumOfAuthorProfileListEntry;
            authorProfileInfo.activeAuthorProfileList = (short)authorProfileListInterface.ActiveAuthorProfileListEntry;
            authorProfileInfo.authorProfileLockSetting = (LockSetting)authorProfileListInterface.AuthorProfileLockSetting;
    
            // 著者ID
            ushort i;

            List<string> authorIDList = new List<string>();
            string authorID;
            try
            {
                // IDs and priority levels are read in separate passes, each with its own try
                // block, so a failure in one pass still lets the other fill its array.
                for (i = 0; i < authorProfileInfo.numOfAuthorProfileList; ++i)
                {
                    // A null ID becomes an empty string before trimming, as for the general author
                    // ID.
                    authorID = (string)authorProfileListInterface.get_AuthorID(i);
                    if (authorID == null)
                    {
                        authorID = "";
                    }
                    authorID = authorID.TrimEnd();

                    authorIDList.Add(authorID);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            authorProfileInfo.authorIDList = authorIDList.ToArray();

            // 緊急度
            List<byte> priorityLevelList = new List<byte>();
            try
            {
                for (i = 0; i < authorProfileInfo.numOfAuthorProfileList; ++i)
                {
                    // Priority levels are cast to byte on read, with no range check.
                    byte priorityLevel = (byte)authorProfileListInterface.get_PriorityLevel(i);

                    priorityLevelList.Add(priorityLevel);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            authorProfileInfo.priorityLevelList = priorityLevelList.ToArray();

            // Any failed pass returns EC_ERROR_FUNCTION_FAILED, and the partly filled object still
            // goes to the caller.
            if (result)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 著者プロフィール設定設定
        /// </summary>
        /// <param name="authorProfileInfo"></param>
        /// <returns></returns>
        public ResultCode SetAuthorProfileList(AuthorProfileList authorProfileInfo)
        {
            return SetAuthorProfileList(authorProfileInfo, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// 著者プロフィール設定設定
        /// </summary>
        /// <param name="authorProfileInfo"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetAuthorProfileList(AuthorProfileList authorProfileInfo, UpdateOption option)
        {
            if (authorProfileInfo == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (authorProfileListInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // Only the MemoryOnly branch raises AuthorIDChangeNotify, and only after the flush.
            bool result = SetAuthorProfileListData(authorProfileInfo);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    authorProfileListInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    authorProfileListInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }

                // Raised after any successful flush of the profile list, even when some field
                // writes failed. It carries an empty string.
                if (AuthorIDChangeNotify != null)
                {
                    AuthorIDChangeEventArgs args = new AuthorIDChangeEventArgs("");
                    AuthorIDChangeNotify(this, args);
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// 著者プロフィール設定設定(データ)
        /// </summary>
        /// <param name="authorProfileInfo"></param>
        /// <returns></returns>
        private bool SetAuthorProfileListData(AuthorProfileList authorProfileInfo)
        {
            bool bRet = false;
            ushort maxAuthorProfileList = 0;

            // Device maximum for the profile list. Every bound below uses it.
            maxAuthorProfileList = authorProfileListInterface.NumOfMaxAuthorProfileList;

            // 著者プロフィールプロンプト設定
            try
            {
                authorProfileListInterface.PromptSetting = (byte)authorProfileInfo.promptSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 著者プロフィールプロンプトロック設定
            try
            {
                authorProfileListInterface.PromptLockSetting = (byte)authorProfileInfo.promptLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 著者プロフィールロック設定
            try
            {
                authorProfileListInterface.AuthorProfileLockSetting = (byte)authorProfileInfo.authorProfileLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 著者IDリスト数が登録数を超えていないかをチェック
            if (authorProfileInfo.authorIDList.Length > maxAuthorProfileList)
            {
                bRet = true;
            }

            ushort i;
            try
            {
                // Bounded by the smaller of the declared count and the ID array length. An ID that
                // CheckAuthorID rejects is skipped and keeps its old value on the interface.
                for (i = 0; i < authorProfileInfo.numOfAuthorProfileList && i < authorProfileInfo.authorIDList.Length; ++i)
                {
                    bool result = Device.CheckAuthorID(authorProfileInfo.authorIDList[i], AUTHORID_MAX_LEN);
                    if (!result)
                    {
                        bRet = true;
                        continue;
                    }

                    // 著者ID
                    authorProfileListInterface.set_AuthorID(i, authorProfileInfo.authorIDList[i]);
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 著者プロフィールリスト数が最大値を超えていないかをチェック
            if (authorProfileInfo.priorityLevelList.Length > maxAuthorProfileList)
            {
                bRet = true;
            }

            try
            {
                // For example, levels {3, 16, 0} with a count of 3 write entries 0 and 2 and flag
                // entry 1.
                for (i = 0; i < authorProfileInfo.numOfAuthorProfileList && i < authorProfileInfo.priorityLevelList.Length; ++i)
                {
                    // 緊急度
                    if (authorProfileInfo.priorityLevelList[i] < PRIORITY_LEVEL_MIN ||
                        authorProfileInfo.priorityLevelList[i] > PRIORITY_LEVEL_MAX)
                    {
                        bRet = true;
                        continue;
                    }

                    authorProfileListInterface.set_PriorityLevel(i, authorProfileInfo.priorityLevelList[i]);
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            // 1リスト以上指定していた場合の登録リスト数エラー対応
            if (authorProfileInfo.numOfAuthorProfileList > maxAuthorProfileList)
            {
                bRet = true;
                // Clamped on the caller's object, just as the worktype entry count is.
                authorProfileInfo.numOfAuthorProfileList = maxAuthorProfileList;
            }

            // 著者プロフィールリスト登録数
            try
            {
                // The count is written after the per-entry IDs and levels, so those writes happen
                // before the interface learns the new count.
                authorProfileListInterface.NumOfAuthorProfileListEntry = authorProfileInfo.numOfAuthorProfileList;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // アクティブ著者がリスト登録数を超えていないかをチェック
            if (authorProfileInfo.activeAuthorProfileList > authorProfileInfo.numOfAuthorProfileList)
            {
                // An active entry above the clamped count is not written and raises the flag.
                bRet = true;
            }
            else
            {
                // アクティブ著者プロフィールリスト
                try
                {
                    authorProfileListInterface.ActiveAuthorProfileListEntry = authorProfileInfo.activeAuthorProfileList;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 著者プロフィール設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetAuthorProfileList()
        {
            if (authorProfileListInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                authorProfileListInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            // A successful reset also raises AuthorIDChangeNotify with an empty string, the same
            // as the flush path.
            if (AuthorIDChangeNotify != null)
            {
                AuthorIDChangeEventArgs args = new AuthorIDChangeEventArgs("");
                AuthorIDChangeNotify(this, args);
            }

            return ResultCode.EC_OK;
        }
        #endregion

        #region Folder Property List

        /// <summary>
        /// フォルダプロパティ設定取得
        /// </summary>
        /// <param name="folderPropertyInfo"></param>
        /// <returns></returns>
        public ResultCode GetFolderPropertyList(out FolderPropertyList folderPropertyInfo)
        {
            folderPropertyInfo = null;

            if (folderPropertyListInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            folderPropertyInfo = new FolderPropertyList();
            bool result = false;

            folderPropertyInfo.version = folderPropertyListInterface.Version;
            // NumOfEntry comes from the interface, and every per-folder read loop uses it.
            folderPropertyInfo.numOfEntry = folderPropertyListInterface.NumOfEntry;

            // フォルダプロパティ
            ushort i;
            List<EnableSetting> folderPropertyList = new List<EnableSetting>();
            EnableSetting folderProperty;
            // Six separate passes, each in its own try block, read the property, lock, name,
            // assigned worktype, delete lock and encryption flag for each folder. A failing pass
            // leaves only its own array short and sets the flag.
            try
            {
                for (i = 0; i < folderPropertyInfo.numOfEntry; ++i)
                {
                    folderProperty = (EnableSetting)folderPropertyListInterface.get_FolderProperty(i);

                    folderPropertyList.Add(folderProperty);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            folderPropertyInfo.folderPropertyList = folderPropertyList.ToArray();



            List<LockSetting> folderPropertyLockSettingList = new List<LockSetting>();
            LockSetting folderPropertyLockSetting;
            try
            {
                for (i = 0; i < folderPropertyInfo.numOfEntry; ++i)
                {
                    folderPropertyLockSetting = (LockSetting)folderPropertyListInterface.get_FolderPropertyLockSetting(i);

                    folderPropertyLockSettingList.Add(folderPropertyLockSetting);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            folderPropertyInfo.folderPropertyLockSettingList = folderPropertyLockSettingList.ToArray();

            List<string> folderNameList = new List<string>();
            string folderName;
            try
            {
                for (i = 0; i < folderPropertyInfo.numOfEntry; ++i)
                {
                    // A null folder name becomes an empty string before trimming.
                    folderName = (string)folderPropertyListInterface.get_FolderName(i);
                    if (folderName == null)
                    {
                        folderName = "";
                    }
                    folderName = folderName.TrimEnd();

                    folderNameList.Add(folderName);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            folderPropertyInfo.folderNameList = folderNameList.ToArray();

            List<int> assignedWorkTypeList = new List<int>();
            byte assignedWorkType;
            int assignedWorkTypeIndex;
            try
            {
                for (i = 0; i < folderPropertyInfo.numOfEntry; ++i)
                {
                    assignedWorkType = (byte)folderPropertyListInterface.get_AssignedWorkType(i);
                    // The device stores the assigned worktype one higher than the index returned.
                    // For example, device 3 becomes index 2, and device 0 becomes -1. The setter
                    // adds 1 back.
                    assignedWorkTypeIndex = assignedWorkType - 1;
                    assignedWorkTypeList.Add(assignedWorkTypeIndex);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            folderPropertyInfo.assignedWorkTypeList = assignedWorkTypeList.ToArray();



            List<LockSetting> deleteLockFlgList = new List<LockSetting>();
            LockSetting deleteLockFlg;
            try
            {
                for (i = 0; i < folderPropertyInfo.numOfEntry; ++i)
                {
                    deleteLockFlg = (LockSetting)folderPropertyListInterface.get_DeleteLockFlg(i);

                    deleteLockFlgList.Add(deleteLockFlg);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            folderPropertyInfo.deleteLockFlgList = deleteLockFlgList.ToArray();



            List<OnOffSetting> encryptionflgList = new List<OnOffSetting>();
            try
            {
                for (i = 0; i < folderPropertyInfo.numOfEntry; ++i)
                {
                    OnOffSetting Encryptionflg = (OnOffSetting)folderPropertyListInterface.get_EncryptionFlg(i);

                    encryptionflgList.Add(Encryptionflg);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            folderPropertyInfo.encryptionflgList = encryptionflgList.ToArray();

            // Passwords are never read back from the interface.
            folderPropertyInfo.encryptionPasswardList = null;

            if (result)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// フォルダプロパティ設定設定
        /// </summary>
        /// <param name="folderPropertyInfo"></param>
        /// <returns></returns>
        public ResultCode SetFolderPropertyList(FolderPropertyList folderPropertyInfo)
        {
            return SetFolderPropertyList(folderPropertyInfo, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// フォルダプロパティ設定設定
        /// </summary>
        /// <param name="folderPropertyInfo"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetFolderPropertyList(FolderPropertyList folderPropertyInfo, UpdateOption option)
        {
            if (folderPropertyInfo == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (folderPropertyListInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // Folder properties raise no event on either branch.
            bool result = SetFolderPropertyListData(folderPropertyInfo);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    folderPropertyListInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    folderPropertyListInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// フォルダプロパティ設定設定(データ領域)
        /// </summary>
        /// <param name="folderPropertyInfo"></param>
        /// <returns></returns>
        private bool SetFolderPropertyListData(FolderPropertyList folderPropertyInfo)
        {
            // true→エラーが起きた
            bool bRet = false;
            ushort numOfEntry = 0;

            // The entry count bounds each list. A longer caller list is flagged, but its first
            // NumOfEntry items are still written.
            numOfEntry = folderPropertyListInterface.NumOfEntry;

            // フォルダプロパティ
            if (folderPropertyInfo.folderPropertyList.Length > numOfEntry)
            {
                bRet = true;
            }

            ushort i;
            try
            {
                // Bounded by both the entry count and the array length, the same pattern the other
                // list setters use.
                for (i = 0; i < numOfEntry && i < folderPropertyInfo.folderPropertyList.Length; ++i)
                {
                    folderPropertyListInterface.set_FolderProperty(i, (byte)folderPropertyInfo.folderPropertyList[i]);
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (folderPropertyInfo.folderPropertyLockSettingList.Length > numOfEntry)
            {
                bRet = true;
            }

            try
            {
                for (i = 0; i < numOfEntry && i < folderPropertyInfo.folderPropertyLockSettingList.Length; ++i)
                {
                    folderPropertyListInterface.set_FolderPropertyLockSetting(i, (byte)folderPropertyInfo.folderPropertyLockSettingList[i]);
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            // フォルダ名
            if (folderPropertyInfo.folderNameList.Length > numOfEntry)
            {
                bRet = true;
            }

            try
            {
                for (i = 0; i < numOfEntry && i < folderPropertyInfo.folderNameList.Length; ++i)
                {
                    // Trim is used only for the emptiness test. The untrimmed name is what gets
                    // written.
                    string trimmedFolderName = folderPropertyInfo.folderNameList[i].Trim();
                    // The name must be non-empty after trimming, and the string that is written
                    // at most 16 characters long. A name that fails the check leaves that entry
                    // unchanged and marks failure.
                    if (trimmedFolderName == "" || folderPropertyInfo.folderNameList[i].Length > 16)
                    {
                        bRet = true;
                        continue;
                    }
                    folderPropertyListInterface.set_FolderName(i, folderPropertyInfo.folderNameList[i]);
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (folderPropertyInfo.assignedWorkTypeList.Length > numOfEntry)
            {
                bRet = true;
            }

            try
            {
                for (i = 0; i < numOfEntry && i < folderPropertyInfo.assignedWorkTypeList.Length; ++i)
                {
                    // Adds 1 back to the index that GetFolderPropertyList returned. The byte cast
                    // wraps, so index -1 is written as 0.
                    folderPropertyListInterface.set_AssignedWorkType(i, (byte)(folderPropertyInfo.assignedWorkTypeList[i] + 1));
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (folderPropertyInfo.deleteLockFlgList.Length > numOfEntry)
            {
                bRet = true;
            }

            try
            {
                for (i = 0; i < numOfEntry && i < folderPropertyInfo.deleteLockFlgList.Length; ++i)
                {
                    folderPropertyListInterface.set_DeleteLockFlg(i, (byte)folderPropertyInfo.deleteLockFlgList[i]);
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            // GetFolderPropertyList returns encryptionPasswardList as null: without a list only the
            // flags are written and the passwords are left as they are.
            if ((folderPropertyInfo.encryptionPasswardList != null) && (folderPropertyInfo.encryptionPasswardList.Length > numOfEntry))
            {
                bRet = true;
            }

            try
            {
                // The loop runs over the flag list. A given password list is indexed with the same
                // i, so it must be at least as long; otherwise the catch ends the loop early.
                for (i = 0; i < numOfEntry && i < folderPropertyInfo.encryptionflgList.Length; ++i)
                {
                    if (folderPropertyInfo.encryptionflgList[i] == OnOffSetting.On)
                    {
                        // Turning encryption on for a folder that is currently off: the password
                        // is written before the flag, so the folder already has its password when
                        // encryption is enabled.
                        if (folderPropertyListInterface.get_EncryptionFlg(i) == 0)
                        {
                            if (folderPropertyInfo.encryptionPasswardList != null)
                            {
                                // A password over 16 bytes under Encoding.Default is not written,
                                // but the flag is still set on the line after this block.
                                byte[] byteStr = Encoding.Default.GetBytes(folderPropertyInfo.encryptionPasswardList[i]);
                                if (byteStr.Length > FOLDER_PROPERTY_ENCRYPTION_PASSWARD_MAX_LEN)
                                {
                                    bRet = true;
                                }
                                else
                                {
                                    folderPropertyListInterface.set_EncryptionPassward(i, folderPropertyInfo.encryptionPasswardList[i]);
                                }
                            }
                            folderPropertyListInterface.set_EncryptionFlg(i, (byte)folderPropertyInfo.encryptionflgList[i]);
                        }
                        else
                        {
                            // Folder already encrypted: the flag is written first, and any
                            // password afterwards.
                            folderPropertyListInterface.set_EncryptionFlg(i, (byte)folderPropertyInfo.encryptionflgList[i]);

                            if (folderPropertyInfo.encryptionPasswardList != null)
                            {
                                byte[] byteStr = Encoding.Default.GetBytes(folderPropertyInfo.encryptionPasswardList[i]);
                                if (byteStr.Length > FOLDER_PROPERTY_ENCRYPTION_PASSWARD_MAX_LEN)
                                {
                                    bRet = true;
                                }
                                else
                                {
                                    folderPropertyListInterface.set_EncryptionPassward(i, folderPropertyInfo.encryptionPasswardList[i]);
                                }
                            }

                        }
                    }
                    else
                    {
                        // Turning encryption off or leaving it off: the flag goes first, then any
                        // password.
                        folderPropertyListInterface.set_EncryptionFlg(i, (byte)folderPropertyInfo.encryptionflgList[i]);

                        if (folderPropertyInfo.encryptionPasswardList != null)
                        {
                            byte[] byteStr = Encoding.Default.GetBytes(folderPropertyInfo.encryptionPasswardList[i]);
                            if (byteStr.Length > FOLDER_PROPERTY_ENCRYPTION_PASSWARD_MAX_LEN)
                            {
                                bRet = true;
                            }
                            else
                            {
                                folderPropertyListInterface.set_EncryptionPassward(i, folderPropertyInfo.encryptionPasswardList[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// フォルダプロパティ設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetFolderPropertyList()
        {
            if (folderPropertyListInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                // Reset on the folder list only. No event follows.
                folderPropertyListInterface.Reset();
            }
            catch (Exception )
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }
        #endregion

        #region Function Button Setting

        /// <summary>
        /// ファンクションボタン設定取得
        /// </summary>
        /// <param name="functionButton"></param>
        /// <returns></returns>
        public ResultCode GetFunctionButtonSetting(out FunctionButtonSetting functionButton)
        {
            functionButton = null;

            if (functionButtonSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            functionButton = new FunctionButtonSetting();
            bool result = false;

            functionButton.version = functionButtonSettingInterface.Version;
            functionButton.slideButtonTypeSetting = (SliderType)(functionButtonSettingInterface.SlideButtonTypeSetting);
            functionButton.slideButtonTypeLockSetting = (LockSetting)(functionButtonSettingInterface.SlideButtonTypeLockSetting);
            // The button count from the interface drives all five per-button read passes.
            functionButton.numOfFunctionButton = (ushort)(functionButtonSettingInterface.NumOfFunctionButton);
            functionButton.functionButtonListLockSetting = (LockSetting)(functionButtonSettingInterface.FunctionButtonListLockSetting);
            functionButton.recButtonModeSetting = (RecButtonMode)(functionButtonSettingInterface.RecButtonModeSetting);
            functionButton.recButtonModeLockSetting = (LockSetting)(functionButtonSettingInterface.RecButtonModeLockSetting);

            ushort i;
            List<ButtonID> buttonIDList = new List<ButtonID>();
            ButtonID buttonID;
            try
            {
                // Five passes (button ID, then the function for new, stop, record and play modes)
                // each have their own try block, so one failure leaves only that array short.
                for (i = 0; i < functionButton.numOfFunctionButton; ++i)
                {
                    buttonID = (ButtonID)(functionButtonSettingInterface.get_ButtonID(i));

                    buttonIDList.Add(buttonID);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            functionButton.buttonIDList = buttonIDList.ToArray();


            List<FunctionID> functionAtNewModeList = new List<FunctionID>();
            FunctionID functionAtNewMode;
            try
            {
                for (i = 0; i < functionButton.numOfFunctionButton; ++i)
                {
                    functionAtNewMode = (FunctionID)(functionButtonSettingInterface.get_FunctionAtNewMode(i));

                    functionAtNewModeList.Add(functionAtNewMode);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            functionButton.functionAtNewModeList = functionAtNewModeList.ToArray();


            List<FunctionID> functionAtStopModeList = new List<FunctionID>();
            FunctionID functionAtStopMode;
            try
            {
                for (i = 0; i < functionButton.numOfFunctionButton; ++i)
                {
                    functionAtStopMode = (FunctionID)(functionButtonSettingInterface.get_FunctionAtStopMode(i));

                    functionAtStopModeList.Add(functionAtStopMode);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            functionButton.functionAtStopModeList = functionAtStopModeList.ToArray();


            List<FunctionID> functionAtRecModeList = new List<FunctionID>();
            FunctionID functionAtRecMode;
            try
            {
                for (i = 0; i < functionButton.numOfFunctionButton; ++i)
                {
                    functionAtRecMode = (FunctionID)(functionButtonSettingInterface.get_FunctionAtRecMode(i));

                    functionAtRecModeList.Add(functionAtRecMode);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            functionButton.functionAtRecModeList = functionAtRecModeList.ToArray();


            List<FunctionID> functionAtPlayModeList = new List<FunctionID>();
            try
            {
                for (i = 0; i < functionButton.numOfFunctionButton; ++i)
                {
                    FunctionID functionAtPlayMode = (FunctionID)(functionButtonSettingInterface.get_FunctionAtPlayMode(i));

                    functionAtPlayModeList.Add(functionAtPlayMode);
                }
            }
            catch (Exception)
            {
                result = true;
            }
            functionButton.functionAtPlayModeList = functionAtPlayModeList.ToArray();

            if (result)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// ファンクションボタン設定設定
        /// </summary>
        /// <param name="functionButton"></param>
        /// <returns></returns>
        public ResultCode SetFunctionButtonSetting(FunctionButtonSetting functionButton)
        {
            return SetFunctionButtonSetting(functionButton, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// ファンクションボタン設定設定
        /// </summary>
        /// <param name="functionButton"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetFunctionButtonSetting(FunctionButtonSetting functionButton, UpdateOption option)
        {
            if (functionButton == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (functionButtonSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // Function buttons raise no event on either branch.
            bool result = SetFunctionButtonSettingData(functionButton);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    functionButtonSettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    functionButtonSettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// ファンクションボタン設定設定(データ)
        /// </summary>
        /// <param name="functionButton"></param>
        /// <returns></returns>
        private bool SetFunctionButtonSettingData(FunctionButtonSetting functionButton)
        {
            bool bRet = false;
            ushort numOfFunctionButton = 0;

            // ファンクションボタン表示タイプ設定
            try
            {
                functionButtonSettingInterface.SlideButtonTypeSetting = (byte)functionButton.slideButtonTypeSetting;
            }
            catch (Exception )
            {
                bRet = true;
            }

            // ファンクションボタン表示タイプロック設定
            try
            {
                functionButtonSettingInterface.SlideButtonTypeLockSetting = (byte)functionButton.slideButtonTypeLockSetting;
            }
            catch (Exception )
            {
                bRet = true;
            }

            // Recボタン設定
            try
            {
                functionButtonSettingInterface.RecButtonModeSetting = (byte)functionButton.recButtonModeSetting;
            }
            catch (Exception )
            {
                bRet = true;
            }

            // Recボタン設定ロック
            try
            {
                functionButtonSettingInterface.RecButtonModeLockSetting = (byte)functionButton.recButtonModeLockSetting;
            }
            catch (Exception )
            {
                bRet = true;
            }

            // Read after the rec button writes. Every per-button bound below uses it.
            numOfFunctionButton = functionButtonSettingInterface.NumOfFunctionButton;

            // ファンクションボタンロック
            try
            {
                functionButtonSettingInterface.FunctionButtonListLockSetting = (byte)functionButton.functionButtonListLockSetting;
            }
            catch (Exception )
            {
                bRet = true;
            }

            // A longer button ID list is flagged, but it is still written up to the button count.
            if (functionButton.buttonIDList.Length > numOfFunctionButton)
            {
                bRet = true;
            }

            ushort i;
            try
            {
                for (i = 0; i < numOfFunctionButton && i < functionButton.buttonIDList.Length; ++i)
                {
                    // Button IDs are written as ushort, while the mode functions below are written
                    // as byte.
                    functionButtonSettingInterface.set_ButtonID(i, (ushort)functionButton.buttonIDList[i]);
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (functionButton.functionAtNewModeList.Length > numOfFunctionButton)
            {
                bRet = true;
            }

            // ファンクションの事前チェック
            FunctionID[] functionIDList = null;
            // Each mode has its own allowed list. A function that is not in it is skipped for that
            // button, which keeps its current value, and the set reports failure.
            GetEnableFunctionIDListAtNewMode(out functionIDList);
            try
            {
                // For example, a new-mode list of {Menu, SpeedButton} writes Menu to button 0 and
                // skips button 1, because SpeedButton is allowed only in play mode.
                for (i = 0; i < numOfFunctionButton && i < functionButton.functionAtNewModeList.Length; ++i)
                {
                    if (IsFunctionForList(functionButton.functionAtNewModeList[i], functionIDList) == false)
                    {
                        bRet = true;
                        // 本来は異常時そのまま次へ進んではいけないが、
                        // 交互アクセスとの関係でエラーがでている、いないに関わらず
                        // データ設定し続ける実装に見える
                        // 不具合を追加しないよう、現状を踏襲しておく
                    }
                    else
                    {
                        // エラーじゃない場合は合味噌
                        functionButtonSettingInterface.set_FunctionAtNewMode(i, (byte)functionButton.functionAtNewModeList[i]);
                    }
                }
            }
            catch (Exception)
            {
                bRet = true;
            }
            if (functionButton.functionAtStopModeList.Length > numOfFunctionButton)
            {
                bRet = true;
            }

            // ファンクションの事前チェック
            FunctionID[] functionIDListAtStopMode = null;
            // The stop-mode list is built fresh here and checked in the same way as new mode.
            GetEnableFunctionIDListAtStopMode(out functionIDListAtStopMode);
            try
            {
                for (i = 0; i < numOfFunctionButton && i < functionButton.functionAtStopModeList.Length; ++i)
                {
                    if (IsFunctionForList(functionButton.functionAtStopModeList[i], functionIDListAtStopMode) == false)
                    {
                        bRet = true;
                        // 本来は異常時そのまま次へ進んではいけないが、
                        // 交互アクセスとの関係でエラーがでている、いないに関わらず
                        // データ設定し続ける実装に見える
                        // 不具合を追加しないよう、現状を踏襲しておく
                    }
                    else
                    {
                        // エラーじゃない場合は合味噌
                        functionButtonSettingInterface.set_FunctionAtStopMode(i, (byte)functionButton.functionAtStopModeList[i]);
                    }
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (functionButton.functionAtRecModeList.Length > numOfFunctionButton)
            {
                bRet = true;
            }

            // ファンクションの事前チェック
            FunctionID[] functionIDListAtRecMode = null;
            // Record mode allows only VerbalButton, IndexButton, DisplayButton and Disable.
            GetEnableFunctionIDListAtRecMode(out functionIDListAtRecMode);
            try
            {
                for (i = 0; i < numOfFunctionButton && i < functionButton.functionAtRecModeList.Length; ++i)
                {
                    if (IsFunctionForList(functionButton.functionAtRecModeList[i], functionIDListAtRecMode) == false)
                    {
                        bRet = true;
                        // 本来は異常時そのまま次へ進んではいけないが、
                        // 交互アクセスとの関係でエラーがでている、いないに関わらず
                        // データ設定し続ける実装に見える
                        // 不具合を追加しないよう、現状を踏襲しておく
                    }
                    else
                    {
                        // エラーじゃない場合は合味噌
                        functionButtonSettingInterface.set_FunctionAtRecMode(i, (byte)functionButton.functionAtRecModeList[i]);
                    }
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (functionButton.functionAtPlayModeList.Length > numOfFunctionButton)
            {
                bRet = true;
            }

            // ファンクションの事前チェック
            FunctionID[] functionIDListAtPlayMode = null;
            // Play mode is checked last. A failure in any earlier mode does not stop this pass.
            GetEnableFunctionIDListAtPlayMode(out functionIDListAtPlayMode);
            try
            {
                for (i = 0; i < numOfFunctionButton && i < functionButton.functionAtPlayModeList.Length; ++i)
                {
                    if (IsFunctionForList(functionButton.functionAtPlayModeList[i], functionIDListAtPlayMode) == false)
                    {
                        bRet = true;
                        // 本来は異常時そのまま次へ進んではいけないが、
                        // 交互アクセスとの関係でエラーがでている、いないに関わらず
                        // データ設定し続ける実装に見える
                        // 不具合を追加しないよう、現状を踏襲しておく
                    }
                    else
                    {
                        // エラーじゃない場合は合味噌
                        functionButtonSettingInterface.set_FunctionAtPlayMode(i, (byte)functionButton.functionAtPlayModeList[i]);
                    }
                }
            }
            catch (Exception)
            {
                bRet = true;
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ファンクションリストチェック
        /// idListがnullかもしれないこと
        /// 等を考慮して独自実装
        /// </summary>
        /// <param name="id"></param>
        /// <param name="idList"></param>
        private bool IsFunctionForList(FunctionID id, FunctionID[] idList)
        {
            // A null list matches nothing, so every function checked against it is refused.
            if (idList == null)
                return false;
            
            bool bFindValue=false;
            // Linear search that stops at the first match. For example, PriorityMode against the
            // stop-mode list matches at index 1.
            for (uint i=0;i<idList.Length;i++)
            {
                if (id==idList[i])
                {
                    bFindValue =true;
                    break;
                }
            }
            return bFindValue;
        }

        /// <summary>
        /// 実行可能なファンクションID一覧を取得(新規モード時)
        /// </summary>
        /// <param name="functionIDList"></param>
        public void GetEnableFunctionIDListAtNewMode(out FunctionID[] functionIDList)
        {
            // Builds a new array on each call. Disable appears in all four button lists, so any
            // button can be disabled in every mode.
            List<FunctionID> retFunctionIDList = new List<FunctionID>();
            retFunctionIDList.Add(FunctionID.FolderButton);
            retFunctionIDList.Add(FunctionID.PriorityMode);
            retFunctionIDList.Add(FunctionID.Information);
            retFunctionIDList.Add(FunctionID.RecordingMode);
            retFunctionIDList.Add(FunctionID.MicSenceMode);
            retFunctionIDList.Add(FunctionID.VCVAMode);
            retFunctionIDList.Add(FunctionID.Disable);
            retFunctionIDList.Add(FunctionID.Menu);

            functionIDList = retFunctionIDList.ToArray();
        }

        /// <summary>
        /// 実行可能なファンクションID一覧を取得(停止モード時)
        /// </summary>
        /// <param name="functionIDList"></param>
        public void GetEnableFunctionIDListAtStopMode(out FunctionID[] functionIDList)
        {
            // Stop mode has the longest list, eleven IDs, including NewButton and PendingButton.
            List<FunctionID> retFunctionIDList = new List<FunctionID>();
            retFunctionIDList.Add(FunctionID.FolderButton);
            retFunctionIDList.Add(FunctionID.PriorityMode);
            retFunctionIDList.Add(FunctionID.Information);
            retFunctionIDList.Add(FunctionID.PendingButton);
            retFunctionIDList.Add(FunctionID.FileLock);
            retFunctionIDList.Add(FunctionID.InsertRecMode);
            retFunctionIDList.Add(FunctionID.MicSenceMode);
            retFunctionIDList.Add(FunctionID.VCVAMode);
            retFunctionIDList.Add(FunctionID.NewButton);
            retFunctionIDList.Add(FunctionID.Disable);
            retFunctionIDList.Add(FunctionID.Menu);

            functionIDList = retFunctionIDList.ToArray();
        }

        /// <summary>
        /// 実行可能なファンクションID一覧を取得(録音モード時)
        /// </summary>
        /// <param name="functionIDList"></param>
        public void GetEnableFunctionIDListAtRecMode(out FunctionID[] functionIDList)
        {
            // Record mode has four IDs. IndexButton is shared only with play mode.
            List<FunctionID> retFunctionIDList = new List<FunctionID>();
            retFunctionIDList.Add(FunctionID.VerbalButton);
            retFunctionIDList.Add(FunctionID.IndexButton);
            retFunctionIDList.Add(FunctionID.DisplayButton);
            retFunctionIDList.Add(FunctionID.Disable);

            functionIDList = retFunctionIDList.ToArray();
        }

        /// <summary>
        /// 実行可能なファンクションID一覧を取得(再生モード時)
        /// </summary>
        /// <param name="functionIDList"></param>
        public void GetEnableFunctionIDListAtPlayMode(out FunctionID[] functionIDList)
        {
            // Play mode has seven IDs, and SpeedButton appears only here.
            List<FunctionID> retFunctionIDList = new List<FunctionID>();
            retFunctionIDList.Add(FunctionID.InsertRecMode);
            retFunctionIDList.Add(FunctionID.SpeedButton);
            retFunctionIDList.Add(FunctionID.IndexButton);
            retFunctionIDList.Add(FunctionID.PendingButton);
            retFunctionIDList.Add(FunctionID.PriorityMode);
            retFunctionIDList.Add(FunctionID.FileLock);
            retFunctionIDList.Add(FunctionID.Disable);


            functionIDList = retFunctionIDList.ToArray();
        }

        /// <summary>
        /// ファンクションボタン設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetFunctionButtonSetting()
        {
            if (functionButtonSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                functionButtonSettingInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }
        #endregion

        #region Foot Pedal Setting

        /// <summary>
        /// フットペダル設定取得
        /// </summary>
        /// <param name="footPedalInfo"></param>
        /// <returns></returns>
        public ResultCode GetFootPedalSetting(out FootPedalSetting footPedalInfo)
        {
            footPedalInfo = null;

            if (footPedalSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            footPedalInfo = new FootPedalSetting();

            footPedalInfo.version = footPedalSettingInterface.Version;
            // The pedal mode is also held as a FunctionID, but the setter does not check it
            // against any list.
            footPedalInfo.footPedalModeSetting = (FunctionID)(footPedalSettingInterface.FootPedalModeSetting);
            footPedalInfo.footPedalModeLockSetting = (LockSetting)(footPedalSettingInterface.FootPedalModeLockSetting);

            footPedalInfo.functionAtFF = (FunctionID)(footPedalSettingInterface.FunctionAtFF);
            footPedalInfo.functionAtListen = (FunctionID)(footPedalSettingInterface.FunctionAtLISTEN);
            footPedalInfo.functionAtREW = (FunctionID)(footPedalSettingInterface.FunctionAtREW);

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// フットペダル設定設定
        /// </summary>
        /// <param name="footPedalInfo"></param>
        /// <returns></returns>
        public ResultCode SetFootPedalSetting(FootPedalSetting footPedalInfo)
        {
            return SetFootPedalSetting(footPedalInfo, UpdateOption.MemoryOnly);
        }

        /// <summary>
        /// フットペダル設定設定
        /// </summary>
        /// <param name="footPedalInfo"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ResultCode SetFootPedalSetting(FootPedalSetting footPedalInfo, UpdateOption option)
        {
            if (footPedalInfo == null)
            {
                return ResultCode.EC_ERROR_PARAM;
            }

            if (footPedalSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            // The foot pedal raises no event on either branch.
            bool result = SetFootPedalSettingData(footPedalInfo);

            if (option == UpdateOption.HardWrite)
            {
                if (olympusInterface == null)
                {
                    return ResultCode.EC_ERROR_FUNCTION_FAILED;
                }

                try
                {
                    footPedalSettingInterface.Set();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH_FAILED;
                }

                return result ? ResultCode.EC_OK : ResultCode.EC_ERROR_FLUSH_FAILED;
            }
            else
            {
                try
                {
                    footPedalSettingInterface.Flush();
                }
                catch (Exception)
                {
                    return ResultCode.EC_ERROR_FLUSH;
                }
            }

            // システム情報が1つでも取得できなかった場合は以降の処理は行わない。
            if (result == false)
            {
                return ResultCode.EC_ERROR_FLUSH_FAILED;
            }

            return ResultCode.EC_OK;
        }

        /// <summary>
        /// フットペダル設定設定(データセット)
        /// </summary>
        /// <param name="footPedalInfo"></param>
        /// <returns></returns>
        private bool SetFootPedalSettingData(FootPedalSetting footPedalInfo)
        {
            bool bRet = false;

            // フットペダルモード設定
            try
            {
                footPedalSettingInterface.FootPedalModeSetting = (byte)footPedalInfo.footPedalModeSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // フットペダルモードロック設定
            try
            {
                footPedalSettingInterface.FootPedalModeLockSetting = (byte)footPedalInfo.footPedalModeLockSetting;
            }
            catch (Exception)
            {
                bRet = true;
            }

            // ファンクションの事前チェック
            FunctionID[] functionIDList = null;
            // The FF, LISTEN and REW functions must each be one of the six foot-switch IDs. A
            // function outside that list leaves the current value unchanged.
            GetEnableFunctionIDListForFootPedal(out functionIDList);

            // For example, functionAtFF set to FootSWFfButton is written, while functionAtFF set
            // to Menu is refused and makes the set report failure.
            if (IsFunctionForList(footPedalInfo.functionAtFF, functionIDList) == false)
            {
                bRet = true;
            }
            else
            {
                // ＦＦ動作設定
                try
                {
                    footPedalSettingInterface.FunctionAtFF = (byte)footPedalInfo.functionAtFF;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }

            if (IsFunctionForList(footPedalInfo.functionAtListen, functionIDList) == false)
            {
                bRet = true;
            }
            else
            {
                // Listen動作設定
                try
                {
                    footPedalSettingInterface.FunctionAtLISTEN = (byte)footPedalInfo.functionAtListen;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }

            if (IsFunctionForList(footPedalInfo.functionAtREW, functionIDList) == false)
            {
                bRet = true;
            }
            else
            {
                // REW動作設定 
                try
                {
                    footPedalSettingInterface.FunctionAtREW = (byte)footPedalInfo.functionAtREW;
                }
                catch (Exception)
                {
                    bRet = true;
                }
            }

            if (bRet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// フットペダルで実行可能なファンクションID一覧を取得
        /// </summary>
        /// <param name="functionIDList"></param>
        public void GetEnableFunctionIDListForFootPedal(out FunctionID[] functionIDList)
        {
            // Six foot-switch IDs. Disable is not among them, so SetFootPedalSetting refuses
            // Disable for FF, LISTEN and REW.
            List<FunctionID> retFunctionIDList = new List<FunctionID>();
            retFunctionIDList.Add(FunctionID.FootSWRevButton);
            retFunctionIDList.Add(FunctionID.FootSWPlayButton);
            retFunctionIDList.Add(FunctionID.FootSWFfButton);
            retFunctionIDList.Add(FunctionID.FootSWRecButton);
            retFunctionIDList.Add(FunctionID.FootSWStopButton);
            retFunctionIDList.Add(FunctionID.FootSWNewButton);

            functionIDList = retFunctionIDList.ToArray();
        }

        /// <summary>
        /// フットペダル設定リセット
        /// </summary>
        /// <returns></returns>
        public ResultCode ResetFootPedalSetting()
        {
            if (footPedalSettingInterface == null)
            {
                return ResultCode.EC_ERROR_FUNCTION_FAILED;
            }

            try
            {
                // Reset on the foot pedal interface only. No event follows.
                footPedalSettingInterface.Reset();
            }
            catch (Exception)
            {
                return ResultCode.EC_ERROR_FUNCTION_NOT_EXECUTE;
            }

            return ResultCode.EC_OK;
        }
        #endregion

        #region Dispose

        /// <summary>
        /// リソースの破棄
        /// </summary>
        internal void Dispose()
        {
            // Releases the wrappers in declaration order inside one try block. An exception there
            // only writes a trace line.
            try
            {
                if (basicGeneralSettingInterface != null)
                {
                    // This also releases the general-setting wrapper the constructor received.
                    // After ReleaseComObject drops the wrapper's count to zero, any other holder
                    // of that same wrapper can no longer use it.
                    Marshal.ReleaseComObject(basicGeneralSettingInterface);
                    // Nulling the field makes every later call on this group return
                    // EC_ERROR_FUNCTION_FAILED.
                    basicGeneralSettingInterface = null;
                }

                if (basicPlaybackSettingInterface != null)
                {
                    Marshal.ReleaseComObject(basicPlaybackSettingInterface);
                    // The playback field is nulled, but successBasicPlaybackVersion keeps 4. Every
                    // playback method checks the wrapper first, so that value is not consulted
                    // after Dispose.
                    basicPlaybackSettingInterface = null;
                }

                if (basicRecordingSettingInterface != null)
                {
                    Marshal.ReleaseComObject(basicRecordingSettingInterface);
                    basicRecordingSettingInterface = null;
                }

                if (basicDisplaySettingInterface != null)
                {
                    Marshal.ReleaseComObject(basicDisplaySettingInterface);
                    basicDisplaySettingInterface = null;
                }

                if (advancedGeneralSettingInterface != null)
                {
                    Marshal.ReleaseComObject(advancedGeneralSettingInterface);
                    advancedGeneralSettingInterface = null;
                }

                if (advancedDisplaySettingInterface != null)
                {
                    Marshal.ReleaseComObject(advancedDisplaySettingInterface);
                    advancedDisplaySettingInterface = null;
                }

                if (securitySettingInterface != null)
                {
                    Marshal.ReleaseComObject(securitySettingInterface);
                    securitySettingInterface = null;
                }

                if (dictationSettingInterface != null)
                {
                    Marshal.ReleaseComObject(dictationSettingInterface);
                    dictationSettingInterface = null;
                }

                if (worktypeListInterface != null)
                {
                    Marshal.ReleaseComObject(worktypeListInterface);
                    worktypeListInterface = null;
                }

                if (authorProfileListInterface != null)
                {
                    Marshal.ReleaseComObject(authorProfileListInterface);
                    authorProfileListInterface = null;
                }

                if (folderPropertyListInterface != null)
                {
                    Marshal.ReleaseComObject(folderPropertyListInterface);
                    folderPropertyListInterface = null;
                }

                if (functionButtonSettingInterface != null)
                {
                    Marshal.ReleaseComObject(functionButtonSettingInterface);
                    functionButtonSettingInterface = null;
                }

                if (footPedalSettingInterface != null)
                {
                    Marshal.ReleaseComObject(footPedalSettingInterface);
                    footPedalSettingInterface = null;
                }
            }
            catch (Exception)
            {
                // The message names this class so the trace output shows which release block
                // failed.
                Trace.WriteLine("ERR : Release System Info Ver3");
            }
        }
        #endregion
    }
}
