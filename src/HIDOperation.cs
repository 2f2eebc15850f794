namespace DSS.DeviceOperation
{
    /// <summary>
    /// HIDオペレーション(構造体)
    /// </summary>
    public class HIDOperation
    {
        /// <summary>
        /// ボタンの種類
        /// </summary>
        public ButtonType buttonType;
    }
}
