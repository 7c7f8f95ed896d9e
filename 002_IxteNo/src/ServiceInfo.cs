/*
 * Holds one update for pipe clients: a time reading, Locked and Mode values, and a Status text,
 * with InfoType set to one of the two constants. XmlSerializer writes it using its implicit
 * parameterless constructor and its public get/set properties.
 */
namespace IxteNo
{
    public class ServiceInfo
    {
        public const int SERVICE_INFO_TYPE_TIME   = 0;
        public const int SERVICE_INFO_TYPE_STATUS = 1;

        private SystemTime _serialTime;
        private string _status;
        private int _infoType;
        private int _locked;
        private int _mode;

        /// <summary>
        /// Serialized as a nested element that carries SystemTime's public Time field.
        /// </summary>
        public SystemTime SerialTime
        {
            get { return _serialTime; }
            set { _serialTime = value; }
        }

        public int Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        public int Mode
        {
            get { return _mode; }
            set { _mode = value; }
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
}
