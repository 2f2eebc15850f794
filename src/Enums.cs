using System;

namespace DSS.DeviceOperation
{
	/// <summary>
	/// Result of every operation of the library. Each file uses its own naming family;
	/// the success names of all families share the value 0.
	/// </summary>
	public enum ResultCode
	{
		// success (one value for every family)
		SUCCESS = 0,
		ResultCode_SUCCESS = 0,
		Succeed = 0,
		DVDM_ERROR_SUCCEED = 0,
		EC_OK = 0,
		Normal = 0,
		RESULT_CODE_OK = 0,

		// Device
		SYSTEM_ERROR = 1,
		BAD_PARAMETER = 2,
		NOT_IMPLEMENTED = 3,
		NO_DEVICE_OBJECT = 4,
		DEVICE_DISCONNECTED = 5,
		MODE_CHANGING = 6,
		NO_NOT_IMPLEMENTED_DEVICE = 7,
		DISABLED = 8,
		MATCH_CONDITION_FAILURE = 9,

		// DirectrecDevice / HIDDevice
		NULL_POINT = 10,
		EXCEPTION_ERROR = 11,
		AUTHORID_VALUE_ERROR = 12,
		DIRECTREC_CUSTOM_BUTTON_GET_ERROR = 13,
		DIRECTREC_CUSTOM_BUTTON_SET_ERROR = 14,
		PARAM_INVALID = 15,
		APP_CANNOT_CHANGE_STATME = 16,

		// StorageDevice
		DVDM_ERROR_IO = 17,
		DVDM_ERROR_FAIL = 18,
		DVDM_ERROR_GENERAL = 19,
		DVDM_ERROR_INVALID_ARGUMENT = 20,
		DVDM_ERROR_INVALID_ARGUMENT_NULL = 21,
		DVDM_ERROR_INVALID_ARG_FOLDER_NAME_LENGTH = 22,
		DVDM_ERROR_INVALID_ARG_FOLDER_NO_NOT_SUPPORT_DEVICE = 23,
		DVDM_ERROR_NOT_SUPPORTED = 24,
		DVDM_ERROR_PARTIALLY_COMPLEATED = 25,

		// SystemInformationSinceVer3
		EC_ERROR_FUNCTION_FAILED = 26,
		EC_ERROR_FUNCTION_NOT_EXECUTE = 27,
		EC_ERROR_FLUSH = 28,
		EC_ERROR_FLUSH_FAILED = 29,
		EC_ERROR_PARAM = 30,

		// AudioDevice
		NotImplemented = 31,
		InstrumentationError = 32,
		InstrumentationSettingError = 33,
		ArgumentError = 34,
		UnknownError = 35,
		UseAPIError = 36,

		// RecorderInformation
		Sdk_NG = 37,
		Error_Undef = 38,

		// ODIDevice
		RESULT_CODE_ERR_ILLEGAL = 39,
		RESULT_CODE_ERR_DISCONNECTED = 40,

		// DeviceController
		ResultCode_FAILURE = 41,
		ResultCode_NoMicDevice = MATCH_CONDITION_FAILURE,
		ResultCode_NoSpeakerDevice = MATCH_CONDITION_FAILURE,
		ResultCode_NotMatchingMicDevice = DISABLED,
		ResultCode_NotMatchingSpeakerDevice = DISABLED,
	}

	/// <summary>Alarm sound.</summary>
	public enum AlarmSoundKind { }

	/// <summary>Microphone sensitivity of the audio device.</summary>
	public enum AudioRecSense
	{
		Dictation = 0,
	}

	/// <summary>Bar code option of a work type option item.</summary>
	public enum BarcodeOption { }

	/// <summary>Hardware button ID (1..22).</summary>
	public enum ButtonID { }

	/// <summary>Button of a button notification.</summary>
	public enum ButtonNotifyButtonKind
	{
		StatusNotify = 0,
		ButtonPlay = 1,
		ButtonStop = 2,
		ButtonRew = 3,
		ButtonFF = 4,
	}

