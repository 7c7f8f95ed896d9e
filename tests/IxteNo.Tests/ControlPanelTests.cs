/*
 * Drives the frmIxteNo control panel inside the test process and checks what each user action
 * shows and saves. Each ControlPanelTests test starts from a first run: the settings files are
 * deleted and a fresh form is opened. Controls are looked up by their Name across all nested
 * containers. A modal server dialog blocks the click that opens it, so WithDialog polls for it
 * with a form timer that runs during the dialog's own message loop. Service tests start a real
 * service process and look for its lock file in the temp folder and its named pipe. HideTests runs
 * the panel as a separate program under jwm and drives it with xdotool. Parallel runs are turned
 * off because the tests share the settings folder, the lock file and the pipe.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxteNo.Tests
{
    /// <summary>
    /// Drives frmIxteNo as Program makes it (under Xvfb), each test from a first run with no
    /// settings.xml or servers.xml.
    /// </summary>
    public class ControlPanelTests : IDisposable
    {
        /// <summary>
        /// Folder holding settings.xml and servers.xml; NtpTests reads servers.xml from here too.
        /// </summary>
        internal static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GALNENIX", "IxteNo");
        frmIxteNo form;

        /// <summary>
        /// Finds stubs/file by walking up from the test binaries' folder one parent at a time. If
        /// no ancestor holds the file, the walk reaches the root, GetDirectoryName gives null, and
        /// Path.Combine throws.
        /// </summary>
        internal static string Stub(string file)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "stubs", file)))
            {
                // The trailing slash is trimmed first. Otherwise GetDirectoryName of "/a/b/"
                // returns "/a/b" and the walk would never go up.
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            }
            return Path.Combine(folder, "stubs", file);
        }

        public ControlPanelTests()
        {
            // File.Delete does nothing when the file is missing. Deleting both files makes the new
            // form take its first-run path, which writes defaults;
            // OpensWithFilesStatusPortsAndTime checks this.
            File.Delete(Path.Combine(Folder, "settings.xml"));
            File.Delete(Path.Combine(Folder, "servers.xml"));
            form = Open();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Show raises Load, and DoEvents runs the queued messages, so the form has finished
        /// loading before the test inspects it.
        /// </summary>
        static frmIxteNo Open()
        {
            frmIxteNo f = new frmIxteNo();
            f.Show();
            Application.DoEvents();
            return f;
        }

        /// <summary>
        /// Searches every nested container, such as tab pages and panels. Single throws on no match
        /// or on duplicates, so a renamed control fails the test at once.
        /// </summary>
        static T Find<T>(Form owner, string name) where T : Control
        {
            return (T)owner.Controls.Find(name, true).Single();
        }

        T Find<T>(string name) where T : Control
        {
            return Find<T>(form, name);
        }

        /// <summary>
        /// Calls a protected On… method through reflection to raise an event that has no public
        /// trigger, such as a ListBox double-click.
        /// </summary>
        static void Raise(object target, string method, EventArgs e)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, new object[] { e });
        }

        /// <summary>
        /// Cast&lt;string&gt; requires each list item to be a string.
        /// </summary>
        string[] Servers()
        {
            return Find<ListBox>("lstServer").Items.Cast<string>().ToArray();
        }

        /// <summary>
        /// Clicks the button that opens frmAddEditServer, and runs onDialog once the modal dialog
        /// is shown; ShowDialog returns when onDialog closes it.
        /// </summary>
        void WithDialog(string button, Action<frmAddEditServer> onDialog)
        {
            // Tab 1 holds the server list and its buttons. They must be on the shown page, because
            // PerformClick does nothing on a control that cannot be selected.
            Find<TabControl>("tabSettings").SelectedIndex = 1;
            // A Forms timer ticks on this thread, inside the modal dialog's message loop, so
            // onDialog can work on the dialog directly.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // The Visible check skips a dialog that has been closed but is still listed as
                // open.
                frmAddEditServer dialog = Application.OpenForms.OfType<frmAddEditServer>().FirstOrDefault(d => d.Visible);
                if (dialog != null)
                {
                    // The timer is stopped before onDialog runs, so a later tick cannot run
                    // onDialog a second time on the same dialog.
                    timer.Stop();
                    onDialog(dialog);
                }
            };
            timer.Start();
            if (button == "lstServer")
            {
                // ListBox has no PerformDoubleClick, so its OnDoubleClick is called directly.
                Raise(Find<ListBox>(button), "OnDoubleClick", EventArgs.Empty);
            }
            else
            {
                Find<Button>(button).PerformClick();
            }
            // Runs only after the click handler returns, which for a modal dialog is after
            // onDialog has closed it.
            timer.Dispose();
        }

        /// <summary>
        /// Fills in both fields and presses Add/Edit. The dialog closes only if the input is
        /// accepted, as DialogKeepsEmptyAddressAndNonNumericPortOpen shows.
        /// </summary>
        static void Enter(frmAddEditServer dialog, string address, string port)
        {
            Find<TextBox>(dialog, "txtAddress").Text = address;
            Find<TextBox>(dialog, "txtPort").Text = port;
            Find<Button>(dialog, "btnAddEdit").PerformClick();
        }

        [Fact]
        public void OpensWithFilesStatusPortsAndTime()
        {
            Assert.True(File.Exists(Path.Combine(Folder, "settings.xml")));
            Assert.True(File.Exists(Path.Combine(Folder, "servers.xml")));
            Assert.Equal("Service is stopped", Find<Label>("lblServiceStatus").Text);
            Assert.Equal(new[] { "time.nist.gov", "time-nw.nist.gov" }, Servers());
            // The combo is expected to list the machine's serial ports sorted by ordinal
            // comparison.
            string[] ports = System.IO.Ports.SerialPort.GetPortNames().OrderBy(p => p, StringComparer.Ordinal).ToArray();
            Assert.Equal(ports, Find<ComboBox>("cmbSerialPorts").Items.Cast<string>());

            // Pumping gives the form's timer time to fill in the PC time label. The label is
            // compared only to the minute, in the form's format with two spaces.
            Pump(500);
            Assert.StartsWith(DateTime.Now.ToString("MM-dd-yyyy  HH:mm"), Find<Label>("lblPCtime").Text);
        }

        [Fact]
        public void ServersAreAddedEditedMovedAndRemoved()
        {
            // A new server is appended after the two defaults, at index 2.
            WithDialog("btnAddServer", d => Enter(d, "ntp.test", "124"));
            Assert.Equal(new[] { "time.nist.gov", "time-nw.nist.gov", "ntp.test" }, Servers());

            ListBox list = Find<ListBox>("lstServer");
            list.SelectedIndex = 2;
            string shown = null;
            // The dialog's fields are read before Enter changes them. This shows that Edit opens
            // the dialog with the selected server's current address and port.
            WithDialog("btnEdit", d => { shown = Find<TextBox>(d, "txtAddress").Text + ":" + Find<TextBox>(d, "txtPort").Text; Enter(d, "ntp2.test", "125"); });
            Assert.Equal("ntp.test:124", shown);
            Assert.Equal("ntp2.test", Servers()[2]);

            list.SelectedIndex = 2;
            WithDialog("lstServer", d => Enter(d, "ntp3.test", "126"));
            Assert.Equal("ntp3.test", Servers()[2]);

            list.SelectedIndex = 2;
            // Up swaps the item with the one above it, and the selection follows it from index 2
            // to 1. Down then reverses both.
            Find<Button>("btnUp").PerformClick();
            Assert.Equal(new[] { "time.nist.gov", "ntp3.test", "time-nw.nist.gov" }, Servers());
            Assert.Equal(1, list.SelectedIndex);
            Find<Button>("btnDown").PerformClick();
            Assert.Equal(new[] { "time.nist.gov", "time-nw.nist.gov", "ntp3.test" }, Servers());
            Assert.Equal(2, list.SelectedIndex);

            list.SelectedIndex = 0;
            Find<Button>("btnRemoveServer").PerformClick();
            Assert.Equal(new[] { "time-nw.nist.gov", "ntp3.test" }, Servers());
        }

        [Fact]
        public void DialogKeepsEmptyAddressAndNonNumericPortOpen()
        {
            // The values are captured inside the callback because the dialog is closed by the time
            // WithDialog returns.
            Color address = Color.Empty, port = Color.Empty;
            bool openAfterAddress = false, openAfterPort = false;
            WithDialog("btnAddServer", d =>
            {
                // An empty address marks its box yellow and leaves the dialog open. A non-numeric
                // port "12a" does the same for the port box. Cancel then closes the dialog and
                // adds nothing.
                Enter(d, "", "123");
                address = Find<TextBox>(d, "txtAddress").BackColor;
                openAfterAddress = d.Visible;
                Enter(d, "ntp.test", "12a");
                port = Find<TextBox>(d, "txtPort").BackColor;
                openAfterPort = d.Visible;
                Find<Button>(d, "btnCancel").PerformClick();
            });
            Assert.Equal(Color.Yellow, address);
            Assert.True(openAfterAddress);
            Assert.Equal(Color.Yellow, port);
            Assert.True(openAfterPort);
            Assert.Equal(2, Servers().Length);
        }

        [Fact]
        public void UpAtTopAndDownAtBottomChangeNothing()
        {
            // Moving the first item up or the last item down leaves both the selection and the
            // list as they were.
            Find<TabControl>("tabSettings").SelectedIndex = 1;
            ListBox list = Find<ListBox>("lstServer");
            list.SelectedIndex = 0;
            Find<Button>("btnUp").PerformClick();
            Assert.Equal(0, list.SelectedIndex);
            list.SelectedIndex = 1;
            Find<Button>("btnDown").PerformClick();
            Assert.Equal(1, list.SelectedIndex);
            Assert.Equal(new[] { "time.nist.gov", "time-nw.nist.gov" }, Servers());
        }

        [Fact]
        public void SourceChoiceSwitchesTabAndTimecodePanel()
        {
            TabControl tabs = Find<TabControl>("tabSettings");
            Panel timecode = Find<Panel>("pnlTimecodeType");

            // USB timecode shows tab 0 with the timecode panel, NTP shows tab 1 without it, and
            // serial clock shows tab 0 without it.
            Find<RadioButton>("rbUSB_TC").Checked = true;
            Assert.Equal(0, tabs.SelectedIndex);
            Assert.True(timecode.Visible);
            Find<RadioButton>("rbNTP").Checked = true;
            Assert.Equal(1, tabs.SelectedIndex);
            Assert.False(timecode.Visible);
            Find<RadioButton>("rbSerialClock").Checked = true;
            Assert.Equal(0, tabs.SelectedIndex);
            Assert.False(timecode.Visible);
        }

        [Fact]
        public void TimecodeInputsFollowTheModel()
        {
            ComboBox model = Find<ComboBox>("cmbModelNumber");
            ComboBox inputs = Find<ComboBox>("cmbTimecodeType");
            Find<RadioButton>("rbUSB_TC").Checked = true;

            // With model index 2, the inputs are the items with ids 5 to 10, and the
            // year-in-timecode box is shown. Model 1 lists ids 0, 2, 3 and 4 and hides that box.
            model.SelectedIndex = 2;
            Assert.Equal("ES-73 (IRIG)", model.Text);
            Assert.Equal(new[] { 5, 6, 7, 8, 9, 10 }, inputs.Items.Cast<ESEcomboBoxItem>().Select(i => i.id));
            Assert.Equal("IRIG-B (Modulated)", inputs.Items[1].ToString());
            Assert.True(Find<CheckBox>("chkYearInTimeCode").Visible);

            model.SelectedIndex = 1;
            Assert.Equal(new[] { 0, 2, 3, 4 }, inputs.Items.Cast<ESEcomboBoxItem>().Select(i => i.id));
            Assert.False(Find<CheckBox>("chkYearInTimeCode").Visible);
        }

        [Fact]
        public void ApplySavesEverySettingAndTheNextStartShowsIt()
        {
            // Every setting is moved away from its default so that the reload can prove each one
            // was saved.
            Find<RadioButton>("rbUSB_TC").Checked = true;
            Find<CheckBox>("chkUpdatePCfromNTP").Checked = true;
            Find<ComboBox>("cmdFrequency").SelectedIndex = 3;
            Find<ComboBox>("cmbLocalOrUTC").SelectedIndex = 1;
            Find<CheckBox>("chkUpdatePCserial").Checked = true;
            Find<ComboBox>("cmbModelNumber").SelectedIndex = 2;
            Find<ComboBox>("cmbTimecodeType").SelectedIndex = 4;
            Find<CheckBox>("chkErrorDetect").Checked = true;
            Find<CheckBox>("chkErrorCorrect").Checked = true;
            Find<CheckBox>("chkYearInTimeCode").Checked = false;
            WithDialog("btnAddServer", d => Enter(d, "127.0.0.1", "12300"));
            Find<Button>("btnApply").PerformClick();

            XElement saved = XElement.Load(Path.Combine(Folder, "settings.xml"));
            // The USB timecode choice is saved as TimeSource 2. TimeSourceType holds the chosen
            // item's id, not its index: model 2 lists ids 5, 6, 7, 8, 9, so index 4 is saved as 9.
            Assert.Equal("2", saved.Element("TimeSource").Value);
            Assert.Equal("9", saved.Element("TimeSourceType").Value);
            Assert.Contains("<Address>127.0.0.1</Address>", File.ReadAllText(Path.Combine(Folder, "servers.xml")));

            // Disposing and opening a new form makes the next start read back the files Apply
            // wrote.
            form.Dispose();
            form = Open();
            Assert.True(Find<RadioButton>("rbUSB_TC").Checked);
            Assert.True(Find<CheckBox>("chkUpdatePCfromNTP").Checked);
            Assert.Equal(3, Find<ComboBox>("cmdFrequency").SelectedIndex);
            Assert.Equal(1, Find<ComboBox>("cmbLocalOrUTC").SelectedIndex);
            Assert.True(Find<CheckBox>("chkUpdatePCserial").Checked);
            Assert.Equal(2, Find<ComboBox>("cmbModelNumber").SelectedIndex);
            // Id 9 is found again in model 2's list and shown by its item text.
            Assert.Equal("IRIG-B (DC)", Find<ComboBox>("cmbTimecodeType").Text);
            Assert.True(Find<CheckBox>("chkErrorDetect").Checked);
            Assert.True(Find<CheckBox>("chkErrorCorrect").Checked);
            Assert.False(Find<CheckBox>("chkYearInTimeCode").Checked);
            Assert.Equal("127.0.0.1", Servers()[2]);
        }

        [Fact]
        public void SavedChoicesOutOfRangeFallBackToTheFirstAndAnEmptyServersFileGivesNoServers()
        {
            // Applying with model 2 and no timecode choice saves the first item of that list, id
            // 5. The next line depends on finding exactly that text.
            Find<ComboBox>("cmbModelNumber").SelectedIndex = 2;
            Find<Button>("btnApply").PerformClick();
            string file = Path.Combine(Folder, "settings.xml");
            // Id 3 is not among model 2's ids 5 to 10, so on reload the combo falls back to its
            // first item.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<TimeSourceType>5<", "<TimeSourceType>3<"));

            form.Dispose();
            form = Open();
            Assert.Equal("IRIG-A (Modulated)", Find<ComboBox>("cmbTimecodeType").Text);

            // Frequency 7 and model -2 are outside their combos' indexes and fall back to index 0.
            // An empty servers.xml loads as no servers rather than failing.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<Frequency>1<", "<Frequency>7<").Replace("<ModelNumber>2<", "<ModelNumber>-2<"));
            File.WriteAllText(Path.Combine(Folder, "servers.xml"), "");
            form.Dispose();
            form = Open();
            Assert.Equal(0, Find<ComboBox>("cmdFrequency").SelectedIndex);
            Assert.Equal(0, Find<ComboBox>("cmbModelNumber").SelectedIndex);
            Assert.Empty(Servers());
            // The form has finished loading, so a change is saved.
            Find<CheckBox>("chkUpdatePCfromNTP").Checked = true;
            Find<Button>("btnApply").PerformClick();
            Assert.Equal("true", XElement.Load(file).Element("UpdatePCfromNTP").Value);
        }

        /// <summary>
        /// Runs this thread's message loop for the given time, so that form timers fire while the
        /// test waits.
        /// </summary>
        static void Pump(int milliseconds)
        {
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
            }
        }

        [Fact]
        public void CloseEndsTheProgram()
        {
            form.Dispose();
            // The field is replaced before Run because Find reads form, and the Shown handler uses
            // Find.
            form = new frmIxteNo();
            form.Shown += delegate { Find<Button>("btnClose").PerformClick(); };
            // Run returns only when the form closes. A form shown this way is disposed on close,
            // which IsDisposed confirms.
            Application.Run(form);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ServiceButtonStartsAndStopsTheServiceThenWaitsAfterASerialSource()
        {
            string lockFile = Path.Combine(Path.GetTempPath(), "IxteNo.lock");
            // Serial clock is the source on a first run, and the countdown checked at the end
            // applies after it.
            Assert.True(Find<RadioButton>("rbSerialClock").Checked);
            Button button = Find<Button>("btnServiceControl");

            button.PerformClick();
            Assert.Equal("Service is running", Find<Label>("lblServiceStatus").Text);
            Assert.Equal("Stop Service", button.Text);
            Assert.True(File.Exists(lockFile));
            // Connecting to the pipe within 10 s shows that a live service process is listening,
            // not just that a lock file exists.
            using (NamedPipeClientStream client = new NamedPipeClientStream("ES_SYNC_PIPE"))
            {
                client.Connect(10000);
            }

            button.PerformClick();
            Assert.Equal("Service is stopped", Find<Label>("lblServiceStatus").Text);
            Assert.Equal("Start Service", button.Text);
            Assert.False(File.Exists(lockFile));

            // After a serial source, a restart waits for a 25 second countdown.
            Assert.False(button.Enabled);
            // After about 1.5 s one second of the 25 has passed, so the label reads 24.
            Pump(1500);
            Assert.Equal("Service can be restarted in 24 seconds", Find<Label>("lblServiceStatus").Text);
        }

        [Fact]
        public void ServiceStoppedFromOutsideThePanelShowsAsStopped()
        {
            Button button = Find<Button>("btnServiceControl");
            button.PerformClick();
            Assert.Equal("Stop Service", button.Text);

            // The lock file holds the service's process id. Sending it SIGTERM directly stops the
            // service without going through the panel.
            string pid = File.ReadAllText(Path.Combine(Path.GetTempPath(), "IxteNo.lock")).Trim();
            Process.Start(new ProcessStartInfo("kill", "-TERM " + pid) { UseShellExecute = false }).WaitForExit();
            // DoEvents inside the condition lets the panel's own timers run and notice the stop.
            Assert.True(ServiceRun.WaitFor(() => { Application.DoEvents(); return Find<Label>("lblServiceStatus").Text == "Service is stopped"; }, 10000));
            Assert.Equal("Start Service", button.Text);
        }
    }

    /// <summary>
    /// Hide, in the control panel as its own program: minimising needs a window manager and the
    /// tray icon a system tray, which jwm gives, its tray at the top left (stubs/jwmrc).
    /// </summary>
    public class HideTests
    {
        /// <summary>
        /// xdotool matches --name as a pattern, so ^ and $ require the whole title, and the quotes
        /// keep its spaces in one argument.
        /// </summary>
        const string Window = "\"^GALNENIX Sync v2.0.2$\"";

        /// <summary>
        /// Runs xdotool once and is true on exit code 0, which for a search means a match was
        /// found. A run still going after 10 s is killed and counts as failure.
        /// </summary>
        static bool Xdotool(string arguments)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            {
                if (!xdotool.WaitForExit(10000))
                {
                    xdotool.Kill();
                    return false;
                }
                return xdotool.ExitCode == 0;
            }
        }

        /// <summary>
        /// Runs xdotool again until it succeeds, for up to ten seconds: a search fails at once on a
        /// window that goes away while it looks (BadWindow).
        /// </summary>
        static bool XdotoolSucceeds(string arguments)
        {
            return ServiceRun.WaitFor(() => Xdotool(arguments), 10000);
        }

        [Fact]
        public void HideGoesToTheTrayAndAClickOnTheIconRestores()
        {
            // The panel runs as its own program because minimising and the tray icon need the real
            // window manager, not a form inside the test process.
            Process wm = Process.Start(new ProcessStartInfo("jwm", "-f " + ControlPanelTests.Stub("jwmrc")) { UseShellExecute = false });
            Process panel = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IxteNo.exe")) { UseShellExecute = false });
            try
            {
                Assert.True(XdotoolSucceeds("search --sync --onlyvisible --name " + Window));
                // Waits for the Hide button's window, then clicks 5 pixels into it.
                Assert.True(XdotoolSucceeds("search --sync --onlyvisible --name ^Hide$ mousemove --window %1 5 5 click 1"));
                System.Threading.Thread.Sleep(1000);
                // After a second, the main window must no longer be visible.
                Assert.False(Xdotool("search --onlyvisible --name " + Window));

                // 12,12 falls on the tray icon, because the stub config puts the tray at the top
                // left.
                Assert.True(Xdotool("mousemove 12 12 click 1"));
                Assert.True(XdotoolSucceeds("search --sync --onlyvisible --name " + Window));
            }
            finally
            {
                // Both processes are killed even when an assertion fails, so nothing is left
                // running for later tests.
                panel.Kill();
                wm.Kill();
            }
        }
    }
}
