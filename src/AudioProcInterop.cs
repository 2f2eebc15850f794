using System;
using System.Runtime.InteropServices;

namespace DSS.DeviceOperation
{
    /// <summary>
    /// Enumerator of the machine's microphone endpoints, returned by AudioProc.dll
    /// (<see cref="AudioProcWrapper.AP_GetInstance"/>) for this interface's GUID.
    /// The names are a snapshot taken when the enumerator was created.
    /// </summary>
    [ComImport, Guid("eb8db921-b2f1-4e64-bc15-1768ffdf2f72"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumMicrophoneDevice
    {
        /// <summary>Number of microphone endpoints in the snapshot.</summary>
        [PreserveSig]
        int GetCount();

        /// <summary>
        /// Name of the endpoint at <paramref name="index"/>; returns an <see cref="DSS.API.APErrorCode"/> value.
        /// </summary>
        [PreserveSig]
        int GetDeviceName(int index, [MarshalAs(UnmanagedType.LPStr)] out string name);
    }

    /// <summary>
    /// Enumerator of the machine's speaker endpoints, returned by AudioProc.dll
    /// (<see cref="AudioProcWrapper.AP_GetInstance"/>) for this interface's GUID.
    /// The names are a snapshot taken when the enumerator was created.
    /// </summary>
    [ComImport, Guid("a92eec17-6c82-4b70-9d6e-37377f31b0c2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumSpeakerDevice
    {
        /// <summary>Number of speaker endpoints in the snapshot.</summary>
        [PreserveSig]
        int GetCount();

        /// <summary>
        /// Name of the endpoint at <paramref name="index"/>; returns an <see cref="DSS.API.APErrorCode"/> value.
        /// </summary>
        [PreserveSig]
        int GetDeviceName(int index, [MarshalAs(UnmanagedType.LPStr)] out string name);
    }
}

namespace DSS.API
{
    /// <summary>Result codes of the AudioProc enumerators' GetDeviceName.</summary>
    public enum APErrorCode
    {
        /// <summary>Success: the name was returned.</summary>
        APErrorCode_NoError = 0,

        /// <summary>The index is outside 0..GetCount()-1, or the name pointer is null.</summary>
        APErrorCode_InvalidArgument = 1,

        /// <summary>The name could not be allocated.</summary>
        APErrorCode_OutOfMemory = 2,
    }
}
