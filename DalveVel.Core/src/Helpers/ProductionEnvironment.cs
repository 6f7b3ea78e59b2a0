using System;
using DalveVel.Core.Services;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Base for production-server environments.
    /// </summary>
    public abstract class ProductionEnvironment : Environment
    {
        public ProductionEnvironment(IFileService fileservice) : base(fileservice)
        {
        }
        public override string ToString() => "production";
    }
}
