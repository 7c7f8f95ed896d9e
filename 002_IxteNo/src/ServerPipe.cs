/*
 * Sends ServiceInfo updates as XML to clients of a named pipe. ServerPipe builds the pipe's access
 * rules (on Windows only), then starts four PipeWorkerObject threads, and each thread owns one
 * server instance of the shared pipe name. SendTime and SendStatus hand the latest info to every
 * worker and raise a flag. A connected worker's callback checks the flags every 10 ms and writes
 * the serialized info. Each worker's PipeMain loop checks every 100 ms, starts an asynchronous
 * wait for a client, and builds a new server stream after a client leaves; Dispose sets
 * RequestStop on all workers and joins their threads.
 */
using System;
using System.Linq;
using System.IO.Pipes;
using System.IO;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Serialization;

namespace IxteNo
{
    class ServerPipe
    {
        /// <summary>
        /// Sets both the array sizes and the thread count. Each worker opens one instance of a pipe
        /// capped at MAX_NUMBERS_OF_THREADS (4) instances, so the two values match.
        /// </summary>
        private static int numThreads = 4;
        /// <summary>
        /// Stays null off Windows, so workers there create their pipes with default security.
        /// </summary>
        PipeSecurity pipeSecurity;
        Thread[] _Threads = new Thread[numThreads];
        PipeWorkerObject[] _PipeWorkers = new PipeWorkerObject[numThreads];

        public ServerPipe()
        {
            if (PipeWorkerObject.TransmissionMode == PipeTransmissionMode.Message)
            {
                // This pipe exists only to obtain a default access-control object. It is closed at
                // once, and only the copied rules are kept.
                NamedPipeServerStream npss = new NamedPipeServerStream("seedPipe123", PipeDirection.InOut, 1, PipeTransmissionMode.Message, PipeOptions.None, 1000, 1000);
                pipeSecurity = npss.GetAccessControl();
                npss.Close();

                // Adds read/write access for Everyone, so clients under other accounts can open
                // the pipe.
                PipeAccessRule par = new PipeAccessRule("Everyone", PipeAccessRights.ReadWrite | PipeAccessRights.Synchronize, AccessControlType.Allow);
                pipeSecurity.AddAccessRule(par);
            }

            for (int i = 0; i < numThreads; i++)
            {
                // All workers share the same PipeSecurity object.
                _PipeWorkers[i] = new PipeWorkerObject(pipeSecurity);
                _Threads[i] = new Thread(_PipeWorkers[i].PipeMain);
                _Threads[i].Start();
            }
        }

        /// <summary>
        /// ServiceInfo is a class, so each worker stores a reference to the caller's object, not a
        /// copy. Changes the caller makes later are seen by the next serialization.
        /// </summary>
        public void SendTime(ref ServiceInfo serviceInfo)
        {
            for(int i = 0; i < numThreads; i++)
            {
                _PipeWorkers[i].SendTime(serviceInfo);
            }
        }

        public void SendStatus(ref ServiceInfo serviceInfo)
        {
            for (int i = 0; i < numThreads; i++)
            {
                _PipeWorkers[i].SendStatus(serviceInfo);
            }
        }

