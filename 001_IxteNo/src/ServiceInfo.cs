/*
 * Holds two small data carriers. The first records time-source information that is either a time
 * reading or a status, and InfoType tells which of the two. The second is a combo-box entry that
 * pairs an integer id with a display name.
 */
namespace IxteNo
{
    public class ServiceInfo
    {
        public const int SERVICE_INFO_TYPE_TIME = 0;
        public const int SERVICE_INFO_TYPE_STATUS = 1;
   
        private SystemTime _serialTime;
        private string _status;
        private int _mode;
        private int _locked;
        /// <summary>
        /// Nothing in this class restricts this value to the two SERVICE_INFO_TYPE constants.
        /// </summary>
        private int _infoType;

        public SystemTime SerialTime
        {
            get { return _serialTime; }
            set { _serialTime = value; }
        }

        public int Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public int Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public int InfoType
        {
            get { return _infoType; }
            set { _infoType = value; }
        }
    }

    public class ESEcomboBoxItem
    {
        public string name;
        public int id;

        public ESEcomboBoxItem(int _id, string _name)
        {
            name = _name;
            id = _id;
        }

        /// <summary>
        /// A combo box displays whatever ToString returns, so the list shows the name while the id
        /// stays on the selected item for code to read.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

    }

}
