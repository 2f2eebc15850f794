using DSS.DeviceOperation;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    [Collection("controller")]
    public class StartTests
    {
        private readonly ControllerFixture fixture;

        public StartTests(ControllerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ControllerStartsWithNoRecorderListed()
        {
            Assert.NotNull(fixture.Controller);
            Assert.Same(fixture.Controller, fixture.OnUi(() => DeviceController.GetInstance()));
            Device[] list = fixture.OnUi(() => { Device[] l; fixture.Controller.GetDeviceList(out l); return l; });
            Assert.Empty(list);
        }
    }
}
