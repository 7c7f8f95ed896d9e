using System;
using System.IO;
using System.Threading;
using System.IO.Pipes;
using System.Security.Principal;
using System.Xml.Serialization;

namespace IxteNo
{
    /// <summary>
    /// Client side of the local named pipe to the service; received status arrives through
    /// ServiceInfoReceived and the end of the connection through PipeBroken.
    /// </summary>
    class ClientPipe
    {
        public event ServiceInfoReceivedHandler ServiceInfoReceived;
        public delegate void ServiceInfoReceivedHandler(object sender, ServiceInfoEventArgs sea);
        public event PipeBrokenHandler PipeBroken;
        public delegate void PipeBrokenHandler(object sender);

        private const int PIPE_CONNECT_TIMEOUT = 1000;

        NamedPipeClientStream pipeClient;            
        StreamWriter sw;
        StreamReader sr;
        Thread ClientPipeThread;
        bool _ClosePipe = false;

	    public bool PipeIsConnected = false;

        public ClientPipe()
        {
	        // The receive thread is only started after a successful connect, so on timeout neither
	        // event is ever raised.
	        PipeIsConnected = OpenPipe();    //open pipe to the ixteno service
	        if(PipeIsConnected)
	        {
	            CreatePipeReceiveThread();   //start a thread to read incoming data from the service
	        }                                //continously issue PipeReceiveData()
        }
        //opens a pipe to a server
        private bool OpenPipe()
        {
            bool PipeIsConnected = false;


            pipeClient = new
            NamedPipeClientStream(".", "ES_SYNC_PIPE", PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
            sw = new System.IO.StreamWriter(pipeClient);
            sr = new System.IO.StreamReader(pipeClient);

            // The connect function waits at most PIPE_CONNECT_TIMEOUT milliseconds
            // for the pipe to become available
            try
            {
                pipeClient.Connect(PIPE_CONNECT_TIMEOUT);
                PipeIsConnected = true;
                //pipe will cause a flush of the pipe every write - that is after each line.
                sw.AutoFlush = true;
            }
            catch (TimeoutException)
            {
                PipeIsConnected = false;
            }
            return PipeIsConnected;
        }
        public void ClosePipe()
        {
            // Only sets a flag; the receive loop sees it after its current blocking Read returns,
            // so closing can wait for the next message.
            _ClosePipe = true;
        }
        //a background thread reads incoming serviceinfo packages and passes them up to the using components
        //through an event.
        private void CreatePipeReceiveThread()
        {
            if (ClientPipeThread != null) 
            {
                if (ClientPipeThread.ThreadState == System.Threading.ThreadState.Running)
                {
                    // The earlier thread is aborted before a new one is started, so two readers
                    // never share sr.
                    ClientPipeThread.Abort();
                }
            }
            ClientPipeThread = new Thread(PipeReceiveData);
            // Background so a blocked Read does not keep the process alive on exit.
            ClientPipeThread.IsBackground = true;
            ClientPipeThread.Start();

        }
        //reserve 5000 bytes for the receipt of data, and 5000 bytes because we don't
        //know the how big the ServiceInfo will be. 
        private void PipeReceiveData()
        {
            char[] chBuf = new char[10000];
            int BytesRead = 0;

            while (pipeClient.IsConnected && !_ClosePipe)
            {
                // Each Read is treated as one complete ServiceInfo document; at most 5000 chars
                // are read per call.
                try
                {
                    BytesRead = sr.Read(chBuf, 0, 5000);
                }
                catch (IOException)
                {
                    // Off Windows a pipe the service closes can end in a reset instead of 0 bytes.
                    break;
                }
                if (BytesRead > 0)
                {
                    try
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(ServiceInfo));
                        StringReader deserializeBuf = new StringReader(new string(chBuf, 0, BytesRead));
                        // A message split across reads, or two in one read, fails to deserialize
                        // and is dropped in the catch below.
                        ServiceInfo si = (ServiceInfo)serializer.Deserialize(deserializeBuf);

                        Thread.Sleep(10);
                        // Raised on this background thread, so handlers that touch form controls
                        // must marshal to the UI thread.
                        OnTimeCodeReceived(si);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                else
                {
                    // 0 chars is the end of the stream: the service closed its end, which under
                    // Mono leaves IsConnected true.
                    break;
                }
            }
            pipeClient.Close();
            pipeClient.Dispose();
            // Raised after the pipe is closed, whether the service disconnected or ClosePipe was
            // called.
            OnPipeBroken();
        }
        private void OnTimeCodeReceived(ServiceInfo si)
        {
            // The thread starts in the constructor, before the caller can attach a handler, so a
            // message that comes first is dropped.
            ServiceInfoReceived?.Invoke(this, new ServiceInfoEventArgs(si));
        }
        private void OnPipeBroken()
        {
            PipeBroken?.Invoke(this);
        }        
    }
}
