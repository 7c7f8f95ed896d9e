namespace IxteNo
{
    partial class frmIxteNo
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmIxteNo));
            this.ssStatus = new System.Windows.Forms.StatusStrip();
            this.tsslStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.lstServer = new System.Windows.Forms.ListBox();
            this.btnRemoveServer = new System.Windows.Forms.Button();
            this.btnAddServer = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.linkHide = new System.Windows.Forms.LinkLabel();
            this.cmdFrequency = new System.Windows.Forms.ComboBox();
            this.chkUpdatePCfromNTP = new System.Windows.Forms.CheckBox();
            this.notifyIxteNo = new System.Windows.Forms.NotifyIcon(this.components);
            this.tmrTimeOut = new System.Windows.Forms.Timer(this.components);
            this.tmrStatus = new System.Windows.Forms.Timer(this.components);
            this.tabSettings = new System.Windows.Forms.TabControl();
            this.tabSerial = new System.Windows.Forms.TabPage();
            this.lblLocked = new System.Windows.Forms.Label();
            this.pnlTimecodeType = new System.Windows.Forms.Panel();
            this.chkYearInTimeCode = new System.Windows.Forms.CheckBox();
            this.chkErrorCorrect = new System.Windows.Forms.CheckBox();
            this.chkErrorDetect = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbModelNumber = new System.Windows.Forms.ComboBox();
            this.cmbTimecodeType = new System.Windows.Forms.ComboBox();
            this.cmbLocalOrUTC = new System.Windows.Forms.ComboBox();
            this.lblClockTime = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblPCtime = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.chkUpdatePCserial = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbSerialPorts = new System.Windows.Forms.ComboBox();
            this.tabNTP = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbUSB_TC = new System.Windows.Forms.RadioButton();
            this.rbNTP = new System.Windows.Forms.RadioButton();
            this.rbSerialClock = new System.Windows.Forms.RadioButton();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnServiceControl = new System.Windows.Forms.Button();
            this.lblServiceStatus = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ssStatus.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabSettings.SuspendLayout();
            this.tabSerial.SuspendLayout();
            this.pnlTimecodeType.SuspendLayout();
            this.tabNTP.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // ssStatus
            // 
            this.ssStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslStatus,
            this.tssStatus,
            this.toolStripStatusLabel1});
            this.ssStatus.Location = new System.Drawing.Point(0, 481);
            this.ssStatus.Name = "ssStatus";
            this.ssStatus.Size = new System.Drawing.Size(411, 22);
            this.ssStatus.TabIndex = 3;
            this.ssStatus.Text = "statusStrip1";
            // 
            // tsslStatus
            // 
            this.tsslStatus.Name = "tsslStatus";
            this.tsslStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // tssStatus
            // 
            this.tssStatus.Name = "tssStatus";
            this.tssStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnEdit);
            this.groupBox1.Controls.Add(this.btnDown);
            this.groupBox1.Controls.Add(this.btnUp);
            this.groupBox1.Controls.Add(this.lstServer);
            this.groupBox1.Controls.Add(this.btnRemoveServer);
            this.groupBox1.Controls.Add(this.btnAddServer);
            this.groupBox1.Location = new System.Drawing.Point(3, 38);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(375, 179);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "NTP Servers:";
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(16, 77);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(90, 30);
            this.btnEdit.TabIndex = 14;
            this.btnEdit.Text = "Edit Server";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDown
            // 
            this.btnDown.Location = new System.Drawing.Point(306, 92);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(51, 30);
            this.btnDown.TabIndex = 13;
            this.btnDown.Text = "Down";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(306, 56);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(51, 30);
            this.btnUp.TabIndex = 12;
            this.btnUp.Text = "Up";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // lstServer
            // 
            this.lstServer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstServer.FormattingEnabled = true;
            this.lstServer.ItemHeight = 16;
            this.lstServer.Location = new System.Drawing.Point(121, 15);
            this.lstServer.Name = "lstServer";
            this.lstServer.Size = new System.Drawing.Size(169, 148);
            this.lstServer.TabIndex = 11;
            this.lstServer.DoubleClick += new System.EventHandler(this.lstServer_DoubleClick);
            // 
            // btnRemoveServer
            // 
            this.btnRemoveServer.Location = new System.Drawing.Point(16, 116);
            this.btnRemoveServer.Name = "btnRemoveServer";
            this.btnRemoveServer.Size = new System.Drawing.Size(90, 30);
            this.btnRemoveServer.TabIndex = 9;
            this.btnRemoveServer.Text = "Remove Server";
            this.btnRemoveServer.UseVisualStyleBackColor = true;
            this.btnRemoveServer.Click += new System.EventHandler(this.btnRemoveServer_Click);
            // 
            // btnAddServer
            // 
            this.btnAddServer.Location = new System.Drawing.Point(16, 39);
            this.btnAddServer.Name = "btnAddServer";
            this.btnAddServer.Size = new System.Drawing.Size(90, 30);
            this.btnAddServer.TabIndex = 8;
            this.btnAddServer.Text = "Add Server";
            this.btnAddServer.UseVisualStyleBackColor = true;
            this.btnAddServer.Click += new System.EventHandler(this.btnAddServer_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(226, 334);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(90, 25);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // linkHide
            // 
            this.linkHide.AutoSize = true;
            this.linkHide.Location = new System.Drawing.Point(375, 1);
            this.linkHide.Name = "linkHide";
            this.linkHide.Size = new System.Drawing.Size(29, 13);
            this.linkHide.TabIndex = 2;
            this.linkHide.TabStop = true;
            this.linkHide.Text = "Hide";
            this.linkHide.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHide_LinkClicked);
            // 
            // cmdFrequency
            // 
            this.cmdFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmdFrequency.FormattingEnabled = true;
            this.cmdFrequency.Items.AddRange(new object[] {
            "  1 minute",
            "  5 minutes",
            "10 minutes",
            "30 minutes",
            "60 minutes",
            "  6 hours",
            "12 hours"});
            this.cmdFrequency.Location = new System.Drawing.Point(151, 11);
            this.cmdFrequency.Name = "cmdFrequency";
            this.cmdFrequency.Size = new System.Drawing.Size(94, 21);
            this.cmdFrequency.TabIndex = 1;
            this.cmdFrequency.SelectedIndexChanged += new System.EventHandler(this.cmdFrequency_SelectedIndexChanged);
            // 
            // chkUpdatePCfromNTP
            // 
            this.chkUpdatePCfromNTP.AutoSize = true;
            this.chkUpdatePCfromNTP.Location = new System.Drawing.Point(12, 13);
            this.chkUpdatePCfromNTP.Name = "chkUpdatePCfromNTP";
            this.chkUpdatePCfromNTP.Size = new System.Drawing.Size(133, 17);
            this.chkUpdatePCfromNTP.TabIndex = 0;
            this.chkUpdatePCfromNTP.Text = "Update PC Time every";
            this.chkUpdatePCfromNTP.UseVisualStyleBackColor = true;
            this.chkUpdatePCfromNTP.CheckedChanged += new System.EventHandler(this.chkUpdatePCfromNTP_CheckedChanged);
            // 
            // notifyIxteNo
            // 
            this.notifyIxteNo.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIxteNo.Icon")));
            this.notifyIxteNo.Text = "GALNENIX Sync";
            this.notifyIxteNo.Click += new System.EventHandler(this.notifyIcon1_Click);
            // 
            // tmrTimeOut
            // 
            this.tmrTimeOut.Interval = 1000;
            this.tmrTimeOut.Tick += new System.EventHandler(this.tmrTimeOut_Tick);
            // 
            // tmrStatus
            // 
            this.tmrStatus.Enabled = true;
            this.tmrStatus.Tick += new System.EventHandler(this.tmrStatus_Tick);
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.tabSerial);
            this.tabSettings.Controls.Add(this.tabNTP);
            this.tabSettings.Location = new System.Drawing.Point(12, 72);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.SelectedIndex = 0;
            this.tabSettings.Size = new System.Drawing.Size(390, 253);
            this.tabSettings.TabIndex = 11;
            // 
            // tabSerial
            // 
            this.tabSerial.Controls.Add(this.lblLocked);
            this.tabSerial.Controls.Add(this.pnlTimecodeType);
            this.tabSerial.Controls.Add(this.cmbLocalOrUTC);
            this.tabSerial.Controls.Add(this.lblClockTime);
            this.tabSerial.Controls.Add(this.label7);
            this.tabSerial.Controls.Add(this.lblPCtime);
            this.tabSerial.Controls.Add(this.label3);
            this.tabSerial.Controls.Add(this.chkUpdatePCserial);
            this.tabSerial.Controls.Add(this.label2);
            this.tabSerial.Controls.Add(this.label1);
            this.tabSerial.Controls.Add(this.cmbSerialPorts);
            this.tabSerial.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tabSerial.Location = new System.Drawing.Point(4, 22);
            this.tabSerial.Name = "tabSerial";
            this.tabSerial.Padding = new System.Windows.Forms.Padding(3);
            this.tabSerial.Size = new System.Drawing.Size(382, 227);
            this.tabSerial.TabIndex = 0;
            this.tabSerial.Text = "TC-USB/Serial Settings";
            this.tabSerial.UseVisualStyleBackColor = true;
            // 
            // lblLocked
            // 
            this.lblLocked.AutoSize = true;
            this.lblLocked.Location = new System.Drawing.Point(250, 43);
            this.lblLocked.Name = "lblLocked";
            this.lblLocked.Size = new System.Drawing.Size(63, 13);
            this.lblLocked.TabIndex = 9;
            this.lblLocked.Text = "Not Locked";
            // 
            // pnlTimecodeType
            // 
            this.pnlTimecodeType.Controls.Add(this.chkYearInTimeCode);
            this.pnlTimecodeType.Controls.Add(this.chkErrorCorrect);
            this.pnlTimecodeType.Controls.Add(this.chkErrorDetect);
            this.pnlTimecodeType.Controls.Add(this.label6);
            this.pnlTimecodeType.Controls.Add(this.label5);
            this.pnlTimecodeType.Controls.Add(this.cmbModelNumber);
            this.pnlTimecodeType.Controls.Add(this.cmbTimecodeType);
            this.pnlTimecodeType.Location = new System.Drawing.Point(16, 130);
            this.pnlTimecodeType.Name = "pnlTimecodeType";
            this.pnlTimecodeType.Size = new System.Drawing.Size(366, 78);
            this.pnlTimecodeType.TabIndex = 8;
            this.pnlTimecodeType.Visible = false;
            // 
            // chkYearInTimeCode
            // 
            this.chkYearInTimeCode.AutoSize = true;
            this.chkYearInTimeCode.Location = new System.Drawing.Point(250, 60);
            this.chkYearInTimeCode.Name = "chkYearInTimeCode";
            this.chkYearInTimeCode.Size = new System.Drawing.Size(110, 17);
            this.chkYearInTimeCode.TabIndex = 16;
            this.chkYearInTimeCode.Text = "Year In Timecode";
            this.chkYearInTimeCode.UseVisualStyleBackColor = true;
            this.chkYearInTimeCode.Visible = false;
            this.chkYearInTimeCode.CheckedChanged += new System.EventHandler(this.chkYearInTimeCode_CheckedChanged);
            // 
            // chkErrorCorrect
            // 
            this.chkErrorCorrect.AutoSize = true;
            this.chkErrorCorrect.Location = new System.Drawing.Point(129, 60);
            this.chkErrorCorrect.Name = "chkErrorCorrect";
            this.chkErrorCorrect.Size = new System.Drawing.Size(99, 17);
            this.chkErrorCorrect.TabIndex = 14;
            this.chkErrorCorrect.Text = "Error Correction";
            this.chkErrorCorrect.UseVisualStyleBackColor = true;
            this.chkErrorCorrect.CheckedChanged += new System.EventHandler(this.chkErrorCorrect_CheckedChanged);
            // 
            // chkErrorDetect
            // 
            this.chkErrorDetect.AutoSize = true;
            this.chkErrorDetect.Location = new System.Drawing.Point(3, 60);
            this.chkErrorDetect.Name = "chkErrorDetect";
            this.chkErrorDetect.Size = new System.Drawing.Size(103, 17);
            this.chkErrorDetect.TabIndex = 13;
            this.chkErrorDetect.Text = "Error Dectection";
            this.chkErrorDetect.UseVisualStyleBackColor = true;
            this.chkErrorDetect.CheckedChanged += new System.EventHandler(this.chkErrorDetect_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(2, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(79, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Model Number:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(2, 36);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(88, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Time Code Input:";
            // 
            // cmbModelNumber
            // 
            this.cmbModelNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModelNumber.FormattingEnabled = true;
            this.cmbModelNumber.Items.AddRange(new object[] {
            "ES-56 (GALNENIX and SMPTE)",
            "ES-71 (GALNENIX and SMPTE)",
            "ES-73 (IRIG)"});
            this.cmbModelNumber.Location = new System.Drawing.Point(93, 6);
            this.cmbModelNumber.Name = "cmbModelNumber";
            this.cmbModelNumber.Size = new System.Drawing.Size(191, 21);
            this.cmbModelNumber.TabIndex = 5;
            this.cmbModelNumber.SelectedIndexChanged += new System.EventHandler(this.cmbModelNumber_SelectedIndexChanged);
            // 
            // cmbTimecodeType
            // 
            this.cmbTimecodeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTimecodeType.FormattingEnabled = true;
            this.cmbTimecodeType.Items.AddRange(new object[] {
            "GALNENIX",
            "SMPTE (Leitch)",
            "SMPTE (309M)",
            "SMPTE (GALNENIX)"});
            this.cmbTimecodeType.Location = new System.Drawing.Point(93, 33);
            this.cmbTimecodeType.Name = "cmbTimecodeType";
            this.cmbTimecodeType.Size = new System.Drawing.Size(191, 21);
            this.cmbTimecodeType.TabIndex = 5;
            this.cmbTimecodeType.SelectedIndexChanged += new System.EventHandler(this.cmbTimecodeType_SelectedIndexChanged);
            // 
            // cmbLocalOrUTC
            // 
            this.cmbLocalOrUTC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLocalOrUTC.FormattingEnabled = true;
            this.cmbLocalOrUTC.Items.AddRange(new object[] {
            "Local Time",
            "UTC Time"});
            this.cmbLocalOrUTC.Location = new System.Drawing.Point(109, 109);
            this.cmbLocalOrUTC.Name = "cmbLocalOrUTC";
            this.cmbLocalOrUTC.Size = new System.Drawing.Size(191, 21);
            this.cmbLocalOrUTC.TabIndex = 12;
            this.cmbLocalOrUTC.SelectedIndexChanged += new System.EventHandler(this.cmbLocalOrUTC_SelectedIndexChanged);
            // 
            // lblClockTime
            // 
            this.lblClockTime.BackColor = System.Drawing.SystemColors.Control;
            this.lblClockTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblClockTime.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblClockTime.Location = new System.Drawing.Point(87, 38);
            this.lblClockTime.Name = "lblClockTime";
            this.lblClockTime.Size = new System.Drawing.Size(152, 20);
            this.lblClockTime.TabIndex = 7;
            this.lblClockTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(19, 113);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(71, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "Time Code is:";
            // 
            // lblPCtime
            // 
            this.lblPCtime.BackColor = System.Drawing.SystemColors.Control;
            this.lblPCtime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblPCtime.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPCtime.Location = new System.Drawing.Point(87, 14);
            this.lblPCtime.Name = "lblPCtime";
            this.lblPCtime.Size = new System.Drawing.Size(152, 20);
            this.lblPCtime.TabIndex = 6;
            this.lblPCtime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 39);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Clock Time:";
            // 
            // chkUpdatePCserial
            // 
            this.chkUpdatePCserial.AutoSize = true;
            this.chkUpdatePCserial.Location = new System.Drawing.Point(19, 60);
            this.chkUpdatePCserial.Name = "chkUpdatePCserial";
            this.chkUpdatePCserial.Size = new System.Drawing.Size(104, 17);
            this.chkUpdatePCserial.TabIndex = 1;
            this.chkUpdatePCserial.Text = "Update PC Time";
            this.chkUpdatePCserial.UseVisualStyleBackColor = true;
            this.chkUpdatePCserial.CheckedChanged += new System.EventHandler(this.chkUpdatePCserial_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "PC Time:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 85);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Comport:";
            // 
            // cmbSerialPorts
            // 
            this.cmbSerialPorts.FormattingEnabled = true;
            this.cmbSerialPorts.Location = new System.Drawing.Point(109, 82);
            this.cmbSerialPorts.Name = "cmbSerialPorts";
            this.cmbSerialPorts.Size = new System.Drawing.Size(191, 21);
            this.cmbSerialPorts.TabIndex = 3;
            this.cmbSerialPorts.SelectedIndexChanged += new System.EventHandler(this.cmbSerialPorts_SelectedIndexChanged);
            // 
            // tabNTP
            // 
            this.tabNTP.Controls.Add(this.cmdFrequency);
            this.tabNTP.Controls.Add(this.groupBox1);
            this.tabNTP.Controls.Add(this.chkUpdatePCfromNTP);
            this.tabNTP.Location = new System.Drawing.Point(4, 22);
            this.tabNTP.Name = "tabNTP";
            this.tabNTP.Padding = new System.Windows.Forms.Padding(3);
            this.tabNTP.Size = new System.Drawing.Size(382, 227);
            this.tabNTP.TabIndex = 1;
            this.tabNTP.Text = "NTP Settings";
            this.tabNTP.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbUSB_TC);
            this.groupBox2.Controls.Add(this.rbNTP);
            this.groupBox2.Controls.Add(this.rbSerialClock);
            this.groupBox2.Location = new System.Drawing.Point(14, 20);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(388, 45);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Acquire Time From:";
            // 
            // rbUSB_TC
            // 
            this.rbUSB_TC.AutoSize = true;
            this.rbUSB_TC.Location = new System.Drawing.Point(39, 19);
            this.rbUSB_TC.Name = "rbUSB_TC";
            this.rbUSB_TC.Size = new System.Drawing.Size(64, 17);
            this.rbUSB_TC.TabIndex = 2;
            this.rbUSB_TC.TabStop = true;
            this.rbUSB_TC.Text = "TC-USB";
            this.rbUSB_TC.UseVisualStyleBackColor = true;
            this.rbUSB_TC.CheckedChanged += new System.EventHandler(this.rbUSB_TC_CheckedChanged);
            // 
            // rbNTP
            // 
            this.rbNTP.AutoSize = true;
            this.rbNTP.Location = new System.Drawing.Point(284, 19);
            this.rbNTP.Name = "rbNTP";
            this.rbNTP.Size = new System.Drawing.Size(50, 17);
            this.rbNTP.TabIndex = 1;
            this.rbNTP.TabStop = true;
            this.rbNTP.Text = "NTP ";
            this.rbNTP.UseVisualStyleBackColor = true;
            this.rbNTP.CheckedChanged += new System.EventHandler(this.rbNTP_CheckedChanged);
            // 
            // rbSerialClock
            // 
            this.rbSerialClock.AutoSize = true;
            this.rbSerialClock.Location = new System.Drawing.Point(155, 19);
            this.rbSerialClock.Name = "rbSerialClock";
            this.rbSerialClock.Size = new System.Drawing.Size(81, 17);
            this.rbSerialClock.TabIndex = 0;
            this.rbSerialClock.TabStop = true;
            this.rbSerialClock.Text = "Serial Clock";
            this.rbSerialClock.UseVisualStyleBackColor = true;
            this.rbSerialClock.CheckedChanged += new System.EventHandler(this.rbSerialClock_CheckedChanged);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(102, 334);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(90, 25);
            this.btnApply.TabIndex = 13;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnServiceControl
            // 
            this.btnServiceControl.Location = new System.Drawing.Point(160, 54);
            this.btnServiceControl.Name = "btnServiceControl";
            this.btnServiceControl.Size = new System.Drawing.Size(88, 30);
            this.btnServiceControl.TabIndex = 10;
            this.btnServiceControl.Text = "Start Service";
            this.btnServiceControl.UseVisualStyleBackColor = true;
            this.btnServiceControl.Click += new System.EventHandler(this.btnServiceControl_Click);
            // 
            // lblServiceStatus
            // 
            this.lblServiceStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblServiceStatus.Location = new System.Drawing.Point(96, 24);
            this.lblServiceStatus.Name = "lblServiceStatus";
            this.lblServiceStatus.Size = new System.Drawing.Size(212, 21);
            this.lblServiceStatus.TabIndex = 14;
            this.lblServiceStatus.Text = "Service is stopped";
            this.lblServiceStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.btnServiceControl);
            this.groupBox3.Controls.Add(this.lblServiceStatus);
            this.groupBox3.Location = new System.Drawing.Point(12, 372);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(388, 102);
            this.groupBox3.TabIndex = 15;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Service Control::";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(38, 27);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Status:";
            // 
            // frmIxteNo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(411, 503);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.linkHide);
            this.Controls.Add(this.tabSettings);
            this.Controls.Add(this.ssStatus);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = System.Windows.Forms.ImeMode.On;
            this.MaximizeBox = false;
            this.Name = "frmIxteNo";
            this.Text = "GALNENIX Sync v2.0.2";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmIxteNo_FormClosing);
            this.Resize += new System.EventHandler(this.frmIxteNo_Resize);
            this.ssStatus.ResumeLayout(false);
            this.ssStatus.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tabSettings.ResumeLayout(false);
            this.tabSerial.ResumeLayout(false);
            this.tabSerial.PerformLayout();
            this.pnlTimecodeType.ResumeLayout(false);
            this.pnlTimecodeType.PerformLayout();
            this.tabNTP.ResumeLayout(false);
            this.tabNTP.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.StatusStrip ssStatus;
        private System.Windows.Forms.ToolStripStatusLabel tsslStatus;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.ListBox lstServer;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnRemoveServer;
        private System.Windows.Forms.Button btnAddServer;
        private System.Windows.Forms.ComboBox cmdFrequency;
        private System.Windows.Forms.CheckBox chkUpdatePCfromNTP;
        private System.Windows.Forms.NotifyIcon notifyIxteNo;
        private System.Windows.Forms.LinkLabel linkHide;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Timer tmrTimeOut;
        private System.Windows.Forms.Timer tmrStatus;
        private System.Windows.Forms.ToolStripStatusLabel tssStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.TabControl tabSettings;
        private System.Windows.Forms.TabPage tabSerial;
        private System.Windows.Forms.Label lblClockTime;
        private System.Windows.Forms.Label lblPCtime;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkUpdatePCserial;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbSerialPorts;
        private System.Windows.Forms.TabPage tabNTP;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbNTP;
        private System.Windows.Forms.RadioButton rbSerialClock;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnServiceControl;
        private System.Windows.Forms.Label lblServiceStatus;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rbUSB_TC;
        private System.Windows.Forms.Panel pnlTimecodeType;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cmbTimecodeType;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbModelNumber;
        private System.Windows.Forms.Label lblLocked;
        private System.Windows.Forms.ComboBox cmbLocalOrUTC;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox chkErrorCorrect;
        private System.Windows.Forms.CheckBox chkErrorDetect;
        private System.Windows.Forms.CheckBox chkYearInTimeCode;
    }
}
