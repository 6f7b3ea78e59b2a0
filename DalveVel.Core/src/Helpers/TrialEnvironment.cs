/*
 * Abstract Environment that reports "trial" from ToString and takes its file service from the
 * caller.
 */
using System;
using DalveVel.Core.Services;

namespace DalveVel.Core.Helpers
{
    public abstract class TrialEnvironment : Environment
    {
        public TrialEnvironment(IFileService fileservice) : base(fileservice)
        {
        }
        public override string ToString() => "trial";
    }
}
