// Stand-in for an outside scanf-style parser library that is not available here.
// The service only constructs it (GetTimeFromNonFormatD) and calls nothing on it.
namespace IxteNo.IxteNo
{
    public class ScanFormatted
    {
        public ScanFormatted()
        {
        }
    }
}
