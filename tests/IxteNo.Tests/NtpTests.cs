/*
 * Tests the service's NTP worker against a local chronyd and against UDP sockets owned by the
 * tests, which answer the worker's requests with hand-built NTP replies. Chrony is a class
 * fixture, so one chronyd serves every test in NtpTests. ServiceRun starts the worker with chosen
 * settings and servers. Its ClockLines hold one line per clock setting, such as "SetSystemTime
 * 2024-02-29 00:00:00.300", so the time the worker would set is read from them. The remaining
 * tests call worker methods directly: update intervals, reordering servers, saving servers and
 * opening a serial port.
 */
extern alias service;

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using Worker = service::IxteNo.IxteNo.IxteNo;

namespace IxteNo.Tests
{
    /// <summary>
    /// chrony from stubs/chrony.conf, serving this machine's clock on 127.0.0.1 without changing it.
    /// </summary>
    public sealed class Chrony : IDisposable
    {
        public const int Port = 12300;
        readonly Process chronyd;

        public Chrony()
        {
            // -x keeps chronyd from changing the system clock. -d keeps it in the foreground, so
            // Kill stops chronyd itself.
            chronyd = Process.Start(new ProcessStartInfo("chronyd", "-x -d -L 2 -f " + ControlPanelTests.Stub("chrony.conf")) { UseShellExecute = false });
            // Gives chronyd time to start listening before the first request.
            Thread.Sleep(1000);
        }

        public void Dispose()
        {
            if (!chronyd.HasExited)
            {
                chronyd.Kill();
            }
        }
    }

    public class NtpTests : IClassFixture<Chrony>
    {
        /// <summary>
        /// NTP timestamps count seconds from this moment.
        /// </summary>
        static readonly DateTime NtpEra = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        static ServiceRun NtpMode(bool updatePC, params string[] servers)
        {
            // Sets the time source to 1, the value this helper uses for NTP mode, and chooses
            // whether the PC clock is updated.
            return new ServiceRun(s => { s.TimeSource = 1; s.UpdatePCfromNTP = updatePC; }, servers);
        }

