/*
 * Plain data holder with public fields maxVolume, volumeNameList, supportFormat and cardStat; the
 * constructor sets nothing.
 */
namespace DSS.DeviceOperation
{
    public class StorageOperation
    {
        public uint maxVolume;
        public string[] volumeNameList;
        public uint supportFormat;
        public uint cardStat;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StorageOperation()
        {
        }
    }
}
