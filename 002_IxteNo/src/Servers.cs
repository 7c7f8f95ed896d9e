using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace IxteNo
{
    [Serializable]
    public class Servers
    {
        public const int POSITION_MOVE_UP = 0;
        public const int POSITION_MOVE_DOWN = 1;
        List<Server> _servers = new List<Server>();
        
        /// <summary>
        /// Construct this class and read all the servers from its xml file.
        /// </summary>
        public Servers()
        {
            // The list is filled from disk, or seeded with defaults, as soon as the object exists.
            ReadServersFromFile();
        }

        /// <summary>
        /// Add a new server to the list of servers
        /// </summary>
        /// <param name="server"> URL or IP string of the NTP server </param>
        /// <param name="Port"> Port number of the NTP server</param>
        public void AddServer(string server, int Port)
        {
            // The new server's Position is the count before adding, which puts it at the end. For
            // example, with two servers it gets Position 2.
            _servers.Add(new Server(server, Port, _servers.Count));
        }

        /// <summary>
        /// Get the number of the servers in this servers class
        /// </summary>
        public int ServerCount
        {
            get
            {
                return _servers.Count;
            }
        }
        
        /// <summary>
        /// Get the server described by the index number (Server Position)
        /// </summary>
        /// <param name="index"> 0 indexed number of the requested server </param>
        /// <returns>Server type</returns>
        public Server GetServer(int index)
        {
            // Returns null for an index past the end, so callers can stop looping on null.
            if (index < _servers.Count)
            {
                return _servers[index];
            }
            else
            {
                return null;
            }    
        }

        /// <summary>
        /// To update position of the server with the register number index
        /// </summary>
        /// <param name="index"> Server position </param>
        /// <param name="direction"> Desired direction for the update, POSITION_MOVE_UP moves up, any other value moves down </param>
        /// <returns> Server's new position</returns>
        public int UpdatePosition(int index, int direction)
        {
            // If the move is not possible (first entry moving up, last moving down), the index
            // comes back unchanged.
            int _newPos = index;

            switch (direction)
            {
                // Moving up swaps Position values with the entry just above. This relies on each
                // server's Position matching its list index before the call.
                case POSITION_MOVE_UP:
                    if (index > 0)
                    {
                        // Only two Position values change here. The Sort below then swaps the two
                        // entries, so index 2 moving up ends at index 1 and 1 is returned.
                        _servers[index - 1].Position = index;
                        _newPos = index - 1;
                        _servers[index].Position = _newPos;
                    }
                    break;
                // Any direction other than POSITION_MOVE_UP falls through to here, so unknown
                // values move the server down.
                case POSITION_MOVE_DOWN:
                default:
                    // The last entry cannot move down, so the list stays as it is.
                    if (index < _servers.Count - 1)
                    {
                        _servers[index + 1].Position = index;
                        _newPos = index + 1;
                        _servers[index].Position = _newPos;
                    }
                    break;
            }
            
            // Update the sorting in the list of servers after the positions were changed.
            _servers.Sort(delegate(Server s1, Server s2) { return s1.Position.CompareTo(s2.Position); });

            return _newPos;
        }

        /// <summary>
        /// Update a server's address and port
        /// </summary>
        /// <param name="index">Server number counter</param>
        /// <param name="Address">Server's new address</param>
        /// <param name="Port">Server's new port</param>
        public void UpdateServer(int index, string Address, int Port)
        {
            // An index past the end is ignored and nothing changes.
            if (_servers.Count > index)
            {
                _servers[index].Address = Address;
                _servers[index].Port = Port;
            }
        }
        
        /// <summary>
        /// Save the server list to an xml file
        /// </summary>
        public void SaveServersToFile()
        {
            // The save path under common application data must match the path used in
            // ReadServersFromFile.
            string data = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string basePath = Path.Combine(data, @"GALNENIX\IxteNo");
            string fullpath = Path.Combine(basePath, @"servers.xml");
            // The file is written only when the folder already exists. Otherwise this call only
            // creates the folder.
            if (Directory.Exists(basePath))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<Server>));
                    using (TextWriter writer = new StreamWriter(fullpath))
                    {
                        serializer.Serialize(writer, _servers);
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                Directory.CreateDirectory(basePath);
            }

        }

        /// <summary>
        /// Read the saved server list from the xml file and construct the class
        /// </summary>
        public void ReadServersFromFile()
        {
            string data = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string basePath = Path.Combine(data, @"GALNENIX\IxteNo");
            string fullpath = Path.Combine(basePath, @"servers.xml");
            if (Directory.Exists(basePath) && File.Exists(fullpath))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<Server>));
                    using (TextReader reader = new StreamReader(fullpath))
                    {
                        // A successful read replaces the whole in-memory list, including the
                        // Position values stored in the file.
                        _servers = (List<Server>)serializer.Deserialize(reader);
                    }
                }

                catch (FileNotFoundException)
                {
                }
                catch (InvalidOperationException)
                {
                    // An empty or damaged file leaves the list as it was.
                }
            }
            else
            {
                // The folder is created before saving, so the SaveServersToFile call below finds
                // it and writes the file.
                Directory.CreateDirectory(basePath);

                // Defaults are added only when the list is empty, so the first run starts with two
                // servers on port 123 at positions 0 and 1.
                if (_servers.Count == 0)
                {
                    _servers.Add(new Server("time.nist.gov", 123, 0));
                    _servers.Add(new Server("time-nw.nist.gov", 123, 1));
                }

                SaveServersToFile();

            }

        }

        /// <summary>
        /// Remove and specific server
        /// </summary>
        /// <param name="index"> The server number to remove </param>
        public void RemoveServer(int index)
        {
            if (_servers.Count > index)
            {
                _servers.RemoveAt(index);
                // The servers after it move up one place, and their Positions with them.
                for (int i = index; i < _servers.Count; i++)
                {
                    _servers[i].Position = i;
                }
            }
        }
    }
}
