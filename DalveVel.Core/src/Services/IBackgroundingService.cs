/*
 * BeginTask returns an integer id that is later passed to EndTask; the expire action is optional.
 */
using System;

namespace DalveVel.Core.Services
{
    public interface IBackgroundingService
    {
        int BeginTask(Action expireAction = null);
        void EndTask(int taskId);
    }
}
