/*
 * Wraps up to five dealer-option table objects handed in by the caller and turns two of them into
 * plain data objects. Each getter first checks its table for null, then copies fields inside a
 * try, and publishes the result only after every read has succeeded. GetCustomizeButtonInfo
 * reports failure only through a null info and a trace line, while GetFunctionCustomizeInfo
 * returns a result code. Dispose releases every non-null table and nulls the fields, so later
 * getter calls behave as if the tables were never given.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using olydvmgr;

namespace DSS.DeviceOperation
{
    /// <summary>
    /// 仕向地オプション(Dealer Option)情報クラス
    /// Built from the recorder's dealer-option tables, any of which may be missing (null).
    /// </summary>
    public class DealerOption
    {
        /// <summary>
        /// Each of these may be null; the getters below check before any use, and Dispose skips
        /// null ones.
        /// </summary>
        private COLDMFunctionCustomizeInfo functionCustomizeInterface;
        private COLDMCustomizeButtonInfo customizeButtonInterface;
        private COLDMFootPedalOperation footPedalOperationInterface;
        private COLDMOptionItemNameTable optionItemNameTableInterface;
        private COLDMGreetingMessageTable greetingMessageTableInterface;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DealerOption(COLDMFunctionCustomizeInfo functionCustomize, COLDMCustomizeButtonInfo customizeButton,
                            COLDMFootPedalOperation footPedalOperation, COLDMOptionItemNameTable optionItemNameTable,
                            COLDMGreetingMessageTable greetingMessageTable)
        {
            // References are stored as given, without copying or null checks; Dispose later calls
            // ReleaseComObject on these same objects, so this instance takes over their release.
            functionCustomizeInterface = functionCustomize;
            customizeButtonInterface = customizeButton;
            footPedalOperationInterface = footPedalOperation;
            optionItemNameTableInterface = optionItemNameTable;
            greetingMessageTableInterface = greetingMessageTable;
        }

        /// <summary>
        /// カスタマイズボタン情報を取得する
        /// </summary>
        /// <param name="info">ボタン情報(テーブルを持たない、または読めない場合はnull)</param>
        public void GetCustomizeButtonInfo(out CustomizeButtonInfo info)
        {
            // Cleared first, so the missing-table return and the catch both leave info null.
            info = null;
            if (customizeButtonInterface == null)
            {
                return;
            }
            try
            {
                // All three arrays are sized by this one count. With 3 buttons, indices 0, 1 and 2
                // are filled in each; with 0 the arrays are empty but info is still returned.
                ushort count = customizeButtonInterface.NumOfButton;
                CustomizeButtonInfo buttonInfo = new CustomizeButtonInfo();
                buttonInfo.numOfEnableButton = customizeButtonInterface.NumOfEnableButton;
                buttonInfo.buttonIDList = new ButtonID[count];
                buttonInfo.mainWindowButtonList = new FunctionID[count];
                buttonInfo.directRecordingWindowButtonList = new FunctionID[count];
                for (ushort i = 0; i < count; i++)
                {
                    // Raw values are cast to the enums without range checks, so a value with no
                    // named member passes through.
                    buttonInfo.buttonIDList[i] = (ButtonID)customizeButtonInterface.get_ButtonID(i);
                    buttonInfo.mainWindowButtonList[i] = (FunctionID)customizeButtonInterface.get_MainWindowFunction(i);
                    buttonInfo.directRecordingWindowButtonList[i] = (FunctionID)customizeButtonInterface.get_DirectRecordingWindowFunction(i);
                }
                // Set only after the loop, so an exception part-way through never exposes
                // half-filled arrays.
                info = buttonInfo;
            }
            catch (Exception)
            {
                Trace.WriteLine("ERR : Read Customize Button Info");
            }
        }

        /// <summary>
        /// 機能カスタマイズ情報を取得する
        /// </summary>
        /// <param name="info">機能カスタマイズ情報(取得できない場合はnull)</param>
        /// <returns>DVDM_ERROR_SUCCEED, DVDM_ERROR_NOT_SUPPORTED without the table, DVDM_ERROR_IO when it cannot be read</returns>
        public ResultCode GetFunctionCustomizeInfo(out FunctionCustomizeInfo info)
        {
            info = null;
            if (functionCustomizeInterface == null)
            {
                // Also returned after Dispose, since the field is then null.
                return ResultCode.DVDM_ERROR_NOT_SUPPORTED;
            }
            try
            {
                FunctionCustomizeInfo customizeInfo = new FunctionCustomizeInfo();
                customizeInfo.maxVoiceFolder = functionCustomizeInterface.MaxVoiceFolder;
                info = customizeInfo;
            }
            catch (Exception)
            {
                // info stays null here because it is assigned only after MaxVoiceFolder was read.
                return ResultCode.DVDM_ERROR_IO;
            }
            return ResultCode.DVDM_ERROR_SUCCEED;
        }

        /// <summary>
        /// リソースの破棄
        /// </summary>
        internal void Dispose()
        {
            object[] tables = { functionCustomizeInterface, customizeButtonInterface, footPedalOperationInterface,
                                optionItemNameTableInterface, greetingMessageTableInterface };
            foreach (object table in tables)
            {
                if (table == null)
                {
                    continue;
                }
                // Each release has its own try, so one failing table does not stop the rest from
                // being released.
                try
                {
                    Marshal.ReleaseComObject(table);
                }
                catch (Exception)
                {
                    Trace.WriteLine("ERR : Release Dealer Option");
                }
            }
            // Nulling the fields makes a second Dispose skip every table and turns the getters
            // into their missing-table results.
            functionCustomizeInterface = null;
            customizeButtonInterface = null;
            footPedalOperationInterface = null;
            optionItemNameTableInterface = null;
            greetingMessageTableInterface = null;
        }
    }
}
