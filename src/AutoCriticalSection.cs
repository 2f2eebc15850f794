/*
 * Guards device access for the span of a using block by holding a reference count on a device
 * object. Each constructor asks DeviceController.IncrementRef for a reference and keeps the object
 * only when the result is nonzero. Otherwise the instance stays disabled, and IsEnable reports
 * whether it holds anything. Dispose gives back exactly the references that were kept.
 * AutoCriticalSectionInvoke does the same with the single count behind IncrementRefInvoke and
 * DecrementRefInvoke.
 */
using System;
namespace DSS.DeviceOperation{
	/// <summary>
	/// usingブロック内で有効なロック構文
	/// </summary>
	public class AutoCriticalSection : IDisposable
	{
		private Device m_device = null;
		private StorageDevice m_storagedevice = null;
		private HIDDevice m_hiddevice = null;
		private AudioDevice m_audiodevice = null;
		private DeviceObjectKind m_objectkind = DeviceObjectKind.Unknown;
		/// <summary>
		/// このインスタンスが有効ならtrue
		/// </summary>
		/// <returns></returns>
		public bool IsEnable()
		{
			// A field is only set after a nonzero IncrementRef, and the kind-checking constructor
			// clears m_device again when the child fails, so any non-null field means a reference
			// is held.
			if( m_device != null || m_storagedevice != null || m_hiddevice != null || m_audiodevice != null )
				return true;
			return false;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="device">無効な場合、このインスタンスは無効状態になる</param>
		public AutoCriticalSection( Device device )
		{
			if( DeviceController.IncrementRef( device ) != 0 )
				m_device = device; 
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="device">親デバイスを含めるすべてのデバイスオブジェクトが有効かチェックして、すべて有効なら有効になる</param>
		/// <param name="objectkind">指定デバイスを含めチェックするデバイスオブジェクトの種類</param>
		/// 呼び出し元のスレッドが動作中に排他ロックするので、呼び出し元スレッドに処理を戻すと、スレッドへの通知やメソッド呼び出しによって、呼び出し先で"No Ref"になってしまう。
		/// (CreateAndAuthorで解放されたメディアをPostMessageToMainThreadで通知し、呼び出し元で終了を待ち合わせしている場合など)
		/// 排他ロック期間で呼び出し元に処理を戻してはいけない。DoEvents、SendMessageToMainThread、別のPostMessageToMainThreadなどを使わずに、動作完了すること。
		public AutoCriticalSection( Device device, DeviceObjectKind objectkind )
		{
			m_objectkind = objectkind;
			if( DeviceController.IncrementRef( device ) != 0 )
			{
				m_device = device; 
				// Only the Storage, Hid and Audio kinds can succeed here. Any other kind, such as
				// Unknown, skips the switch and falls through to releasing the parent, so the
				// instance ends up disabled.
				switch( objectkind )
				{
					case DeviceObjectKind.Storage:
                        if (DeviceController.IncrementRef(device.storageDev) != 0)
                        {
                            m_storagedevice = device.storageDev;
                            return;
                        }
						break;
					case DeviceObjectKind.Hid:
						if( DeviceController.IncrementRef( device.hidDev ) != 0 )
						{
							m_hiddevice = device.hidDev;
							return;
						}
						break;
					case DeviceObjectKind.Audio:
						if( DeviceController.IncrementRef( device.audioDev ) != 0 )
						{
							m_audiodevice = device.audioDev;
							return;
						}
						break;
				}
				// When the child reference fails, the parent reference taken above is given back
				// and m_device is nulled. A disabled instance therefore holds nothing, and Dispose
				// releases nothing.
				DeviceController.DecrementRef( device );
				m_device = null; 
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="storagedevice"></param>
		public AutoCriticalSection( StorageDevice storagedevice )
		{
			if( DeviceController.IncrementRef( storagedevice ) != 0 )
				m_storagedevice = storagedevice; 
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="hiddevice"></param>
		public AutoCriticalSection( HIDDevice hiddevice )
		{
			if( DeviceController.IncrementRef( hiddevice ) != 0 )
				m_hiddevice = hiddevice; 
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="audiodevice"></param>
		public AutoCriticalSection( AudioDevice audiodevice )
		{
			if( DeviceController.IncrementRef( audiodevice ) != 0 )
				m_audiodevice = audiodevice; 
		}

		/// <summary>
		/// 有効な場合、クリティカルセクションを解放する
		/// </summary>
        void IDisposable.Dispose()
		{
			// Children are released before the parent, the reverse of the order the two-argument
			// constructor acquires them in.
			if( m_storagedevice != null )
				DeviceController.DecrementRef( m_storagedevice );
			if( m_hiddevice != null )
				DeviceController.DecrementRef( m_hiddevice );
			if( m_audiodevice != null )
				DeviceController.DecrementRef( m_audiodevice );
			if( m_device != null )
				DeviceController.DecrementRef( m_device );
		}

	}
	/// <summary>
	/// usingブロック内で有効なロック構文
	/// メインスレッドからDLLメソッドを呼び出している時に排他ロックすればいいので、DeviceControllerにロックオブジェクトを追加しました。
	/// </summary>
	public class AutoCriticalSectionInvoke : IDisposable
	{
		private bool enable; 
		/// <summary>
		/// このインスタンスが有効ならtrue
		/// </summary>
		/// <returns></returns>
		public bool IsEnable()
		{
			return enable;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AutoCriticalSectionInvoke()
		{
			// A zero result means no reference was granted. The enable flag records this so that
			// Dispose calls DecrementRefInvoke only when IncrementRefInvoke succeeded.
			if (DeviceController.IncrementRefInvoke() == 0)
			{
				enable = false;
			}
			else
			{
				enable = true;
			}
		}


		/// <summary>
		/// 有効な場合、クリティカルセクションを解放する
		/// </summary>
		void IDisposable.Dispose()
		{
			// Only an enabled instance holds a reference to give back.
			if (enable)
				DeviceController.DecrementRefInvoke();
		}

	}
}
