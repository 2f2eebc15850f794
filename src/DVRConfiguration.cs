/*
 * Plain data holder with public fields for user and serial IDs, folder names, a timestamp, a job
 * number and download progress.
 */
using System;

namespace DSS.DeviceOperation
{
    public class DVRConfiguration
    {
        public string userID = "";
        public string serialID = "";
        public string[] folderNameList;
        public DateTime dateAndTime;
        public uint jobNumber;
        public byte downloadProgress;

    }
}
