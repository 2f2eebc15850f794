/*
 * Checks, against the one controller the collection shares, that a plugged-in recorder's identity
 * reads back as the values the fixture gave it. It also checks that a setting change raised by the
 * recorder reaches the matching Device through its ChangeDeviceSetting event. Each test plugs a
 * fresh recorder with a handle of its own and unplugs it at the end, so later tests do not find it
 * on the controller's list.
 */
using System;
using System.Threading;
using DSS.DeviceOperation;
using olydvmgr;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    /// <summary>Identity and setting-change notifications.</summary>
    [Collection("controller")]
    public class DeviceTests
    {
        private readonly ControllerFixture fixture;

        public DeviceTests(ControllerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void IdentityIsWhatTheRecorderWasPluggedInWith()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            // The finally block unplugs even when an assertion fails, so a failure here does not
            // leave this recorder listed for the tests that follow.
            try
            {
                string serial, version, subVersion;
                DeviceTypeKind type;
                DeviceInfo info;
                Assert.Equal(ResultCode.SUCCESS, device.GetSerialNumber(out serial));
                Assert.Equal(recorder.SerialNumber, serial);
                Assert.Equal(ResultCode.SUCCESS, device.GetVersion(out version, out subVersion));
                // The Version and VersionSub values the fixture sets must be reported as the
                // strings 1.35 and 2.05; the comparison allows two decimal places.
                Assert.Equal(1.35, double.Parse(version), 2);
                Assert.Equal(2.05, double.Parse(subVersion), 2);
                Assert.Equal(ResultCode.SUCCESS, device.GetType(out type));
                Assert.Equal(DeviceTypeKind.MinozaODI, type);
                Assert.Equal(recorder.VenderID, device.GetVenderID());
                Assert.Equal(recorder.ProductID, device.GetProductID());
                Assert.Equal(ResultCode.SUCCESS, device.GetDeviceInformation(out info));
                Assert.Equal(recorder.AdminSerialNumber, info.adminSerialNumber);
                Assert.Equal(recorder.Manufacture, info.manufacture);
                Assert.Equal(recorder.DeviceHandle, info.deviceHandle);
                Assert.True(device.IsCommunicationEnable());
            }
            finally
            {
                fixture.Unplug(recorder);
            }
        }

        [Fact]
        public void SettingChangeReachesTheDeviceWithItsItems()
        {
            Recorder recorder = ControllerFixture.NewRecorder(RecorderKind.Odi, 4);
            Device device = fixture.Plug(recorder);
            Device.ChangeDeviceSettingEventArgs seen = null;
            using (ManualResetEvent changed = new ManualResetEvent(false))
            {
                // The handler is attached before the change is raised, so the event cannot be
                // missed, and seen is read only after the wait has succeeded.
                device.ChangeDeviceSetting += (sender, e) => { seen = e; changed.Set(); };
                RecorderBus.ChangeSetting(recorder, (ushort)DeviceSettingChangeLargeItem.ChangeStorage, 7);
                Assert.True(changed.WaitOne(ControllerFixture.Limit));
            }
            Assert.Equal(DeviceSettingChangeLargeItem.ChangeStorage, seen.changeLargeItem);
            // The small item comes back as the raw value 7 passed to ChangeSetting, next to
            // ChangeStorage as the large item.
            Assert.Equal(7, seen.changeSmallItem);
            fixture.Unplug(recorder);
        }
    }
}
