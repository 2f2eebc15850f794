/*
 * Collects, as static fields, the GUIDs that the olydvmgr interop types carry, each read through
 * typeof(...).GUID when the class is first used. The fields are mutable because a static readonly
 * field can be passed by ref only from a static constructor. As a consequence, any assignment
 * anywhere changes the value that every later caller sees.
 */
using System;

namespace DSS.DeviceOperation
{
	/// <summary>
	/// Interface IDs of the device manager (olydvmgr) function interfaces.
	/// Not readonly: some of them are passed by ref.
	/// </summary>
	public class DeviceManagerID
	{
		/// <summary>
		/// Initializers run in textual order on first access to the class, but none depends on
		/// another, so their order has no effect on the values.
		/// </summary>
		public static Guid IID_IOLDMAdvancedDisplaySetting2 = typeof(olydvmgr.IOLDMAdvancedDisplaySetting2).GUID;
		public static Guid IID_IOLDMAdvancedGeneralSetting3 = typeof(olydvmgr.IOLDMAdvancedGeneralSetting3).GUID;
		/// <summary>
		/// Several fields read the GUID of a COLDM-prefixed type rather than an IOLDM one; the
		/// value is the GUID that the type named in typeof declares.
		/// </summary>
		public static Guid IID_IOLDMAudioControl = typeof(olydvmgr.COLDMAudioControl).GUID;
		public static Guid IID_IOLDMAuthorProfileList2 = typeof(olydvmgr.IOLDMAuthorProfileList2).GUID;
		public static Guid IID_IOLDMBasicDisplaySetting2 = typeof(olydvmgr.IOLDMBasicDisplaySetting2).GUID;
		public static Guid IID_IOLDMBasicGeneralSetting2 = typeof(olydvmgr.IOLDMBasicGeneralSetting2).GUID;
		public static Guid IID_IOLDMBasicPlaybackSetting4 = typeof(olydvmgr.IOLDMBasicPlaybackSetting4).GUID;
		public static Guid IID_IOLDMBasicRecordingSetting2 = typeof(olydvmgr.IOLDMBasicRecordingSetting2).GUID;
		public static Guid IID_IOLDMCustomizeButtonInfo = typeof(olydvmgr.COLDMCustomizeButtonInfo).GUID;
		public static Guid IID_IOLDMDictationSetting2 = typeof(olydvmgr.IOLDMDictationSetting2).GUID;
		public static Guid IID_IOLDMDirectrecConfigurationEx = typeof(olydvmgr.COLDMDirectrecConfigurationEx).GUID;
		public static Guid IID_IOLDMDisplaySupportInfo = typeof(olydvmgr.IOLDMDisplaySupportInfo).GUID;
		public static Guid IID_IOLDMDVRConfiguration = typeof(olydvmgr.COLDMDVRConfiguration).GUID;
		/// <summary>
		/// This field holds the GUID of IOLDMDVRConfiguration4, the type named in its typeof, and
		/// the next field holds that of IOLDMDVRConfiguration3.
		/// </summary>
		public static Guid IID_IOLDMDVRConfiguration2 = typeof(olydvmgr.IOLDMDVRConfiguration4).GUID;
		public static Guid IID_IOLDMDVRConfiguration3 = typeof(olydvmgr.IOLDMDVRConfiguration3).GUID;
		public static Guid IID_IOLDMFolderPropertyList2 = typeof(olydvmgr.IOLDMFolderPropertyList2).GUID;
		public static Guid IID_IOLDMFootPedalOperation = typeof(olydvmgr.COLDMFootPedalOperation).GUID;
		public static Guid IID_IOLDMFootPedalSetting2 = typeof(olydvmgr.IOLDMFootPedalSetting2).GUID;
		public static Guid IID_IOLDMFunctionButtonSetting2 = typeof(olydvmgr.IOLDMFunctionButtonSetting2).GUID;
		public static Guid IID_IOLDMFunctionCustomizeInfo = typeof(olydvmgr.COLDMFunctionCustomizeInfo).GUID;
		public static Guid IID_IOLDMGeneralMenuInfo = typeof(olydvmgr.IOLDMGeneralMenuInfo).GUID;
		public static Guid IID_IOLDMGreetingMessageTable = typeof(olydvmgr.COLDMGreetingMessageTable).GUID;
		public static Guid IID_IOLDMHIDOperation = typeof(olydvmgr.COLDMHIDOperation).GUID;
		public static Guid IID_IOLDMMinozaDeviceInfo2 = typeof(olydvmgr.IOLDMMinozaDeviceInfo2).GUID;
		public static Guid IID_IOLDMOptionItemNameTable = typeof(olydvmgr.COLDMOptionItemNameTable).GUID;
		public static Guid IID_IOLDMPlaybackSupportInfo = typeof(olydvmgr.IOLDMPlaybackSupportInfo).GUID;
		public static Guid IID_IOLDMRecorderCoreInfo = typeof(olydvmgr.COLDMRecorderCoreInfo).GUID;
		public static Guid IID_IOLDMRecorderCoreInfo2 = typeof(olydvmgr.IOLDMRecorderCoreInfo2).GUID;
		public static Guid IID_IOLDMRecorderFolderStructure = typeof(olydvmgr.IOLDMRecorderFolderStructure).GUID;
		public static Guid IID_IOLDMRecordIconData = typeof(olydvmgr.IOLDMRecordIconData).GUID;
		public static Guid IID_IOLDMRecordSupportInfo = typeof(olydvmgr.IOLDMRecordSupportInfo).GUID;
		public static Guid IID_IOLDMRecordVoiceGuidance = typeof(olydvmgr.IOLDMRecordVoiceGuidance).GUID;
		public static Guid IID_IOLDMSecuritySetting2 = typeof(olydvmgr.IOLDMSecuritySetting2).GUID;
		/// <summary>
		/// Type.GUID is resolved through reflection, so a type without a Guid attribute still
		/// yields a runtime-generated GUID instead of failing.
		/// </summary>
		public static Guid IID_IOLDMStorageOperation = typeof(olydvmgr.IOLDMStorageOperation).GUID;
		public static Guid IID_IOLDMWorktypeList2 = typeof(olydvmgr.IOLDMWorktypeList2).GUID;
	}
}
