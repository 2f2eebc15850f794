/*
 * Declares plain data holders for recorder settings and dealer-option data, with public fields and
 * no behavior of their own. Most settings are paired with a LockSetting field, and each settings
 * class except the two dealer-option ones starts with a version number. String fields start as
 * empty strings, while every array field starts as null until something fills it. Counts such as
 * numOfEntry are separate fields, not tied to any array's length here. CustomizeButtonInfo and
 * FunctionCustomizeInfo are filled by DealerOption.
 */
using System;

namespace DSS.DeviceOperation
{
	/// <summary>
	/// 基本一般設定
	/// </summary>
	public class BasicGeneralSetting
	{
		public uint version;
		/// <summary>
		/// A new object's clock is DateTime.MinValue until set.
		/// </summary>
		public DateTime clock;
		public byte priorityLevel;
		/// <summary>
		/// Starts as "" so a fresh object never hands out a null author ID.
		/// </summary>
		public string authorID = "";
		/// <summary>
		/// Enum fields start at 0; here that is no named SetModeKind member, since Storage is 1.
		/// </summary>
		public SetModeKind usbModeSetting;
		/// <summary>
		/// A default 0 is neither Lock (1) nor UnSupport (250); the same holds for every
		/// LockSetting field left unset.
		/// </summary>
		public LockSetting usbModeLockSetting;
		/// <summary>
		/// MediaSetting names only UnSupport (250); other values pass through as plain numbers, 0
		/// by default.
		/// </summary>
		public MediaSetting activeMediaSetting;
		public LockSetting activeMediaLockSetting;
		/// <summary>
		/// OnOffSetting names On (1) and UnSupport (250); an unset field stays 0.
		/// </summary>
		public OnOffSetting beepEnableSetting;
		public LockSetting beepLockSetting;
		public SleepMode sleepModeSetting;
		public LockSetting sleepModeLockSetting;
	}

	/// <summary>
	/// 基本再生設定
	/// </summary>
	public class BasicPlaybackSetting
	{
		public uint version;
		public byte volume;
		public PlayMode playbackModeSetting;
		public LockSetting playbackModeLockSetting;
		public PlaySpeedMode speedModeSetting;
		public LockSetting speedModeLockSetting;
		public PlaySpeed slowPlaybackSpeed;
		public LockSetting slowPlaybackSpeedLockSetting;
		public PlaySpeed fastPlaybackSpeed;
		public LockSetting fastPlaybackSpeedLockSetting;
		/// <summary>
		/// backSkipSetting and forwardSkipSetting are plain numbers kept beside their enum-typed
		/// index settings; nothing here links the two.
		/// </summary>
		public ushort backSkipSetting;
		public RewMode backSkipIndexSetting;
		public LockSetting backSkipLockSetting;
		public ushort forwardSkipSetting;
		public SkipInterval forwardSkipIndexSetting;
		public LockSetting forwardSkipLockSetting;
		public OnOffSetting cueReviewSoundSetting;
		public byte cueReviewSpeedSetting;
		public LockSetting cueReviewSoundLockSetting;
	}

	/// <summary>
	/// 基本録音設定
	/// </summary>
	public class BasicRecordingSetting
	{
		public uint version;
		public RecMode recordingFormatSetting;
		public LockSetting recordingFormatLockSetting;
		public RecSensitivity microphoneSensitivitySetting;
		public LockSetting microphoneSensitivityLockSetting;
		public OnOffSetting vcvaModeSetting;
		public LockSetting vcvaModeLockSetting;
	}

	/// <summary>
	/// 基本表示設定
	/// </summary>
	public class BasicDisplaySetting
	{
		public uint version;
		public OnOffSetting backlightSetting;
		public LockSetting backlightLockSetting;
		public OnOffSetting ledModeSetting;
		public LockSetting ledModeLockSetting;
		public byte contrastSetting;
		public LockSetting contrastLockSetting;
		public DateFormat dateFormatSetting;
		public LockSetting dateFormatLockSetting;
		public TimeFormat timeFormatSetting;
		public LockSetting timeFormatLockSetting;
		public LanguageSetting language;
		public LockSetting languageLockSetting;
	}

	/// <summary>
	/// 拡張一般設定
	/// </summary>
	public class AdvancedGeneralSetting
	{
		public uint version;
		public ushort beepEventTypeSetting;
		public LockSetting beepEventTypeLockSetting;
		public OnOffSetting slideSwitchGuideSetting;
		public LockSetting slideSwitchGuideLockSetting;
		public EnableSetting enableRemovableMedia;
		public LockSetting enableRemovableMediaLockSetting;
		public LockSetting permissionLockSetting;
		/// <summary>
		/// EditFlag names only Allowed (1), so an unset permission field is 0, not Allowed.
		/// </summary>
		public EditFlag fileDeletePermissionSetting;
		public EditFlag menuSetPermissionSetting;
		public EditFlag rewSetPermissionSetting;
		public SplashMessage splashMessageSetting;
		public LockSetting splashMessageLockSetting;
		/// <summary>
		/// Stored independently of splashMessageStr; this class does not keep the size and the
		/// string's length in step.
		/// </summary>
		public ushort splashMessageSize;
		public string splashMessageStr = "";
	}

