// Stand-in for System.IO.Ports.SerialPort, compiled into the service only off Windows, where
// Mono's SerialPort can neither open a pty nor raise DataReceived. It opens PortName as a file
// (a pty end here), a reader thread buffers what arrives and raises DataReceived, and Write
// writes through. Baud rate, parity and stop bits are kept but mean nothing on a pty.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace IxteNo
{
    public class SerialPort : IDisposable
    {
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
            new Thread(Receive) { IsBackground = true }.Start(_input);
        }

        private void Receive(object input)
        {
            byte[] buffer = new byte[256];
            try
            {
                int count;
                while ((count = ((FileStream)input).Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (_received)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            _received.Add(buffer[i]);
                        }
                    }
                    // The receiver reads BytesToRead and ignores the event arguments.
                    SerialDataReceivedEventHandler handler = DataReceived;
                    if (handler != null && input == _input)
                    {
                        handler(this, null);
                    }
                }
            }
            catch (Exception)
            {
                // The port was closed or the other end went away.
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
