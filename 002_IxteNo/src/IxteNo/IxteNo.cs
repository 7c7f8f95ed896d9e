using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.IO;
using System.IO.Ports;
using System.Xml.Serialization;
using System.Diagnostics;
using Microsoft.Win32;

using System.Threading;

namespace IxteNo.IxteNo
{
    /// <summary>
    /// The IxteNo class provides functions to the IxteNo user interface
    /// and does the work of syncing the PC time from a NTP or a GPS/Timecode device
    /// </summary>
    public class IxteNo
    {
        private const byte FORMAT_D_START_CHAR = 0xff;
        private const byte FORMAT_D_END_CHAR = 0xfe;
        private const byte FORMAT_TC_USB_START_CHAR = 0xff;
        private const byte FORMAT_TC_USB_END_CHAR = 0xfe;

        SerialPort SerPort;
        ServerPipe _serverPipe;
        /// <summary>
        /// Index 0 holds the 29-day leap February (2505600 = 29 * 86400) so that indexes 1 to 12
        /// line up with month numbers.
        /// </summary>
        uint[] SecondsPerMonth = { 2505600, 2678400, 2419200, 2678400, 2592000, 2678400, 2592000, 2678400, 2678400, 2592000, 2678400, 2592000, 2678400 };
        /// <summary>
        /// Same layout as SecondsPerMonth: index 0 is the leap February and indexes 1 to 12 are the
        /// months in order.
        /// </summary>
        uint[] DaysPerMonth = { 29, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        Socket _socket;
        uint SecondsPerYear = 31536000;
        uint SecondsPerLeapYear = 31622400;
        uint SecondsPerDay = 86400;
        uint SecondsPerHour = 3600;
        uint SecondsPerMinute = 60;
        /// <summary>
        /// Seconds from the NTP era start to 2000-01-01 00:00 UTC; every timestamp here is counted
        /// from this value.
        /// </summary>
        uint SecondsOn2000 = 3155673600;
        /// <summary>
        /// Index into SecondsPerMonth and DaysPerMonth for a leap-year February.
        /// </summary>
        uint LEAP_YEAR_MONTH = 0;
        string _Error = "";
        string _status;
        byte[] _receiveData = new byte[256];
        Servers _servers = new Servers();
        Settings _settings = new Settings();
        IPEndPoint _destIPendPoint;
        EndPoint _destinationEndPoint;
        byte[] _requestTimestamp = new byte[8];
        IPEndPoint localEndPoint;
        Thread threadNTP;
        int _locked = 0;
        Thread threadSerial;
        byte[] InBuf = new byte[300];
        bool _NTPclientRunning = false;
        int _NTPsecondsBetweenUpdate = 300;
        int _updateCount = 5;
        ServiceInfo _serviceInfo = new ServiceInfo();
        bool _serialRunning = false;
        int _SerialSecondsBetweenUpdate = 10;
        int _receivePtr;
        byte[] _receiveBuffer = new byte[250];
        bool _formatD_boot = false;
        bool _timeBoot = false;
        bool _format_TC_USB_boot = false;
        SystemTime _sysTimeSerial = new SystemTime();
        SystemTime _sysTimeSerialLocal = new SystemTime();
        EventLog galnenixLog = new EventLog();

        short lastSecond = 0;

        /// <summary>
        /// Provides a path for the control panel which is stored in the registry. This is for backwards 
        /// compatilibility. The launcher program can call this path to find the control panel app.
        /// </summary>
        /// <returns>String - the path to the control panel executable</returns>
        public string GetControlPanelTargetPath()
        {
            return (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\galnenix\\IxteNo", "TargetDir", null);
        }

        /// <summary>
        /// Starts the background TalveVo either in Serial or NTP Client mode. 
        /// NTP or Serial mode are set via the settings.xml file in the programData directory
        /// </summary>
        public void Start()
        {
            try
            {
                _serverPipe = new ServerPipe();
                ReadSettingsFromFile();

                // The interval is set before the thread starts so the first countdown uses the
                // configured frequency.
                _NTPsecondsBetweenUpdate = GetSecondsBetweenUpdate(_settings.Frequency);

                if (_settings.TimeSource == Settings.TIME_SOURCE_NTP)
                {
                    StartNTPthread();
                    LogMessage("IxteNo started in NTP mode");
                }
                else
                {
                    StartSerialThread();
                    LogMessage("IxteNo started in serial mode");
                }
            }
            catch (Exception e)
            {
                LogMessage("Message: " + e.Message + "  Inner: " + e.InnerException);

            }
        }

        /// <summary>
        /// Logs messages to the event log
        /// </summary>
        /// <param name="message">The message to log</param>
        private void LogMessage(string message)
        {
            galnenixLog.Source = "IxteNo";
            galnenixLog.WriteEntry(message);
        }

        /// <summary>
        /// Stops IxteNo - used by the control panel when exiting. Stops the NTP and Serial threads
        /// </summary>
        public void Stop()
        {
            StopNTP();
            StopSerial();
            _serverPipe.Dispose();
            _serverPipe = null;
        }

        /// <summary>
        /// Provides access from other classes to the list of NTP servers 
        /// </summary>
        public Servers Servers
        {
            get { return _servers; }
        }

        /// <summary>
        /// Provides setting file access from other classes in the library. This is particularally useful
        /// for the user interface application class. Some of these settings are not in the control panel 
        /// interface but can be set by editing the Settings.xml file.
        /// </summary>
        public Settings Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Starts an NTP thread if one isn't already running
        /// </summary>
        public void StartNTP()
        {
            // A running thread spends most of its time asleep, so IsAlive is asked rather than
            // ThreadState; one that was told to stop but has not yet woken is kept running.
            if (threadNTP == null || !threadNTP.IsAlive)
            {
                StartNTPthread();
            }
            else
            {
                _NTPclientRunning = true;
            }
        }

        /// <summary>
        /// Stops the NTP thread gracefully
        /// </summary>
        public void StopNTP()
        {
            _NTPclientRunning = false;
        }

        /// <summary>
        /// Starts the thread to handle NTP clock updates
        /// </summary>
        private void StartNTPthread()
        {
            threadNTP = new Thread(NTPclientThread);
            threadNTP.Start();
        }

        /// <summary>
        /// NTP thread routine
        /// </summary>
        private void NTPclientThread()
        {
            // The first query runs about five seconds after start; after that, once every
            // _NTPsecondsBetweenUpdate one-second ticks.
            _updateCount = 5;
            _NTPclientRunning = true;
            CreateBindNTPsocket();

            while (_NTPclientRunning)
            {
                // Counts one-second sleeps, not wall time, so the period drifts by however long
                // each query takes.
                _updateCount--;
                if (_updateCount <= 0)
                {
                    _updateCount = _NTPsecondsBetweenUpdate;

                    // check if PC should be updated - might be display only
                    if (_settings.UpdatePCfromNTP)
                    {
                        GetNTPFromServers();
                    }
                }
                Thread.Sleep(1000);
            }

            //we are finished
            _socket.Close();
        }

        /// <summary>
        /// Querys the NTP servers and uses the first that a request could be sent to. 
        /// </summary>
        private void GetNTPFromServers()
        {
            // Stops at the first server whose request could be sent; success only means the send
            // and BeginReceiveFrom worked, not that a reply came back.
            for (int i = 0; i < _servers.ServerCount; i++)
            {
                if (GetNTPtime(_servers.GetServer(i).Address, _servers.GetServer(i).Port))
                {
                    _status = "Time Updated @ " + System.DateTime.Now.ToString() + " from " + _servers.GetServer(i).Address;
                    LogMessage(_status);
                    _serviceInfo.Status = _status;
                    _serviceInfo.InfoType = ServiceInfo.SERVICE_INFO_TYPE_STATUS;
                    _serverPipe.SendStatus(ref _serviceInfo);
                    return;
                }
            }
        }

        /// <summary>
        /// creates the NTP client socket for receiving UDP responses from the NTP servers. 
        /// </summary>
        private void CreateBindNTPsocket()
        {
            // Bound to an ephemeral port on all interfaces; replies come back to the port this
            // socket sent from.
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            localEndPoint = new IPEndPoint(IPAddress.Any, 0);
            _socket.Bind(localEndPoint);
        }

        /// <summary>
        /// Gets the NTP time from the provde NTP server address and port
        /// </summary>
        /// <param name="Server">The server address</param>
        /// <param name="Port">the UDP port to query the NTP server on</param>
        /// <returns>bool - true if the NTP request was sent and the receive was started with no errors</returns>
        public bool GetNTPtime(string Server, int Port)
        {
            byte[] sendData = new byte[48];
            // A fresh buffer each call; each receive hands its own buffer to its callback.
            _receiveData = new byte[1024];
            // Set version and client mode in first data byte
            sendData[0] = 0x0B;

            // Validate port number
            if (Port < 1 || Port > 65535)
            {
                _Error = "Port " + Port + " is out of range";
                LogMessage(_Error);
                return false;
            }

            // Attempt to resolve server address
            IPAddress[] ip_add;
            try
            {
                ip_add = Dns.GetHostAddresses(Server);
            }
            catch (SocketException)
            {
                ip_add = new IPAddress[0];
            }
            if (ip_add.Length == 0)
            {
                _Error = "Could not resolve address " + Server;
                LogMessage(_Error);
                return false;
            }
            IPAddress addr = ip_add[0];
            _destIPendPoint = new IPEndPoint(addr, Port);
            _destinationEndPoint = _destIPendPoint;

            byte[] localTime = new byte[8];

            getLocalNTPtime(ref localTime);

            // Our send time goes into the transmit timestamp at offset 40 and is kept so the
            // reply's origin field can be matched against it.
            Array.Copy(localTime, 0, sendData, 40, 8);
            _requestTimestamp = localTime;

            try
            {
                // A request that cannot be sent, e.g. with the network down, lets the caller try
                // the next server.
                _socket.SendTo(sendData, _destinationEndPoint);

                // The request is sent before the receive is posted; the reply is buffered by the
                // socket until it is read. Only the first 256 bytes of the 1024-byte buffer are
                // used.
                _socket.BeginReceiveFrom(_receiveData, 0, 256, SocketFlags.None, ref _destinationEndPoint, new AsyncCallback(ReceiveData), Tuple.Create(_socket, _receiveData));
            }
            catch (SocketException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Receives the NTP response from the remote NTP server
        /// This funtion is setup as an async callback method. It continues execution
        /// once a packet has been received
        /// </summary>
        /// <param name="iar">params are provided to the callback method from the BeginReceiveFrom method</param>
        private void ReceiveData(IAsyncResult iar)
        {
            try
            {
                byte[] destTime = new byte[8];

                getLocalNTPtime(ref destTime);

                Tuple<Socket, byte[]> state = (Tuple<Socket, byte[]>)iar.AsyncState;
                Socket remote = state.Item1;

                // The reply is in the buffer this receive was posted with. After a lost reply it
                // answers a later request than the one this receive was posted for, so it is
                // matched against the latest server and timestamp, copied at once because a later
                // GetNTPtime call replaces them.
                IPEndPoint server = _destIPendPoint;
                byte[] requestTimestamp = _requestTimestamp;
                byte[] receiveData = state.Item2;
                EndPoint sender = new IPEndPoint(IPAddress.Any, 0);

                int recv = remote.EndReceiveFrom(iar, ref sender);

                // only accept a full response from the queried server that answers our request
                if (recv < 48 || server == null || !sender.Equals(server))
                {
                    return;
                }
                // Bytes 24..31 of the reply are the origin timestamp, which a server echoes from
                // our transmit field; a mismatch means it answers some other request.
                if (!receiveData.Skip(24).Take(8).SequenceEqual(requestTimestamp))
                {
                    return;
                }

                processNTPresponse(receiveData, destTime);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Checks the received NTP packet and processes it if it is valid
        /// </summary>
        /// <param name="receiveData">The received data from the NTP server</param>
        /// <param name="DestinationTime">The local time when the packet was received</param>
        /// <returns>bool - true if the packet is valid and processing is OK</returns>
        private bool processNTPresponse(byte[] receiveData, byte[] DestinationTime)
        {
            byte leapIndicator = (byte)((receiveData[0] & 0xc0) >> 6);
            byte mode = (byte)(receiveData[0] & 0x07);
            if ((mode == 4 || mode == 5) && leapIndicator != 3)
            {
                ulong originTimestamp = getTotalMilliSecondsFromNTP(receiveData, 24);
                ulong receiveTimestamp = getTotalMilliSecondsFromNTP(receiveData, 32);
                ulong transmitTimestamp = getTotalMilliSecondsFromNTP(receiveData, 40);
                ulong destTime = getTotalMilliSecondsFromNTP(DestinationTime, 0);

                // Half of the round trip less the server's processing time. All operands are
                // unsigned, so if the server's transmit stamp is earlier than its receive stamp, or
                // the clocks disagree, the subtraction wraps and the cast keeps only the low 32
                // bits.
                uint delay = (uint)((destTime - originTimestamp - (transmitTimestamp - receiveTimestamp)) / 2);

                SystemTime NTPtime = new SystemTime();

                if (getTimeFromNTPinfo(ref NTPtime, transmitTimestamp, delay))
                {
                    NTPtime.SetTime();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the local Windows time and converts it into an NTP timestamp format
        /// </summary>
        /// <param name="NTPtime">Where the data is returned</param>
        private void getLocalNTPtime(ref byte[] NTPtime)
        {
            try
            {
                int i = 0;
                uint milliseconds = 0;
                uint tot_seconds_answer = SecondsOn2000;
                System.DateTime t2 = DateTime.Now.ToUniversalTime();
                int Yearsince2000 = t2.Year - 2000;
                for (i = 1; i <= Yearsince2000; i++)
                {
                    // Years 1, 5, 9 and so on after 2000 add a leap year's seconds, so the count
                    // for year i includes the year before it; 2000 itself is counted when i is 1.
                    if (((i) % 4) == 1) tot_seconds_answer += SecondsPerLeapYear;
                    else tot_seconds_answer += SecondsPerYear;
                }
                for (i = 1; i < t2.Month; i++)
                {
                    // A February in a year divisible by four since 2000 uses the 29-day entry held
                    // at index 0 of SecondsPerMonth.
                    if ((i == 2) && (Yearsince2000 % 4 == 0))
                    {
                        tot_seconds_answer += SecondsPerMonth[LEAP_YEAR_MONTH];
                    }
                    else
                    {
                        tot_seconds_answer += SecondsPerMonth[i];
                    }
                }

                tot_seconds_answer += SecondsPerDay * (uint)(t2.Day - 1);
                tot_seconds_answer += SecondsPerHour * (uint)t2.Hour;
                tot_seconds_answer += (uint)t2.Minute * SecondsPerMinute;
                tot_seconds_answer += (uint)t2.Second;
                
                NTPtime[0] = (byte)(tot_seconds_answer / (256 * 256 * 256));
                uint L1 = tot_seconds_answer % (256 * 256 * 256);
                NTPtime[1] = (byte)(L1 / (256 * 256));
                uint L2 = L1 % (256 * 256);
                NTPtime[2] = (byte)(L2 / 256);
                NTPtime[3] = (byte)(L2 % 256);

                // The fraction field scales milliseconds onto a 32-bit range: 500 ms gives 0.5 *
                // 0xffffffff = 0x7fffffff, written big-endian into bytes 4..7.
                milliseconds = (uint)((t2.Millisecond / 1000.0) * 0xffffffff);
                NTPtime[4] = (byte)(milliseconds / (256 * 256 * 256));
                L1 = milliseconds % (256 * 256 * 256);
                NTPtime[5] = (byte)(L1 / (256 * 256));
                L2 = L1 % (256 * 256);
                NTPtime[6] = (byte)(L2 / 256);
                NTPtime[7] = (byte)(L2 % 256);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The error state - use this to get an error message
        /// </summary>
        public string Error
        {
            get { return _Error; }
            set { _Error = value; }
        }

        /// <summary>
        /// The current status 
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }


        /// <summary>
        /// The last local system time received fromthe serial timecode source
        /// </summary>
        public SystemTime SerialTimeLocal
        {
            get { return _sysTimeSerialLocal; }
        }

        /// <summary>
        /// Get the time in milliseconds from the 8 byte NTP timestamp format 
        /// </summary>
        /// <param name="ntpData">byte array containing the received NTP packet</param>
        /// <param name="offset">Where the data starts in the array</param>
        /// <returns>ULONG of the total number of milliseconds from the NTP base date/time</returns>
        private ulong getTotalMilliSecondsFromNTP(byte[] ntpData, int offset)
        {
            uint seconds = getSecondsFromNTP(ntpData, offset);
            uint milliseconds = getMilliSecondsFromNTP(ntpData, offset + 4);
            // Seconds become milliseconds inside a ulong, so 32-bit seconds times 1000 cannot
            // overflow.
            return 1000ul * seconds + milliseconds;

        }

        /// <summary>
        /// Retrieves the NTP seconds
        /// </summary>
        /// <param name="ntpData">byte array containing the received NTP packet</param>
        /// <param name="offset">Where the data starts in the array</param>
        /// <returns>number of seconds</returns>
        private uint getSecondsFromNTP(byte[] ntpData, int offset)
        {
            uint intpart = 0;
            intpart = (uint)(ntpData[offset] * 256 * 256 * 256);
            intpart += (uint)(ntpData[offset + 1] * 256 * 256);
            intpart += (uint)(ntpData[offset + 2] * 256);
            intpart += (uint)(ntpData[offset + 3]);
            return intpart;
        }

        /// <summary>
        /// Retrieves the NTP fraction of a second as milliseconds
        /// </summary>
        /// <param name="ntpData">byte array containing the received NTP packet</param>
        /// <param name="offset">Where the data starts in the array</param>
        /// <returns>number of milliseconds</returns>
        private uint getMilliSecondsFromNTP(byte[] ntpData, int offset)
        {
            uint intpart = 0;

            intpart = (uint)(ntpData[offset] * 256 * 256 * 256);
            intpart += (uint)(ntpData[offset + 1] * 256 * 256);
            intpart += (uint)(ntpData[offset + 2] * 256);
            intpart += (uint)(ntpData[offset + 3]);
            // Divides the 32-bit fraction by 2^32 (4294967295 is used) and scales to milliseconds:
            // 0x80000000 gives 500.
            uint milliseconds = (uint)((intpart / (4.2949672950 * 1000000000)) * 1000);
            return milliseconds;
        }

        /// <summary>
        /// Converts the NTP time stamp received into a Windows time format
        /// </summary>
        /// <param name="systimeNTP">Where the windows time object is returned</param>
        /// <param name="NTPtimeInMilliSeconds">The NTP time in milliseconds format</param>
        /// <param name="delay">How long before the packet was received from the server in milliseconds</param>
        /// <returns></returns>
        private bool getTimeFromNTPinfo(ref SystemTime systimeNTP, ulong NTPtimeInMilliSeconds, uint delay)
        {
            uint year = 0;
            uint month = 1;
            uint day = 1;
            uint hour = 0;
            uint minute = 0;
            uint seconds;
            uint milliseconds;
            uint answerMilliseconds;

            seconds = (uint)(NTPtimeInMilliSeconds / 1000);
            milliseconds = (uint)(NTPtimeInMilliSeconds % 1000);
            // Rejects any timestamp at or before 2000; the year loop below assumes seconds counted
            // from 2000.
            if (seconds <= SecondsOn2000)
            {
                return false;
            }

            seconds -= SecondsOn2000;

            // Year 0 here is 2000, so every year divisible by four is taken as a leap year.
            for (year = 0; ; )
            {
                if ((year % 4) == 0)
                {
                    if (seconds >= SecondsPerLeapYear)
                    {
                        seconds -= SecondsPerLeapYear;
                        year++;
                    }
                    else
                        break;
                }
                else
                {
                    if (seconds >= SecondsPerYear)
                    {
                        seconds -= SecondsPerYear;
                        year++;
                    }
                    else
                        break;

                }
            }


            for (month = 1; ; )
            {
                if ((month == 2) && ((year % 4) == 0))
                {
                    if (seconds >= SecondsPerMonth[LEAP_YEAR_MONTH])
                    {
                        seconds -= SecondsPerMonth[LEAP_YEAR_MONTH];
                        month++;
                    }
                    else
                        break;
                }
                else
                {
                    if (seconds >= SecondsPerMonth[month])
                    {
                        seconds -= SecondsPerMonth[month];
                        month++;
                    }
                    else
                        break;
                }
            }

            // Remaining seconds are inside the current month: 90061 gives day 2, 01:01:01.
            day = seconds / SecondsPerDay + 1;
            seconds = seconds % SecondsPerDay;
            hour = seconds / SecondsPerHour;
            seconds = seconds % SecondsPerHour;
            minute = seconds / SecondsPerMinute;
            seconds = seconds % SecondsPerMinute;

            uint delaySeconds = delay / 1000;
            uint delayMilliseconds = delay % 1000;

            // The delay is added after the date is split, so a carry has to ripple through
            // seconds, minutes, hours, days, months and years by hand.
            answerMilliseconds = milliseconds + delayMilliseconds;

            if (answerMilliseconds >= 1000)
            {
                answerMilliseconds -= 1000;
                delaySeconds++;
            }

            seconds += delaySeconds;
            if (seconds >= 60)
            {
                seconds -= 60;
                minute++;
                if (minute == 60)
                {
                    minute = 0;
                    hour++;
                    if (hour == 24)
                    {
                        hour = 0;
                        day++;
                        // A leap February rolls over into March after day 29; any other month uses
                        // DaysPerMonth and may wrap December into January of the next year.
                        if ((year % 4) == 0 && month == 2)
                        {
                            if (day > DaysPerMonth[LEAP_YEAR_MONTH])
                            {
                                day = 1;
                                month = 3;
                            }
                        }
                        else if (day > DaysPerMonth[month])
                        {
                            day = 1;
                            month++;
                            if (month == 13)
                            {
                                month = 1;
                                year++;
                            }
                        }
                    }
                }
            }

            systimeNTP.Time.Year = (short)(year + 2000);
            systimeNTP.Time.Month = (short)month;
            systimeNTP.Time.Day = (short)day;
            systimeNTP.Time.Hour = (short)hour;
            systimeNTP.Time.Minute = (short)minute;
            systimeNTP.Time.Second = (short)seconds;
            systimeNTP.Time.Milliseconds = (short)answerMilliseconds;

            return true;

        }


        /// <summary>
        /// Saves the NTP Servers to file
        /// </summary>
        public void SaveServersToFile()
        {
            _servers.SaveServersToFile();
        }


        /// <summary>
        /// Saves settings to file - should be called as soon as any setting is changed
        /// </summary>
        public void SaveSettings()
        {
            // Resetting the countdown makes a new frequency take effect in about five seconds
            // instead of at the end of the old period.
            _updateCount = 5;
            _NTPsecondsBetweenUpdate = GetSecondsBetweenUpdate(_settings.Frequency);
            SaveSettingsToFile();
        }

        /// <summary>
        /// Returns the number of seconds to wait between updates from NTP
        /// </summary>
        /// <param name="freq">the frequency selected from the control panel</param>
        /// <returns></returns>
        public int GetSecondsBetweenUpdate(int freq)
        {
            // Maps the control panel choice to seconds; unknown values fall back to five minutes,
            // the same as choice 1.
            int seconds;
            switch(freq)
            {
                case Settings.FREQUENCY_1_MINUTE:
                    seconds = 60;
                    break;
                case Settings.FREQUENCY_5_MINUTE:
                    seconds = 300;
                    break;
                case Settings.FREQUENCY_10_MINUTE:
                    seconds = 600;
                    break;
                case Settings.FREQUENCY_30_MINUTE:
                    seconds = 1800;
                    break;
                case Settings.FREQUENCY_60_MINUTE:
                    seconds = 3600;
                    break;
                case Settings.FREQUENCY_6_HOUR:
                    seconds = 21600;
                    break;
                case Settings.FREQUENCY_12_HOUR:
                    seconds = 43200;
                    break;
                default:
                    seconds = 300;
                    break;
            }
            return seconds;
        }

        /// <summary>
        /// Saves settings to file in the GALNENIX\IxteNo\settings.xml file
        /// </summary>
        public void SaveSettingsToFile()
        {
            string commonapp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string filepathName = Path.Combine(commonapp, @"GALNENIX\IxteNo");
            string fileSettingsName = Path.Combine(filepathName, "settings.xml");

            // When the folder is missing it is only created and nothing is written on this call.
            if (Directory.Exists(filepathName)) //check if the directory exists, if it doesn't exist, create it
            {
                try
                {
                    XmlSerializer s = new XmlSerializer(typeof(Settings));
                    using (TextWriter w = new StreamWriter(fileSettingsName))
                    {
                        s.Serialize(w, _settings);
                    }
                }
                catch (Exception e)
                {
                    Directory.CreateDirectory(filepathName);
                    LogMessage(e.Message);
                }
            }
            else
            {
                Directory.CreateDirectory(filepathName);
            }
        }

        /// <summary>
        /// Reads the settings from file in the GALNENIX\IxteNo\settings.xml file
        /// </summary>
        public void ReadSettingsFromFile()
        {
            string commonapp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string filepathName = Path.Combine(commonapp, @"GALNENIX\IxteNo");
            string fileSettingsName = Path.Combine(filepathName, "settings.xml");

            // A missing file makes the folder and writes the default settings, so later starts
            // find a file.
            if (Directory.Exists(filepathName) && File.Exists(fileSettingsName)) //check if the directory exists, if it doesn't exist, create it
            {
                try
                {
                    XmlSerializer s = new XmlSerializer(typeof(Settings));
                    using (TextReader r = new StreamReader(fileSettingsName))
                    {
                        // On a deserialise error the earlier Settings object is kept.
                        _settings = (Settings)s.Deserialize(r);
                    }
                }
                catch (Exception e)
                {
                    LogMessage(e.Message);
                }
            }
            else
            {
                Directory.CreateDirectory(filepathName);
                SaveSettingsToFile();
            }
        }


        /// <summary>
        /// Starts the ESEusb serial port thread with the provided com port number
        /// </summary>
        /// <param name="Comport">The COM port name</param>
        public void StartSerial(string Comport)
        {
            // As in StartNTP: a running thread is mostly asleep, and one told to stop is kept.
            if (threadSerial == null || !threadSerial.IsAlive)
            {
                _settings.Comport = Comport;
                StartSerialThread();
            }
            else
            {
                _serialRunning = true;
            }
        }


        /// <summary>
        /// Start the IxteNo serial port thread
        /// </summary>
        public void StartSerialThread()
        {
            threadSerial = new Thread(NTPserialThread);
            threadSerial.Start();
        }

        /// <summary>
        /// Tell the serial port thread to gracefully terminate
        /// </summary>
        public void StopSerial()
        {
            _serialRunning = false;
        }

        /// <summary>
        /// The serial port thread. This thread remains open until the thread is notified to terminate.
        /// The serial port closes and re-opens if a it losses contact with the source device.
        /// </summary>
        private void NTPserialThread()
        {
            // After a failed open the thread waits about six minutes (360 one-second sleeps)
            // before trying again, and checks the stop flag every second.
            int retryDelay = 360;
            int retryIndex = 0;

            _serialRunning = true;

            // keep the serial port open all the time, until this thread is closed
            while (_serialRunning)
            {
                // A new SerialPort on each pass; the old one is disposed at the end of the pass or
                // in the catch.
                SerPort = new SerialPort();

                try
                {
                    // try and open the sctive comport
                    if (ConnectToUnit(_settings.Comport))
                    {
                        // Data is handled by the DataReceived event on another thread, so this
                        // loop only keeps the port open.
                        while (_serialRunning)
                        {
                            // program driven by serial interrupt, so just delay
                            Thread.Sleep(1000);
                        }
                    }
                    else // couldn't connect to the comport, wait a while then try again - 
                    {
                        retryIndex = 0;
                        while (retryIndex < retryDelay)
                        {
                            retryIndex++;
                            Thread.Sleep(1000);
                            if (!_serialRunning)  // if not running - exit now
                                break;
                        }

                    }

                    // close the serial port before terminating
                    CloseSerialPort();
                    SerPort.Dispose();
                    SerPort = null;
                }
                catch (Exception e)
                {
                    LogMessage("In Serial thread " + e.Message);
                    SerPort.Dispose();
                    SerPort = null;
                }
            }
        }

        /// <summary>
        /// Process the data from a serial timecode source
        /// </summary>
        /// <param name="Buf">The byte array of received data</param>
        /// <param name="NumBytes">The number or bytes </param>
        /// <returns></returns>
        private bool ProcessSerialBytes(byte[] Buf, int NumBytes)
        {
            byte b;
            int i;
            bool ret = false;
           
            for (i = 0; i < NumBytes; i++)
            {
                b = Buf[i];

                switch (b)
                {
                    // 0xff starts a format D frame; any partial text line is dropped.
                    case FORMAT_D_START_CHAR:
                        _receivePtr = 0;
                        _formatD_boot = true;
                        break;
                    case FORMAT_D_END_CHAR:
                        // A format D frame is good only when 12 payload bytes came before the 0xfe
                        // end byte; the post-increment compares the count before the terminator.
                        if (_receivePtr++ == 12)
                        {
                            getTimeFromFormatD(ref _sysTimeSerial, _receiveBuffer);
                            SetTimeWithAsc(ref _sysTimeSerial);
                            
                            getTimeLocalFromFormatD(ref _sysTimeSerialLocal, _receiveBuffer);
                            _serviceInfo.SerialTime = _sysTimeSerialLocal;
                            _serviceInfo.Locked = 1;
                            _serviceInfo.InfoType = ServiceInfo.SERVICE_INFO_TYPE_TIME;
                            _serverPipe.SendTime(ref _serviceInfo);
                        }
                        _receivePtr = 0;
                        _formatD_boot = false;
                        break;
                    case 0x0a:
                    case 0x0d:
                        if (!_formatD_boot)
                        {
                            // The first line after start or a reset is skipped, since it may be
                            // only part of a line; more than 15 characters are needed.
                            if (_receivePtr > 15 && _timeBoot) //minimum count, or we don't have a full time frame - must be from boot process
                            {
                                // With fewer than 200 characters the terminator stays inside the
                                // 250-byte buffer.
                                _receiveBuffer[_receivePtr] = 0; //terminate the string - may not be necessary
                                bool serialTimeOk = GetTimeFromNonFormatD(ref _sysTimeSerialLocal, _receiveBuffer, _receivePtr);

                                // if the serial port actaully returned a time value, then process that now
                                if (serialTimeOk)
                                {
                                    SetTimeWithAsc(ref _sysTimeSerialLocal);
                                    _serviceInfo.SerialTime = _sysTimeSerialLocal;
                                    _serviceInfo.Locked = 1;
                                    _serverPipe.SendTime(ref _serviceInfo);
                                    SerPort.DiscardInBuffer();
                                }
                            }
                            _timeBoot = true;
                            _receivePtr = 0;
                        }
                        else //format D is not terminated by cr and lf, so carry on (add cr lf to string)
                        {
                            _receiveBuffer[_receivePtr] = b;
                            _receivePtr++;
                        }
                        break;
                    default:
                        _receiveBuffer[_receivePtr++] = b;
                        // Caps the buffer when no end byte comes; reset clears both framing flags,
                        // so the next line is skipped again.
                        if (_receivePtr > 199) //if we have too many junk chars or too many TOD chars, then reset
                        {
                            _formatD_boot = false;
                            _timeBoot = false;
                            _receivePtr = 0;
                        }
                        break;
                }
            }

            return ret;
        }


        /// <summary>
        /// Process the data received from a TC-USB device
        /// </summary>
        /// <param name="Buf">The byte array of received data</param>
        /// <param name="NumBytes">The number or bytes </param>
        /// <returns></returns>
        private bool ProcessTC_USB_Bytes(byte[] Buf, int NumBytes)
        {
            byte b;
            int i;
            bool ret = false;
            
            for (i = 0; i < NumBytes; i++)
            {
                b = Buf[i];

                switch (b)
                {
                    case FORMAT_TC_USB_START_CHAR: //ff = start of USB time
                        _receivePtr = 0;
                        _format_TC_USB_boot = true;
                        break;
                    case FORMAT_TC_USB_END_CHAR: //fe = EOM 
                        // A TC-USB frame needs exactly 15 payload bytes before the end byte.
                        if (_receivePtr++ == 15) //if we have the correct count and the EOM char, then process, provided we locked onto them
                        {
                            bool goodTime = getTimeLocalFromTCUSBFormat(ref _sysTimeSerial, _receiveBuffer);
                            // if no new second we don't want to send to service since info type will be same and causes problems
                            if (goodTime)
                            {
                                _serviceInfo.SerialTime = _sysTimeSerial;
                                _serviceInfo.InfoType = ServiceInfo.SERVICE_INFO_TYPE_TIME;
                                // Byte 13 holds flags: bit 0x10 is lock and the low four bits are
                                // the mode; the PC clock is set only when locked.
                                _serviceInfo.Locked = (_receiveBuffer[13] & 0x10) > 0 ? 1 : 0;
                                _serviceInfo.Mode = _receiveBuffer[13] & 0x0f;
                                _serverPipe.SendTime(ref _serviceInfo);
                                if (_serviceInfo.Locked == 1)
                                {
                                    SetTimeWithAsc(ref _sysTimeSerial);
                                }

                            }
                            else
                            {
                                int lockStatus = (_receiveBuffer[13] & 0x10) > 0 ? 1 : 0;
                                // An unlock is reported and logged once, on the change from locked
                                // to unlocked, not for every frame.
                                if ((_locked != lockStatus) && (lockStatus == 0))
                                {
                                    LogMessage("Not Locked Receive");
                                    _serviceInfo.InfoType = ServiceInfo.SERVICE_INFO_TYPE_TIME;
                                    _serviceInfo.Locked = lockStatus;
                                    _serverPipe.SendTime(ref _serviceInfo);
                                }
                                _locked = lockStatus;
                            }
                        }
                        _receivePtr = 0;
                        _format_TC_USB_boot = false;
                        break;
                    default:
                        _receiveBuffer[_receivePtr++] = b;
                        if (_receivePtr > 199) // too many junk chars or too many TOD - time out
                        {
                            _format_TC_USB_boot = false;
                            _receivePtr = 0;
                        }
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// This is the serial port interrupt routine - processes the received timecode data
        /// </summary>
        /// <param name="sender">Not Used</param>
        /// <param name="e">Not Used</param>
        private void ProcessReceivedBytes(object sender, SerialDataReceivedEventArgs e)
        {
            int NumBytes = 0;

            int ByteCount = SerPort.BytesToRead;

            if (ByteCount > 0)
            {
                // More bytes than InBuf holds (300) are thrown away instead of being read in
                // pieces.
                if (ByteCount > InBuf.Length)
                {
                    SerPort.DiscardInBuffer();  // we have too many bytes to read now - something wrong here, so dump this
                }
                else
                {
                    NumBytes = SerPort.Read(InBuf, 0, ByteCount);
                    if (_settings.TimeSource == Settings.TIME_SOURCE_SERIAL)
                        ProcessSerialBytes(InBuf, NumBytes);
                    else
                        ProcessTC_USB_Bytes(InBuf, NumBytes);
                }
            }
        }

        /// <summary>
        /// This function is unused, but it is here just in case someone wants to process the timecode bytes themselves
        /// </summary>
        /// <param name="Buf">The received data bytes</param>
        /// <param name="NumBytes">The number of bytes received</param>
        /// <returns></returns>
        private bool ProcessReceivedBytes2(byte[] Buf, int NumBytes)
        {
            if (_settings.TimeSource == Settings.TIME_SOURCE_SERIAL)
                return ProcessSerialBytes(Buf, NumBytes);
            else
                return ProcessTC_USB_Bytes(Buf, NumBytes);
        }


        /// <summary>
        /// Sets the PD clock from the timecode source
        /// </summary>
        /// <param name="st">The time object containing the source time</param>
        private void SetTimeWithAsc(ref SystemTime st)
        {
            // Shares _updateCount with the NTP thread. Counting frames, one per second, the PC
            // clock is set about once every _SerialSecondsBetweenUpdate frames.
            _updateCount--;
            if (_updateCount <= 0)
            {
                _updateCount = _SerialSecondsBetweenUpdate;

                // check if PC should be updated - might be display only
                if (_settings.UpdatePCfromSerial)
                {
                    // LocalOrUTC 0 means the source time is local; any other value means UTC.
                    if (_settings.LocalOrUTC == 0)
                    {
                        st.SetLocalTime();
                        LogMessage("Setting Local Time now with ascii");
                    }
                    else
                    {
                        st.SetSystemTime();
                        LogMessage("Setting UTC Time now with ascii");
                    }
                }
            }
        }


        /// <summary>
        /// Get the time info from from the Asccoding GPS receiver
        /// </summary>
        /// <param name="systime">This is where the received data is returned</param>
        /// <param name="buffer">The received data buffer</param>
        /// <returns>bool - whether the time could be parsed or not</returns>
        private bool GetTimeFromNonFormatD(ref SystemTime systime, byte[] buffer, int count)
        {
            bool retVal = false;
            string s = Encoding.ASCII.GetString(buffer, 0, count);

            // Both text formats are 22 characters long; A is tried first, then format 0.
            if (s.Length == 22)
            {
                retVal = ParseFormatA(ref systime, s);
                if (retVal)
                {
                    return true;
                }
                retVal = ParseFormat0(ref systime, s);
                if (retVal)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses the time from serial frame format0
        /// </summary>
        /// <param name="systime">The result is returned here</param>
        /// <param name="s">string to be parsed</param>
        /// <returns>bool - true if time was parsed OK</returns>
        private bool ParseFormat0(ref SystemTime systime, string s)
        {
            try
            {
                if (s.Substring(0, 1) != " " && s.Substring(0, 1) != "*")
                {
                    return false;
                }
                if (s.Substring(1, 2) != "  ")
                {
                    return false;
                }
                int dayOfYear1 = int.Parse(s.Substring(3, 3));

                if (dayOfYear1 > 366)
                {
                    return false;
                }
                if (s.Substring(6, 1) != " ")
                {
                    return false;
                }
                systime.Time.Hour = (short)int.Parse(s.Substring(7, 2));
                if (s.Substring(9, 1) != ":")
                {
                    return false;
                }
                systime.Time.Minute = (short)int.Parse(s.Substring(10, 2));
                if (s.Substring(12, 1) != ":")
                {
                    return false;
                }
                systime.Time.Second = (short)int.Parse(s.Substring(13, 2));
                if (s.Substring(17, 3) != "TZ=")
                {
                    return false;
                }

                // Format 0 carries only day-of-year and time, so the date comes from the PC clock
                // in the same zone the time is set in.
                DateTime datetime = _settings.LocalOrUTC == 0 ? DateTime.Now : DateTime.UtcNow;

                systime.Time.Day = (short)datetime.Day;
                systime.Time.Month = (short)datetime.Month;
                systime.Time.Year = (short)datetime.Year;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Parses the time from serial frame format A
        /// </summary>
        /// <param name="systime">The result is returned here</param>
        /// <param name="s">string to be parsed</param>
        /// <returns>bool - true if time was parsed OK</returns>
        private bool ParseFormatA(ref SystemTime systime, string s)
        {
            try
            {
                systime.Time.Month = (short)int.Parse(s.Substring(0, 2));
                if (s.Substring(2, 1) != "-")
                {
                    return false;
                }
                systime.Time.Day = (short)int.Parse(s.Substring(3, 2));
                if (s.Substring(5, 1) != "-")
                {
                    return false;
                }
                // The two-digit year is taken to be in 2000..2099.
                systime.Time.Year = (short)int.Parse(s.Substring(6, 2));
                systime.Time.Year += 2000;
                if (s.Substring(8, 2) != "  ")
                {
                    return false;
                }
                if (s.Substring(13, 1) != ":")
                {
                    return false;
                }
                systime.Time.Hour = (short)int.Parse(s.Substring(14, 2));
                if (s.Substring(16, 1) != ":")
                {
                    return false;
                }
                systime.Time.Minute = (short)int.Parse(s.Substring(17, 2));
                if (s.Substring(19, 1) != ":")
                {
                    return false;
                }
                systime.Time.Second = (short)int.Parse(s.Substring(20, 2));
            }
            catch (Exception)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Retrieves the time from Serial GALNENIX format D
        /// </summary>
        /// <param name="systimeFormatD">where the result is returned</param>
        /// <param name="rbuf">The received data buffer</param>
        private void getTimeFromFormatD(ref SystemTime systimeFormatD, byte[] rbuf)
        {
            systimeFormatD.Time.Day = rbuf[0];
            systimeFormatD.Time.Month = rbuf[1];
            systimeFormatD.Time.Year = (short)(rbuf[2] + 2000);
            systimeFormatD.Time.Hour = rbuf[3];
            systimeFormatD.Time.Minute = rbuf[4];
            systimeFormatD.Time.Second = rbuf[5];
            systimeFormatD.Time.Milliseconds = 0;
        }

        /// <summary>
        /// Retrieves the local time from Serial GALNENIX format D
        /// </summary>
        /// <param name="systimeFormatD">where the result is returned</param>
        /// <param name="rbuf">The received data buffer</param>
        private void getTimeLocalFromFormatD(ref SystemTime systimeFormatD, byte[] rbuf)
        {
            systimeFormatD.Time.Day = rbuf[6];
            systimeFormatD.Time.Month = rbuf[7];
            systimeFormatD.Time.Year = (short)(rbuf[8] + 2000);
            systimeFormatD.Time.Hour = rbuf[9];
            systimeFormatD.Time.Minute = rbuf[10];
            // The local time uses the second from byte 5, as in the UTC half; the frame has no
            // separate local second.
            systimeFormatD.Time.Second = rbuf[5];
            systimeFormatD.Time.Milliseconds = 0;
        }

        /// <summary>
        /// Retrieves the time from a TC-USB device, with the time returned in local time
        /// </summary>
        /// <param name="tcUSBtime">Where the converted time is returned</param>
        /// <param name="rbuf">The received byte data buffer to be converted</param>
        /// <returns>bool - true if the timecode second has changed since last received, false if not</returns>
        private bool getTimeLocalFromTCUSBFormat(ref SystemTime tcUSBtime, byte[] rbuf)
        {
            bool ret = false;

            // we have to see if we've already applied this second - otherwise we will wait 10s before we actually update the pc time 
            // and will be forever 10s out of syn with the timecode
            if (lastSecond != rbuf[1])
            {
                // Without year data in the timecode the date comes from the PC clock in the same
                // zone as the set.
                if (_settings.YearInTimecode == true)
                {
                    tcUSBtime.Time.Day = rbuf[6];
                    tcUSBtime.Time.Month = rbuf[7];
                    tcUSBtime.Time.Year = (short)(rbuf[8] + 2000);
                }
                else
                {
                    if (_settings.LocalOrUTC == 0)
                    {
                        DateTime dt = DateTime.Now;
                        tcUSBtime.Time.Day = (short)dt.Day;
                        tcUSBtime.Time.Month = (short)dt.Month;
                        tcUSBtime.Time.Year = (short)dt.Year;
                    }
                    else
                    {
                        DateTime dt = DateTime.UtcNow;
                        tcUSBtime.Time.Day = (short)dt.Day;
                        tcUSBtime.Time.Month = (short)dt.Month;
                        tcUSBtime.Time.Year = (short)dt.Year;
                    }
                }
                // TC-USB bytes run from small to large units: 0 is tenths of a second, then
                // second, minute, hour.
                tcUSBtime.Time.Hour = rbuf[3];
                tcUSBtime.Time.Minute = rbuf[2];
                tcUSBtime.Time.Second = rbuf[1];
                // Byte 0 counts tenths, so 7 becomes 700 ms.
                tcUSBtime.Time.Milliseconds = (short)(100 * rbuf[0]);
                ret = true;
            }
            lastSecond = tcUSBtime.Time.Second;
            return ret;
        }
        
        private bool ConnectToUnit(string Comport)
        {
            if (OpenPort(Comport))
            {
                _status = Comport + " Opened";
                LogMessage(_status);
                // now setup the timecode reader - we are using either FREERUN mode for ES131 or CONTINUOUS mode for the ES130
                // I want to ensure we don't have to set these --- ie set them and forget them
                if (_settings.TimeSource == Settings.TIME_SOURCE_TC_USB)
                {
                    byte[] txbuf = new byte[1];
                    txbuf[0] = (byte)_settings.TimeSourceType;
                    // One setup byte: the source type in the low bits, 0x20 turns on error
                    // correction and 0x40 error detection.
                    txbuf[0] = (_settings.ErrorCorrect) ? (byte)(txbuf[0] | 0x20) : txbuf[0];
                    txbuf[0] = (_settings.ErrorDetect) ? (byte)(txbuf[0] | 0x40) : txbuf[0];
                    _status = "Setting timecode type to: " + txbuf[0].ToString("x2");
                    LogMessage(_status);
                    SerPort.Write(txbuf, 0, 1);
                }
                return true;
            }
            else
            {
                _status = "Could not open comport - " + Comport;
                LogMessage(_status);
                return false;
            }
        }


        /// <summary>
        /// Returns the timesource type as defined by the model
        /// </summary>
        /// <param name="ModelIndex">.e.g. ES130 or ES131</param>
        /// <param name="TimeSourceType">Freerun. Continuous or External</param>
        /// <returns>the tc-usb as defney by the model passed in</returns>
        private byte GetTimeSourceType(int ModelIndex, int TimeSourceType)
        {
            if (ModelIndex == 2) // ES131
            {
                // Model index 2 shifts the type code up by five; other models use it unchanged.
                return (byte)(5 + TimeSourceType);
            }
            else
            {
                return (byte)TimeSourceType;
            }
        }

        /// <summary>
        /// Open specifed comport
        /// </summary>
        /// <param name="PortName">The port name</param>
        public bool OpenPort(string PortName)
        {
            // A port left open is closed and given two seconds to free up before it is reopened.
            if (SerPort != null)
            {
                if (SerPort.IsOpen)
                {
                    SerPort.Close();
                    LogMessage("Port was open already");
                    Thread.Sleep(2000);
                }
            }

            try
            {
                // Open the port
                SerPort.PortName = PortName;
                InitializeSerialPort(_settings.TimeSource);
                SerPort.Open();
                SerPort.DiscardInBuffer();
            }
            catch (Exception e)
            {
                LogMessage("In Open port " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Initializes the serial port for data comms
        /// </summary>
        /// <param name="timeSource"></param>
        private void InitializeSerialPort(int timeSource)
        {
            if (timeSource == Settings.TIME_SOURCE_SERIAL)
            {
                SerPort.BaudRate = 9600;  
            }
            else
            {
                // The TC-USB reader uses 153600 baud; serial GPS and timecode sources use 9600.
                SerPort.BaudRate = 153600;     
            }
            SerPort.Parity = Parity.None;
            SerPort.StopBits = StopBits.One;
            // Raises DataReceived for each byte so that frame end bytes are handled at once.
            SerPort.ReceivedBytesThreshold = 1;
            // Subscribed on the port object just made, so each new SerialPort gets one handler.
            SerPort.DataReceived += new SerialDataReceivedEventHandler(ProcessReceivedBytes);
        }

        /// <summary>
        /// Close current com port
        /// </summary>
        public void CloseSerialPort()
        {
            if (SerPort.IsOpen)
                SerPort.Close();
        }

        /// <summary>
        /// Converts an ASCII month to number
        /// </summary>
        /// <param name="month">The alphabetic representation of the month</param>
        /// <returns>The numeric representation of the month, or 0 on an invlaid format</returns>
        private short getMonthFromText(string month)
        {
            // Returns 0 for anything that is not an upper-case three-letter month name.
            short monthi = 0;
            switch (month)
            {
                case "JAN":
                    monthi = 1;
                    break;
                case "FEB":
                    monthi = 2;
                    break;
                case "MAR":
                    monthi = 3;
                    break;
                case "APR":
                    monthi = 4;
                    break;
                case "MAY":
                    monthi = 5;
                    break;
                case "JUN":
                    monthi = 6;
                    break;
                case "JUL":
                    monthi = 7;
                    break;
                case "AUG":
                    monthi = 8;
                    break;
                case "SEP":
                    monthi = 9;
                    break;
                case "OCT":
                    monthi = 10;
                    break;
                case "NOV":
                    monthi = 11;
                    break;
                case "DEC":
                    monthi = 12;
                    break;
                default:
                    monthi = 0;
                    break;
            }
            return monthi;
        }


    }
}
