/*
 * A WinForms settings window for a time-sync service. It loads settings.xml from the common
 * application data folder into a Settings object and copies it into the controls. Change handlers
 * write back to that object only once _loading is false, and Apply writes the server list and
 * settings to disk. It starts and stops the Windows service named "IxteNo" through a
 * ServiceController. A ClientPipe delivers time and status messages, and the tmrStatus timer
 * paints the PC time and the received clock time from the fields those messages fill.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;
using System.IO.Ports;
using System.IO;
using System.Xml.Serialization; 

namespace IxteNo
{
    public partial class frmIxteNo : Form
    {
        /// <summary>
        /// Holds every stored choice. ReadSettingsFromFile replaces it whole when the file
        /// deserializes; SaveSettingsToFile serializes it.
        /// </summary>
        private Settings _settings = new Settings();
        private Servers _servers = new Servers();
        /// <summary>
        /// True while the constructor fills the controls; every change handler checks it, so
        /// setting SelectedIndex or Checked in code does not overwrite stored values. For example,
        /// PopulateTimeCodeInputs selecting index 0 would otherwise replace TimeSourceType before
        /// SelectedTimecodeType restores it.
        /// </summary>
        private bool _loading = true;
        /// <summary>
        /// ServiceController caches Status until Refresh is called, which is why the button handler
        /// and the wait loops refresh before reading it.
        /// </summary>
        private ServiceController esySyncServiceController = new ServiceController("IxteNo");
        /// <summary>
        /// Last time received over the pipe; it is shown only while _locked is above zero.
        /// </summary>
        private SystemTime _serialTime = new SystemTime();
        /// <summary>
        /// Seconds left in the restart countdown run by tmrTimeOut; reset to 25 each time a serial
        /// or TC-USB service is stopped.
        /// </summary>
        private int _timeoutSeconds = 25;
        private int lastMS = 0;
        /// <summary>
        /// Lock value from the latest time message; any value above zero counts as locked in
        /// tmrStatus_Tick, and stopping the service resets it to 0.
        /// </summary>
        private int _locked = 0;
        private int _mode = -1;
        /// <summary>
        /// Created in the constructor and again by StartService; StopService closes it and sets it
        /// to null.
        /// </summary>
        private ClientPipe _clientPipe;

        public frmIxteNo()
        {
            // The whole body sits in a try with an empty catch, so an exception part way leaves
            // later controls unfilled and _loading still true, which keeps every handler from
            // writing to _settings.
            try
            {
                InitializeComponent();
                System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;

                _loading = true;
                // Only Stopped and Running change the label and button text, so any other state
                // keeps the designer defaults.
                UpdateServiceControls(esySyncServiceController.Status);

                // Must run before the control fills below, since they read _settings and this call
                // may replace it.
                ReadSettingsFromFile();

                PopulateServers();
                chkUpdatePCfromNTP.Checked = _settings.UpdatePCfromNTP;
                // A stored Frequency outside the list would make SelectedIndex throw, so it is
                // reset to the first choice, as the model and time zone are below.
                if (_settings.Frequency < 0 || _settings.Frequency >= cmdFrequency.Items.Count)
                {
                    _settings.Frequency = 0;
                }
                cmdFrequency.SelectedIndex = _settings.Frequency;

                chkUpdatePCserial.Checked = _settings.UpdatePCfromSerial;
                chkErrorCorrect.Checked = _settings.ErrorCorrect;
                chkErrorDetect.Checked = _settings.ErrorDetect;
                chkYearInTimeCode.Checked = _settings.YearInTimecode;

                // Only three models are listed (indexes 0 to 2), so a larger or negative stored
                // value is reset to the first model rather than making SelectedIndex throw.
                if (_settings.ModelNumber > 2 || _settings.ModelNumber < 0)
                {
                    _settings.ModelNumber = 0;
                }
                // With _loading true the model handler does not run, so the time code list is
                // built explicitly on the next call instead.
                cmbModelNumber.SelectedIndex = _settings.ModelNumber;
                if (_settings.LocalOrUTC < 0 || _settings.LocalOrUTC >= cmbLocalOrUTC.Items.Count)
                {
                    _settings.LocalOrUTC = 0;
                }
                cmbLocalOrUTC.SelectedIndex = _settings.LocalOrUTC;

                // Rebuilding the list selects item 0; SelectedTimecodeType below then picks the
                // stored type.
                PopulateTimeCodeInputs(_settings.ModelNumber);

                // Any TimeSource value other than NTP or serial is treated as TC-USB. The radio
                // handlers are blocked by _loading, so panel visibility is set directly
                // afterwards.
                if (_settings.TimeSource == Settings.TIME_SOURCE_NTP)
                {
                    rbNTP.Checked = true;
                }
                else if (_settings.TimeSource == Settings.TIME_SOURCE_SERIAL)
                {
                    rbSerialClock.Checked = true;
                }
                else
                {
                    rbUSB_TC.Checked = true;
                }

                pnlTimecodeType.Visible = _settings.TimeSource == Settings.TIME_SOURCE_USB_TC;

                // Matches by item id rather than by index because the list contents depend on the
                // model.
                SelectedTimecodeType(_settings.TimeSourceType);               
                
                // Ports must be listed before the stored comport can be matched against them.
                PopulatePorts();
                TryToSelectLastComportUsed();

                CreateNewClientPipe();

                // From here on, user edits change _settings in memory; nothing reaches disk until
                // Apply.
                _loading = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Linear search for the item whose id equals the given one. For example, an IRIG-B id with
        /// model index 2 lands on index 1, after IRIG-A. An id missing from the current list, such
        /// as an IRIG id while a SMPTE model is chosen, falls back to index 0.
        /// </summary>
        private void SelectedTimecodeType(int id)
        {
            for (int u = 0; u < cmbTimecodeType.Items.Count; u++)
            {
                ESEcomboBoxItem obj = (ESEcomboBoxItem)cmbTimecodeType.Items[u];
                
                if (obj.id == id)
                {
                    cmbTimecodeType.SelectedIndex = u;
                    return;
                }
            }
            cmbTimecodeType.SelectedIndex = 0;
        }

        /// <summary>
        /// StartPending, StopPending, Paused and the other states fall through the switch and leave
        /// the label and button as they are.
        /// </summary>
        private void UpdateServiceControls(ServiceControllerStatus Status)
        {
            switch(Status)
            { 
                case ServiceControllerStatus.Stopped:
                    lblServiceStatus.Text = "Service is stopped";
                    btnServiceControl.Text = "Start Service";
                    break;
                case ServiceControllerStatus.Running:
                    lblServiceStatus.Text = "Service is running";
                    btnServiceControl.Text = "Stop Service";
                    break;
            }
        }

        /// <summary>
        /// Appends to any existing items without clearing; the constructor is its only caller here.
        /// </summary>
        private void PopulatePorts()
        {
            string[] sc = GetSerialPorts();
            if(sc.GetLength(0) > 0)
            {
                foreach(string str in sc)
                {
                  cmbSerialPorts.Items.Add(str);
                }
            }                
        }

        /// <summary>
        /// The comparison ignores case, so a stored "com3" selects "COM3". With no match or a null
        /// Comport, nothing is selected and _settings.Comport keeps its stored value.
        /// </summary>
        private void TryToSelectLastComportUsed()
        {
            string comport = _settings.Comport;

            for(int cx = 0; cx < cmbSerialPorts.Items.Count; cx++)
            {
                if(comport != null)
                {
                    if (comport.ToUpper() == cmbSerialPorts.Items[cx].ToString().ToUpper())
                    {
                        cmbSerialPorts.SelectedIndex = cx;
                        break;
                    }
                }
            }            
        }

        /// <summary>
        /// Array.Sort compares strings, not port numbers, so "COM10" sorts before "COM2".
        /// </summary>
        public string[] GetSerialPorts()
        {
            string[] ports = SerialPort.GetPortNames();

            Array.Sort(ports);
            return ports;
        }  

        /// <summary>
        /// UpdatePosition returns the server's new index. PopulateServers resets the selection to
        /// 0, so that index is applied again to keep the moved server selected.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            int newIndex;
            // Index 0 is excluded since the top server cannot move up.
            if (lstServer.SelectedIndex > 0 && lstServer.SelectedIndex < lstServer.Items.Count)
            {
                newIndex = _servers.UpdatePosition(lstServer.SelectedIndex, Servers.POSITION_MOVE_UP);
                PopulateServers();
                lstServer.SelectedIndex = newIndex;
            }
        }

        /// <summary>
        /// Centres the dialog over this form: with Left 100, Width 427 and a dialog 300 wide, x =
        /// 100 + (127 / 2) = 163 in integer division. Any result other than Cancel adds the entered
        /// address and port to _servers in memory only.
        /// </summary>
        private void btnAddServer_Click(object sender, EventArgs e)
        {
            frmAddEditServer frmAES = new frmAddEditServer();

            System.Drawing.Point newPoint = new System.Drawing.Point(this.Left + ((this.Width - frmAES.Width) / 2), this.Top + ((this.Height - frmAES.Height) / 2));
            frmAES.Mode = frmAddEditServer.MODE_ADD;
            frmAES.SetPosition(newPoint);

            frmAES.ShowDialog(this);

            if (frmAES.DialogResult != DialogResult.Cancel)
            {
                _servers.AddServer(frmAES.Address, frmAES.Port);
                PopulateServers();
            }            
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            EditServer();
        }

        /// <summary>
        /// The list index doubles as the index into _servers, because PopulateServers adds entries
        /// in the same order. The dialog is modal, so the selection read after it closes is the one
        /// that was edited.
        /// </summary>
        private void EditServer()
        {
            Server currentServer;
         
            if(lstServer.SelectedIndex >= 0 && lstServer.Items.Count > 0)
            {
                currentServer = _servers.GetServer(lstServer.SelectedIndex);                
                frmAddEditServer frmAES = new frmAddEditServer(currentServer);

                System.Drawing.Point newPoint = new System.Drawing.Point(this.Left + ((this.Width - frmAES.Width) / 2), this.Top + ((this.Height - frmAES.Height) / 2));
                frmAES.Mode = frmAddEditServer.MODE_EDIT;
                frmAES.SetPosition(newPoint);

                frmAES.ShowDialog(this);

                if (frmAES.DialogResult != DialogResult.Cancel)
                {
                    _servers.UpdateServer(lstServer.SelectedIndex, frmAES.Address, frmAES.Port);
                    PopulateServers();
                }
            }            
        }

        /// <summary>
        /// Rebuilds the list from _servers in order, showing only each address. It always selects
        /// the first entry when there is one, so callers wanting another selection set it
        /// afterwards.
        /// </summary>
        private void PopulateServers()
        {
            Server server;
            lstServer.Items.Clear();

            for(int s = 0; s < _servers.ServerCount; s++)
            {
                server = _servers.GetServer(s);
                lstServer.Items.Add(server.Address);
            }
            if (lstServer.Items.Count > 0)
            {
                lstServer.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Unlike btnUp_Click, index 0 is accepted here. The returned index is reapplied after the
        /// rebuild so the moved server stays selected.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            int newIndex;
            if (lstServer.SelectedIndex >= 0 && lstServer.SelectedIndex < lstServer.Items.Count)
            {
                newIndex = _servers.UpdatePosition(lstServer.SelectedIndex, Servers.POSITION_MOVE_DOWN);                
                PopulateServers();
                lstServer.SelectedIndex = newIndex;

            }
        }

        /// <summary>
        /// Restoring the window state fires Resize, which puts the form back in the taskbar and
        /// hides the tray icon.
        /// </summary>
        private void notifyIcon1_Click(System.Object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
        }        

        /// <summary>
        /// Fires on every window state change. Minimized moves the window to the tray icon, and any
        /// other state moves it back to the taskbar.
        /// </summary>
        private void frmIxteNo_Resize(System.Object sender, EventArgs e)
        {
            if ((this.WindowState == FormWindowState.Minimized))
            {
                 ShowInTaskbar = false;
                 this.notifyIxteNo.Visible = true;
            }
            else
            {
                 ShowInTaskbar = true;
                 this.notifyIxteNo.Visible = false;
            }
        }

        /// <summary>
        /// Minimizing here goes through frmIxteNo_Resize, which swaps the taskbar entry for the
        /// tray icon.
        /// </summary>
        private void linkHide_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Removes from _servers by list index and then rebuilds, so the selection returns to the
        /// first server.
        /// </summary>
        private void btnRemoveServer_Click(object sender, EventArgs e)
        {
            if(lstServer.SelectedIndex >= 0 && lstServer.Items.Count > 0)
            {
                _servers.RemoveServer(lstServer.SelectedIndex);                
                PopulateServers();
            }            
        }        

        private void lstServer_DoubleClick(object sender, EventArgs e)
        {
            EditServer();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Like the other change handlers below, it copies the control's value into _settings only
        /// after loading has finished.
        /// </summary>
        private void chkUpdatePCfromNTP_CheckedChanged(object sender, EventArgs e)
        {
            if(_loading == false)
            {
                _settings.UpdatePCfromNTP = chkUpdatePCfromNTP.Checked;
            }
        }

        /// <summary>
        /// Stores the list position, not minutes; index 0 is "1 minute" and index 6 is "12 hours".
        /// </summary>
        private void cmdFrequency_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                _settings.Frequency = cmdFrequency.SelectedIndex;
            }
        }

        /// <summary>
        /// No Interval is set in the designer, so the WinForms default of 100 ms applies. The PC
        /// time is refreshed every tick, and the received time appears only while _locked is above
        /// zero.
        /// </summary>
        private void tmrStatus_Tick(object sender, EventArgs e)
        {
            DisplayComputerClockTime();
            if (_locked > 0)
            {
                DisplaySerialClockTime(_serialTime);
                lblLocked.Text = "Locked";
            }
            else
            {
                lblClockTime.Text = "";
                lblLocked.Text = "Not Locked";
            }
        }

        /// <summary>
        /// Builds month-day-year, two spaces, then hour:minute:second, each zero-padded. Month 7,
        /// day 4, hour 9, minute 5 and second 3 give "07-04-", the four-digit year, then "
        /// 09:05:03".
        /// </summary>
        private void DisplaySerialClockTime(SystemTime sysTime)
        {
            string t = sysTime.Time.Month.ToString("D2");
            this.lblClockTime.Text = sysTime.Time.Month.ToString("D2");
            t = t + "-";
            t = t + sysTime.Time.Day.ToString("D2");
            t = t + "-";

            t = t + sysTime.Time.Year.ToString("D4");
            
            t = t + "  ";
            t = t + sysTime.Time.Hour.ToString("D2");
            t = t + ":";
            t = t + sysTime.Time.Minute.ToString("D2");
            t = t + ":";
            t = t + sysTime.Time.Second.ToString("D2");
            lblClockTime.Text = t;
        }

        /// <summary>
        /// Same layout as the serial clock display, built by appending pieces to the label text
        /// from the local PC clock.
        /// </summary>
        private void DisplayComputerClockTime()
        {
            DateTime time = DateTime.Now;

            lblPCtime.Text = time.Month.ToString("D2");
            lblPCtime.Text += "-";
            lblPCtime.Text += time.Day.ToString("D2");
            lblPCtime.Text += "-";
            lblPCtime.Text += time.Year.ToString("D4");
            

            lblPCtime.Text += "  ";
            lblPCtime.Text += time.Hour.ToString("D2");
            lblPCtime.Text += ":";
            lblPCtime.Text += time.Minute.ToString("D2");
            lblPCtime.Text += ":";
            lblPCtime.Text += time.Second.ToString("D2");
        }

        private void frmIxteNo_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void cmbSerialPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                // Stores the port name string, which TryToSelectLastComportUsed matches without
                // regard to case on the next start.
                _settings.Comport = cmbSerialPorts.SelectedItem.ToString();
            }
        }

        private void cmbTimecodeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                // Stores the item's id rather than its position, since the same position means
                // different types for different models.
                ESEcomboBoxItem obj = (ESEcomboBoxItem)cmbTimecodeType.SelectedItem;
                _settings.TimeSourceType = obj.id;
            }
        }

        private void cmbLocalOrUTC_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                _settings.LocalOrUTC = cmbLocalOrUTC.SelectedIndex;
            }
        }

        /// <summary>
        /// Rebuilding the list selects index 0 while _loading is false. That fires
        /// cmbTimecodeType_SelectedIndexChanged, so TimeSourceType becomes the first type of the
        /// new model.
        /// </summary>
        private void cmbModelNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                _settings.ModelNumber = cmbModelNumber.SelectedIndex;
                PopulateTimeCodeInputs(_settings.ModelNumber);
            }
        }

        /// <summary>
        /// Model index 2 gets the IRIG inputs and the year checkbox; every other index gets the
        /// four SMPTE/GALNENIX inputs and hides that checkbox.
        /// </summary>
        private void PopulateTimeCodeInputs(int modelIndex)
        {
            ESEcomboBoxItem obj;
            cmbTimecodeType.Items.Clear();
            switch (modelIndex)
            {
                case 2:
                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_IRIG_A, "IRIG-A (Modulated)");
                    cmbTimecodeType.Items.Add(obj);
                    
                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_IRIG_B, "IRIG-B (Modulated)");
                    cmbTimecodeType.Items.Add(obj);

                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_IRIG_E, "IRIG-E (Modulated)");
                    cmbTimecodeType.Items.Add(obj);

                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_IRIG_A_DC, "IRIG-A (DC)");
                    cmbTimecodeType.Items.Add(obj);

                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_IRIG_B_DC, "IRIG-B (DC)");
                    cmbTimecodeType.Items.Add(obj);

                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_IRIG_E_DC, "IRIG-E (DC)");
                    cmbTimecodeType.Items.Add(obj);

                    chkYearInTimeCode.Visible = true;
                    break;
                default:
                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_GALNENIX, "GALNENIX");
                    cmbTimecodeType.Items.Add(obj);

                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_SMPTE_LEITCH, "SMPTE (Leitch)");
                    cmbTimecodeType.Items.Add(obj);

                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_SMPTE_309M, "SMPTE (309M)");
                    cmbTimecodeType.Items.Add(obj);

                    obj = new ESEcomboBoxItem(Settings.TIME_SOURCE_TYPE_SMPTE_GALNENIX, "SMPTE (GALNENIX)");
                    cmbTimecodeType.Items.Add(obj);
                    chkYearInTimeCode.Visible = false;
                    break;
            }
            // Selecting from -1 to 0 after Clear counts as a change, so the SelectedIndexChanged
            // handler runs unless _loading is set.
            cmbTimecodeType.SelectedIndex = 0;
        }

        private void chkUpdatePCserial_CheckedChanged(object sender, EventArgs e)
        {
            if(_loading == false)
            {
                _settings.UpdatePCfromSerial = chkUpdatePCserial.Checked;
            }
        }

        /// <summary>
        /// Shows the serial tab, index 0, and hides the timecode panel, which is only for TC-USB.
        /// </summary>
        private void rbSerialClock_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                _settings.TimeSource = Settings.TIME_SOURCE_SERIAL;
                tabSettings.SelectedIndex = 0;
                pnlTimecodeType.Visible = false;
            }
        }

        /// <summary>
        /// TC-USB also uses the serial tab, with the model and timecode panel shown.
        /// </summary>
        private void rbUSB_TC_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                _settings.TimeSource = Settings.TIME_SOURCE_USB_TC;
                tabSettings.SelectedIndex = 0;
                pnlTimecodeType.Visible = true;
            }
        }

        /// <summary>
        /// Shows the NTP tab, index 1, where the server list and frequency live.
        /// </summary>
        private void rbNTP_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                _settings.TimeSource = Settings.TIME_SOURCE_NTP;
                tabSettings.SelectedIndex = 1;
                pnlTimecodeType.Visible = false;
            }
        }

        private void btnApply_Click(System.Object sender, System.EventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Writes the server list first, then the settings; neither the handlers nor closing the
        /// form persist anything.
        /// </summary>
        private void SaveSettings()
        {
            _servers.SaveServersToFile();
            SaveSettingsToFile();
        }

        /// <summary>
        /// Target is CommonApplicationData\GALNENIX\IxteNo\settings.xml. When that folder is
        /// missing, this call only creates it and writes nothing; ReadSettingsFromFile creates the
        /// folder first so its call here does write.
        /// </summary>
        public void SaveSettingsToFile()
        {
            String pathToAppFromSettings = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            String folderPath = Path.Combine(pathToAppFromSettings, "GALNENIX\\IxteNo");
            string _myFilePath = Path.Combine(folderPath, "settings.xml");

            if(Directory.Exists(folderPath))
            {   
               try
               {
                   XmlSerializer mySerializer = new XmlSerializer(typeof(Settings));
                   // StreamWriter with only a path replaces any existing file rather than
                   // appending.
                   using (TextWriter WriteFileStream = new StreamWriter(_myFilePath))
                   {
                       mySerializer.Serialize(WriteFileStream, _settings);
                   }

               }
               catch (Exception)
               {
                    Directory.CreateDirectory(folderPath);
               }
            }
            else
            {
                Directory.CreateDirectory(folderPath);
            }
        }

        /// <summary>
        /// Reads from the same path SaveSettingsToFile writes. If deserialization throws, _settings
        /// keeps the defaults from its field initializer. If the folder or file is missing, those
        /// defaults are written out as a new file.
        /// </summary>
        public void ReadSettingsFromFile()
        {
            String pathToAppFromSettings = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            String folderPath = Path.Combine(pathToAppFromSettings, "GALNENIX\\IxteNo");
            string _myFilePath = Path.Combine(folderPath, "settings.xml");

            if (Directory.Exists(folderPath) && File.Exists(_myFilePath))
            {
                try
                {
                    XmlSerializer mySerializer = new XmlSerializer(typeof(Settings));
                    using (TextReader ReadFileStream = new StreamReader(_myFilePath))
                    {
                        _settings = (Settings)mySerializer.Deserialize(ReadFileStream);
                    }

                }
                catch (Exception)
                {
                }
            }
            else
            {
                Directory.CreateDirectory(folderPath);
                SaveSettingsToFile();
            }
           
        }

        /// <summary>
        /// Refresh first, since Status is cached. After a running serial or TC-USB service is
        /// stopped, the button stays disabled through a 25-second countdown on tmrTimeOut, which
        /// ticks every 1000 ms. States other than Stopped and Running do nothing.
        /// </summary>
        private void btnServiceControl_Click(object sender, EventArgs e)
        {
            esySyncServiceController.Refresh();
            if (esySyncServiceController.Status == ServiceControllerStatus.Stopped)
            {                
                StartService();
            }
            else if (esySyncServiceController.Status == ServiceControllerStatus.Running)
            {
                StopService();
                _locked = 0;

                if(_settings.TimeSource == Settings.TIME_SOURCE_SERIAL || _settings.TimeSource == Settings.TIME_SOURCE_USB_TC)
                {
                    _timeoutSeconds = 25;
                    btnServiceControl.Enabled = false;
                    tmrTimeOut.Enabled = true;
                }
            }
        }
      
        /// <summary>
        /// Polls Status in a loop on the calling thread until it reports Running, with no time
        /// limit. It then re-enables the button, updates the labels and opens a new pipe.
        /// </summary>
        private void StartService()
        {
            this.esySyncServiceController.Start();

            this.btnServiceControl.Enabled = false;
            this.esySyncServiceController.Refresh();
            while (this.esySyncServiceController.Status != ServiceControllerStatus.Running)
            {
                this.esySyncServiceController.Refresh();
            }
            this.btnServiceControl.Enabled = true;

            UpdateServiceControls(ServiceControllerStatus.Running);

            CreateNewClientPipe();
        }

        /// <summary>
        /// Polls until Stopped, then closes the pipe and shows "----". The next tmrStatus tick
        /// blanks that text once _locked is reset.
        /// </summary>
        private void StopService()
        {
            esySyncServiceController.Stop();

            btnServiceControl.Enabled = false;
            this.esySyncServiceController.Refresh();
            while (this.esySyncServiceController.Status != ServiceControllerStatus.Stopped)
            {
                this.esySyncServiceController.Refresh();
            }
            this.btnServiceControl.Enabled = true;

            UpdateServiceControls(ServiceControllerStatus.Stopped);

            this.DisposeClientPipe();
            this.lblClockTime.Text = "----";
        }

        /// <summary>
        /// Each call replaces the field with a new ClientPipe and subscribes the two handlers
        /// below.
        /// </summary>
        private void CreateNewClientPipe()
        {
            _clientPipe = new ClientPipe();
            _clientPipe.ServiceInfoReceived += new ClientPipe.ServiceInfoReceivedHandler(clientPipe_ServiceInfoReceived);
            _clientPipe.PipeBroken += new ClientPipe.PipeBrokenHandler(clientPipe_PipeBroken);
        }

        /// <summary>
        /// Sets the field to null after closing.
        /// </summary>
        private void DisposeClientPipe()
        {
            _clientPipe.ClosePipe();
            _clientPipe = null;
        }


        /// <summary>
        /// Time messages store the time, lock value and mode for the next tmrStatus tick to
        /// display. Status messages go straight to the third status-strip label.
        /// </summary>
        private void clientPipe_ServiceInfoReceived(object sender, ServiceInfoEventArgs sea)
        {
            if (sea.ServiceInformation.InfoType == ServiceInfo.SERVICE_INFO_TYPE_TIME)
            {
                _serialTime = sea.ServiceInformation.SerialTime;
                _locked = sea.ServiceInformation.Locked;
                _mode = sea.ServiceInformation.Mode;
            }
            else if (sea.ServiceInformation.InfoType == ServiceInfo.SERVICE_INFO_TYPE_STATUS)
            {
                this.toolStripStatusLabel1.Text = sea.ServiceInformation.Status;
            }
        }

        /// <summary>
        /// Only resets the service label and button text; no new pipe is created here.
        /// </summary>
        private void clientPipe_PipeBroken(object sender)
        {
            UpdateServiceControls(ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// Starting from 25, the first tick shows "24 seconds" and the tick at 1 uses the singular
        /// "second". At 0 the timer stops, the button is enabled again and the label reads stopped,
        /// about 25 seconds after the stop.
        /// </summary>
        private void tmrTimeOut_Tick(object sender, EventArgs e)
        {
            _timeoutSeconds--;
            if(_timeoutSeconds == 0)
            {
                tmrTimeOut.Enabled = false;
                btnServiceControl.Enabled = true;
                lblServiceStatus.Text = "Service is stopped";
            }
            else
            {
                if (_timeoutSeconds > 1)
                {
                    lblServiceStatus.Text = "Service can be restarted in " + _timeoutSeconds.ToString() + " seconds";
                }
                else
                {
                    lblServiceStatus.Text = "Service can be restarted in " + _timeoutSeconds.ToString() + " second";
                }
            }
        }

        private void chkErrorDetect_CheckedChanged(object sender, EventArgs e)
        {
            if(_loading == false)
            {
                _settings.ErrorDetect = chkErrorDetect.Checked;
            }
        }

        private void chkErrorCorrect_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                _settings.ErrorCorrect = chkErrorCorrect.Checked;
            }
        }

        /// <summary>
        /// Writes ErrorCorrect from chkErrorCorrect, the same as chkErrorCorrect_CheckedChanged.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading == false)
            {
                _settings.ErrorCorrect = chkErrorCorrect.Checked;
            }
        }

        /// <summary>
        /// Only visible for model index 2, yet the stored value is kept for every model.
        /// </summary>
        private void chkYearInTimeCode_CheckedChanged(object sender, EventArgs e)
        {
            if(_loading == false)
            {
                _settings.YearInTimecode = chkYearInTimeCode.Checked;
            }
        }
    }               
}
