using System;

namespace DSS.DeviceOperation{
	/// <summary>
	/// AuthorIDイベント引数クラス
	/// </summary>
	public class AuthorIDChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Stored as passed and may be null; nothing here checks it.
		/// </summary>
		private string changeAuthorID; 

		/// <summary>
		/// AuthorID変更イベント初期化コンストラクタ
		/// </summary>
		/// <param name="authorID">AuthorID</param>
		public AuthorIDChangeEventArgs( string authorID )
		{
			changeAuthorID = authorID; 
		}

		/// <summary>
		/// 保有してるAuthorIDを返します。
		/// </summary>
		public string authorID
		{
			get
			{
				return changeAuthorID;
			}
		}
	}
}
