using System;
using System.Threading;
using System.Threading.Tasks;

namespace DalveVel.Core.Services
{
    public class WaitService : IWaitService
    {
        /// <summary>
        /// Cancelling the token ends the wait early with a TaskCanceledException.
        /// </summary>
        public Task WaitAsync(TimeSpan timeSpan, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Delay(timeSpan, cancellationToken);
        }
    }
}
