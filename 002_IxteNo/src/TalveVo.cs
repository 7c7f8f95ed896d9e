using System.ServiceProcess;

namespace IxteNo
{
    /// <summary>
    /// The IxteNo Windows service: runs the IxteNo worker from start to stop.
    /// </summary>
    public class TalveVo : ServiceBase
    {
        private IxteNo.IxteNo _ixteNo;

        public TalveVo()
        {
            ServiceName = "IxteNo";
        }

        protected override void OnStart(string[] args)
        {
            _ixteNo = new IxteNo.IxteNo();
            _ixteNo.Start();
        }

        protected override void OnStop()
        {
            _ixteNo.Stop();
        }
    }
}
