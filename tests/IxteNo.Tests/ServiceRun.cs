extern alias service;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Worker = service::IxteNo.IxteNo.IxteNo;
using WorkerSettings = service::IxteNo.Settings;

namespace IxteNo.Tests
{
    /// <summary>
    /// The service's worker started as TalveVo starts it, with a clock stand-in file of its own and
    /// a client on ES_SYNC_PIPE that keeps what the service sends.
    /// </summary>
    sealed class ServiceRun : IDisposable
    {
        public readonly string ClockFile = Path.GetTempFileName();
        public readonly Worker Worker;
        readonly NamedPipeClientStream pipe = new NamedPipeClientStream("ES_SYNC_PIPE");
        readonly StringBuilder received = new StringBuilder();

        /// <summary>
        /// Writes settings.xml and servers.xml through the service's own calls first.
        /// </summary>
        public ServiceRun(Action<WorkerSettings> settings, params string[] servers)
        {
            Worker setup = new Worker();
            settings(setup.Settings);
            setup.SaveSettingsToFile();
            while (setup.Servers.ServerCount > 0)
            {
                setup.Servers.RemoveServer(0);
            }
            foreach (string server in servers)
            {
                setup.Servers.AddServer(server.Split(':')[0], int.Parse(server.Split(':')[1]));
            }
            setup.SaveServersToFile();

            Environment.SetEnvironmentVariable("IXTENO_CLOCK_LOG", ClockFile);
            Worker = new Worker();
            Worker.Start();
            pipe.Connect(5000);
            new Thread(Read) { IsBackground = true }.Start();
        }

        void Read()
        {
            byte[] buffer = new byte[4096];
            int count;
            while ((count = pipe.Read(buffer, 0, buffer.Length)) > 0)
            {
                lock (received)
                {
                    received.Append(Encoding.UTF8.GetString(buffer, 0, count));
                }
            }
        }

        /// <summary>
        /// Each ServiceInfo received so far.
        /// </summary>
        public List<XElement> Messages()
        {
            lock (received)
            {
                return received.ToString().Split(new[] { "<?xml" }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(xml => XElement.Parse("<?xml" + xml)).ToList();
            }
        }

        public string[] ClockLines()
        {
            return File.ReadAllLines(ClockFile);
        }

        /// <summary>
        /// Polls until the condition holds or the time is up; returns whether it held.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > until)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        public void Dispose()
        {
            Worker.Stop();
            pipe.Dispose();
            File.Delete(ClockFile);
        }
    }
}