	/// <summary>Event of a button notification (0 = no event).</summary>
	public enum ButtonNotifyEventKind { }

	/// <summary>Button type of the recorder.</summary>
	public enum ButtonType
	{
		UnKnown = 0,
		ButtonType = 1,
		SliderType = 2,
	}

	/// <summary>Country of the recorder.</summary>
	public enum Country { }

	/// <summary>Date format.</summary>
	public enum DateFormat { }

	/// <summary>Device mode bits (0x10 is kept free for "mode changing").</summary>
	[Flags]
	public enum DeviceModeKind
	{
		Storage = 1,
		Audio = 2,
		Hid = 4,
		NetworkRec = 8,
	}

	/// <summary>Kind of object a reference is held on.</summary>
	public enum DeviceObjectKind
	{
		Unknown = 0,
		Device = 1,
		Storage = 2,
		Hid = 3,
		Audio = 4,
	}

	/// <summary>Small item of a Directrec setting change.</summary>
	public enum DeviceSettingChangeDirectrecItem
	{
		UserID = 1,
	}

	/// <summary>Small item of a DVR setting change.</summary>
	public enum DeviceSettingChangeDVRItem
	{
		DeviceInfo = 1,
		RecorderCoreInfo = 2,
		DisplaySupportInfo = 3,
		PlaybackSupportInfo = 4,
		RecordSupportInfo = 5,
		RecordVoiceGuidance = 6,
		RecordIconData = 7,
		GeneralMenuInfo = 8,
		CustomizeButtonInfo = 9,
	}

	/// <summary>Large item of a device setting change.</summary>
	public enum DeviceSettingChangeLargeItem
	{
		ChangeStorage = 1,
		ChangeHID = 2,
		ChangeDVR = 3,
		ChangeDirectrec = 4,
		ChangeAudioControl = 5,
	}

	/// <summary>Status of the device.</summary>
	public enum DeviceStatus { }

	/// <summary>Device type bits of an event.</summary>
	[Flags]
	public enum DeviceTypeForEvent
	{
		Storage = 1,
		Hid = 2,
	}

	/// <summary>Kind of recorder (NotMinoza / NoMinozaAudio are also bit masks).</summary>
	public enum DeviceTypeKind
	{
		MinozaDVR = 1,
		MinozaODI = 2,
		MinozaDirectrec = 3,
		NotMinoza = 0x10,
		NoMinozaAudio = 0x30,
	}

	/// <summary>Voice folder number (folders A..G = 1..7).</summary>
	public enum DeviceVoiceFolderNo
	{
		ALNUM_FOLDER_NO = 1,
		FOLDER_G_NO = 7,
	}

	/// <summary>Function of a Directrec custom button.</summary>
	public enum DirectrecFunctionID { }

	/// <summary>Display area setting (0..3).</summary>
	public enum DisplayAreaSetting { }

	/// <summary>Display mode while playing.</summary>
	public enum DispModePlay { }

	/// <summary>Display mode while recording.</summary>
	public enum DispModeRec { }

	/// <summary>Download setting.</summary>
	public enum DownloadSetting { }

	/// <summary>DSS mode.</summary>
	public enum DSSMode { }

	/// <summary>DVM setting.</summary>
	public enum DVMSetting { }

	/// <summary>Edit permission.</summary>
	public enum EditFlag
	{
		Allowed = 1,
	}

	/// <summary>Enable setting.</summary>
	public enum EnableSetting { }

	/// <summary>Endian of the recorder.</summary>
	public enum EndianInf { }

	/// <summary>External microphone.</summary>
	public enum ExternalMicrophone { }

	/// <summary>Function assigned to a button.</summary>
	public enum FunctionID
	{
		Disable = 0,
		NewButton = 1,
		FolderButton = 2,
		IndexButton = 3,
		DisplayButton = 4,
		SpeedButton = 5,
		VerbalButton = 6,
		PendingButton = 7,
		FileLock = 8,
		Information = 9,
		Menu = 10,
		InsertRecMode = 11,
		MicSenceMode = 12,
		PriorityMode = 13,
		RecordingMode = 14,
		VCVAMode = 15,
		FootSWRecButton = 16,
		FootSWPlayButton = 17,
		FootSWStopButton = 18,
		FootSWFfButton = 19,
		FootSWRevButton = 20,
		FootSWNewButton = 21,
	}

