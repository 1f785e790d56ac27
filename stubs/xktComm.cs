// Replacement for the xktComm library, which no registry here serves: only the members that
// ModbusRTULib uses, written from its calls.
using System.Threading;

namespace xktComm.Common
{
    /// <summary>
    /// Word order of multi-word values; only the member ModbusRTULib names.
    /// </summary>
    public enum DataFormat
    {
        HH_HL_LH_LL
    }

    /// <summary>
    /// A lock with one holder at a time: Enter waits until the holder calls Leave.
    /// </summary>
    public class SimpleHybirdLock
    {
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        public void Enter()
        {
            semaphore.Wait();
        }

        public void Leave()
        {
            semaphore.Release();
        }
    }
}
