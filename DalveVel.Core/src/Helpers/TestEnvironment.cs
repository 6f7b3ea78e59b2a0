/*
 * Abstract Environment reporting "test" from ToString and a "west-europe" API region. The
 * parameterless constructor resolves IFileService from the MvvmCross container, which must already
 * hold it.
 */
using System;
using DalveVel.Core.Services;
using MvvmCross;

namespace DalveVel.Core.Helpers
{
    public abstract class TestEnvironment : Environment
    {
        public TestEnvironment(IFileService fileservice) : base(fileservice)
        {
        }
        public TestEnvironment() : base(Mvx.IoCProvider.Resolve<IFileService>())
        {
        }
        public override string ApiRegion => "west-europe";
        public override string ToString() => "test";
    }
}
