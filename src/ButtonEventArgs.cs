/*
 * Carries a device button notification to event handlers: which button it was and what kind of
 * button event occurred, both set in the constructor.
 */
using System;
using DSS;

namespace DSS.DeviceOperation{

	/// <summary>
	/// デバイスボタンイベントを引数とするクラス
	/// </summary>
	public class ButtonEventArgs : EventArgs
	{
		#region Private Member Variables

		private ButtonNotifyButtonKind eventButtonKind; 
		private ButtonNotifyEventKind buttonEventKind;

		#endregion

		/// <summary>
		/// ボタン変更イベント初期化コンストラクタ
		/// </summary>
		/// <param name="button">ボタンの種類</param>
		/// <param name="eventKind">ボタンイベントの種類</param>
		public ButtonEventArgs( ButtonNotifyButtonKind button, ButtonNotifyEventKind eventKind )
		{
			eventButtonKind = button; 
			buttonEventKind = eventKind;
		}

		/// <summary>
		/// ユーザボタンの種類を返します。
		/// </summary>
		public ButtonNotifyButtonKind eventButton 
		{
			get
			{
				return eventButtonKind;
			}

			// Only the button kind has a setter, so it can be reassigned after construction, while
			// buttonEvent stays as constructed.
			set
			{
				eventButtonKind = value;
			}
		}

		/// <summary>
		/// ユーザボタンイベントの種類を返します。
		/// </summary>
		public ButtonNotifyEventKind buttonEvent 
		{
			get
			{
				return buttonEventKind;
			}
		}

	}
}
