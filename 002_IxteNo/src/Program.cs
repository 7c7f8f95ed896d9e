using System.ServiceProcess;

namespace IxteNo
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new TalveVo()
			};
            // Blocks until the service control manager stops every listed service, so the process
            // lives as long as the service does.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
