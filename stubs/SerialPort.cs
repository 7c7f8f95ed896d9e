// Stand-in for System.IO.Ports.SerialPort, compiled into the service only off Windows, where
// Mono's SerialPort can neither open a pty nor raise DataReceived. It opens PortName as a file
// (a pty end here), a reader thread buffers what arrives and raises DataReceived, and Write
// writes through. As a real port's driver does, Open and DiscardInBuffer drop what is waiting at
// the port (tcflush), so nothing sent while the port was closed is received. Baud rate, parity
// and stop bits are kept but mean nothing on a pty.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;

namespace IxteNo
{
    public class SerialPort : IDisposable
    {
        private const int TCIFLUSH = 0;
        private const int FIONREAD = 0x541B;

        [DllImport("libc")]
        private static extern int tcflush(int fd, int queueSelector);

        [DllImport("libc")]
        private static extern int ioctl(int fd, int request, out int count);

        private FileStream _input;
        private FileStream _output;
        private readonly List<byte> _received = new List<byte>();

        public event SerialDataReceivedEventHandler DataReceived;

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public int ReceivedBytesThreshold { get; set; }

        public bool IsOpen
        {
            get { return _input != null; }
        }

        public int BytesToRead
        {
            get
            {
                lock (_received)
                {
                    return _received.Count;
                }
            }
        }

        public void Open()
        {
            _input = new FileStream(PortName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _output = new FileStream(PortName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            Flush(_input);
            new Thread(Receive) { IsBackground = true }.Start(_input);
        }

        private static void Flush(FileStream port)
        {
            tcflush((int)port.SafeFileHandle.DangerousGetHandle(), TCIFLUSH);
        }

        /// <summary>
        /// Reads only what is waiting at the port, inside the lock that DiscardInBuffer takes, so
        /// no byte read before a discard is added after it.
        /// </summary>
        private void Receive(object input)
        {
            FileStream port = (FileStream)input;
            int fd = (int)port.SafeFileHandle.DangerousGetHandle();
            byte[] buffer = new byte[256];
            try
            {
                while (input == _input)
                {
                    int waiting, count = 0;
                    lock (_received)
                    {
                        if (ioctl(fd, FIONREAD, out waiting) == 0 && waiting > 0)
                        {
                            count = port.Read(buffer, 0, Math.Min(waiting, buffer.Length));
                            for (int i = 0; i < count; i++)
                            {
                                _received.Add(buffer[i]);
                            }
                        }
                    }
                    // The receiver reads BytesToRead and ignores the event arguments.
                    SerialDataReceivedEventHandler handler = DataReceived;
                    if (count == 0)
                    {
                        Thread.Sleep(10);
                    }
                    else if (handler != null && input == _input)
                    {
                        handler(this, null);
                    }
                }
            }
            catch (Exception)
            {
                // The port was closed while it was read.
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (_received)
            {
                count = Math.Min(count, _received.Count);
                _received.CopyTo(0, buffer, offset, count);
                _received.RemoveRange(0, count);
                return count;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            _output.Write(buffer, offset, count);
            _output.Flush();
        }

        public void DiscardInBuffer()
        {
            lock (_received)
            {
                Flush(_input);
                _received.Clear();
            }
        }

        public void Close()
        {
            if (_input != null)
            {
                _input.Dispose();
                _output.Dispose();
                _input = null;
                _output = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
