/*
 * Runs the service's worker against a fake serial device and checks what it reports and how it
 * sets the clock. Device links two pseudo-terminals through socat: the worker opens one end as its
 * COM port, and the test reads and writes the other. Run builds a ServiceRun with serial settings
 * and waits until the worker has opened the port. FormatD and TcUsb then build the binary frames
 * the tests send. Times reads the time fields out of the ServiceInfo messages that ServiceRun
 * collected, and ClockLines shows each time the worker set the clock.
 */
extern alias service;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;
using WorkerSettings = service::IxteNo.Settings;

namespace IxteNo.Tests
{
    /// <summary>
    /// A socat pty pair: the service opens Port, the test is the device on the other end.
    /// </summary>
    sealed class Device : IDisposable
    {
        public readonly string Port = "/tmp/IxteNo-test-port";
        readonly string deviceEnd = "/tmp/IxteNo-test-device";
        readonly Process socat;
        readonly FileStream line;

        public Device()
        {
            // Stale links are removed first, so the wait below only succeeds once this socat has
            // made fresh ones.
            File.Delete(Port);
            File.Delete(deviceEnd);
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + deviceEnd) { UseShellExecute = false });
            Assert.True(ServiceRun.WaitFor(() => File.Exists(Port) && File.Exists(deviceEnd), 3000));
            // A buffer size of 1 makes each write and read go straight to the pty, so bytes are
            // not held back in the stream.
            line = new FileStream(deviceEnd, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
        }

        public void Send(byte[] frame)
        {
            line.Write(frame, 0, frame.Length);
            line.Flush();
            // The pause gives the service time to read each frame before the next arrives, so
            // frames are not merged in one read.
            Thread.Sleep(150);
        }

        public void Send(string text)
        {
            Send(Encoding.ASCII.GetBytes(text + "\r\n"));
        }

        /// <summary>
        /// The next byte the service writes, or -1 after a few seconds.
        /// </summary>
        public int Received()
        {
            // ReadByte blocks until the service writes something, so it runs on a task that can be
            // abandoned after three seconds.
            Task<int> read = Task.Run(() => line.ReadByte());
            return read.Wait(3000) ? read.Result : -1;
        }

