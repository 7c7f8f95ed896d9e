extern alias service;

using System.IO.Pipes;
using System.Linq;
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
    }
}
