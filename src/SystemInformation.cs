/*
 * Decides once, in the constructor, which settings view a connected recorder offers, and wraps
 * that view. If the device info answers the basic general setting table, it builds
 * SystemInformationSinceVer3. It then passes that object's author-ID and active-media events on
 * through its own events. Otherwise, if the device info answers the general menu table, it builds
 * ClassicSystemInformation, which reads the active media and turns read failures into
 * DVDM_ERROR_IO. At most one of the two views is set, and both stay null when neither table is
 * answered or the query throws. Dispose disposes whichever view exists and nulls it, so a second
 * call does nothing.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using olydvmgr;

namespace DSS.DeviceOperation
{
    /// <summary>
    /// システム情報クラス
    /// A recorder with the version-3 settings gets system3Info; an older recorder gets
    /// classicSystemInfo. The version-3 change notifications are passed on as this object's events.
    /// </summary>
    public class SystemInformation
    {
        /// <summary>
        /// 著者ID変更通知
        /// </summary>
        public delegate void DelegateAuthorIDChangeNotify(object sender, AuthorIDChangeEventArgs e);
        /// <summary>
        /// Internal, unlike ActiveMediaChangeNotify, so only code in this assembly can subscribe to
        /// the passed-on author-ID changes.
        /// </summary>
        internal event DelegateAuthorIDChangeNotify AuthorIDChangeNotify;

        /// <summary>
        /// アクティブメディア変更通知
        /// </summary>
        public delegate void DelegateChangeActiveMedia(object sender, ActiveMediaChangeEventArgs e);
        public event DelegateChangeActiveMedia ActiveMediaChangeNotify;

        /// <summary>
        /// The constructor sets at most one of these two fields; the other keeps its null.
        /// </summary>
        private SystemInformationSinceVer3 system3InfoClass = null;
        private ClassicSystemInformation classicSystemInfoClass = null;

        /// <summary>
        /// バージョン3以降のシステム情報(持たない機種ではnull)
        /// </summary>
        public SystemInformationSinceVer3 system3Info
        {
            get { return system3InfoClass; }
        }

        /// <summary>
        /// バージョン3より前のシステム情報(持たない機種ではnull)
        /// </summary>
        public ClassicSystemInformation classicSystemInfo
        {
            get { return classicSystemInfoClass; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="olympusInfo">機器情報インターフェース</param>
        /// <param name="recorderInfo">レコーダー情報</param>
        public SystemInformation(IOLDMOlympusDeviceInfo2 olympusInfo, RecorderInformation recorderInfo)
        {
            // The version-3 table is tried first, and the return below stops a recorder that
            // answers it from also getting the classic view.
            IntPtr ptr = QueryODIInterface(olympusInfo, DeviceManagerID.IID_IOLDMBasicGeneralSetting2);
            if (ptr != IntPtr.Zero)
            {
                IOLDMBasicGeneralSetting2 basicGeneral = (IOLDMBasicGeneralSetting2)Marshal.GetObjectForIUnknown(ptr);
                // The object built by GetObjectForIUnknown holds its own reference, so the
                // reference that came with the queried pointer is released here; without this call
                // it would never be released.
                Marshal.Release(ptr);
                system3InfoClass = new SystemInformationSinceVer3(olympusInfo, basicGeneral, recorderInfo);
                // These subscriptions are the only path by which the version-3 object's events
                // reach this object's subscribers.
                system3InfoClass.AuthorIDChangeNotify += new SystemInformationSinceVer3.DelegateAuthorIDChangeNotify(OnChangeAuthorID);
                system3InfoClass.ActiveMediaChangeNotify += new SystemInformationSinceVer3.DelegateChangeActiveMedia(OnChangeActiveMedia);
                return;
            }

            // Reached only when the version-3 table is absent or its query threw.
            ptr = QueryODIInterface(olympusInfo, DeviceManagerID.IID_IOLDMGeneralMenuInfo);
            if (ptr != IntPtr.Zero)
            {
                classicSystemInfoClass = new ClassicSystemInformation((IOLDMGeneralMenuInfo)Marshal.GetObjectForIUnknown(ptr));
                // Released for the same reason as the version-3 pointer above.
                Marshal.Release(ptr);
            }
        }

        /// <summary>
        /// The pointer of the recorder's table for the IID, or zero when the recorder has none.
        /// </summary>
        private static IntPtr QueryODIInterface(IOLDMOlympusDeviceInfo2 olympusInfo, Guid id)
        {
            IntPtr ptr = IntPtr.Zero;
            // A null device info yields zero, so the constructor leaves both views null.
            if (olympusInfo == null)
            {
                return ptr;
            }
            try
            {
                olympusInfo.QueryODIInterface(ref id, ref ptr);
            }
            catch (Exception)
            {
                // Any exception from the query counts as the table being absent; ptr is reset in
                // case the call wrote it before throwing.
                ptr = IntPtr.Zero;
            }
            return ptr;
        }

        private void OnChangeAuthorID(object sender, AuthorIDChangeEventArgs e)
        {
            // Skips raising when nobody subscribed; the sender passed on is this object, not the
            // version-3 object that raised the event.
            if (AuthorIDChangeNotify != null)
            {
                AuthorIDChangeNotify(this, e);
            }
        }

        private void OnChangeActiveMedia(object sender, ActiveMediaChangeEventArgs e)
        {
            // Same relay as OnChangeAuthorID, for active-media changes.
            if (ActiveMediaChangeNotify != null)
            {
                ActiveMediaChangeNotify(this, e);
            }
        }

        /// <summary>
        /// リソースの破棄
        /// </summary>
        internal void Dispose()
        {
            // Each view is nulled after disposal, so a repeated Dispose skips it and the matching
            // property then returns null.
            if (system3InfoClass != null)
            {
                system3InfoClass.Dispose();
                system3InfoClass = null;
            }
            if (classicSystemInfoClass != null)
            {
                classicSystemInfoClass.Dispose();
                classicSystemInfoClass = null;
            }
        }
    }

    /// <summary>
    /// バージョン3より前(Classic、ODIファーム バージョン2)のシステム情報
    /// </summary>
    public class ClassicSystemInformation
    {
        private IOLDMGeneralMenuInfo generalMenuInterface;

        internal ClassicSystemInformation(IOLDMGeneralMenuInfo generalMenu)
        {
            generalMenuInterface = generalMenu;
        }

        /// <summary>
        /// アクティブメディア取得
        /// </summary>
        /// <param name="activeMedia">アクティブメディア(取得できない場合はUnSupport)</param>
        /// <returns>DVDM_ERROR_SUCCEED, or DVDM_ERROR_IO when the table cannot be read</returns>
        public ResultCode GetActiveMedia(out MediaSetting activeMedia)
        {
            // Assigned before any check, so every failure path leaves the out value as UnSupport.
            activeMedia = MediaSetting.UnSupport;
            if (generalMenuInterface == null)
            {
                return ResultCode.DVDM_ERROR_IO;
            }
            try
            {
                // The byte is cast straight to MediaSetting; C# does not check enum casts, so a
                // value with no named member passes through. A COM failure while reading lands in
                // the catch and gives DVDM_ERROR_IO.
                activeMedia = (MediaSetting)generalMenuInterface.ActiveMediaSetting;
            }
            catch (Exception)
            {
                return ResultCode.DVDM_ERROR_IO;
            }
            return ResultCode.DVDM_ERROR_SUCCEED;
        }

        internal void Dispose()
        {
            if (generalMenuInterface == null)
            {
                return;
            }
            try
            {
                // A failure to release is only traced. The field is nulled either way, so later
                // GetActiveMedia calls return DVDM_ERROR_IO.
                Marshal.ReleaseComObject(generalMenuInterface);
            }
            catch (Exception)
            {
                Trace.WriteLine("ERR : Release General Menu Info");
            }
            generalMenuInterface = null;
        }
    }
}
