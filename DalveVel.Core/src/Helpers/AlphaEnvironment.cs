using System;
using DalveVel.Core.Services;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Base for alpha-server environments.
    /// </summary>
    public abstract class AlphaEnvironment : Environment
    {
        public AlphaEnvironment(IFileService fileservice) : base(fileservice)
        {
        }
        public override string ToString() => "alpha";
    }
}
