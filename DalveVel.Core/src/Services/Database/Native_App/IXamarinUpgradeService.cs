/*
 * Upgrades the native database, reporting progress both through an event and a property. The
 * upgrade can also be forced to complete.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using XUS;

namespace DalveVel.Core.Services.Database.Native_App
{
	public interface IXamarinUpgradeService
	{
		event Action<UpgradeProgress> UpgradeProgressChanged;
		bool IsUpgradeRequired { get; }
		UpgradeProgress UpgradeProgress { get; }
		Task UpgradeNativeDatabase(CancellationToken cancellationToken);
		void ForceUpgradeCompletion();
	}
}
