using System;
using DalveVel.Core.Services;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Base for development-server environments.
    /// </summary>
    public abstract class DevelopmentEnvironment : Environment
    {
        public DevelopmentEnvironment(IFileService fileservice) : base(fileservice)
        {
        }
        public override string ToString() => "development";
    }
}
