/*
 * Holds the program's configuration in one mutable object whose fields start with defaults. Those
 * defaults are a five-minute update frequency, a serial time source of the SMPTE Leitch type, the
 * year included in timecode, and PC clock updates from NTP and from serial both off. Frequencies,
 * sources and source types are integer codes defined on the class. Every property stores whatever
 * it is given without checking it against those codes.
 */
using System;

namespace IxteNo
{
    public class Settings
    {
        public Settings()
        {
        }

        /// <summary>
        /// Frequency codes are indexes 0 through 6 in ascending interval order, not minute counts;
        /// FREQUENCY_30_MINUTE, for example, is 3.
        /// </summary>
        public const int FREQUENCY_1_MINUTE  = 0;
        public const int FREQUENCY_5_MINUTE  = 1;
        public const int FREQUENCY_10_MINUTE = 2;
        public const int FREQUENCY_30_MINUTE = 3;
        public const int FREQUENCY_60_MINUTE = 4;
        public const int FREQUENCY_6_HOUR    = 5;
        public const int FREQUENCY_12_HOUR   = 6;

        /// <summary>
        /// These are static fields rather than constants, so they cannot serve as switch case
        /// labels. Source codes and source-type codes are separate numbering schemes that overlap:
        /// 0 means serial for one and GALNENIX for the other. A value therefore only has meaning
        /// through the property it is stored in.
        /// </summary>
        public static int TIME_SOURCE_SERIAL = 0;
        public static int TIME_SOURCE_NTP = 1;
        public static int TIME_SOURCE_USB_TC = 2;
        /// <summary>
        /// No type code 1 is defined, so the type numbers run 0, then 2 through 10.
        /// </summary>
        public static int TIME_SOURCE_TYPE_GALNENIX = 0;
        public static int TIME_SOURCE_TYPE_SMPTE_LEITCH = 2;
        public static int TIME_SOURCE_TYPE_SMPTE_309M = 3;
        public static int TIME_SOURCE_TYPE_SMPTE_GALNENIX = 4;
        public static int TIME_SOURCE_TYPE_IRIG_A = 5;
        public static int TIME_SOURCE_TYPE_IRIG_B = 6;
        public static int TIME_SOURCE_TYPE_IRIG_E = 7;
        public static int TIME_SOURCE_TYPE_IRIG_A_DC = 8;
        public static int TIME_SOURCE_TYPE_IRIG_B_DC = 9;
        public static int TIME_SOURCE_TYPE_IRIG_E_DC = 10;
            

        /// <summary>
        /// Has no default and stays null until Comport is set.
        /// </summary>
        private string _comport;

        /// <summary>
        /// Starts at code 1, the five-minute interval.
        /// </summary>
        private int _frequency = FREQUENCY_5_MINUTE;
        private bool _updatePCfromNTP = false;
        private bool _updatePCfromSerial = false;

        private bool _yearInTimecode = true;

        private int _timeSource = TIME_SOURCE_SERIAL;
        /// <summary>
        /// No named codes exist here for this value; it starts at 0.
        /// </summary>
        private int _localOrUTC = 0;

        private bool _errorDetect = false;
        private bool _errorCorrect = false;

        /// <summary>
        /// Starts at code 2, the SMPTE Leitch type.
        /// </summary>
        private int _timeSourceType = TIME_SOURCE_TYPE_SMPTE_LEITCH;
        /// <summary>
        /// Starts at 0, since no default is given.
        /// </summary>
        private int _modelNumber;

        #region Initialize Properties

        public bool YearInTimecode
        {
            get { return _yearInTimecode; }
            set { _yearInTimecode = value; }
        }


        public bool ErrorDetect
        {
            get { return _errorDetect; }
            set { _errorDetect = value; }
        }

        public bool ErrorCorrect
        {
            get { return _errorCorrect; }
            set { _errorCorrect = value; }
        }


        public int Frequency
        {
            get
            {
                return _frequency;
            }
            set
            {
                _frequency = value;
            }
        }
        public bool UpdatePCfromNTP
        {
            get
            {
                return _updatePCfromNTP;
            }
            set
            {
                _updatePCfromNTP = value;
            }
        }
        public String Comport
        {
            get
            {
                return _comport;
            }
            set
            {
                _comport = value;
            }
        }
        public bool UpdatePCfromSerial
        {
            get
            {
                return _updatePCfromSerial;
            }
            set
            {
                _updatePCfromSerial = value;
            }
        }
        /// <summary>
        /// TimeSource and TimeSourceType are independent, so changing one leaves the other as it
        /// was.
        /// </summary>
        public int TimeSource
        {
            get
            {
                return _timeSource;
            }
            set
            {
                _timeSource = value;
            }
        }

        public int TimeSourceType
        {
            get { return _timeSourceType; }
            set { _timeSourceType = value; }
        }
        public int ModelNumber
        {
            get { return _modelNumber; }
            set { _modelNumber = value; }
        }
        public int LocalOrUTC
        {
            get
            {
                return _localOrUTC;
            }
            set
            {
                _localOrUTC = value;
            }
        }

        #endregion
    }
}
