namespace DSS.DeviceOperation{
	/// <summary>
	/// デバイスステータス構造体
	/// </summary>
	public class DeviceInfo
	{
		/// <summary>
		/// ベンダーID
		/// </summary>
		public uint	venderID;
		
		/// <summary>
		/// プロダクトＩＤ
		/// </summary>
		public uint	productID;
		
		/// <summary>
		/// デバイスバージョン
		/// </summary>
		public uint	version;
		
		/// <summary>
		/// 製造者
		/// </summary>
		public string manufacture = "";
		
		/// <summary>
		/// 製品名
		/// </summary>
		public string product = "";
		
		/// <summary>
		/// シリアル番号
		/// </summary>
		public string serialNumber = "";		

		/// <summary>
		/// レジストシリアル番号
		/// </summary>
		public string adminSerialNumber = "";		

		/// <summary>
		/// デバイスステータス  
		/// </summary>
		public DeviceStatus	status;
		
		/// <summary>
		/// デバイスハンドル
		/// </summary>
		public uint deviceHandle;
	}
}