        /// <summary>
        /// Stopping relies on the flag. Each PipeMain notices it within about one 100 ms sleep,
        /// disposes its stream and returns, and the joins below wait for threads 0 to 3.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < numThreads; i++)
            {
                _PipeWorkers[i].RequestStop = true;
            }
            _Threads[0].Join();
            _Threads[1].Join();
            _Threads[2].Join();
            _Threads[3].Join();
        }
    }

    class PipeWorkerObject
    {
        /// <summary>
        /// The instance cap for the pipe name shared by all workers.
        /// </summary>
        private const int MAX_NUMBERS_OF_THREADS = 4;
        /// <summary>
        /// Off Windows, Mono's pipes have neither message mode nor access rules, so they are made
        /// in byte mode with no PipeSecurity.
        /// </summary>
        public static readonly PipeTransmissionMode TransmissionMode = Environment.OSVersion.Platform == PlatformID.Win32NT ? PipeTransmissionMode.Message : PipeTransmissionMode.Byte;

        /// <summary>
        /// SendTime and SendStatus both write this one field, so either flag sends whichever info
        /// arrived last.
        /// </summary>
        private ServiceInfo _serviceInfo;
        /// <summary>
        /// These flags are set by the caller's thread and cleared by the callback thread while it
        /// is connected.
        /// </summary>
        bool _SendTime = false;
        bool _SendStatus = false;
        bool _RequestStop = false;
        PipeSecurity _PipeSecurity;
        public NamedPipeServerStream pipeServer;

        /// <summary>
        /// The status moves from INITIALIZE to WAITING when a wait starts. The callback sets
        /// ALREADY_CONNECTED_ONCE when a client connects. After that client disconnects, PipeMain
        /// builds a new stream and sets WAITING again.
        /// </summary>
        private const int STATUS_INITIALIZE = 0;
        private const int STATUS_WAITING_FOR_CONNECTION = 1;
        private const int STATUS_ALREADY_CONNECTED_ONCE = 2;
        private int _Status = STATUS_INITIALIZE;

        public PipeWorkerObject(PipeSecurity ps)
        {
            _PipeSecurity = ps;
            pipeServer = new NamedPipeServerStream("ES_SYNC_PIPE", PipeDirection.InOut, MAX_NUMBERS_OF_THREADS, TransmissionMode, PipeOptions.Asynchronous, 1000, 1000, _PipeSecurity);
            _Status = STATUS_INITIALIZE;
        }

        public bool RequestStop
        {
            get { return _RequestStop; }
            set { _RequestStop = value; }
        }

        public void SendTime(ServiceInfo serviceInfo)
        {
            _serviceInfo = serviceInfo;
            _SendTime = true;
        }

        public void SendStatus(ServiceInfo serviceInfo)
        {
            _serviceInfo = serviceInfo;
            _SendStatus = true;
        }

        public void PipeMain()
        {
            while (!_RequestStop)
            {
                // Nothing happens while a wait is pending or while a client stays connected.
                if (!pipeServer.IsConnected && _Status != STATUS_WAITING_FOR_CONNECTION)
                {
                    if (_Status == STATUS_ALREADY_CONNECTED_ONCE)
                    {
                        // A stream whose client has left is replaced, not reused.
                        pipeServer.Dispose();
                        pipeServer = null;
                        pipeServer = new NamedPipeServerStream("ES_SYNC_PIPE", PipeDirection.InOut, MAX_NUMBERS_OF_THREADS, TransmissionMode, PipeOptions.Asynchronous, 1000, 1000, _PipeSecurity);
                        pipeServer.BeginWaitForConnection(this.PipeConnected, null);
                        _Status = STATUS_WAITING_FOR_CONNECTION;
                    }
                    else if (_Status == STATUS_INITIALIZE)
                    {
                        pipeServer.BeginWaitForConnection(this.PipeConnected, null);
                        _Status = STATUS_WAITING_FOR_CONNECTION;
                    }
                }
                Thread.Sleep(100);
            }
            // Disposing the stream can end a still-pending wait in the callback, whose catch
            // blocks then return.
            pipeServer.Dispose();
            pipeServer = null;
        }

        /// <summary>
        /// Off Windows, a client that is already waiting is called back at once on PipeMain's own
        /// thread, which would then stay in PipeCallBack's send loop and never see RequestStop; such
        /// a callback goes to a pool thread, where Windows always makes it.
        /// </summary>
        private void PipeConnected(IAsyncResult ar)
        {
            if (ar.CompletedSynchronously)
            {
                ThreadPool.QueueUserWorkItem(state => PipeCallBack(ar));
            }
            else
            {
                PipeCallBack(ar);
            }
        }

        private void PipeCallBack(IAsyncResult ar)
        {
            // PipeMain replaces the field once the client leaves and nulls it at stop, so the
            // callback keeps to the instance it serves.
            NamedPipeServerStream pipe = pipeServer;
            // Canceled or disposed waits, and a null stream left after stop, all return without
            // changing the status.
            try
            {
                pipe.EndWaitForConnection(ar);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (NullReferenceException)
            {
                return;
            }

            if (pipe.IsConnected)
            {
                // PipeMain reads this status after the disconnect and rebuilds the stream.
                _Status = STATUS_ALREADY_CONNECTED_ONCE;
                try
                {
                    
                    //Read Server
                    using (StreamReader readServer = new StreamReader(pipe))
                    {
                        // Write
                        using (StreamWriter sw = new StreamWriter(pipe))
                        {
                            // Each Write goes out to the client without waiting for the buffer to
                            // fill.
                            sw.AutoFlush = true;

                            // The loop runs until the client disconnects. Leaving both using
                            // blocks disposes the writer and reader, which also disposes the pipe
                            // stream.
                            while (pipe.IsConnected)
                            {
                                // Each flag is cleared before the info is read, so an update
                                // that comes meanwhile sets it again and is sent next.
                                if (_SendTime)
                                {
                                    _SendTime = false;
                                    // Each send is a complete XML document of the whole
                                    // ServiceInfo object.
                                    XmlSerializer xSer = new XmlSerializer(typeof(ServiceInfo));
                                    StringWriter strWriter = new StringWriter();
                                    xSer.Serialize(strWriter, _serviceInfo);
                                    sw.Write(strWriter.ToString());
                                }

                                if (_SendStatus)
                                {
                                    _SendStatus = false;
                                    XmlSerializer xSer = new XmlSerializer(typeof(ServiceInfo));
                                    StringWriter strWriter = new StringWriter();
                                    xSer.Serialize(strWriter, _serviceInfo);
                                    sw.Write(strWriter.ToString());
                                }
                                // A 10 ms wait between flag checks keeps the loop from spinning.
                                Thread.Sleep(10);
                            }
                        }
                    }
                }
                catch (IOException)
                {
                    // A broken client connection ends here. PipeMain then finds the stream
                    // disconnected and replaces it.
                    pipe.Dispose();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
    }
}
