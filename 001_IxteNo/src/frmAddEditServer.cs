/*
 * Dialog for entering a server address and port, in either add or edit mode. On load the form
 * moves to the position given by SetPosition and labels itself. In edit mode it also fills both
 * boxes from the Server passed to the constructor. The Add/Edit button validates the boxes, copies
 * them into Address and Port, and hides the form with DialogResult OK, while Cancel hides it with
 * DialogResult Cancel. A rejected box turns yellow until the next key press in it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxteNo
{
    public class frmAddEditServer : Form
    {
        public const int MODE_EDIT = 0;
        public const int MODE_ADD = 1;

        private Point _position;

        String _address;
        int _port;
        /// <summary>
        /// Starts in add mode. Edit mode needs the constructor that takes a Server, because the
        /// load handler reads that server's Address and Port.
        /// </summary>
        private int _mode = MODE_ADD;

        private Server _server;

        private Button btnAddEdit;
        private Button btnCancel;
        private TextBox txtAddress;
        private Label label1;
        private Label label2;
        private TextBox txtPort;
        private Label label3;

        private IContainer components = null;

        public frmAddEditServer()
        {
            InitializeComponent();
        }

        public frmAddEditServer(Server server)
        {
            InitializeComponent();
            _server = server;
        }

        /// <summary>
        /// Takes effect only if called before the form loads, because the load handler applies it
        /// to Location once.
        /// </summary>
        public void SetPosition(Point Position)
        {
            _position = Position;
        }

        private void frmAddServer_Load(object sender, EventArgs e)
        {
            this.Location = _position;

            if (_mode == MODE_ADD)
            {
                this.Text = "Add Server";
                btnAddEdit.Text = "Add";
            }
            else
            {
                this.Text = "Edit Server";
                btnAddEdit.Text = "Edit";

                txtAddress.Text = _server.Address;
                txtPort.Text = _server.Port.ToString();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult ends a modal ShowDialog call. The form is hidden rather than
            // closed, so its properties can still be read afterwards.
            DialogResult = DialogResult.Cancel;
            this.Visible = false;
        }

        private void txtAddress_KeyUp(object sender, KeyEventArgs e)
        {
            // Clears the yellow highlight that btnAddEdit_Click sets on an empty address.
            txtAddress.BackColor = Color.White;
        }

        private void txtPort_KeyUp(object sender, KeyEventArgs e)
        {
            txtPort.BackColor = Color.White;
        }

        public String Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public int Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        private void btnAddEdit_Click(object sender, EventArgs e)
        {
            // Only empty text is rejected, so an address of spaces passes this check.
            if (txtAddress.TextLength == 0)
            {
                txtAddress.SelectAll();
                txtAddress.BackColor = Color.Yellow;
                return;
            }
            else
            {
                // The address is stored before the port is checked, so a rejected port leaves
                // Address already updated.
                _address = txtAddress.Text;
            }

            try
            {
                // Convert.ToInt32 throws on empty, non-numeric or out-of-range text such as "abc"
                // or "99999999999". No port range is checked, so 70000 is accepted.
                _port = Convert.ToInt32(txtPort.Text);
            }
            catch (Exception)
            {
                txtPort.SelectAll();
                txtPort.BackColor = Color.Yellow;
                return;
            }

            // Reached only when both boxes pass, so OK always comes with Address and Port filled.
            this.DialogResult = DialogResult.OK;
            this.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the click, key-up and load handlers. The tab order runs
        /// address, port, add/edit, then cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAddEdit = new Button();
            this.btnCancel = new Button();
            this.txtAddress = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtPort = new TextBox();
            this.label3 = new Label();
            this.SuspendLayout();
            // 
            // btnAddEdit
            // 
            this.btnAddEdit.Location = new Point(77, 105);
            this.btnAddEdit.Name = "btnAddEdit";
            this.btnAddEdit.Size = new Size(69, 30);
            this.btnAddEdit.TabIndex = 3;
            this.btnAddEdit.Text = "Add";
            this.btnAddEdit.UseVisualStyleBackColor = true;
            this.btnAddEdit.Click += new EventHandler(this.btnAddEdit_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(183, 105);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(69, 30);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new Point(97, 25);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new Size(220, 20);
            this.txtAddress.TabIndex = 1;
            this.txtAddress.KeyUp += new KeyEventHandler(this.txtAddress_KeyUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(7, 28);
            this.label1.Name = "label1";
            this.label1.Size = new Size(66, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "NTP Server:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(7, 67);
            this.label2.Name = "label2";
            this.label2.Size = new Size(54, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "NTP Port:";
            // 
            // txtPort
            // 
            this.txtPort.Location = new Point(97, 64);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new Size(81, 20);
            this.txtPort.TabIndex = 2;
            this.txtPort.KeyUp += new KeyEventHandler(this.txtPort_KeyUp);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(198, 67);
            this.label3.Name = "label3";
            this.label3.Size = new Size(75, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "(Typically 123)";
            // 
            // frmAddEditServer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(329, 147);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAddEdit);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "frmAddEditServer";
            this.Text = "Add Server";
            this.Load += new EventHandler(this.frmAddServer_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
