/*
 * Wraps one ServiceInfo that ClientPipe deserializes from each pipe message, passing it to
 * handlers of the ServiceInfoReceived event.
 */
using System;

namespace IxteNo
{
    public class ServiceInfoEventArgs : EventArgs
    {
        private ServiceInfo _serviceInfo;
        public ServiceInfoEventArgs(ServiceInfo si)
        {
            _serviceInfo = si;
        }
        public ServiceInfo ServiceInformation
        {
            get
            {
                return _serviceInfo;
            }
            set
            {
                _serviceInfo = value;
            }
        }
    }
}