	/// <summary>
	/// 拡張表示設定
	/// </summary>
	public class AdvancedDisplaySetting
	{
		public uint version;
		public DisplayAreaSetting upperAreaSetting;
		public LockSetting upperAreaLockSetting;
		public DisplayAreaSetting lowerAreaSetting;
		public LockSetting lowerAreaLockSetting;
	}

	/// <summary>
	/// セキュリティ設定
	/// </summary>
	public class SecuritySetting
	{
		public uint version;
		/// <summary>
		/// Both PIN strings start empty rather than null.
		/// </summary>
		public string pinCode = "";
		public string oldPinCode = "";
		public LockSetting pinCodeLockSettng;
		public OnOffSetting supportPINAuthentication;
		public Timing pinAuthenticationTiming;
		public byte pinAuthenticationCount;
		public OnOffSetting enableUINUnlock;
		public LockSetting authenticationLockSetting;
	}

	/// <summary>
	/// ディクテーション設定
	/// </summary>
	public class DictationSetting
	{
		public uint version;
		public DSSMode dssModeSetting;
		public LockSetting dssModeLockSetting;
		public RecFunction recordingModeSetting;
		public LockSetting recordingModeLockSetting;
		public DownloadSetting downloadFileSetting;
		public LockSetting downloadFileLockSetting;
	}

	/// <summary>
	/// 業務リスト
	/// </summary>
	public class WorkTypeList
	{
		public uint version;
		public OnOffSetting promptSetting;
		public LockSetting promptLockSetting;
		public ushort maxWorkTypeList;
		/// <summary>
		/// Entry counts like this one and the array lengths below are separate fields; nothing in
		/// this class keeps them equal.
		/// </summary>
		public ushort workTypeListEntry;
		public ushort activeWorkTypeList;
		public LockSetting workTypeLockSetting;
		/// <summary>
		/// These arrays start as null, so a reader must check them before indexing.
		/// </summary>
		public string[] workTypeNameList;
		public BarcodeOption[] barcodeOptionList;
		public OptionItemData[] optionItemDataList;
	}

	/// <summary>
	/// 著者プロフィールリスト
	/// </summary>
	public class AuthorProfileList
	{
		public uint version;
		public OnOffSetting promptSetting;
		public LockSetting promptLockSetting;
		public ushort numOfMaxAuthorProfileList;
		public ushort numOfAuthorProfileList;
		/// <summary>
		/// Unlike the ushort counts beside it, this is a signed short, so negative values are
		/// representable.
		/// </summary>
		public short activeAuthorProfileList;
		public LockSetting authorProfileLockSetting;
		public string[] authorIDList;
		public byte[] priorityLevelList;
	}

	/// <summary>
	/// フォルダプロパティリスト
	/// </summary>
	public class FolderPropertyList
	{
		public uint version;
		public ushort numOfEntry;
		public EnableSetting[] folderPropertyList;
		public LockSetting[] folderPropertyLockSettingList;
		public string[] folderNameList;
		public int[] assignedWorkTypeList;
		public LockSetting[] deleteLockFlgList;
		public OnOffSetting[] encryptionflgList;
		public string[] encryptionPasswardList;
	}

	/// <summary>
	/// ファンクションボタン設定
	/// </summary>
	public class FunctionButtonSetting
	{
		public uint version;
		/// <summary>
		/// SliderType 0 is TypeA, so an unset slider type reads as TypeA.
		/// </summary>
		public SliderType slideButtonTypeSetting;
		public LockSetting slideButtonTypeLockSetting;
		public ushort numOfFunctionButton;
		public LockSetting functionButtonListLockSetting;
		public RecButtonMode recButtonModeSetting;
		public LockSetting recButtonModeLockSetting;
		public ButtonID[] buttonIDList;
		/// <summary>
		/// FunctionID 0 is Disable, so unset FunctionID fields, here and in FootPedalSetting, read
		/// as Disable.
		/// </summary>
		public FunctionID[] functionAtNewModeList;
		public FunctionID[] functionAtStopModeList;
		public FunctionID[] functionAtRecModeList;
		public FunctionID[] functionAtPlayModeList;
	}

	/// <summary>
	/// フットペダル設定
	/// </summary>
	public class FootPedalSetting
	{
		public uint version;
		public FunctionID footPedalModeSetting;
		public LockSetting footPedalModeLockSetting;
		public FunctionID functionAtFF;
		public FunctionID functionAtListen;
		public FunctionID functionAtREW;
	}

	/// <summary>
	/// ディーラーオプション: カスタマイズボタン情報
	/// </summary>
	public class CustomizeButtonInfo
	{
		/// <summary>
		/// DealerOption.GetCustomizeButtonInfo sizes all three arrays to the recorder's button
		/// count, so they line up index by index.
		/// </summary>
		public ButtonID[] buttonIDList;
		public FunctionID[] mainWindowButtonList;
		public FunctionID[] directRecordingWindowButtonList;
		/// <summary>
		/// Copied from the recorder separately from the arrays; it is not their length.
		/// </summary>
		public ushort numOfEnableButton;
	}

	/// <summary>
	/// ディーラーオプション: 機能カスタマイズ情報
	/// </summary>
	public class FunctionCustomizeInfo
	{
		/// <summary>
		/// Filled from the table's MaxVoiceFolder by DealerOption.GetFunctionCustomizeInfo.
		/// </summary>
		public byte maxVoiceFolder;
	}
}
