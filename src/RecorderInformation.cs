/*
 * Wraps a recorder's device-info COM object from the olydvmgr SDK and exposes its capability data
 * as managed snapshot objects. The constructor asks the device object for seven sub-interfaces
 * through GetInterfaceFromSDK and keeps whichever ones it gets. Each public Get method copies one
 * sub-interface's properties into a managed object on its first successful call, caches that
 * object, and hands back a Clone of the cache. Dispose releases the sub-interface wrappers. After
 * that, getters with nothing cached return Sdk_NG, while data that was already cached is still
 * returned with Succeed.
 */
using System;
using System.Collections.Generic;
using olydvmgr;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;

namespace DSS.DeviceOperation
{
    /// <summary>
    /// レコーダー情報保持クラス
    /// </summary>
    public class RecorderInformation
    {
        /// <summary>
        /// SDKインターフェース
        /// </summary>
        private IOLDMOlympusDeviceInfo2 olympusInfoInterface;
        /// <summary>
        /// Each sub-interface field stays null when GetInterface could not obtain it. Every getter
        /// checks its field for null and returns Sdk_NG in that case.
        /// </summary>
        private IOLDMRecorderCoreInfo2 recorderCoreInfoInterface;
        private IOLDMDisplaySupportInfo displaySupportInfoInterface;
        private IOLDMPlaybackSupportInfo playbackSupportInfoInterface;
        private IOLDMRecordSupportInfo recordSupportInfoInterface;
        private IOLDMRecordVoiceGuidance recordVoiceGuidanceInterface;
        private IOLDMRecordIconData recordIconDataInterface;
        private IOLDMRecorderFolderStructure recorderFolderStructureInterface;

        /// <summary>
        /// SDK情報保持向け領域
        /// </summary>
        private RecorderCoreInfo keepRecorderCoreInfo = null;
        /// <summary>
        /// These caches, like keepRecorderCoreInfo above, are filled by the first successful Get
        /// call and are never cleared, not even by Dispose.
        /// </summary>
        private DisplaySupportInfo keepDisplaySupportInfo = null;
        private PlaybackSupportInfo keepPlaybackSupportInfo = null;
        private RecordSupportInfo keepRecordSupportInfo = null;
        private RecordVoiceGuidance keepRecordVoiceGuidance = null;
        private RecordIconData keepRecordIconData = null;
        private RecorderFolderStructure keepRecorderFolderStructure = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="olympusInfo">IOLDMOlympusDeviceInfoインターフェース</param>
        public RecorderInformation(IOLDMOlympusDeviceInfo2 olympusInfo)
        {
            // Stored before GetInterface runs because GetInterface and GetInterfaceFromSDK both
            // read this field; a null argument leaves every sub-interface null.
            this.olympusInfoInterface = olympusInfo;
            this.GetInterface();
        }

        /// <summary>
        /// インターフェースの取得
        /// </summary>
        /// <exception cref="System.Exception">予期せぬエラー</exception>
        private void GetInterface()
        {
            // With no device object, return leaving all sub-interface fields null, so every getter
            // later reports Sdk_NG.
            if (this.olympusInfoInterface == null)
            {
                return;
            }

            // One pointer variable is reused for all seven queries; GetInterfaceFromSDK resets it
            // to zero before each query.
            IntPtr p = (IntPtr)0;
            bool nRet = false;
            // The queries are independent: a missing or failing interface only leaves its own
            // field null, and the remaining queries still run.
            nRet = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMRecorderCoreInfo2, out p);
            if (nRet == true && p != (IntPtr)0)
            {
                // GetObjectForIUnknown wraps the raw pointer in a runtime callable wrapper that
                // takes its own COM reference on the object.
                this.recorderCoreInfoInterface = (IOLDMRecorderCoreInfo2)Marshal.GetObjectForIUnknown(p);
                // Release drops the reference that came with the raw pointer, leaving the wrapper
                // as the holder; Dispose later releases the wrapper itself.
                Marshal.Release(p);
            }

            // The same query, wrap and release steps repeat for each remaining interface, each
            // storing into its own field.
            nRet = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMDisplaySupportInfo, out p);
            if (nRet == true && p != (IntPtr)0)
            {
                this.displaySupportInfoInterface = (IOLDMDisplaySupportInfo)Marshal.GetObjectForIUnknown(p);
                Marshal.Release(p);
            }

