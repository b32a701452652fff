using System;

namespace CyvoBex.Services
{
    /// <summary>
    /// ServiceCallback Type
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="errorCode">Error Flag</param>
    /// <param name="returnObject">Return Data</param>
    public delegate void ServiceCallback(ServiceBase sender, ErrorCode errorCode, object returnObject);
}
