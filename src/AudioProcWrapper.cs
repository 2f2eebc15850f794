/*
 * Obtains microphone and speaker device enumerators from a native library through one exported
 * factory that takes the wanted interface GUID. Both getters follow the same pattern and return
 * null, never throwing, when the factory fails, the library cannot be loaded or the returned
 * object lacks the interface.
 */
using System;
using System.Runtime.InteropServices;

namespace DSS.DeviceOperation
{
    #region IF

    internal class AudioProcWrapper
    {
        /// <summary>
        /// Bound by export ordinal 1; riid is passed as a pointer to the GUID and ppvObject comes
        /// back as a runtime callable wrapper.
        /// </summary>
        [DllImport("AudioProc.dll", EntryPoint = "#1", CharSet = CharSet.Unicode)]
        internal static extern int AP_GetInstance([In,MarshalAs(UnmanagedType.LPStruct)]Guid riid, [Out, MarshalAs(UnmanagedType.IUnknown)] out Object ppvObject);

        internal static IEnumMicrophoneDevice GetEnumMicrophoneDevice()
        {
            IEnumMicrophoneDevice enumMicrophoneDevice = null;

            try
            {
                Object oAudioProc;
                int result = AudioProcWrapper.AP_GetInstance(typeof(IEnumMicrophoneDevice).GUID, out oAudioProc);
                // A non-negative result means success, as with COM HRESULTs; a failure code leaves
                // the method returning null.
                if (result >= 0)
                {
                    enumMicrophoneDevice = (IEnumMicrophoneDevice) oAudioProc;
                }
            }
            catch
            {
                // ignore
            }

            return enumMicrophoneDevice;
        }

        internal static IEnumSpeakerDevice GetEnumSpeakerDevice()
        {
            IEnumSpeakerDevice enumSpeakerDevice = null;

            try
            {
                Object oAudioProc;
                int result = AudioProcWrapper.AP_GetInstance(typeof(IEnumSpeakerDevice).GUID, out oAudioProc);
                if (result >= 0)
                {
                    enumSpeakerDevice = (IEnumSpeakerDevice)oAudioProc;
                }
            }
            catch
            {
                // ignore
            }

            return enumSpeakerDevice;
        }
    }
    #endregion IF
}
