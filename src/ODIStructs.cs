/*
 * Holds recorder setting values in public fields, one class per settings group, and copies them
 * through ICloneable. Every Clone starts from MemberwiseClone, which copies each field as it
 * stands. Classes with array fields that also copy arrays then swap those references for
 * Array.Clone copies, so slots in the copy can be reassigned without touching the original.
 * Array.Clone is shallow: the new array holds the same element values. BasicAuthorInfo is the one
 * class with an array field that keeps the original reference.
 */
using System;
using System.Windows.Forms;

namespace DSS.DeviceOperation
{
	/// <summary>
	/// 操作オプション情報
	/// </summary>
	public class OptionItemData:ICloneable
	{
		/// <summary>
		/// All six arrays are allocated with ten slots at construction. String slots start null,
		/// and Byte and enum slots start at zero.
		/// </summary>
		public string[] labelList = new string[10];
		public OnOffSetting[] inputList = new OnOffSetting[10];
		public InputButtonDefault[] inputButtonDefaultList = new InputButtonDefault[10];
		public Byte[] barcordStartDigitsList = new Byte[10];
		public Byte[] barcordStopDigitsList = new Byte[10];
		public string[] defaultList = new string[10];

		#region ICloneable メンバ
		/// <summary>
		/// Each array is cloned without a null check, so Clone throws NullReferenceException if any
		/// list field has been set to null. Each copy is a new array of the same length holding the
		/// same elements.
		/// </summary>
		public object Clone()
		{
			OptionItemData newInstance = (OptionItemData)(this.MemberwiseClone());
			newInstance.labelList = (string[])this.labelList.Clone();
			newInstance.inputList = (OnOffSetting[])this.inputList.Clone();
			newInstance.inputButtonDefaultList = (InputButtonDefault[])this.inputButtonDefaultList.Clone();
			newInstance.barcordStartDigitsList = (Byte[])this.barcordStartDigitsList.Clone();
			newInstance.barcordStopDigitsList = (Byte[])this.barcordStopDigitsList.Clone();
			newInstance.defaultList = (string[])this.defaultList.Clone();
			return newInstance;
		}
		#endregion
	}


	/// <summary>
	/// 基本オーサー情報
	/// </summary>
	public class BasicAuthorInfo:ICloneable
	{
		/// <summary>
		/// オーサーID
		/// </summary>
		public String AuthorID = "";
		/// <summary>
		/// Starts null. Clone below copies only the reference, so a clone and its original refer to
		/// the same array.
		/// </summary>
		public String[] folderNameList = null;
		#region ICloneable メンバ
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}

	/// <summary>
	/// 基本フォルダ情報
	/// </summary>
	public class BasicFolderInfo:ICloneable
	{
		/// <summary>
		/// フォルダ名リスト
		/// </summary>
		public String[] folderNameList = null;
		#region ICloneable メンバ
		/// <summary>
		/// A present folder list is copied into a new array. A null list stays null in the clone,
		/// because MemberwiseClone already copied the null reference.
		/// </summary>
		public object Clone()
		{
			BasicFolderInfo newInstance = (BasicFolderInfo)(this.MemberwiseClone());
			if (folderNameList != null)
			{
				newInstance.folderNameList = (String[])(this.folderNameList.Clone());
			}
			return newInstance;
		}
		#endregion
	}

	/// <summary>
	/// 一般設定情報
	/// </summary>
	public class GeneralMenuInfo:ICloneable
	{
		/// <summary>
		/// Enum fields initialised to 0 hold whichever member has value zero. lcdContrastSetting,
		/// lcdDispLanguage, clockData, autoDownloadEnable, usbChargeEnable and authorIDSize start
		/// at their type's default.
		/// </summary>
		public UInt32 version = 0;
		public OnOffSetting beepSetting = 0;

        /// <summary>
        /// ランプ設定
        /// ※ODIファーム バージョン3でサポートしています。
        /// </summary>
        public OnOffSetting ledSetting = 0;


        /// <summary>
        /// バックライト設定
        /// ※Classic、ODIファーム バージョン2でサポートしています。
        /// </summary>
        public OnOffSetting backlightSetting = 0;

		public Byte lcdContrastSetting;
		public LanguageSetting lcdDispLanguage;
		public DateFormat dateDispMode = 0;
		public TimeFormat timeDispMode = 0;
		public Byte volume = 0;
		public DateTime clockData;
		public SetModeKind usbClassSetting = 0;
		public String authorID = "";
        public MediaSetting activeMediaSetting = MediaSetting.UnSupport;

        public OnOffSetting autoDownloadEnable;

		public OnOffSetting usbChargeEnable;
		public PowerSaveTimer powerSaveTime = 0;
        
		public ExternalMicrophone externalMic = 0;
		public UInt16 authorIDSize;


		#region ICloneable メンバ
		/// <summary>
		/// No field holds an array, so nothing further follows MemberwiseClone here.
		/// </summary>
		public Object Clone()
		{
			return this.MemberwiseClone();
		}
		#endregion
	}

	/// <summary>
	/// アラーム再生情報
	/// </summary>
	public class AlarmPlaybackInfo : ICloneable
	{
		public UInt32 version = 0;
		/// <summary>
		/// numOfAlarmSetup is a separate count that nothing here ties to the list lengths. All
		/// seven lists start null until filled.
		/// </summary>
		public UInt16 numOfAlarmSetup = 0;
		public OnOffSetting[] enableList = null;
		public Schedule[] scheduleList = null;
		public DateTime[] setupDateList = null;
		public Byte[] volumeList = null;
		public AlarmSoundKind[] kindList = null;
		public DeviceVoiceFolderNo[] playFolderList = null;
		public String[] playFileNameList = null;