        public void Dispose()
        {
            // The device end is closed before socat is killed, and the links are deleted so the
            // next Device starts clean.
            line.Dispose();
            socat.Kill();
            socat.WaitForExit();
            File.Delete(Port);
            File.Delete(deviceEnd);
        }
    }

    public class SerialTests
    {
        /// <summary>
        /// The base time every frame is built from; the tests shift it by seconds or hours.
        /// </summary>
        static readonly DateTime Time = new DateTime(2025, 6, 15, 10, 20, 30);

        static byte[] FormatD(DateTime utc, DateTime local)
        {
            // A 14-byte frame between 0xff and 0xfe: six UTC bytes, then six local bytes, each as
            // day, month, year minus 2000, hour, minute, second.
            return new byte[] { 0xff, (byte)utc.Day, (byte)utc.Month, (byte)(utc.Year - 2000), (byte)utc.Hour, (byte)utc.Minute, (byte)utc.Second,
                (byte)local.Day, (byte)local.Month, (byte)(local.Year - 2000), (byte)local.Hour, (byte)local.Minute, (byte)local.Second, 0xfe };
        }

        static byte[] TcUsb(DateTime time, bool locked)
        {
            // A 17-byte frame: 0xff, tenths of a second (700 ms gives 7), second, minute, hour,
            // two zeros, day, month, year minus 2000, four zeros, a lock byte (0x13 when locked,
            // 0x03 when not), a zero and 0xfe.
            return new byte[] { 0xff, (byte)(time.Millisecond / 100), (byte)time.Second, (byte)time.Minute, (byte)time.Hour, 0, 0,
                (byte)time.Day, (byte)time.Month, (byte)(time.Year - 2000), 0, 0, 0, 0, (byte)(locked ? 0x13 : 0x03), 0, 0xfe };
        }

        static ServiceRun Run(Device device, int timeSource, Action<WorkerSettings> settings)
        {
            // The test's own delegate runs last, so it can override any of the three settings set
            // here.
            ServiceRun run = new ServiceRun(s => { s.TimeSource = timeSource; s.Comport = device.Port; s.UpdatePCfromSerial = true; settings(s); });
            // What the device sends before the service has opened the port is discarded.
            Assert.True(ServiceRun.WaitFor(() => run.Worker.Status != null, 3000));
            return run;
        }

        /// <summary>
        /// The SerialTime of each time the service sent, as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        static List<string> Times(ServiceRun run, int expected)
        {
            // The result of the wait is ignored; a short list then fails the caller's equality
            // check.
            ServiceRun.WaitFor(() => run.Messages().Count >= expected, 2000);
            return run.Messages().Select(m =>
            {
                XElement t = m.Element("SerialTime").Element("Time");
                Func<string, int> f = name => int.Parse(t.Element(name).Value);
                return new DateTime(f("Year"), f("Month"), f("Day"), f("Hour"), f("Minute"), f("Second")).ToString("yyyy-MM-dd HH:mm:ss");
            }).ToList();
        }

        [Fact]
        public void SerialClockInFormatDReportsLocalTimeAndSetsTheClockInUtc()
        {
            using (Device device = new Device())
            using (ServiceRun run = Run(device, 0, s => s.LocalOrUTC = 1))
            {
                for (int i = 0; i < 5; i++)
                {
                    device.Send(FormatD(Time.AddSeconds(i), Time.AddHours(2).AddSeconds(i)));
                }
                // The last frame carries UTC 10:20:34 and local 12:20:34; with LocalOrUTC set to
                // 1, the report shows the local time.
                Assert.Equal("2025-06-15 12:20:34", Times(run, 5).Last());
                Assert.All(run.Messages(), m => Assert.Equal("1", m.Element("Locked").Value));
                Assert.True(ServiceRun.WaitFor(() => run.ClockLines().Length == 1, 2000));
                // The clock is set from the UTC field with SetSystemTime. One line after five
                // frames matches the fifth-frame setting shown in the tenth-frame test.
                Assert.Equal("SetSystemTime 2025-06-15 10:20:34.000", run.ClockLines()[0]);
            }
        }

        [Fact]
        public void TcUsbReaderGetsItsSetupByteAndSetsTheClockInLocalTimeWhileLocked()
        {
            using (Device device = new Device())
            using (ServiceRun run = Run(device, 2, s => { s.TimeSourceType = 6; s.ErrorCorrect = true; s.ErrorDetect = true; }))
            {
                // With both error flags on, the setup byte is 0x06 + 0x20 + 0x40 = 0x66, matching
                // the theory below.
                Assert.Equal(0x66, device.Received());
                for (int i = 0; i < 5; i++)
                {
                    device.Send(TcUsb(Time.AddSeconds(i).AddMilliseconds(700), true));
                }
                Assert.Equal("2025-06-15 10:20:34", Times(run, 5).Last());
                Assert.All(run.Messages(), m => Assert.Equal("1", m.Element("Locked").Value));
                Assert.Equal("3", run.Messages().Last().Element("Mode").Value);
                Assert.True(ServiceRun.WaitFor(() => run.ClockLines().Length == 1, 2000));
                // The tenths byte carries through: 7 tenths become .700 in the SetLocalTime line.
                Assert.Equal("SetLocalTime 2025-06-15 10:20:34.700", run.ClockLines()[0]);

                // The reader is running, so no second one opens the port and sends the setup byte.
                run.Worker.StartSerial(device.Port);
                // -1 means the device received nothing within three seconds.
                Assert.Equal(-1, device.Received());
            }
        }

        [Fact]
        public void TextLinesInFormatAAnd0AndFormatDFramesAreParsedAndOtherLinesAndFramesDropped()
        {
            using (Device device = new Device())
            using (ServiceRun run = Run(device, 0, s => { }))
            {
                device.Send("06-15-25  166:09:00:00");
                device.Send("06-15-25  166:09:00:01 ");
                device.Send("06/15/25  166:09:00:02");
                // These four lines produce only one message, for 10:20:30.
                device.Send("06-15-25  166:10:20:30");
                // An update that comes before the one before it is sent replaces it.
                Assert.True(ServiceRun.WaitFor(() => run.Messages().Count == 1, 2000));
                // This line has no date field, so the expected date is the PC's today.
                device.Send("*  166 11:21:31  TZ=00");
                // Twelve frame bytes plus 0xfe make 13 bytes instead of 14, so this frame is
                // dropped.
                device.Send(FormatD(Time, Time).Take(12).Concat(new byte[] { 0xfe }).ToArray());
                device.Send(FormatD(Time.AddHours(2).AddSeconds(7), Time.AddHours(4).AddSeconds(9)));

                string today = DateTime.Now.ToString("yyyy-MM-dd");
                Assert.Equal(new[] { "2025-06-15 10:20:30", today + " 11:21:31", "2025-06-15 14:20:37" }, Times(run, 3));
            }
        }

        /// <summary>
        /// Each flag sets its own bit on top of 0x06: correct adds 0x20 and detect adds 0x40.
        /// </summary>
        [Theory]
        [InlineData(false, false, 0x06)]
        [InlineData(true, false, 0x26)]
        [InlineData(false, true, 0x46)]
        public void TcUsbSetupByteCarriesTheErrorFlags(bool correct, bool detect, int setup)
        {
            using (Device device = new Device())
            using (ServiceRun run = Run(device, 2, s => { s.TimeSourceType = 6; s.ErrorCorrect = correct; s.ErrorDetect = detect; }))
            {
                Assert.Equal(setup, device.Received());
            }
        }

        [Fact]
        public void TcUsbFrameOfTheWrongLengthIsDroppedAndWithoutYearTheDateComesFromThePC()
        {
            using (Device device = new Device())
            using (ServiceRun run = Run(device, 2, s => s.YearInTimecode = false))
            {
                // Skipping two bytes and adding one 0xff gives 16 bytes instead of 17, so the
                // frame is dropped.
                device.Send(new byte[] { 0xff }.Concat(TcUsb(Time.AddSeconds(1), true).Skip(2)).ToArray());
                device.Send(TcUsb(Time.AddSeconds(2), true));
                // With YearInTimecode off, the date comes from the PC, while 10:20:32 comes from
                // the frame.
                Assert.Equal(new[] { DateTime.Now.ToString("yyyy-MM-dd") + " 10:20:32" }, Times(run, 1));
            }
        }

        [Fact]
        public void UnlockedTcUsbSetsNoClockAndAnUnlockIsSentOnce()
        {
            using (Device device = new Device())
            using (ServiceRun run = Run(device, 2, s => { }))
            {
                for (int i = 0; i < 6; i++)
                {
                    device.Send(TcUsb(Time.AddSeconds(i), false));
                    // Each unlocked frame has a new time and gives one message, checked before the
                    // next frame is sent.
                    Assert.True(ServiceRun.WaitFor(() => run.Messages().Count == i + 1, 2000));
                }
                Assert.All(run.Messages(), m => Assert.Equal("0", m.Element("Locked").Value));

                device.Send(TcUsb(Time.AddSeconds(10), true));
                // The first locked frame gives the seventh message.
                Assert.True(ServiceRun.WaitFor(() => run.Messages().Count == 7, 2000));
                device.Send(TcUsb(Time.AddSeconds(10), true));
                device.Send(TcUsb(Time.AddSeconds(10), false));
                device.Send(TcUsb(Time.AddSeconds(10), false));
                Thread.Sleep(300);
                // Of the three frames that follow, all at the same time, only the first unlock
                // adds a message.
                Assert.Equal(8, run.Messages().Count);
                Assert.Equal("0", run.Messages().Last().Element("Locked").Value);
                // No frame was locked long enough for the clock to be set.
                Assert.Empty(run.ClockLines());
            }
        }

        [Fact]
        public void ClockIsSetEveryTenthFrameAndOnlyWithUpdatePCTimeOn()
        {
            using (Device device = new Device())
            using (ServiceRun run = Run(device, 0, s => s.LocalOrUTC = 1))
            {
                for (int i = 0; i < 25; i++)
                {
                    device.Send(FormatD(Time.AddSeconds(i), Time.AddSeconds(i)));
                }
                // Out of 25 frames, the clock is set at the 5th, 15th and 25th, i.e. 10:20:34,
                // 10:20:44 and 10:20:54.
                Assert.True(ServiceRun.WaitFor(() => run.ClockLines().Length == 3, 2000));
                // "SetSystemTime " plus a 10-character date and a space is 25 characters, so
                // Substring(25, 8) is HH:mm:ss.
                Assert.Equal(new[] { "10:20:34", "10:20:44", "10:20:54" }, run.ClockLines().Select(l => l.Substring(25, 8)));

                // The setting is changed on the running worker, and ten more frames would reach
                // another tenth-frame point.
                run.Worker.Settings.UpdatePCfromSerial = false;
                for (int i = 25; i < 35; i++)
                {
                    device.Send(FormatD(Time.AddSeconds(i), Time.AddSeconds(i)));
                }
                Thread.Sleep(300);
                Assert.Equal(3, run.ClockLines().Length);
            }
        }
    }
}