            nRet = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMPlaybackSupportInfo, out p);
            if (nRet == true && p != (IntPtr)0)
            {
                this.playbackSupportInfoInterface = (IOLDMPlaybackSupportInfo)Marshal.GetObjectForIUnknown(p);
                Marshal.Release(p);
            }

            nRet = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMRecordSupportInfo, out p);
            if (nRet == true && p != (IntPtr)0)
            {
                this.recordSupportInfoInterface = (IOLDMRecordSupportInfo)Marshal.GetObjectForIUnknown(p);
                Marshal.Release(p);
            }

            nRet = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMRecordVoiceGuidance, out p);
            if (nRet == true && p != (IntPtr)0)
            {
                this.recordVoiceGuidanceInterface = (IOLDMRecordVoiceGuidance)Marshal.GetObjectForIUnknown(p);
                Marshal.Release(p);
            }

            nRet = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMRecordIconData, out p);
            if (nRet == true && p != (IntPtr)0)
            {
                this.recordIconDataInterface = (IOLDMRecordIconData)Marshal.GetObjectForIUnknown(p);
                Marshal.Release(p);
            }

            nRet = GetInterfaceFromSDK(DeviceManagerID.IID_IOLDMRecorderFolderStructure, out p);
            if (nRet == true && p != (IntPtr)0)
            {
                this.recorderFolderStructureInterface = (IOLDMRecorderFolderStructure)Marshal.GetObjectForIUnknown(p);
                Marshal.Release(p);
            }
        }

        /// <summary>
        /// IIDの指定を行い、SDKからインターフェースの取得
        /// </summary>
        /// <param name="id">取得したいインターフェースのIID</param>
        /// <param name="ptr">取得したインターフェースへのポインタ</param>
        /// <returns>true:成功 false:失敗</returns>
        private bool GetInterfaceFromSDK(Guid id, out IntPtr ptr)
        {
            // Zeroed first so the out parameter is defined on every return path, including the
            // early null return.
            ptr = (IntPtr)0;

            if (this.olympusInfoInterface == null)
            {
                return false;
            }

            try
            {
                // QueryODIInterface writes the interface pointer into ptr by reference. A zero
                // pointer after the call counts as failure even when no exception is thrown.
                this.olympusInfoInterface.QueryODIInterface(ref id, ref ptr);
                if (ptr == (IntPtr)0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception from the SDK call is swallowed and reported as false with a zero
                // pointer, so GetInterface simply skips that interface.
                ptr = (IntPtr)0;
                return false;
            }
        }

        /// <summary>
        /// モデル名を取得する
        /// </summary>
        /// <param name="modelName">モデル名</param>
        /// <returns>処理結果</returns>
        public ResultCode GetModelName(out string modelName)
        {
            // Set to empty first so callers get an empty string, not null, on every Sdk_NG path.
            modelName = "";

            if (this.recorderCoreInfoInterface == null)
            {
                // Sdk_NG with an empty name when the core interface is absent, for example after a
                // failed query or after Dispose.
                return ResultCode.Sdk_NG;
            }

            // Unlike GetRecorderCoreInfo, this reads the name live from the SDK on every call
            // instead of going through the cache.
            if (recorderCoreInfoInterface.ModelName == null)
            {
                return ResultCode.Sdk_NG;
            }

            // The property is read a second time here, so the null check below guards that second
            // read separately.
            modelName = recorderCoreInfoInterface.ModelName;
            if(modelName != null)
            {
                // TrimEnd(null) strips trailing white-space characters; for example, a name padded
                // with trailing spaces comes back without them.
                modelName = modelName.TrimEnd(null);
            }
            else
            {
                modelName = "";
            }

            return ResultCode.Succeed;
        }

        /// <summary>
        /// Reads ProductIDMain live from the SDK on each call. Returns 0 when the core info
        /// interface was never obtained or was released by Dispose.
        /// </summary>
        public ulong GetProductID()
        {
            if (recorderCoreInfoInterface == null)
            {
                return 0;
            }

            return recorderCoreInfoInterface.ProductIDMain;
        }

        /// <summary>
        /// レコーダーコア情報を取得する
        /// </summary>
        /// <param name="coreInfo">レコーダーコア情報</param>
        /// <returns>処理結果</returns>
        public ResultCode GetRecorderCoreInfo(out RecorderCoreInfo coreInfo)
        {
            // The output stays null only when nothing is cached and the SDK read fails.
            coreInfo = null;
            // Starts as Succeed so that a call served from the cache reports success without
            // touching the SDK.
            ResultCode nResult = ResultCode.Succeed;

            //SDKからの情報を未保持の場合は保持する
            if (this.keepRecorderCoreInfo == null)
            {
                RecorderCoreInfo tmpCoreInfo = null;
                // A failed read leaves the cache null, so the next call tries the SDK again
                // instead of remembering the failure.
                nResult = GetKeepRecorderCoreInfo(out tmpCoreInfo);
                if (nResult == ResultCode.Succeed)
                {
                    this.keepRecorderCoreInfo = tmpCoreInfo;
                }
            }

            //保持している情報のコピーを作り、それを返す
            if (this.keepRecorderCoreInfo != null)
            {
                // Callers get a Clone rather than the cached instance, so reassigning fields on
                // the returned object does not change the cache that later calls copy from.
                coreInfo = (RecorderCoreInfo)this.keepRecorderCoreInfo.Clone();
            }

            // Example: a first call with no core interface returns Sdk_NG and null. Once a read
            // has succeeded, every later call returns Succeed with a fresh copy, even after
            // Dispose.
            return nResult;
        }

        /// <summary>
        /// レコーダーコア情報を確保する
        /// </summary>
        /// <param name="coreInfo">レコーダーコア情報</param>
        /// <returns>処理結果</returns>
        private ResultCode GetKeepRecorderCoreInfo(out RecorderCoreInfo coreInfo)
        {
            // Null on the Sdk_NG path; on success the object is fully populated before returning.
            coreInfo = null;

            if (this.recorderCoreInfoInterface == null)
            {
                return ResultCode.Sdk_NG;
            }

            //RecorderCoreInfoへの情報格納
            coreInfo = new RecorderCoreInfo();
            // Each assignment reads one SDK property directly. Values are copied as-is, apart from
            // the enum casts, the string trimming and the two flag conversions below.
            coreInfo.version = recorderCoreInfoInterface.Version;
            // An enum cast keeps any raw value, including values with no named Country member, so
            // consumers can receive enum values outside the defined set.
            coreInfo.recorderCountry = (Country)recorderCoreInfoInterface.Country;
            coreInfo.maxFile = recorderCoreInfoInterface.NumOfMaxFile;
            coreInfo.maxVoiceFolder = recorderCoreInfoInterface.NumOfMaxVoiceFolder;
            coreInfo.maxMisicFolder = recorderCoreInfoInterface.NumOfMaxMusicFolder;
            coreInfo.musicFuncInc = recorderCoreInfoInterface.MusicFuncInf;
            coreInfo.numOfMusicFolder = recorderCoreInfoInterface.NumOfSupportMusicFolderTree;

            // Model name and serial number follow the same rule: a null from the SDK becomes an
            // empty string, otherwise trailing white space is trimmed.
            if (recorderCoreInfoInterface.ModelName != null)
            {
                coreInfo.modelName = recorderCoreInfoInterface.ModelName;
                if (coreInfo.modelName != null)
                {
                    coreInfo.modelName = coreInfo.modelName.TrimEnd(null);
                }
                else
                {
                    coreInfo.modelName = "";
                }
            }
            else
            {
                coreInfo.modelName = "";
            }

            if (recorderCoreInfoInterface.SerialNumber != null)
            {
                coreInfo.serialNumber = recorderCoreInfoInterface.SerialNumber;
                if (coreInfo.serialNumber != null)
                {
                    coreInfo.serialNumber = coreInfo.serialNumber.TrimEnd(null);
                }
                else
                {
                    coreInfo.serialNumber = "";
                }
            }
            else
            {
                coreInfo.serialNumber = "";
            }

            // The dealer option counts as present for every value except the SDK's
            // unsupported-byte constant.
            if (recorderCoreInfoInterface.DealerOptionInf == ODIDevice.ODI_UNSUPPORT_BYTE_VALUE)
            {
                coreInfo.dealerOption = false;
            }
            else
            {
                coreInfo.dealerOption = true;
            }

            // Vendor and product IDs, USB class, format, option and limit values are copied
            // without conversion.
            coreInfo.venderID = recorderCoreInfoInterface.VenderID;
            coreInfo.productIDMain = recorderCoreInfoInterface.ProductIDMain;
            coreInfo.productIDSub = recorderCoreInfoInterface.ProductIDSub;
            coreInfo.usbClassInf = recorderCoreInfoInterface.USBClassInf;
            coreInfo.EncoderFormat = recorderCoreInfoInterface.EncoderFormat;
            coreInfo.EncoderFormatEx = recorderCoreInfoInterface.EncoderFormatEx;
            coreInfo.voiceFolderFormat = recorderCoreInfoInterface.VoiceFolderForamt;
            coreInfo.voiceFolderFormatEx = recorderCoreInfoInterface.VoiceFolderFormatEx;
            coreInfo.musicFolderFormat = recorderCoreInfoInterface.MusicFolderFormat;
            coreInfo.musicFolderFormatEx = recorderCoreInfoInterface.MusicFolderFormatEx;
            coreInfo.imageFormat = recorderCoreInfoInterface.ImageFormat;
            coreInfo.optionInf = recorderCoreInfoInterface.OptionInf;
            coreInfo.endian = (EndianInf)recorderCoreInfoInterface.EndianInf;
            coreInfo.maxLCDContrast = recorderCoreInfoInterface.MaxLCDContrast;
            coreInfo.maxVolume = recorderCoreInfoInterface.MaxVolume;
            coreInfo.externalMic = recorderCoreInfoInterface.ExternalMicInf;
            coreInfo.saveTimer = recorderCoreInfoInterface.PowerSaveTimerSetting;
            coreInfo.language = recorderCoreInfoInterface.LanguageInf;
            coreInfo.podcast = recorderCoreInfoInterface.PodCastInf;

            // Only a raw value of 1 maps to ButtonType.ButtonType; 0, 2 or any other value falls
            // back to SliderType.
            if (recorderCoreInfoInterface.ButtonType == 1)
            {
                coreInfo.buttonType = ButtonType.ButtonType;
            }
            else
            {
                coreInfo.buttonType = ButtonType.SliderType;
            }

            // Cast without range checking, like Country and EndianInf above.
            coreInfo.saveButton = (SaveButton)(recorderCoreInfoInterface.SaveButton);
            coreInfo.supportSliderType = recorderCoreInfoInterface.SupportSliderType;
            coreInfo.supportDSS = recorderCoreInfoInterface.SupportDSSMode;
            coreInfo.supportUSB = recorderCoreInfoInterface.SupportUSBMode;
            coreInfo.supportMediaChange = recorderCoreInfoInterface.SupportMediaChange;
            coreInfo.beepEvent = recorderCoreInfoInterface.SupportBeepEvent;
            coreInfo.supportDownloadFileType = recorderCoreInfoInterface.SupportDownloadFileType;
            coreInfo.supportPinPermissionTiming = recorderCoreInfoInterface.SupportPINPermissionTiming;
            coreInfo.maxPinPermission = recorderCoreInfoInterface.NumOfMaxPINPermission;

            return ResultCode.Succeed;
        }

        /// <summary>
        /// ディスプレイサポート情報を取得する
        /// </summary>
        /// <param name="displayInfo">ディスプレイサポート情報</param>
        /// <returns>処理結果</returns>
        public ResultCode GetDisplaySupportInfo(out DisplaySupportInfo displayInfo)
        {
            displayInfo = null;
            ResultCode nResult = ResultCode.Succeed;

            //SDKからの情報を未保持の場合は保持する
            if (this.keepDisplaySupportInfo == null)
            {
                DisplaySupportInfo tmpDisplayInfo = null;
                // Same lazy cache-and-clone pattern as GetRecorderCoreInfo: a failed read is not
                // cached and is retried on the next call.
                nResult = GetKeepDisplaySupportInfo(out tmpDisplayInfo);
                if (nResult == ResultCode.Succeed)
                {
                    this.keepDisplaySupportInfo = tmpDisplayInfo;
                }
            }

            //保持している情報のコピーを作り、それを返す
            if (this.keepDisplaySupportInfo != null)
            {
                displayInfo = (DisplaySupportInfo)this.keepDisplaySupportInfo.Clone();
            }

            return nResult;
        }

        /// <summary>
        /// ディスプレイサポート情報を確保する
        /// </summary>
        /// <param name="displayInfo">ディスプレイサポート情報</param>
        /// <returns>処理結果</returns>
        private ResultCode GetKeepDisplaySupportInfo(out DisplaySupportInfo displayInfo)
        {
            displayInfo = null;

            // Checked before the object is created, so a missing display interface yields Sdk_NG
            // and a null output.
            if (this.displaySupportInfoInterface == null)
            {
                return ResultCode.Sdk_NG;
            }

            //DisplaySupportInfoへの情報格納
            displayInfo = new DisplaySupportInfo();
            // Only four display properties are copied into the snapshot.
            displayInfo.version = displaySupportInfoInterface.Version;
            displayInfo.voicePlay = displaySupportInfoInterface.VoiceModePlay;
            displayInfo.voiceRec = displaySupportInfoInterface.VoiceModeRec;
            displayInfo.musicPlay = displaySupportInfoInterface.MusicModePlay;

            return ResultCode.Succeed;
        }

        /// <summary>
        /// プレイバックサポート情報を取得する
        /// </summary>
        /// <param name="playbackInfo">プレイバックサポート情報</param>
        /// <returns>処理結果</returns>
        public ResultCode GetPlaybackSupportInfo(out PlaybackSupportInfo playbackInfo)
        {
            playbackInfo = null;
            ResultCode nResult = ResultCode.Succeed;

            //SDKからの情報を未保持の場合は保持する
            if (this.keepPlaybackSupportInfo == null)
            {
                PlaybackSupportInfo tmpPlaybackInfo = null;
                // Retried on every call until one read succeeds; after that, the cached object is
                // cloned for each caller.
                nResult = GetKeepPlaybackSupportInfo(out tmpPlaybackInfo);
                if (nResult == ResultCode.Succeed)
                {
                    this.keepPlaybackSupportInfo = tmpPlaybackInfo;
                }
            }

            //保持している情報のコピーを作り、それを返す
            if (this.keepPlaybackSupportInfo != null)
            {
                playbackInfo = (PlaybackSupportInfo)this.keepPlaybackSupportInfo.Clone();
            }

            return nResult;
        }

        /// <summary>
        /// プレイバックサポート情報を確保する
        /// </summary>
        /// <param name="playbackInfo">プレイバックサポート情報</param>
        /// <returns>処理結果</returns>
        private ResultCode GetKeepPlaybackSupportInfo(out PlaybackSupportInfo playbackInfo)
        {
            playbackInfo = null;

            if (this.playbackSupportInfoInterface == null)
            {
                return ResultCode.Sdk_NG;
            }

            //PlaybackSupportInfoへの情報格納
            playbackInfo = new PlaybackSupportInfo();
            playbackInfo.version = playbackSupportInfoInterface.Version;
            playbackInfo.voicePlayMode = playbackSupportInfoInterface.VoicePlayMode;
            playbackInfo.musicPlayMode = playbackSupportInfoInterface.MusicPlayMode;
            // The current, minimum and maximum speeds are cast to PlaySpeed unchecked, so each
            // keeps whatever raw number the SDK returns.
            playbackInfo.nowSpeed = (PlaySpeed)playbackSupportInfoInterface.PlaySpeed;
            playbackInfo.minPlaySpeed = (PlaySpeed)playbackSupportInfoInterface.MinPlaySpeed;
            playbackInfo.maxPlaySpeed = (PlaySpeed)playbackSupportInfoInterface.MaxPlaySpeed;
            playbackInfo.backSkipSetting = playbackSupportInfoInterface.BackSkipSetting;
            playbackInfo.forwardSkipSetting = playbackSupportInfoInterface.ForwardSkipSetting;
            playbackInfo.equalizerMode = playbackSupportInfoInterface.EqualizerMode;
            playbackInfo.maxEqualizer = playbackSupportInfoInterface.MaxEqualizer;
            playbackInfo.wowTechnology = playbackSupportInfoInterface.WowTechnology;
            playbackInfo.alarmScheduleSetting = playbackSupportInfoInterface.AlaramScheduleSetting;
            playbackInfo.alarmPattern = playbackSupportInfoInterface.AlarmPattern;
            playbackInfo.supportAlarmSound = playbackSupportInfoInterface.AlarmSound;
            // The index is a uint because it is passed straight to get_PlayOptionArbiterInfo.
            uint i = 0;
            // The number of entries read equals the length of the PlayOptionArbiterList array
            // already present on the new object. The SDK is asked for indexes 0 to Length-1 and
            // nothing beyond.
            for (i = 0; i < playbackInfo.PlayOptionArbiterList.Length; i++)
            {
                playbackInfo.PlayOptionArbiterList[i] = (PlayOptionArbiter)playbackSupportInfoInterface.get_PlayOptionArbiterInfo(i);
            }
            playbackInfo.euphonyMode = playbackSupportInfoInterface.SupportEuphonyMode;

            return ResultCode.Succeed;
        }

        /// <summary>
        /// 録音サポート情報を取得する
        /// </summary>
        /// <param name="recordInfo">録音サポート情報</param>
        /// <returns>処理結果</returns>
        public ResultCode GetRecordSupportInfo(out RecordSupportInfo recordInfo)
        {
            recordInfo = null;
            ResultCode nResult = ResultCode.Succeed;

            //SDKからの情報を未保持の場合は保持する
            if (this.keepRecordSupportInfo == null)
            {
                RecordSupportInfo tmpRecordInfo = null;
                // Same cache-and-clone pattern; nothing is cached while the record support
                // interface is missing.
                nResult = GetKeepRecordSupportInfo(out tmpRecordInfo);
                if (nResult == ResultCode.Succeed)
                {
                    this.keepRecordSupportInfo = tmpRecordInfo;
                }
            }

            //保持している情報のコピーを作り、それを返す
            if (this.keepRecordSupportInfo != null)
            {
                recordInfo = (RecordSupportInfo)this.keepRecordSupportInfo.Clone();
            }

            return nResult;
        }

        /// <summary>
        /// 録音サポート情報を確保する
        /// </summary>
        /// <param name="recordInfo">録音サポート情報</param>
        /// <returns>処理結果</returns>
        private ResultCode GetKeepRecordSupportInfo(out RecordSupportInfo recordInfo)
        {
            recordInfo = null;

            if (this.recordSupportInfoInterface == null)
            {
                return ResultCode.Sdk_NG;
            }

            //RecordSupportInfoへの情報格納
            recordInfo = new RecordSupportInfo();
            // Five recording properties are copied verbatim; recFunction takes the SDK's
            // SupportRecMode value.
            recordInfo.version = recordSupportInfoInterface.Version;
            recordInfo.recMode = recordSupportInfoInterface.RecMode;
            recordInfo.recSensitivityMode = recordSupportInfoInterface.RecSensitivityMode;
            recordInfo.recFunction = recordSupportInfoInterface.SupportRecMode;
            recordInfo.recTimerSetting = recordSupportInfoInterface.RecTimerSetting;

            return ResultCode.Succeed;
        }

        /// <summary>
        /// 録音音ガイドサポート情報を取得する
        /// </summary>
        /// <param name="voiceGuid">録音音ガイドサポート情報</param>
        /// <returns>処理結果</returns>
        public ResultCode GetRecordVoiceGuidance(out RecordVoiceGuidance voiceGuid)
        {
            voiceGuid = null;
            ResultCode nResult = ResultCode.Succeed;

            //SDKからの情報を未保持の場合は保持する
            if (this.keepRecordVoiceGuidance == null)
            {
                RecordVoiceGuidance tmpVoiceGuidance = null;
                // A read that throws part-way returns Error_Undef, so nothing is cached and the
                // caller receives null despite the partial list built inside.
                nResult = GetKeepRecordVoiceGuidance(out tmpVoiceGuidance);
                if (nResult == ResultCode.Succeed)
                {
                    this.keepRecordVoiceGuidance = tmpVoiceGuidance;
                }
            }

            //保持している情報のコピーを作り、それを返す
            if (this.keepRecordVoiceGuidance != null)
            {
                voiceGuid = (RecordVoiceGuidance)this.keepRecordVoiceGuidance.Clone();
            }

            return nResult;
        }

        /// <summary>
        /// 録音音ガイドサポート情報を確保する
        /// </summary>
        /// <param name="voiceGuid">録音音ガイドサポート情報</param>
        /// <returns>処理結果</returns>
        private ResultCode GetKeepRecordVoiceGuidance(out RecordVoiceGuidance voiceGuid)
        {
            voiceGuid = null;

            if (this.recordVoiceGuidanceInterface == null)
            {
                return ResultCode.Sdk_NG;
            }

            // Set when the enumeration throws, and checked only after the finally block has stored
            // the partial list.
            bool bError = false;

            //RecordVoiceGuidanceへの情報格納
            voiceGuid = new RecordVoiceGuidance();
            voiceGuid.version = recordVoiceGuidanceInterface.Version;
            voiceGuid.language = recordVoiceGuidanceInterface.VoiceGuidLanguage;
            // The count reported by the SDK bounds the loop below; it is not compared with how
            // many names are actually returned.
            voiceGuid.numOfVoiceGuidanceFile = recordVoiceGuidanceInterface.NumOfVoiceGuidanceFile;
            List<string> listVoiceGuidanceFile = new List<string>();
            try
            {
                // get_EnumVoiceGuidanceFile takes no index, so each call yields the next name in
                // the SDK's enumeration; the loop calls it exactly numOfVoiceGuidanceFile times.
                for (ushort i = 0; i < voiceGuid.numOfVoiceGuidanceFile; i++)
                {
                    string VoiceGuidanceFileName = "";
                    byte i_result = recordVoiceGuidanceInterface.get_EnumVoiceGuidanceFile(ref VoiceGuidanceFileName);
                    // Only a result of 1 adds the name; other results are skipped silently. For
                    // example, a count of 3 with one call returning 0 gives a two-name array and
                    // still returns Succeed.
                    if (i_result == 1)
                    {//Succeed
                        listVoiceGuidanceFile.Add(VoiceGuidanceFileName);
                    }
                }
            }
            catch (Exception)
            {
                bError = true;
            }
            finally
            {
                // Runs on both paths, so voiceGuanceFile is never null on an object this method
                // outputs. On error, that object is discarded by GetRecordVoiceGuidance.
                voiceGuid.voiceGuanceFile = listVoiceGuidanceFile.ToArray();
            }

            if (bError == true)
            {
                // Error_Undef rather than Sdk_NG separates an enumeration failure from a missing
                // interface.
                return ResultCode.Error_Undef;
            }

            return ResultCode.Succeed;
        }

        /// <summary>
        /// 録音アイコン情報を取得する
        /// </summary>
        /// <param name="iconData">録音アイコン情報</param>
        /// <returns>処理結果</returns>
        public ResultCode GetRecordIconData(out RecordIconData iconData)
        {
            iconData = null;
            ResultCode nResult = ResultCode.Succeed;

            //SDKからの情報を未保持の場合は保持する
            if (this.keepRecordIconData == null)
            {
                RecordIconData tmpIconData = null;
                // As with voice guidance, an Error_Undef from a failed icon enumeration leaves the
                // cache empty and the output null.
                nResult = GetKeepRecordIconData(out tmpIconData);
                if (nResult == ResultCode.Succeed)
                {
                    this.keepRecordIconData = tmpIconData;
                }
            }

            //保持している情報のコピーを作り、それを返す
            if (this.keepRecordIconData != null)
            {
                iconData = (RecordIconData)this.keepRecordIconData.Clone();
            }

            return nResult;
        }

        /// <summary>
        /// 録音アイコン情報を確保する
        /// </summary>
        /// <param name="iconData">録音アイコン情報</param>
        /// <returns>処理結果</returns>
        private unsafe ResultCode GetKeepRecordIconData(out RecordIconData iconData)
        {
            iconData = null;

            if (this.recordIconDataInterface == null)
            {
                return ResultCode.Sdk_NG;
            }

            bool bError = false;

            //RecordIconDataへの情報格納
            iconData = new RecordIconData();
            iconData.version = recordIconDataInterface.Version;
            // The buffer is sized from IconDataSize, and the SDK writes into it through a
            // reference to its first element, so the array must be allocated before GetIconData is
            // called.
            iconData.iconDataSize = recordIconDataInterface.IconDataSize;
            iconData.iconData = new byte[iconData.iconDataSize];
            // Runs outside the try block, so an exception here leaves the method instead of
            // becoming Error_Undef.
            recordIconDataInterface.GetIconData(ref iconData.iconData[0]);
            iconData.iconEntryCount = recordIconDataInterface.NumOfIconEntry;
            List<Icon> listIconList = new List<Icon>();
            try
            {
                // The int counter is cast to ushort for get_IconHandle; the loop bound is
                // NumOfIconEntry as read above.
                for (int i = 0; i < iconData.iconEntryCount; i++)
                {
                    IntPtr pIconHandle = recordIconDataInterface.get_IconHandle((ushort)i);
                    // Zero handles are skipped, so iconList can hold fewer icons than
                    // iconEntryCount; for example, 4 entries with one zero handle give 3 icons.
                    if (pIconHandle != (IntPtr)0)
                    {
                        // Icon.FromHandle wraps the handle returned by the SDK as a
                        // System.Drawing.Icon.
                        Icon temp = Icon.FromHandle(pIconHandle);
                        if (temp != null)
                        {
                            listIconList.Add(temp);
                        }
                    }
                }
            }
            catch (Exception)
            {
                bError = true;
            }
            finally
            {
                // Whatever icons were collected before any exception are stored, matching the
                // voice guidance method.
                iconData.iconList = listIconList.ToArray();
            }

            if (bError == true)
            {
                return ResultCode.Error_Undef;
            }

            return ResultCode.Succeed;
        }

        /// <summary>
        /// フォルダ イメージ情報を取得する
        /// </summary>
        /// <param name="folderStructure">フォルダ イメージ情報</param>
        /// <returns>処理結果</returns>
        public ResultCode GetRecorderFolderStructure(out RecorderFolderStructure folderStructure)
        {
            folderStructure = null;
            ResultCode nResult = ResultCode.Succeed;

            //SDKからの情報を未保持の場合は保持する
            if (this.keepRecorderFolderStructure == null)
            {
                RecorderFolderStructure tmpFolderStructure = null;
                // Same cache-and-clone pattern; a missing folder structure interface is retried on
                // each call.
                nResult = GetKeepRecorderFolderStructure(out tmpFolderStructure);
                if (nResult == ResultCode.Succeed)
                {
                    this.keepRecorderFolderStructure = tmpFolderStructure;
                }
            }

            //保持している情報のコピーを作り、それを返す
            if (this.keepRecorderFolderStructure != null)
            {
                folderStructure = (RecorderFolderStructure)this.keepRecorderFolderStructure.Clone();
            }

            return nResult;
        }

        /// <summary>
        /// フォルダ イメージ情報を確保する
        /// </summary>
        /// <param name="folderStructure">フォルダ イメージ情報</param>
        /// <returns>処理結果</returns>
        private ResultCode GetKeepRecorderFolderStructure(out RecorderFolderStructure folderStructure)
        {
            folderStructure = null;

            if (this.recorderFolderStructureInterface == null)
            {
                return ResultCode.Sdk_NG;
            }

            //RecorderFolderStructureへの情報格納
            folderStructure = new RecorderFolderStructure();
            // Path and format values are copied straight from the SDK with no null handling,
            // unlike the trimmed strings in the core info.
            folderStructure.version = recorderFolderStructureInterface.Version;
            folderStructure.systemFolderPath = recorderFolderStructureInterface.SystemFolderPath;
            folderStructure.olGuidFolderPath = recorderFolderStructureInterface.OLGuideFolderPath;
            folderStructure.recorderFolderPath = recorderFolderStructureInterface.RecorderFolderPath;
            folderStructure.voiceFolderPath = recorderFolderStructureInterface.VoiceFolderPath;
            folderStructure.musicFolderPath = recorderFolderStructureInterface.MusicFolderPath;
            folderStructure.podcastFolderPath = recorderFolderStructureInterface.PodcastFolderPath;
            folderStructure.folderLabelFilePath = recorderFolderStructureInterface.VoiceFolderLabelFilePath;
            folderStructure.voiceFolderNumberingFormat = recorderFolderStructureInterface.VoiceFolderNumberingFormat;
            folderStructure.voiceFolderNameFormat = recorderFolderStructureInterface.VoiceFolderNameFormat;

            return ResultCode.Succeed;
        }

        /// <summary>
        /// レコーダー情報の解放を行う
        /// </summary>
        internal void Dispose()
        {
            // One try covers all seven releases, so an exception from one release skips the ones
            // after it and is only written to the trace output.
            try
            {
                // Only the seven sub-interfaces are released; olympusInfoInterface, supplied by
                // the constructor's caller, and the cached snapshots are left as they are.
                if (this.recorderCoreInfoInterface != null)
                {
                    // ReleaseComObject drops the wrapper's reference taken in GetInterface.
                    // Nulling the field makes later uncached getters return Sdk_NG instead of
                    // calling a released object.
                    Marshal.ReleaseComObject(recorderCoreInfoInterface);
                    this.recorderCoreInfoInterface = null;
                }
                if (this.displaySupportInfoInterface != null)
                {
                    Marshal.ReleaseComObject(displaySupportInfoInterface);
                    this.displaySupportInfoInterface = null;
                }
                if (this.playbackSupportInfoInterface != null)
                {
                    Marshal.ReleaseComObject(playbackSupportInfoInterface);
                    this.playbackSupportInfoInterface = null;
                }
                if (this.recordSupportInfoInterface != null)
                {
                    Marshal.ReleaseComObject(recordSupportInfoInterface);
                    this.recordSupportInfoInterface = null;
                }
                if (this.recordVoiceGuidanceInterface != null)
                {
                    Marshal.ReleaseComObject(recordVoiceGuidanceInterface);
                    this.recordVoiceGuidanceInterface = null;
                }
                if (this.recordIconDataInterface != null)
                {
                    Marshal.ReleaseComObject(recordIconDataInterface);
                    this.recordIconDataInterface = null;
                }
                if (this.recorderFolderStructureInterface != null)
                {
                    Marshal.ReleaseComObject(recorderFolderStructureInterface);
                    this.recorderFolderStructureInterface = null;
                }
            }
            catch (Exception)
            {
                Trace.WriteLine("ERR : Release Record Info");
            }
        }
    }
}
