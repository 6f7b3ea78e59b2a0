/*
 * Fulfils the backgrounding interface with no-ops: BeginTask returns task id 0, and EndTask does
 * nothing.
 */
using System;
using DalveVel.Core.Services;

namespace DalveVel.Android.Platform_Specific;

public class AndroidBackgroundingService : IBackgroundingService
{
    public int BeginTask(Action expireAction = null)
    {
        return 0;
    }

    public void EndTask(int taskId)
    {
        
    }
}
