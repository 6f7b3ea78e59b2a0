/*
 * Locates, checks, deletes and exports the native app database, which has a password. The export
 * returns the full database as a zipped stream, and test notification settings can be migrated
 * directly.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Database.Native_App
{
	public interface INativeDatabaseService
	{
		string MainNativeDatabasePath { get; }
		/// <summary>
		/// Extensions of the auxiliary files that go with the main database path.
		/// </summary>
		string[] NativeDatabaseAuxiliaryExtensions { get; }
		string NativeDatabasePassword { get; }
		bool DoesNativeDatabaseExist { get; }
		void DeleteNativeDatabase();
		Task<Stream> GetFullNativeDatabaseAsZippedStream(CancellationToken cancellationToken);
		void MigrateTestNotificationSettingsDirectly();
	}
}
