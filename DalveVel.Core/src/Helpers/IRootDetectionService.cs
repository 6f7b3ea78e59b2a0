/*
 * One asynchronous operation, KillIfRooted, which completes with a bool.
 */
using System.Threading.Tasks;

namespace DalveVel.Core.Helpers
{
    public interface IRootDetectionService
    {
        Task<bool> KillIfRooted();
    }
}
