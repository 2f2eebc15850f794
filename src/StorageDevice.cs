/*
 * Wraps a recorder's storage and configuration COM interfaces, plus an ODIDevice built from a
 * third interface, and reports results as ResultCode values. Each Get/Set checks that the
 * interface or ODI sub-object it needs exists and validates arguments against device limits. It
 * then reads or writes a COM property, catching most write exceptions. GetDVRConfiguration and
 * SetDVRConfiguration call the single-item methods in turn and report partial failure. A hidden
 * Control created in the constructor fixes one thread: author-ID events, download-progress writes
 * and disposal are marshalled to it. Dispose releases and nulls the COM references, after which
 * most calls return DVDM_ERROR_IO.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DSS.DSSLogger;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using olydvmgr;

namespace DSS.DeviceOperation
{
	/// <summary>
	/// ストレージ操作クラス
	/// </summary>
	public class StorageDevice
	{

		private const UInt32 DM10_20_30ProductID = 0x00000209;  // DM10、DM20、DM30(Hex 521)
		private const string CLASS_NAME = "StorageDevice";

        // ODIファームウェア バージョン3 の フォルダ名長(15Char +ヌルターミネータ)
        public const UInt32 ODI_V3_FOLDER_NAME_LEN = 16;
        // ODIファームウェア のフォルダ名長(11Char +ヌルターミネータ)
        public const UInt32 ODI_FOLDER_NAME_LEN = 12;
        // DVRファームウェア のフォルダ名長(7Char＋ヌルターミネータ)
        public const UInt32 DVR_FOLDER_NAME_LEN = 8;


		/// <summary>
		/// Set once in the constructor and nulled by DisposeHelper. A null value is what the
		/// methods below report as DVDM_ERROR_IO.
		/// </summary>
		private IOLDMStorageOperation		storageOperationInterface	= null;
		private IOLDMDVRConfiguration3		dvrInterface				= null;
		/// <summary>
		/// Created only when all three constructor interfaces are non-null. Methods needing ODI
		/// data return IO or NOT_SUPPORTED while it is null.
		/// </summary>
		private ODIDevice					odiDevClass					= null;
		/// <summary>
		/// Assigned through parentDevice after construction. GetDeviceHandle and GetFolderName
		/// dereference it without a null check, so it must be set before they are called.
		/// </summary>
		private Device						parentDeviceClass			= null;
		internal Device parentDevice
		{
			set { parentDeviceClass = value; }
		}
		public ODIDevice odiDev
		{
			get { return odiDevClass; }
		}

        /// <summary>
        /// Belongs to the constructing thread. Invoke and BeginInvoke on it run delegates on that
        /// thread.
        /// </summary>
        private Control invokeControl = null;


		internal UInt32 GetDeviceHandle()
		{
			return parentDeviceClass.GetDeviceHandle();
		}

		/// <summary>
		/// Removal and the reference counts are delegated to objectexclusion.
		/// </summary>
		internal Boolean CanRemove()
		{
			return objectexclusion.CanRemove();
		}

		public Int32 IncrementRef()
		{
			return objectexclusion.IncrementRef();
		}
		public Int32 DecrementRef()
		{
			return objectexclusion.DecrementRef();
		}

		private ObjectExclusion objectexclusion = new ObjectExclusion();
		/// <summary>
		/// lockDispose serialises Dispose callers. lockDispose2 separately guards DisposeHelper,
		/// which may run on the control's thread through Invoke while the caller still holds
		/// lockDispose.
		/// </summary>
		private Object lockDispose = new Object();
		private Object lockDispose2 = new Object();

        
		public StorageDevice(IOLDMStorageOperation storageInfo
					, IOLDMDVRConfiguration3 dvrInfo
					, IOLDMOlympusDeviceInfo2 olympusInfo
					)
		{
            // The control is created here, on the constructing thread, before any marshalling.
            // Later code checks Created and InvokeRequired against it.
            invokeControl = new Control();
            invokeControl.CreateControl();

            storageOperationInterface = storageInfo;
			dvrInterface = dvrInfo;
			if( storageOperationInterface != null
			 && dvrInterface != null
			 && olympusInfo  != null
			)
			{
				// Both handlers re-raise ODI notifications through this object's own events,
				// filling in values that the ODI argument leaves to be computed.
				odiDevClass = new ODIDevice( olympusInfo );
                odiDevClass.AuthorIDChangeNotify += new DSS.DeviceOperation.ODIDevice.DelegateAuthorIDChangeNotify(OnChangeAuthorID);
                odiDevClass.ActiveMediaChangeNotify += new DSS.DeviceOperation.ODIDevice.DelegateChangeActiveMedia(OnChangeActiveMedia);
			}
		}



		#region アクティブメディアイベント
		public delegate void DelegateChangeActiveMedia(object sender, ActiveMediaChangeEventArgs e);
		public event DelegateChangeActiveMedia ActiveMediaChangeNotify;
		/// <summary>
		/// With no subscribers nothing is computed. An index of -1 requests a device read. A
		/// DVDM_ERROR_IO result drops the event, but any other failure still raises it, so a
		/// DVDM_ERROR_FAIL from the slot check reaches subscribers with index -1.
		/// </summary>
		private void OnChangeActiveMedia(object sender, ActiveMediaChangeEventArgs e)
		{
			if(ActiveMediaChangeNotify!=null)// しない場合でも抜いてはダメ
			{
				// イベントからアクティブメディアを計算する場合
				if(e.activeMediaIndex == -1) // 「-1」＝「計算しろ」！
				{
					int activeIndex = 0;
					ResultCode ret = GetActiveVolumeIndex(out activeIndex);
					if(ret == ResultCode.DVDM_ERROR_IO)
					{
						return; // UnSupportとして無視
					}
					ActiveMediaChangeEventArgs er = new ActiveMediaChangeEventArgs(e.activeMediaSetting, activeIndex);
					ActiveMediaChangeNotify( this, er ); // 2度目は出さない
					return; // すでに出したのでこれにて
				}
				ActiveMediaChangeNotify( this, e );
			}
		}
		// ActiveMediaイベントをイベント内でGetActiveMediaを引いて投げ返す。
		public void AllSetChangeActiveMedia()
		{
			// Passing -1 routes the call through the compute branch above, so subscribers receive
			// the index currently read from the device.
			ActiveMediaChangeEventArgs e = new ActiveMediaChangeEventArgs(-1);
			OnChangeActiveMedia( this, e );
		}
		#endregion

		
		#region AuthorIDイベント
		public delegate void DelegateAuthorIDChangeNotify(object sender, AuthorIDChangeEventArgs e);
		internal event DelegateAuthorIDChangeNotify AuthorIDChangeNotify;
        /// <summary>
        /// An empty authorID requests a read from the device, with trailing white space trimmed. It
        /// falls back to empty when the interface or value is null. A non-empty ID is passed on as
        /// received.
        /// </summary>
        private void OnChangeAuthorID(object sender, AuthorIDChangeEventArgs e)
		{
			if(AuthorIDChangeNotify!=null)
			{
				// イベントから AuthorIDを計算する場合
				if(e.authorID == "")
				{
                    string authorID = "";
                    // あまり上位の判定をしていないので必要。
                    if (dvrInterface != null && dvrInterface.UserID != null)
					{
                        authorID = dvrInterface.UserID;
                        if( authorID != null ){
                            authorID = authorID.TrimEnd(null);
                        }else{
                            authorID = "";
                        }
                    }

                    AuthorIDChangeEventArgs er = new AuthorIDChangeEventArgs(authorID);
					AuthorIDChangeNotify( this, er ); // 2度目は出さない
					return; // すでに出したのでこれにて
				}
                AuthorIDChangeNotify(this, e);

			}
		}
		#endregion


		#region DLL公開メソッド
		#region AuthorID


		/// <summary>
		/// AuthorID取得
		/// </summary>
		public ResultCode GetAuthorID( out string authorID )
		{
			// 引数の初期化
			authorID = "";

			// NGチェック
			if( dvrInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}

			if( dvrInterface.UserID == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}

			// Trailing white space is removed with TrimEnd(null), so a stored "AB  " is returned
			// as "AB".
			authorID = dvrInterface.UserID;


			// 文字列としてもヌルで返ってくることもあったので省略
			if(authorID != null)
			{
				authorID = authorID.TrimEnd(null);
			}else{
				authorID = "";
			}
			return ResultCode.DVDM_ERROR_SUCCEED;
		}
        /// <summary>
		/// AuthorID設定
		/// </summary>
		public ResultCode SetAuthorID(string authorID, Boolean flush)
		{
            //引数チェック
            bool ret = DSS.DeviceOperation.Device.CheckAuthorID(authorID);
            // Validation runs before any device access, so an invalid ID returns INVALID_ARGUMENT
            // even when no interface exists.
            if (!ret)
            {
                return ResultCode.DVDM_ERROR_INVALID_ARGUMENT;
            }


			// NGチェック
			if( dvrInterface == null)
			{
			   return ResultCode.DVDM_ERROR_IO;
			}

			if( dvrInterface.UserID == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}

			ResultCode res = ResultCode.DVDM_ERROR_SUCCEED;
            // エラーの時にわけたいので後でいれないで、直に設定する
            // 失敗しても戻り値は検査できない
			try{
				dvrInterface.UserID = authorID;
			}catch(Exception){ // ここのCOMの投げてくるエラーは見分けが付かない
				return ResultCode.DVDM_ERROR_FAIL;
			}

            // 同じか検査
            string u = dvrInterface.UserID;
            if (u != null)
            {
                u = u.TrimEnd(null);
            }

            if (u != authorID.TrimEnd(null))
            {
                return ResultCode.DVDM_ERROR_FAIL;
            }

			// イベントを発行しなおす
            if (AuthorIDChangeNotify != null && invokeControl != null && invokeControl.Created)
            {
                MethodInvoker mi = null;
                {
                    AuthorIDChangeEventArgs e = new AuthorIDChangeEventArgs(u);
                    try
                    {
                        // BeginInvoke queues the handler on the control's thread and returns at
                        // once. Subscriber exceptions are caught inside the delegate and
                        // BeginInvoke exceptions by the outer catch, so neither changes the
                        // SUCCEED result.
                        IAsyncResult iResult = invokeControl.BeginInvoke(mi = delegate
                        {
                            try
                            {
                                // 簡単にはDllなのでイベントは使われないかも知れないが
                                //読み込み用のスレッドからこれをいれた
                                AuthorIDChangeNotify(this, e);
                            }
                            catch (Exception)
                            {
                                // 相手がやらかしてたら無視する
                            }
                        });
                        // 2秒は待つ。(UIスレッド上ではハンドラは戻った後にしか動かないので待たない)
                        if (invokeControl.InvokeRequired)
                        {
                            // The wait's outcome is not checked. A handler that takes longer than
                            // 2000 ms is still pending when this method returns SUCCEED.
                            iResult.AsyncWaitHandle.WaitOne(2000,false);
                        }
                    }catch(Exception){
                        // デリゲートがなかったら無視する
                    }
                }
            }
			return res;
		}
		#endregion

		#region ボリューム操作

		/// <summary>
		/// サポートフォーマット情報取得
		/// </summary>
		public ResultCode GetSupportFormat(out SupportStorageFormat format)
		{
			// 引数の初期化
			format = 0;

			// NGチェック
			if( storageOperationInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			// Each bit of SupportFormat maps to one flag: bit 0 MP3, bit 1 WMA, bit 2 AAC, bit 3
			// RealG2. For example, 0x5 yields MP3 | AAC. Higher bits are ignored, and the property
			// is read afresh for each test.
			if((storageOperationInterface.SupportFormat & 0x00000001) == 1)
				format |= SupportStorageFormat.MP3;
			if((storageOperationInterface.SupportFormat & 0x00000002) == 2)
				format |= SupportStorageFormat.WMA;
			if((storageOperationInterface.SupportFormat & 0x00000004) == 4)
				format |= SupportStorageFormat.AAC;
			if((storageOperationInterface.SupportFormat & 0x00000008) == 8)
				format |= SupportStorageFormat.RealG2;

			return ResultCode.DVDM_ERROR_SUCCEED;
		}

		/// <summary>
		/// ボリューム数取得
		/// </summary>
		public ResultCode GetVolumeNum(out UInt32 volumeNum)
		{
			// 引数の初期化
			volumeNum = 0;

			// NGチェック
			if( storageOperationInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			
			volumeNum = storageOperationInterface.NumOfMaxVolume;

			return ResultCode.DVDM_ERROR_SUCCEED;
		}

		/// <summary>
		/// アクティブボリュームのインデックス取得
		/// </summary>
		public ResultCode GetActiveVolumeIndex(out int activeIndex)
		{
			// 引数の初期化
			activeIndex = -1; // 0-4に対して-1

			// NGチェック
			if( odiDev == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			if( odiDev.systemInfo == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			if(
				odiDev.systemInfo.system3Info == null &&
				odiDev.systemInfo.classicSystemInfo == null
			)
			{
				return ResultCode.DVDM_ERROR_IO;
			}

			ResultCode res;
			MediaSetting setting;
			// system3Info is used whenever it exists. The classic object is consulted only when
			// system3Info is null.
			if(odiDev.systemInfo.system3Info != null)
			{
				res = odiDev.systemInfo.system3Info.GetActiveMedia(out setting);
			}else{ // この前のチェックで持っていることは確認済み
				res = odiDev.systemInfo.classicSystemInfo.GetActiveMedia(out setting);
			}
			if( res != ResultCode.DVDM_ERROR_SUCCEED)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			if(setting == MediaSetting.UnSupport)
			{
				return ResultCode.DVDM_ERROR_IO;
			}

			// アクティブメディアがスロット数より新しければ不正
			UInt32 slot = 0;
			res = GetVolumeNum(out slot);
			if( res != ResultCode.DVDM_ERROR_SUCCEED)
			{
				return ResultCode.DVDM_ERROR_FAIL;
			}
			// 「MediaSettingの内容=スロット数」ならスロットと対応が取れているので「<=」でOK
			if(slot <= (UInt32)setting )
			{
				return ResultCode.DVDM_ERROR_FAIL;
			}

			// res is SUCCEED whenever this point is reached, so the index is assigned.
			if( res == ResultCode.DVDM_ERROR_SUCCEED)
			{
				// スロット番号(0始まり)
				activeIndex = (int)setting;
			}

			return res;
		}
		
		
		/// <summary>
		/// アクティブボリュームインデックス設定
		/// </summary>
		public ResultCode SetActiveVolumeIndex(int activeIndex)
		{
			// NGチェック
			if (odiDev == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			if (odiDev.systemInfo == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			// Unlike the getter, this path accepts only system3Info. A device with just
			// classicSystemInfo gets IO.
			if (odiDev.systemInfo.system3Info == null )
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			ResultCode res;

            // アクティブメディアがスロット数より新しければ不正
            UInt32 slot = 0;
            // The slot count is read before the argument is checked, so a failed read returns FAIL
            // even for a negative index.
            res = GetVolumeNum(out slot);
            if (res != ResultCode.DVDM_ERROR_SUCCEED)
            {
                return ResultCode.DVDM_ERROR_FAIL;
            }
			// Negative values are rejected here, before the UInt32 cast below would wrap them.
			// With three slots, indexes 0 to 2 pass and 3 returns INVALID_ARGUMENT.
			if(activeIndex<0)
			{	
				return ResultCode.DVDM_ERROR_INVALID_ARGUMENT;
			}
			// スロット数と引数が対応が取れているので「<=」でOK
			if(slot <= (UInt32)activeIndex)
			{
				return ResultCode.DVDM_ERROR_INVALID_ARGUMENT;
			}

			// The index is cast straight to MediaSetting, the reverse of the (int)setting
			// conversion in GetActiveVolumeIndex.
			MediaSetting setting = (MediaSetting)activeIndex;
			res = odiDev.systemInfo.system3Info.SetActiveMedia(setting);

			return res;
		}
		

		/// <summary>
		/// ボリューム名取得
		/// </summary>
		public ResultCode GetVolumeName(out string[] name)
		{
			// 引数の初期化
			name = null;

			// NGチェック
			if(    storageOperationInterface == null
				|| storageOperationInterface.NumOfMaxVolume == 0
			)
			{
				return ResultCode.DVDM_ERROR_IO;
			}

			// 途中で例外が発生した場合は、取得できた分を返してエラー終了する。
			Boolean volumeError = false;

			// 名前はでてくるだけ取る
			List<string> nameList = new List<string>();
			// Names read before an exception are kept. With three volumes and a failure on the
			// third, name holds two entries and the result is GENERAL.
			try
			{
				// アイテム数(0スタート)
				UInt32 max = storageOperationInterface.NumOfMaxVolume;
				for(UInt32 i =0; i < max; i++)
				{
					string volumeName = storageOperationInterface.get_LogicalVolume(i);
					nameList.Add(volumeName);
				}
			}catch(Exception)
			{
				volumeError = true;
			}
			name = nameList.ToArray();

			if( volumeError)
			{
				return ResultCode.DVDM_ERROR_GENERAL;
			}
			return ResultCode.DVDM_ERROR_SUCCEED;
		}
		#endregion

		#region フォルダ名操作

		/// <summary>
		/// フォルダ名取得
		/// </summary>
		public ResultCode GetFolderName(DeviceVoiceFolderNo folderNo, out string name )
		{
			return GetFolderName( folderNo, 0, out name );
		}


		/// <summary>
		/// フォルダ名取得（ボリューム番号付き）
		/// </summary>
		public ResultCode GetFolderName(DeviceVoiceFolderNo folderNo, Byte volumeNo, out string name )
		{
			// 引数の初期化
			name = "";

			// NGチェック
			if( dvrInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			// フォルダ数はenumの最大値で
			if( (int)folderNo < (int)DeviceVoiceFolderNo.ALNUM_FOLDER_NO
			 || (int)folderNo > (int)DeviceVoiceFolderNo.FOLDER_G_NO
			)
			{
				return ResultCode.DVDM_ERROR_INVALID_ARGUMENT;
			}

			// ODIがあったら所持フォルダ数を検査
			if( odiDev != null )
			{
				ResultCode res;

				// sys3、所持フォルダ検査
				if(odiDev.systemInfo != null && odiDev.systemInfo.system3Info != null)
				{
					FolderPropertyList folder = null;
					res = odiDev.systemInfo.system3Info.GetFolderPropertyList(out folder);
					if( res == ResultCode.DVDM_ERROR_SUCCEED)
					{
						if( folder.numOfEntry < (UInt16)folderNo)
						{
							return ResultCode.DVDM_ERROR_INVALID_ARGUMENT;
						}
					}
				}


				// 仕向地オプションの情報をもらう
				if( odiDev.dealerOptionInfo != null)
				{
					FunctionCustomizeInfo funcInfo = null;
					res = odiDev.dealerOptionInfo.GetFunctionCustomizeInfo(out funcInfo);
					if(res == ResultCode.DVDM_ERROR_SUCCEED)
					{
						if( funcInfo.maxVoiceFolder < (Byte)folderNo )
						{
							return ResultCode.DVDM_ERROR_INVALID_ARGUMENT;
						}
					}
				}
			}


			// sys2、所持フォルダ検査（強引モード）
			// カスタマイズでフォルダ名毎返されないが、機種で差がある。(ODIのDealerInfoは返す)
			if( parentDeviceClass.GetProductID() == DM10_20_30ProductID)
			{
				// 初めからいません。
				if( (int)folderNo >= (int)DeviceVoiceFolderNo.ALNUM_FOLDER_NO + 5)
				{
					return ResultCode.DVDM_ERROR_INVALID_ARGUMENT;
				}
			}
        
			try{
				// A COM exception, or a result that is null or empty once trailing null characters
				// are removed, returns GENERAL. SUCCEED therefore always comes with a non-empty
				// name.
				name = dvrInterface.get_FolderNameEx(volumeNo, ((Byte)folderNo));
				if(name == null)
				{
					name = "";
				}
				name = name.TrimEnd('\0'); // ヌルターミネート（ファームウェアは空白も認めない）
			}catch(Exception){ // 文字列挿入位置未定義エラー（ファームにバグor文字無し）
				return ResultCode.DVDM_ERROR_GENERAL;
			}
			if( name == "")
			{
				return ResultCode.DVDM_ERROR_GENERAL;
			}
			return ResultCode.DVDM_ERROR_SUCCEED;
		}
		
		/// <summary>
		/// フォルダ名設定
		/// （アクティブボリュームに対して）
		/// </summary>
		public ResultCode SetFolderName(DeviceVoiceFolderNo folderNo, string name)
		{
			//引数チェック
			if( name == null)
			{
				return ResultCode.DVDM_ERROR_INVALID_ARGUMENT_NULL;
			}

			// NGチェック
			if( dvrInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			// フォルダ数はenumの最大値で
			if( (int)folderNo < (int)DeviceVoiceFolderNo.ALNUM_FOLDER_NO
			 || (int)folderNo > (int)DeviceVoiceFolderNo.FOLDER_G_NO
			)
			{
				return ResultCode.DVDM_ERROR_INVALID_ARG_FOLDER_NO_NOT_SUPPORT_DEVICE;
			}

			// Null characters are stripped from both ends first, so the length limits apply to the
			// remaining text and a name made only of nulls is rejected.
			String trimmedName = name.Trim('\0');

			if( trimmedName == "")
			{
				return ResultCode.DVDM_ERROR_INVALID_ARGUMENT;
			}

			// 長さチェック(最大設定値はヌルターミネータを含むので、それ未満であること）
			if( odiDev != null)
			{
				if(odiDev.systemInfo != null && odiDev.systemInfo.system3Info != null)
				{
					if( trimmedName.Length >= ODI_V3_FOLDER_NAME_LEN){
						return ResultCode.DVDM_ERROR_INVALID_ARG_FOLDER_NAME_LENGTH;
					}
				}else{
					if( trimmedName.Length >= ODI_FOLDER_NAME_LEN){
						return ResultCode.DVDM_ERROR_INVALID_ARG_FOLDER_NAME_LENGTH;
					}
				}
			}else{
				if( trimmedName.Length >= DVR_FOLDER_NAME_LEN){
					return ResultCode.DVDM_ERROR_INVALID_ARG_FOLDER_NAME_LENGTH;
				}
			}

            // This path takes no volume number and skips the product and folder-count checks that
            // GetFolderName applies. Only the enum range check above limits folderNo.
            try
            {
                // フォルダ名設定
                dvrInterface.set_FolderName( (Byte)folderNo, trimmedName);
            }
            catch (Exception)
            { // ストレージ要因のエラーもこちらになりそうなので、
                return ResultCode.DVDM_ERROR_GENERAL;
            }

			return ResultCode.DVDM_ERROR_SUCCEED;
		}

		#endregion
		#region 日時操作
		/// <summary>
		/// 日時時刻を登録
		/// PCの時刻で
		/// </summary>
		public ResultCode SetDate( DateTime pcDateTime )
		{
			// NGチェック
			if( dvrInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}

			// The DateTime is passed to the device as given. Any COM exception is reported as
			// FAIL.
			try{
				dvrInterface.DateAndTime =  pcDateTime;
			}catch(Exception)
			{
				return ResultCode.DVDM_ERROR_FAIL;
			}

			return ResultCode.DVDM_ERROR_SUCCEED;
		}

		#endregion

		#region ジョブナンバー操作
		/// <summary>
		/// ジョブ番号取得
		/// ※CH-Rは無い。
		/// </summary>
		public ResultCode GetJobNumber(out UInt32 jobNumber)
		{
			// 初期化
			jobNumber = 0xFFFFFFFF;

			// NGチェック
			if( dvrInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			// A missing DVR interface is IO, but a device without ODI or system3 data is
			// NOT_SUPPORTED. On these returns jobNumber stays 0xFFFFFFFF.
			if( odiDev == null)
			{
				return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
			}
			if( odiDev.systemInfo == null)
			{
				return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
			}
			if( odiDev.systemInfo.system3Info == null)
			{
				return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
			}
        
			// This read has no try, so a COM exception propagates to the caller.
			jobNumber = dvrInterface.JobNumber;

			return ResultCode.DVDM_ERROR_SUCCEED;
		}
		/// <summary>
		/// ジョブ番号設定
		/// ※CH-Rは無い。
		/// </summary>
		public ResultCode SetJobNumber(UInt32 jobNumber)
		{
			// NGチェック
			if( dvrInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			if( odiDev == null)
			{
				return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
			}
			if( odiDev.systemInfo == null)
			{
				return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
			}
			if( odiDev.systemInfo.system3Info == null)
			{
				return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
			}
        
			try
			{
				dvrInterface.JobNumber = jobNumber;
			}catch(Exception){
				return ResultCode.DVDM_ERROR_FAIL;
			}

			return ResultCode.DVDM_ERROR_SUCCEED;
		}
		#endregion

		#region ダウンロードプログレス操作

		private delegate ResultCode SetDownloadProgressDelegate( Byte progress );
		/// <summary>
		/// ダウンロードプログレス設定
		/// ※CH-Rは無い。
		/// </summary>
		public ResultCode SetDownloadProgress(Byte progress)
		{
			// From another thread, the method re-enters itself through the synchronous Invoke on
			// the control's thread and returns that call's result. There InvokeRequired is false,
			// so the recursion stops after one step. Without a created control, the write runs on
			// the caller's thread.
			if (invokeControl != null
				&& invokeControl.Created && invokeControl.InvokeRequired)
			{
				return (ResultCode)invokeControl.Invoke(new SetDownloadProgressDelegate(this.SetDownloadProgress),
						new object[] {progress} );
			}
			// NGチェック
			if (dvrInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			if (odiDev == null)
			{
				return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
			}
			if (odiDev.systemInfo == null)
			{
				return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
			}
			if (odiDev.systemInfo.system3Info == null)
			{
				return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
			}
			// 引数のチェックはCOM任せ

			try
			{
				dvrInterface.DownloadProgress = progress;
			}
			catch (Exception)
			{
				return ResultCode.DVDM_ERROR_FAIL;
			}

			return ResultCode.DVDM_ERROR_SUCCEED;
		}


		#endregion

		#region 情報構造体操作
		/// <summary>
		/// ストレージ設定情報取得
		/// </summary>
		public ResultCode GetStorageOperation( out StorageOperation storageOpeInfo )
		{
			// 初期化
			storageOpeInfo = null;

			// NGチェック
			if( storageOperationInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}

			// インスタンス生成
			storageOpeInfo = new StorageOperation();

			// エラー状態
			Boolean anyError = false;

			ResultCode res;

			// ボリューム数取得
			UInt32 volume = 0;
			res = GetVolumeNum(out volume);
			if( res == ResultCode.DVDM_ERROR_SUCCEED)
			{
				storageOpeInfo.maxVolume = volume;
			}else{
				storageOpeInfo.maxVolume = 0;
				anyError = true;
			}

			// ボリューム名リスト取得
			string[] volumeNameList = null;
			res = GetVolumeName(out volumeNameList);
			if( res == ResultCode.DVDM_ERROR_SUCCEED)
			{
				storageOpeInfo.volumeNameList = volumeNameList;
			}else{
				storageOpeInfo.volumeNameList = null;
				anyError = true;
			}
			// Both properties are copied raw without a try. Only the volume count and names affect
			// the result code.
			storageOpeInfo.supportFormat = storageOperationInterface.SupportFormat;
			storageOpeInfo.cardStat = storageOperationInterface.CardStatus;

			if( anyError)
			{
				return ResultCode.DVDM_ERROR_GENERAL;
			}

			return ResultCode.DVDM_ERROR_SUCCEED;
		}
		/// <summary>
		/// DVR設定情報取得
		/// </summary>
		public ResultCode GetDVRConfiguration( out DVRConfiguration dvrConfInfo )
		{
			// 初期化
			dvrConfInfo = null;

			// NGチェック
			if( dvrInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}

			// インスタンス生成
			dvrConfInfo = new DVRConfiguration();


			// エラー状態
			Boolean anyError = false;

			ResultCode res;

			// オーサーID取得
			string authorID;
			res = GetAuthorID(out authorID);
			if( res == ResultCode.DVDM_ERROR_SUCCEED)
			{
				dvrConfInfo.userID = authorID;
			}else{
				dvrConfInfo.userID = "";
				anyError = true;
			}
			
			// シリアルIDの取得
			dvrConfInfo.serialID = dvrInterface.SerialID;

			// フォルダ名リスト取得
			List<string> tempList = new List<string>();
			// 一つでも足りないとデータが一つ繰り上がったりして収拾が着かなくなるのでそれ対策
			Boolean first_loop = true; 
			// Folders 1 to 7 are read in order. Leading successes are appended. After the first
			// failure, each later success pads earlier positions with empty strings and marks
			// GENERAL. Example: 1 and 2 succeed, 3 and 4 fail, 5 succeeds, 6 and 7 fail gives [n1,
			// n2, "", "", n5] and GENERAL. If 1 to 4 succeed and 5 to 7 fail, four names come back
			// with SUCCEED.
			for(int i=1; i<=7; i++)
			{
				string name = "";
				res = GetFolderName( (DeviceVoiceFolderNo)i,out name );
				if( first_loop)
				{
					if( res == ResultCode.DVDM_ERROR_SUCCEED)
					{
						tempList.Add( name );
					}else{
						first_loop = false; // 未来永劫戻らない
					}
				}else{
					if( res == ResultCode.DVDM_ERROR_SUCCEED)
					{
						while( tempList.Count < i - 1) tempList.Add( "" ); // 読めなかったフォルダの位置を空で埋める
						tempList.Add( name );
						anyError = true;
					}
				}
			}
			dvrConfInfo.folderNameList = tempList.ToArray();

			// Preset so the field holds 0xFFFFFFFF without system3Info. GetJobNumber's result is
			// not checked, and its own early returns also leave 0xFFFFFFFF.
			dvrConfInfo.jobNumber = 0xFFFFFFFF;
			// sys3ODIなど無しの物はだめで、その場合は0xFFFFFFFFのまま
			if( odiDev != null
			 && odiDev.systemInfo != null
			 && odiDev.systemInfo.system3Info != null)
			{
				// ジョブ番号取得
				res = GetJobNumber( out dvrConfInfo.jobNumber );
			}

			if( anyError)
			{
				return ResultCode.DVDM_ERROR_GENERAL;
			}

			return ResultCode.DVDM_ERROR_SUCCEED;
		}



		public ResultCode SetDVRConfiguration(DVRConfiguration dvrConfInfo)
		{
			// 引数チェック
			if( dvrConfInfo == null)
			{
				return ResultCode.DVDM_ERROR_INVALID_ARGUMENT_NULL;
			}

			// NGチェック
			if( dvrInterface == null)
			{
				return ResultCode.DVDM_ERROR_IO;
			}
			// エラー状態
			Boolean anyError = false;

			ResultCode res;

			// オーサーID設定
			res = SetAuthorID(dvrConfInfo.userID,true);
			if( res != ResultCode.DVDM_ERROR_SUCCEED)
			{
				anyError = true;
			}

			// フォルダ名リスト設定
			string name;
			// folderNameList must not be null. Element j goes to folder j+1, stopping at folder 7
			// or the end of the list, so a three-entry list writes folders 1 to 3 only.
			for(int i=1, j=0; i<=7 && j< dvrConfInfo.folderNameList.Length; i++, j++)
			{
				name = dvrConfInfo.folderNameList[j];
				res = SetFolderName( (DeviceVoiceFolderNo)i, name);
				if( res != ResultCode.DVDM_ERROR_SUCCEED)
				{
					anyError = true;
				}
			}

			// 日時時刻を登録
			res = SetDate( dvrConfInfo.dateAndTime);
			if( res != ResultCode.DVDM_ERROR_SUCCEED)
			{
				anyError = true;
			}

			// Job number and download progress are written only when system3Info exists. Otherwise
			// they are skipped without counting as an error.
			if( odiDev != null
			 && odiDev.systemInfo != null
			 && odiDev.systemInfo.system3Info != null)
			{
				// ジョブ番号設定
				res = SetJobNumber( dvrConfInfo.jobNumber );
				if( res != ResultCode.DVDM_ERROR_SUCCEED)
				{
					anyError = true;
				}
				// ダウンロードプログレス設定
				res = SetDownloadProgress( dvrConfInfo.downloadProgress  );
				if( res != ResultCode.DVDM_ERROR_SUCCEED)
				{
					anyError = true;
				}
			}

			if(anyError)
			{
				return ResultCode.DVDM_ERROR_PARTIALLY_COMPLEATED;
			}
			return ResultCode.DVDM_ERROR_SUCCEED;
		}

		#endregion
        #endregion




		internal void Dispose()
		{
            MethodInvoker mi = null;

            LogDebug(CLASS_NAME, "Dispose", "[000] Start");
			// A null dvrInterface, whether never supplied or already cleared by DisposeHelper,
			// ends the call at once, so repeated calls do nothing. Off the control's thread,
			// DisposeHelper runs through the synchronous Invoke, so the releases happen on the
			// thread that created the control. Errors there are logged, not thrown.
			lock(lockDispose)
			{
				if(dvrInterface == null) // 初期化しない限り入り口でいらない
				{
					LogDebug(CLASS_NAME, "Dispose", "インターフェイスなし");
					LogDebug(CLASS_NAME, "Dispose", "[999] End");
					return;
				}
				if(invokeControl != null && invokeControl.InvokeRequired)
                {
                    LogDebug(CLASS_NAME, "Dispose", "[001] DisposeHelper(Invoke)");
                    try
                    {
                        invokeControl.Invoke(mi =  delegate
                        {
                            try
                            {
                                DisposeHelper();
                            }
                            catch (Exception E2)
                            {
                                LogError(CLASS_NAME, "Dispose", "delegateに失敗\r\n" + E2.Message);
                            }
                        });
                    }
                    catch (Exception E)
                    {
                        LogError(CLASS_NAME, "Dispose", "Invokeに失敗\r\n" + E.Message);
                    }
                }
                else
                {
                    LogDebug(CLASS_NAME, "Dispose", "[001] DisposeHelper");
                    DisposeHelper();
                }
                
			} //lock(lockDispose)
            LogDebug(CLASS_NAME, "Dispose", "[999] End");
		}
		internal void DisposeHelper()
		{
			LogDebug(CLASS_NAME, "DisposeHelper", "[000] Start");
			// Each COM reference is set to null even when its release throws, so later calls see
			// no interface. odiDevClass is disposed and cleared the same way. Disposing the
			// control is queued last and only runs once that thread processes it, after this
			// method when called on that thread.
			lock(lockDispose2)
			{
				LogDebug(CLASS_NAME, "DisposeHelper", "[001] storageOperationInterface");
				if(this.storageOperationInterface != null){
					try{
                        Marshal.ReleaseComObject(this.storageOperationInterface);
					}catch(Exception E){
						System.Diagnostics.Trace.WriteLine("ERR : Release Storage");
						LogError(CLASS_NAME, "DisposeHelper", "[001] storageOperationInterface\r\n" + E.Message);
					}
					this.storageOperationInterface = null;
				}
                LogDebug(CLASS_NAME, "DisposeHelper", "[002] dvrInterface");
                if (this.dvrInterface != null)
                {
                    try
                    {
                        Marshal.ReleaseComObject(this.dvrInterface);
                    }
                    catch (Exception E)
                    {
                        System.Diagnostics.Trace.WriteLine("ERR : Release DVR");
                        LogError(CLASS_NAME, "DisposeHelper", "[002] dvrInterface\r\n" + E.Message);
                    }
                    this.dvrInterface = null;
                }
                LogDebug(CLASS_NAME, "DisposeHelper", "[003] odiDevClass");
				if(this.odiDevClass != null)
				{
					this.odiDevClass.Dispose();
					this.odiDevClass = null;
				}
				// The hidden control is disposed on the thread that created it.
				invokeControl.BeginInvoke(new MethodInvoker(invokeControl.Dispose));
			} //lock(lockDispose2)
			LogDebug(CLASS_NAME, "DisposeHelper", "[999] End");
		}
		#region ロギング関連
		/// <summary>
		/// Writes each message to both the TSP and INTERNAL file loggers. Exceptions from writing
		/// are swallowed, while the GetFileLogger calls sit outside the try.
		/// </summary>
		private void LogInfo(string className, string funcName, string message)
		{
			IDssLog tspLog = LogManager.GetFileLogger(ComponentType.TSP);
			IDssLog sdkLog = LogManager.GetFileLogger(ComponentType.INTERNAL);
			try
			{
				tspLog.Info( className, funcName, message);
				sdkLog.Info( className, funcName, message);
			}catch{
			}
		}
		/// <summary>
		/// Uses the same two-logger pattern as LogInfo at Error level. Dispose and DisposeHelper
		/// use it to report failed releases.
		/// </summary>
		private void LogError(string className, string funcName, string message)
		{
			IDssLog tspLog = LogManager.GetFileLogger(ComponentType.TSP);
			IDssLog sdkLog = LogManager.GetFileLogger(ComponentType.INTERNAL);
			try
			{
				tspLog.Error( className, funcName, message);
				sdkLog.Error( className, funcName, message);
			}catch{
			}
		}
		/// <summary>
		/// Uses the same two-logger pattern at Debug level, for the step markers in the disposal
		/// path.
		/// </summary>
		private void LogDebug(string className, string funcName, string message)
		{
			IDssLog tspLog = LogManager.GetFileLogger(ComponentType.TSP);
			IDssLog sdkLog = LogManager.GetFileLogger(ComponentType.INTERNAL);
			try
			{
				tspLog.Debug( className, funcName, message);
				sdkLog.Debug( className, funcName, message);
			}catch{
			}
		}
		#endregion


	}

}
