namespace DSS.DeviceOperation
{
    /// <summary>
    /// ボタン機能ID
    /// </summary>
    public class CustomButtonID
    {
        /// <summary>　ボタンID </summary>
        public ButtonID buttonID;
        /// <summary>　利用機能ID </summary>
        public DirectrecFunctionID functionID;
    }
}
