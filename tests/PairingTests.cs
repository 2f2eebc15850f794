using System;
using DSS.DeviceOperation;
using olydvmgr;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    /// <summary>Audio-mode recorders paired with the machine's microphone and speaker endpoints.</summary>
    [Collection("controller")]
    public class PairingTests
    {
        private readonly ControllerFixture fixture;

        public PairingTests(ControllerFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string Microphone(Device device)
        {
            string name;
            // The name is returned only when GetMicrophone succeeds and null otherwise, so
            // WaitUntil can poll for pairing.
            return device.GetMicrophone(out name) == ResultCode.SUCCESS ? name : null;
        }

        private static string Speaker(Device device)
        {
            string name;
            return device.GetSpeaker(out name) == ResultCode.SUCCESS ? name : null;
        }

        [Fact]
        public void AudioRecorderIsPairedWithTheEndpointsOfItsKindOrWithNone()
        {
            fixture.SettleAudioWaits();
            ControllerFixture.SetEndpoints("", "");
            Recorder unpaired = ControllerFixture.NewRecorder(RecorderKind.Odi, 2);
            Device device = fixture.Plug(unpaired);
            string[] directrec, dvr, usb;
            // With no endpoints listed there is nothing left unpaired in any of the three groups.
            fixture.Controller.GetNoMatchMinozaMic(out directrec, out dvr, out usb);
            Assert.Empty(directrec);
            Assert.Empty(dvr);
            Assert.Empty(usb);
            string name = null;
            // Once the waits give up, both fixed-endpoint calls report NO_NOT_IMPLEMENTED_DEVICE
            // and set an empty name.
            ControllerFixture.WaitUntil(() => device.GetFixMicrophone(out name) == ResultCode.NO_NOT_IMPLEMENTED_DEVICE
                && device.GetFixSpeaker(out name) == ResultCode.NO_NOT_IMPLEMENTED_DEVICE, "the waits for its endpoints end");
            Assert.Equal("", name);
            Assert.Equal(ResultCode.NO_NOT_IMPLEMENTED_DEVICE, device.GetMicrophone(out name));
            Assert.Equal("", name);
            fixture.Unplug(unpaired);

            // These endpoints are listed before the plug, so they are already present when the
            // waits started by the plug begin.
            ControllerFixture.SetEndpoints("Microphone Control (DVR) early", "Speaker Control (DVR) early");
            Recorder paired = ControllerFixture.NewRecorder(RecorderKind.Odi, 2);
            device = fixture.Plug(paired);
            ControllerFixture.WaitUntil(() => Microphone(device) != null && Speaker(device) != null, "pairing");
            Assert.Equal("Microphone Control (DVR) early", Microphone(device));
            Assert.Equal("Speaker Control (DVR) early", Speaker(device));
            // The endpoints are cleared before the unplug, so the removal waits that the unplug
            // starts see them go and none is left unpaired.
            ControllerFixture.SetEndpoints("", "");
            fixture.Unplug(paired);
            fixture.WaitForNoUnpairedEndpoint();
        }

        [Fact]
        public void EndpointThatAppearsAfterThePlugIsPaired()
        {
            fixture.SettleAudioWaits();
            ControllerFixture.SetEndpoints("", "");
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 2);
            Device device = fixture.Plug(recorder);
            // The endpoints appear only after Plug has returned, so they can be paired only by the
            // waits that the plug started.
            ControllerFixture.SetEndpoints("Microphone Control (DVR) late", "Speaker Control (DVR) late");
            ControllerFixture.WaitUntil(() => Microphone(device) != null && Speaker(device) != null, "pairing");
            Assert.Equal("Microphone Control (DVR) late", Microphone(device));
            Assert.Equal("Speaker Control (DVR) late", Speaker(device));
            ControllerFixture.SetEndpoints("", "");
            fixture.Unplug(recorder);
            fixture.WaitForNoUnpairedEndpoint();
        }
    }
}
