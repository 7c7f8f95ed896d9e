// Stand-in for Windows' service manager as the control panel sees it
// (System.ServiceProcess.ServiceController, which Mono does not implement on Linux).
// Compiled into the control panel only off Windows. It runs the service beside the
// control panel under mono-service; the service is running while the lock file holds the
// id of a live process that has started it, and Stop sends that process SIGTERM.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace IxteNo
{
    public class ServiceController
    {
        private readonly string _serviceName;
        private ServiceControllerStatus? _status;

        public ServiceController(string name)
        {
            _serviceName = name;
        }

        private string LockFile
        {
            get { return Path.Combine(Path.GetTempPath(), _serviceName + ".lock"); }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (_status == null)
                {
                    _status = QueryStatus();
                }
                return _status.Value;
            }
        }

        public void Refresh()
        {
            _status = null;
        }

        public void Start()
        {
            // mono-service will not start while a lock file is left from a process that died.
            if (ServiceProcessId() == 0)
            {
                File.Delete(LockFile);
            }
            string service = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IxteNoService.exe");
            Run("mono-service", "-l:\"" + LockFile + "\" -n:" + _serviceName + " \"" + service + "\"");
        }

        public void Stop()
        {
            int pid = ServiceProcessId();
            if (pid > 0)
            {
                Run("kill", "-TERM " + pid);
            }
        }

        /// <summary>
        /// Running once mono-service catches SIGTERM (signal 15, bit 14 of SigCgt), which it turns
        /// into OnStop; before that a SIGTERM would end it without OnStop.
        /// </summary>
        private ServiceControllerStatus QueryStatus()
        {
            try
            {
                int pid = ServiceProcessId();
                if (pid == 0)
                {
                    return ServiceControllerStatus.Stopped;
                }
                string caught = File.ReadAllLines("/proc/" + pid + "/status").First(line => line.StartsWith("SigCgt:")).Substring(7);
                return (Convert.ToUInt64(caught.Trim(), 16) & (1UL << 14)) != 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.StartPending;
            }
            catch (Exception)
            {
                return ServiceControllerStatus.Stopped;
            }
        }

        /// <summary>
        /// The id in the lock file, when that process is alive; else 0.
        /// </summary>
        private int ServiceProcessId()
        {
            try
            {
                int pid = int.Parse(File.ReadAllText(LockFile).Trim());
                return Directory.Exists("/proc/" + pid) ? pid : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static void Run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }
    }
}