	/// <summary>Input button default of an option item.</summary>
	public enum InputButtonDefault
	{
		Default = 0,
	}

	/// <summary>Display language.</summary>
	public enum LanguageSetting { }

	/// <summary>Who controls the LED.</summary>
	public enum LEDControlMode
	{
		Device = 0,
		App = 1,
		UnSupport = 250,
	}

	/// <summary>LED switch condition.</summary>
	public enum LEDSwitchCondition
	{
		Off = 0,
		UnSupport = 250,
	}

	/// <summary>Lock setting.</summary>
	public enum LockSetting
	{
		Lock = 1,
		UnSupport = 250,
	}

	/// <summary>Media setting (slot index 0..4).</summary>
	public enum MediaSetting
	{
		UnSupport = 250,
	}

	/// <summary>Noise cancel mode.</summary>
	public enum NoiseCancelMode { }

	/// <summary>On/off setting.</summary>
	public enum OnOffSetting
	{
		On = 1,
		UnSupport = 250,
	}

	/// <summary>Playback mode.</summary>
	public enum PlayMode { }

	/// <summary>Play option arbiter.</summary>
	public enum PlayOptionArbiter { }

	/// <summary>Play speed.</summary>
	public enum PlaySpeed { }

	/// <summary>Play speed mode.</summary>
	public enum PlaySpeedMode { }

	/// <summary>Power save timer.</summary>
	public enum PowerSaveTimer { }

	/// <summary>Record button mode.</summary>
	public enum RecButtonMode { }

	/// <summary>Recording function.</summary>
	public enum RecFunction { }

	/// <summary>Recording mode.</summary>
	public enum RecMode { }

	/// <summary>Recording sensitivity.</summary>
	public enum RecSensitivity { }

	/// <summary>Rewind mode.</summary>
	public enum RewMode { }

	/// <summary>Save button.</summary>
	public enum SaveButton
	{
		NewOrFolder = 0,
	}

	/// <summary>Schedule.</summary>
	public enum Schedule { }

	/// <summary>Mode to set on the device.</summary>
	public enum SetModeKind
	{
		Storage = 1,
		HIDAudio = 2,
		Composite = 4,
	}

	/// <summary>Skip interval.</summary>
	public enum SkipInterval { }

	/// <summary>Sleep mode.</summary>
	public enum SleepMode { }

	/// <summary>Slider type.</summary>
	public enum SliderType
	{
		TypeA = 0,
		TypeB = 1,
		TypeC = 2,
	}

	/// <summary>Splash message.</summary>
	public enum SplashMessage { }

	/// <summary>Support mode bits of the device.</summary>
	[Flags]
	public enum SupportMode
	{
		ChangeToHIDAndStorage = 8,
	}

	/// <summary>Mode change support (recorder SupportUSBMode encoding).</summary>
	[Flags]
	public enum SupportModeChange
	{
		ModeNone = 0,
		ModeStorage = 1,
		ModeHIDAudio = 2,
		ModeStorageHIDAudio = 3,
		ModeHID = 4,
		ModeFull = 8,
		ModeAllNot = 64250,
	}

	/// <summary>Supported storage formats.</summary>
	[Flags]
	public enum SupportStorageFormat
	{
		MP3 = 1,
		WMA = 2,
		AAC = 4,
		RealG2 = 8,
	}

	/// <summary>Time format.</summary>
	public enum TimeFormat { }

	/// <summary>Timing.</summary>
	public enum Timing { }

	/// <summary>How a setting is written.</summary>
	public enum UpdateOption
	{
		MemoryOnly = 0,
		HardWrite = 1,
	}

	/// <summary>Voice guidance volume.</summary>
	public enum VoiceGuidVolume { }
}