        static DateTime Recorded(string line)
        {
            // Parses the text after the first space. For example, "SetSystemTime 2024-02-29
            // 00:00:00.300" gives 2024-02-29 00:00:00.300.
            return DateTime.ParseExact(line.Substring(line.IndexOf(' ') + 1), "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void NtpModeSetsTheClockFromTheFirstServerThatCanBeAsked()
        {
            // 255.255.255.255 is a server that a request cannot be sent to.
            using (ServiceRun run = NtpMode(true, "nonexistent.invalid:123", "127.0.0.1:70000", "255.255.255.255:123", "127.0.0.1:" + Chrony.Port, "127.0.0.2:123"))
            {
                Assert.True(ServiceRun.WaitFor(() => run.ClockLines().Length > 0, 10000));
                string line = run.ClockLines()[0];
                Assert.StartsWith("SetSystemTime ", line);
                // Chronyd serves this machine's own clock, so the time set must be within 2 s of
                // now.
                Assert.InRange((Recorded(line) - DateTime.UtcNow).TotalSeconds, -2, 2);

                Assert.True(ServiceRun.WaitFor(() => run.Messages().Any(), 2000));
                var status = run.Messages().Single();
                Assert.Equal("1", status.Element("InfoType").Value);
                Assert.StartsWith("Time Updated @ ", status.Element("Status").Value);
                Assert.EndsWith(" from 127.0.0.1", status.Element("Status").Value);
            }
        }

        /// <summary>
        /// An NTP reply from the test's own server to the request the service just sent.
        /// </summary>
        static byte[] Reply(byte[] request, DateTime transmit)
        {
            byte[] reply = new byte[48];
            // The first byte packs leap indicator 0, version 4 and mode 4 (server).
            reply[0] = 0x24;
            // The request's transmit timestamp (bytes 40 to 47) becomes the reply's originate
            // timestamp (bytes 24 to 31), which ties the reply to that request.
            Array.Copy(request, 40, reply, 24, 8);
            long ticks = (transmit - NtpEra).Ticks;
            // The upper 32 bits hold whole seconds since 1900 and the lower 32 bits the fraction.
            // For example, 0.7 s is 7,000,000 ticks; shifted left by 32 and divided by 10,000,000
            // it gives 3006477107.
            ulong timestamp = ((ulong)(ticks / TimeSpan.TicksPerSecond) << 32) | (ulong)((ticks % TimeSpan.TicksPerSecond << 32) / TimeSpan.TicksPerSecond);
            for (int i = 0; i < 8; i++)
            {
                // Written big-endian into both the receive and transmit fields, so the server
                // appears to take no time.
                reply[32 + i] = reply[40 + i] = (byte)(timestamp >> (56 - 8 * i));
            }
            return reply;
        }

        static byte[] Request(Worker worker, UdpClient server, out IPEndPoint client)
        {
            // The test server binds port 0, so the system picks a free port, which is read back
            // here. The call must succeed before the request can be received.
            Assert.True(worker.GetNTPtime("127.0.0.1", ((IPEndPoint)server.Client.LocalEndPoint).Port));
            client = null;
            // The sender's endpoint is where the reply must go.
            return server.Receive(ref client);
        }

        [Fact]
        public void TransmitTimePlusHalfTheRoundTripCarriesAcrossLeapDayMonthEndAndYearEnd()
        {
            string[,] cases =
            {
                { "2024-02-28 23:59:59.700", "2024-02-29 00:00:00" },
                { "2024-02-29 23:59:59.700", "2024-03-01 00:00:00" },
                { "2025-04-30 23:59:59.700", "2025-05-01 00:00:00" },
                { "2025-12-31 23:59:59.700", "2026-01-01 00:00:00" },
            };
            using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (ServiceRun run = NtpMode(false))
            {
                Thread.Sleep(500);
                for (int i = 0; i < cases.GetLength(0); i++)
                {
                    IPEndPoint client;
                    byte[] request = Request(run.Worker, server, out client);
                    // A round trip of 1.2 s puts the answer 0.6 s after the transmit time.
                    Thread.Sleep(1200);
                    DateTime transmit = DateTime.SpecifyKind(DateTime.Parse(cases[i, 0], CultureInfo.InvariantCulture), DateTimeKind.Utc);
                    server.Send(Reply(request, transmit), 48, client);
                    Assert.True(ServiceRun.WaitFor(() => run.ClockLines().Length > i, 2000));
                    Assert.StartsWith("SetSystemTime " + cases[i, 1] + ".", run.ClockLines()[i]);
                }
            }
        }

        [Fact]
        public void RepliesFromAnotherSenderForAnotherRequestOrUnsynchronisedAreIgnoredAndALostOneHoldsUpNone()
        {
            using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (UdpClient other = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (ServiceRun run = NtpMode(false))
            {
                Thread.Sleep(500);
                IPEndPoint client;
                // Each bad case is sent in turn. None may set the clock, and each uses up its own
                // request.
                foreach (string fault in new[] { "lost", "sender", "origin", "leap indicator 3", "mode 3" })
                {
                    byte[] reply = Reply(Request(run.Worker, server, out client), DateTime.UtcNow);
                    // No reply is sent, as if the packet were lost.
                    if (fault == "lost")
                    {
                        continue;
                    }
                    if (fault == "origin")
                    {
                        // Flipping the last byte of the originate timestamp makes the reply no
                        // longer match the request.
                        reply[31] ^= 1;
                    }
                    if (fault == "leap indicator 3")
                    {
                        // 0xE4 sets leap indicator 3, unsynchronised, and keeps version 4 and mode
                        // 4.
                        reply[0] = 0xE4;
                    }
                    if (fault == "mode 3")
                    {
                        // 0x23 turns the reply into mode 3, a client packet.
                        reply[0] = 0x23;
                    }
                    (fault == "sender" ? other : server).Send(reply, 48, client);
                    Thread.Sleep(300);
                }
                Assert.Empty(run.ClockLines());

                // A good reply after all the bad ones must set the clock exactly once, so the
                // earlier lost reply is not still being waited for.
                server.Send(Reply(Request(run.Worker, server, out client), DateTime.UtcNow), 48, client);
                Assert.True(ServiceRun.WaitFor(() => run.ClockLines().Length == 1, 2000));
            }
        }

        [Fact]
        public void StartNtpWhileTheThreadRunsStartsNoSecondOne()
        {
            using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            using (ServiceRun run = NtpMode(false))
            {
                Thread.Sleep(500);
                IPEndPoint before, after;
                Request(run.Worker, server, out before);
                run.Worker.StartNTP();
                Thread.Sleep(500);
                Request(run.Worker, server, out after);
                // The same client endpoint before and after StartNTP shows that the same socket
                // still sends, so no second thread was started.
                Assert.Equal(before, after);
            }
        }

        /// <summary>
        /// Codes 0 to 6 give one minute up to twelve hours. Code 7, past that range, gives 300 s
        /// like code 1.
        /// </summary>
        [Theory]
        [InlineData(0, 60)]
        [InlineData(1, 300)]
        [InlineData(2, 600)]
        [InlineData(3, 1800)]
        [InlineData(4, 3600)]
        [InlineData(5, 21600)]
        [InlineData(6, 43200)]
        [InlineData(7, 300)]
        public void FrequencyCodesGiveTheSecondsBetweenUpdates(int frequency, int seconds)
        {
            Assert.Equal(seconds, new Worker().GetSecondsBetweenUpdate(frequency));
        }

        [Fact]
        public void AServerMovedUpAfterRemovalsLandsOnePlaceUp()
        {
            var servers = new Worker().Servers;
            while (servers.ServerCount > 0)
            {
                servers.RemoveServer(0);
            }
            foreach (string address in new[] { "a", "b", "c", "d" })
            {
                servers.AddServer(address, 123);
            }
            // After a, b, c, d with two removals from the front, the list is c, d. Adding e gives
            // c, d, e.
            servers.RemoveServer(0);
            servers.RemoveServer(0);
            servers.AddServer("e", 123);
            // Moving index 2 with argument 0 returns 1, the new index, and the list becomes c, e,
            // d.
            Assert.Equal(1, servers.UpdatePosition(2, 0));
            Assert.Equal(new[] { "c", "e", "d" }, Enumerable.Range(0, 3).Select(i => servers.GetServer(i).Address));
        }

        [Fact]
        public void SaveServersToFileSavesAndStartSerialOpensTheGivenPort()
        {
            Worker worker = new Worker();
            worker.Servers.AddServer("saved.test", 123);
            worker.SaveServersToFile();
            Assert.Contains("<Address>saved.test</Address>", File.ReadAllText(Path.Combine(ControlPanelTests.Folder, "servers.xml")));

            // The path does not exist, so opening fails, and the worker's status reports the port
            // within 3 s.
            worker.StartSerial("/nonexistent/ttyIXTENO");
            Assert.True(ServiceRun.WaitFor(() => worker.Status == "Could not open comport - /nonexistent/ttyIXTENO", 3000));
            worker.StopSerial();
        }
    }
}
