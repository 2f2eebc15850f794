using System;

namespace DSS.DeviceOperation{
	/// <summary>
	/// デバイスアクティブメディア変更イベント引数クラス
	/// </summary>
	public class ActiveMediaChangeEventArgs : EventArgs
	{
		/// <summary>
		/// -1 and UnSupport mean "not given"; each constructor sets only the value it receives,
		/// leaving the other at its default.
		/// </summary>
		private int activeIndex = -1; 
		private MediaSetting activeMedia = MediaSetting.UnSupport; 

		/// <summary>
		/// 引数無しデフォルトコンストラクタ
		/// </summary>
		public ActiveMediaChangeEventArgs()
		{
		}
		/// <summary>
		/// アクティブメディア変更イベント引数初期化コンストラクタ
		/// </summary>
		/// <param name="index">アクティブメディアインデックス</param>
		public ActiveMediaChangeEventArgs( int index )
		{
			activeIndex = index;
		}

		/// <summary>
		/// アクティブメディア変更イベント引数初期化コンストラクタ
		/// </summary>
		/// <param name="media">アクティブメディア設定値</param>
		public ActiveMediaChangeEventArgs( MediaSetting media )
		{
			activeMedia = media; 
		}

		/// <summary>
		/// アクティブメディア変更イベント引数初期化コンストラクタ
		/// </summary>
		/// <param name="media">アクティブメディア設定値</param>
		/// <param name="index">アクティブメディアインデックス</param>
		public ActiveMediaChangeEventArgs( MediaSetting media, int index )
		{
			// Both values are set; use this overload when a handler reads both the index and the
			// setting.
			activeIndex = index;
			activeMedia = media; 
		}

		/// <summary>
		/// 保有しているアクティブメディアインデックスを返します。
		/// </summary>
		public int activeMediaIndex
		{
			get
			{
				return activeIndex;
			}
		}

		/// <summary>
		/// 保有しているアクティブメディア設定値を返します。
		/// </summary>
		public MediaSetting activeMediaSetting
		{
			get
			{
				return activeMedia;
			}
		}
	}
}
