/*
 * Holds raw icon bytes, size and count fields, and an array of Icon objects. Clone copies both
 * arrays, so either copy can reassign entries, but the Icon objects themselves stay shared, so
 * disposing one affects both copies.
 */
using System;
using System.Drawing;

namespace DSS.DeviceOperation
{
    public class RecordIconData : ICloneable
    {
        public uint version;
        public ushort iconDataSize;
        public byte[] iconData;
        public ushort iconEntryCount;
        public Icon[] iconList;	// Listing the icon information

        public object Clone()
        {
            RecordIconData ret = (RecordIconData)this.MemberwiseClone();
            if (this.iconData != null)
            {
                ret.iconData = (byte[])this.iconData.Clone();
            }
            if (this.iconList != null)
            {
                ret.iconList = (Icon[])this.iconList.Clone();
            }
            return ret;
        }
    }
}
