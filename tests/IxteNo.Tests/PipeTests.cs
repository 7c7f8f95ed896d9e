extern alias service;

using System;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Worker = service::IxteNo.IxteNo.IxteNo;

namespace IxteNo.Tests
{
    public class PipeTests
    {
        /// <summary>
        /// Stop ends while clients are still connected, also clients that were already waiting when
        /// the service began to wait for them. That is a race, so each round starts the service
        /// with four clients connecting.
        /// </summary>
        [Fact]
        public void StopEndsWhileClientsThatConnectedAtTheStartAreStillConnected()
        {
            Worker setup = new Worker();
            setup.Settings.TimeSource = 1;
            setup.Settings.UpdatePCfromNTP = false;
            setup.SaveSettingsToFile();
            for (int round = 0; round < 40; round++)
            {
                Worker worker = new Worker();
                NamedPipeClientStream[] clients = Enumerable.Range(0, 4).Select(i => new NamedPipeClientStream("ES_SYNC_PIPE")).ToArray();
                Task[] connects = clients.Select(c => Task.Factory.StartNew(() => c.Connect(5000), TaskCreationOptions.LongRunning)).ToArray();
                worker.Start();
                Task.WaitAll(connects);

                Task stop = Task.Factory.StartNew(worker.Stop, TaskCreationOptions.LongRunning);
                Assert.True(stop.Wait(3000), "Stop did not end in round " + round);
                foreach (NamedPipeClientStream client in clients)
                {
                    client.Dispose();
                }
            }
        }

        static void Send(NamedPipeServerStream service, string status)
        {
            byte[] message = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><ServiceInfo><Status>" + status + "</Status><InfoType>1</InfoType></ServiceInfo>");
            service.Write(message, 0, message.Length);
            Thread.Sleep(1000);
        }

        /// <summary>
        /// The control panel attaches its handler only after ClientPipe's constructor has
        /// connected, and the service may send at once: what comes before the handler is dropped,
        /// and the pipe goes on to the next message.
        /// </summary>
        [Fact]
        public void AClientPipeGoesOnPastAMessageThatCameBeforeItsHandler()
        {
            using (NamedPipeServerStream service = new NamedPipeServerStream("ES_SYNC_PIPE"))
            {
                Task connected = Task.Factory.StartNew(service.WaitForConnection, TaskCreationOptions.LongRunning);
                object pipe = Activator.CreateInstance(typeof(frmIxteNo).Assembly.GetType("IxteNo.ClientPipe"));
                Assert.True(connected.Wait(3000));
                Send(service, "first");

                string received = null;
                Action<object, ServiceInfoEventArgs> handler = (sender, e) => received = e.ServiceInformation.Status;
                EventInfo serviceInfoReceived = pipe.GetType().GetEvent("ServiceInfoReceived");
                serviceInfoReceived.AddEventHandler(pipe, Delegate.CreateDelegate(serviceInfoReceived.EventHandlerType, handler.Target, handler.Method));
                Send(service, "second");
                Assert.Equal("second", received);
            }
        }
    }
}
