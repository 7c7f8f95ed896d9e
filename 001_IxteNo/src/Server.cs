/*
 * Holds one time server's address, port and position as a mutable record; Servers keeps a list of
 * these, sorts it by Position and saves it to servers.xml.
 */
namespace IxteNo
{
    public class Server
    {
        private string _address;
        private int _port;
        private int _position;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to rebuild each entry when the
        /// list is read back.
        /// </summary>
        public Server()
        {
        }
        public Server(string Server, int Port, int Position)
        {
            _address = Server;
            _port = Port;
            _position = Position;
        }
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }
        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }
    }
}
