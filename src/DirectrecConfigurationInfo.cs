namespace DSS.DeviceOperation
{
    /// <summary>
    /// Directrec設定情報
    /// </summary>
    public class DirectrecConfigurationInfo
    {
        /// <summary>　主記者ID </summary>
        public string userID = "";
        /// <summary>　ビープ音のオン/オフ状態 </summary>
        public bool beepSound;
        /// <summary>　キー音のオン/オフ状態 </summary>
        public bool buttonClick;
        /// <summary>　ボタン機能ID </summary>
        public CustomButtonID[] functionList;

    }
}
