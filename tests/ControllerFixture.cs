using System;
using System.Threading;
using System.Windows.Forms;
using DSS.DeviceOperation;
using Xunit;

namespace DSS.DeviceOperation.Tests
{
    /// <summary>
    /// The calling program's side: one thread that runs a Windows Forms message loop for the whole
    /// run, on which the process-wide controller is created and notifications are started. Tests
    /// hand their calls to it with OnUi.
    /// </summary>
    public sealed class ControllerFixture : IDisposable
    {
        private readonly Thread uiThread;
        private Control invoker;

        public DeviceController Controller { get; private set; }

        public ControllerFixture()
        {
            using (ManualResetEvent ready = new ManualResetEvent(false))
            {
                uiThread = new Thread(() =>
                {
                    invoker = new Control();
                    invoker.CreateControl();
                    Controller = DeviceController.GetInstance();
                    Controller.StartDeviceNotify();
                    ready.Set();
                    Application.Run();
                });
                uiThread.SetApartmentState(ApartmentState.STA);
                uiThread.IsBackground = true;
                uiThread.Start();
                ready.WaitOne();
            }
        }

        public T OnUi<T>(Func<T> call)
        {
            return (T)invoker.Invoke(call);
        }

        public void OnUi(Action call)
        {
            invoker.Invoke(call);
        }

        public void Dispose()
        {
            OnUi(() => Application.ExitThread());
        }
    }

    [CollectionDefinition("controller")]
    public class ControllerCollection : ICollectionFixture<ControllerFixture>
    {
    }
}
