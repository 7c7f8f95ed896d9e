using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;

namespace IxteNo
{
    /// <summary>
    /// This class contains a list of Servers and supporting methods. 
    /// </summary>
    [Serializable]
    public class Servers
    {
        /// <summary>
        /// Direction codes for UpdatePosition; any value other than POSITION_MOVE_UP is handled as
        /// a move down.
        /// </summary>
        public const int POSITION_MOVE_UP = 0;
        public const int POSITION_MOVE_DOWN = 1;

        private string _address;
        private int _port;
        private List<Server> _servers = new List<Server>();


        /// <summary>
        /// Only constructor. This call ReadServersFromFile() to initialize servers data
        /// </summary>
        public Servers()
        {
            ReadServersFromFile();
        }
        /// <summary>
        /// Add a server to the list programmatically
        /// </summary>
        public void AddServer(
            string Server,
            int Port)
        {
            // The new server's Position is the current count, so it lands after every existing
            // entry, e.g. a third server gets Position 2.
            _servers.Add(new Server(Server, Port, _servers.Count));
        }
        /// <summary>
        /// Returns the number of servers in the list
        /// </summary>
        public int ServerCount
        {
            get
            {
                return _servers.Count;
            }
        }
        /// <summary>
        /// Returns one server, specified by index, if index exceeds the server count, returns null
        /// </summary>
        public Server GetServer(int index)
        {
            // Only the upper bound is tested; a negative index reaches the list indexer and throws
            // instead of returning null.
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
        /// Swaps the server.Position value of the indexed server to to move up or down in the serverlist
        /// Sorts the _servers list to reflect the new position of the servers.
        /// </summary>
        public int UpdatePosition(
            int index,
            int direction)
        {
            // If the server is already at the top or bottom, no position changes and the same
            // index is returned.
            int NewIndex = index;
            //We swap the positions of the selected server and its neighbour. The sort later in the function
            //will then order the list with the server at its right place in the list.
            if (direction == POSITION_MOVE_UP)
            {
                if (index > 0)
                {
                    // Positions are assumed to equal list indices; the swap writes index-based
                    // values, so a list read from a file with other positions is renumbered only
                    // at the two swapped entries.
                    _servers[index - 1].Position = index;
                    NewIndex = index - 1;
                    _servers[index].Position = NewIndex;
                }
            }
            else
            {
                if (index < _servers.Count - 1)
                {
                    // Example: index 1 moving down in a list of three gives the server at 2
                    // Position 1 and this one Position 2.
                    _servers[index + 1].Position = index;
                    NewIndex = index + 1;
                    _servers[index].Position = NewIndex;
                }
            }

            //Sorts the serverlist by position to reflect the swapped positions
            _servers.Sort(
                      delegate(Server s1, Server s2)
                      {
                          return s1.Position.CompareTo(s2.Position);
                      });
            // Callers use the returned index to keep their selection on the moved server.
            return NewIndex;
        }
        /// <summary>
        /// An index at or beyond the count is ignored silently; Position is left unchanged.
        /// </summary>
        public void UpdateServer(int index, string Address, int Port)
        {
            if (_servers.Count > index)
            {
                _servers[index].Address = Address;
                _servers[index].Port = Port;
            }
        }
        /// <summary>
        /// Writes the list of servers to a configuration file
        /// </summary>
        public void SaveServersToFile()
        {
            string CommonAppData = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string FilePath = Path.Combine(CommonAppData, @"GALNENIX\IxteNo");
            string FileName = Path.Combine(FilePath, "servers.xml");

            // The folder must exist before StreamWriter opens the file, or the write fails.
            if (!Directory.Exists(FilePath))
            {
                Directory.CreateDirectory(FilePath);
            }
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<Server>));
                using (TextWriter WriteFileStream = new StreamWriter(FileName))
                {
                    // Only the list is written, so this type's own fields and constants never
                    // reach the file.
                    serializer.Serialize(WriteFileStream, _servers);
                }
            }
            catch (Exception)
            {
            }
        }
        //Reads and deserialize and XML file into a list of servers
        //If there is no servers information file, then standard servers will be
        //added to the list, and the file is saved.
        public void ReadServersFromFile()
        {
            // read settings from server information folder
            string CommonAppData = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string FilePath = Path.Combine(CommonAppData, @"GALNENIX\IxteNo");
            string FileName = Path.Combine(FilePath, "servers.xml");

            if (Directory.Exists(FilePath) && File.Exists(FileName))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<Server>));
                    using (TextReader ReadFileStream = new StreamReader(FileName))
                    {
                        // On success the loaded list replaces the current one, including whatever
                        // Position values the file holds.
                        _servers = (List<Server>)serializer.Deserialize(ReadFileStream);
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

                // Reached on first run or after the file was deleted; CreateDirectory does nothing
                // if the folder already exists.
                Directory.CreateDirectory(FilePath);
                // When called from the constructor the list is empty here, so the two defaults are
                // always added on first run.
                if (_servers.Count == 0)
                {
                    _servers.Add(new Server("time.nist.gov", 123, 0));
                    _servers.Add(new Server("time-nw.nist.gov", 123, 1));
                }
                // Saving at once means the next start reads the defaults from the file instead of
                // taking this branch again.
                SaveServersToFile();
            }
        }
        /// <summary>
        /// As with UpdateServer, an out-of-range index is ignored; the remaining servers are
        /// renumbered, so each Position stays its list index.
        /// </summary>
        public void RemoveServer(int index)
        {
            if (_servers.Count > index)
            {
                _servers.RemoveAt(index);
                for (int i = index; i < _servers.Count; i++)
                {
                    _servers[i].Position = i;
                }
            }
        }
    }
}