		#region ICloneable メンバ
		public object Clone()
		{
			// Each list is copied only when non-null, so a partly filled instance clones without
			// error. The checks touch different fields, so their order has no effect.
			AlarmPlaybackInfo newInstance = (AlarmPlaybackInfo)(this.MemberwiseClone());
			if (enableList != null)
			{
				newInstance.enableList = (OnOffSetting[])(this.enableList.Clone());
			}
			if (scheduleList != null)
			{
				newInstance.scheduleList = (Schedule[])(this.scheduleList.Clone());
			}
			if (setupDateList != null)
			{
				newInstance.setupDateList = (DateTime[])(this.setupDateList.Clone());
			}
			if (volumeList != null)
			{
				newInstance.volumeList = (Byte[])(this.volumeList.Clone());
			}
			if (kindList != null)
			{
				newInstance.kindList = (AlarmSoundKind[])(this.kindList.Clone());
			}
			if (playFileNameList != null)
			{
				newInstance.playFileNameList = (String[])(this.playFileNameList.Clone());
			}
			if (playFolderList != null)
			{
				newInstance.playFolderList = (DeviceVoiceFolderNo[])(this.playFolderList.Clone());
			}
			return newInstance;
		}
		#endregion
	}

	/// <summary>
	/// ボイスガイダンス情報
	/// </summary>
	public class VoiceGuidanceInfo:ICloneable
	{
		public UInt32 version = 0;
		public OnOffSetting enable = 0;
		public PlaySpeedMode playMode = 0;
		public PlaySpeed slowPlaySpeed = 0;
		public PlaySpeed fastPlaySpeed = 0;
		public VoiceGuidVolume volumeLevel = 0;


		#region ICloneable メンバ
		public object Clone()
		{
			// Every field is a version number or a value assigned 0, so all are value types and
			// MemberwiseClone yields an independent copy.
			return this.MemberwiseClone();

		}

		#endregion
	}

	/// <summary>
	/// ボイス再生情報
	/// </summary>
	public class VoicePlaybackInfo:ICloneable
	{
		public UInt32 version = 0;
		public PlayMode voicePlayMode = 0;
		public PlaySpeedMode playSpeedMode = 0;
		public PlaySpeed slowPlayMode = 0;
		public PlaySpeed fastPlayMode = 0;
		public UInt16 backSkipInterval;
		public RewMode setRewMode = 0;
		public UInt16 forwardSkipInterval;
		public Byte maxSkipInterval;
		public SkipInterval skipIntervalMode = 0;
		public NoiseCancelMode noiseCancel = 0;
		public OnOffSetting voiceFilter = 0;


		#region ICloneable メンバ
		public object Clone()
		{
			// As with the guidance settings, every field here is a value type, so the shallow copy
			// shares nothing with the original.
			return this.MemberwiseClone();

		}

		#endregion
	}

	/// <summary>
	/// ボイス録音情報
	/// </summary>
	public class VoiceRecordInfo:ICloneable
	{
		public UInt32 version = 0;
		public RecMode voiceRecMode = 0;
		public RecSensitivity recSensitivity = 0;
		public OnOffSetting vcvaMode = 0;
		public OnOffSetting windFilter = 0;
		public DVMSetting dvm = 0;


		#region ICloneable メンバ
		public object Clone()
		{
			return this.MemberwiseClone();

		}

		#endregion
	}

	/// <summary>
	/// ボイス表示情報
	/// </summary>
	public class VoiceDisplayInfo:ICloneable
	{
		public UInt32 version = 0;
		public DispModePlay modePlay = 0;
		public DispModeRec modeRec = 0;


		#region ICloneable メンバ
		public object Clone()
		{
			return this.MemberwiseClone();

		}

		#endregion
	}

	/// <summary>
	/// タイマー録音情報
	/// </summary>
	public class TimerRecordingInfo:ICloneable
	{
		public UInt32 version = 0;
		/// <summary>
		/// maxTimer is a separate count. The seven lists start null and are not sized by this
		/// class.
		/// </summary>
		public UInt16 maxTimer = 0;
		public OnOffSetting[] enableList = null;
		public Schedule[] timerScheduleList = null;
		public DateTime[] startTimeList = null;
		public DateTime[] stopTimeList = null;
		public RecMode[] recordModeList = null;
		public RecSensitivity[] recSensitivityList = null;
		public DeviceVoiceFolderNo[] folderNoList = null;


		#region ICloneable メンバ
		public object Clone()
		{
			// Follows the same pattern as the alarm copy: each non-null list becomes a new array,
			// and null lists stay null.
			TimerRecordingInfo newInstance = (TimerRecordingInfo)this.MemberwiseClone();

			if (enableList != null)
			{
				newInstance.enableList = (OnOffSetting[])this.enableList.Clone();
			}
			if (timerScheduleList != null)
			{
				newInstance.timerScheduleList = (Schedule[])this.timerScheduleList.Clone();
			}
			if (startTimeList != null)
			{
				newInstance.startTimeList = (DateTime[])this.startTimeList.Clone();
			}
			if (stopTimeList != null)
			{
				newInstance.stopTimeList = (DateTime[])this.stopTimeList.Clone();
			}
			if (recordModeList != null)
			{
				newInstance.recordModeList = (RecMode[])this.recordModeList.Clone();
			}
			if (recSensitivityList != null)
			{
				newInstance.recSensitivityList = (RecSensitivity[])this.recSensitivityList.Clone();
			}
			if (folderNoList != null)
			{
				newInstance.folderNoList = (DeviceVoiceFolderNo[])this.folderNoList.Clone();
			}
			return newInstance;
		}
		#endregion
	}
}
