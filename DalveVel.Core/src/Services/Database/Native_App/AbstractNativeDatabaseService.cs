/*
 * Finds, deletes and zips the files of an older native database through an injected file service.
 * Subclasses supply the main file path, the auxiliary extensions and the password. The database is
 * the main file plus one sibling file per auxiliary extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Database.Native_App
{
	public abstract class AbstractNativeDatabaseService : INativeDatabaseService
	{
		private readonly IFileService _fileService;

		protected AbstractNativeDatabaseService(IFileService fileService)
		{
			_fileService = fileService;
		}

		public bool DoesNativeDatabaseExist => _fileService.FileExists(MainNativeDatabasePath);

		public abstract string MainNativeDatabasePath { get; }

		public abstract string[] NativeDatabaseAuxiliaryExtensions { get; }

		public abstract string NativeDatabasePassword { get; }

		/// <summary>
		/// Yields the main path first, then one sibling per extension, e.g. main "x.db" with
		/// extension "wal" gives "x.wal" through Path.ChangeExtension; a null extension array
		/// yields only the main path.
		/// </summary>
		private IEnumerable<string> AllNativeDatabasePaths
		{
			get
			{
				yield return MainNativeDatabasePath;

				foreach (var auxExtension in NativeDatabaseAuxiliaryExtensions ?? new string[0])
					yield return Path.ChangeExtension(MainNativeDatabasePath, auxExtension);
			}
		}

		public void DeleteNativeDatabase()
		{
			foreach (var path in AllNativeDatabasePaths)
				SafeDeleteFile(path);
		}

		/// <summary>
		/// Skips absent files, so a database whose auxiliary files were never created still deletes
		/// without error.
		/// </summary>
		private void SafeDeleteFile(string path)
		{
			if (_fileService.FileExists(path))
				_fileService.DeleteFile(path);
		}

		/// <summary>
		/// Builds the zip in memory with one entry per existing file, named by file name only.
		/// leaveOpen is true, so disposing the archive writes the zip's closing data but leaves the
		/// memory stream open; it is then rewound so the caller reads from the start.
		/// </summary>
		public async Task<Stream> GetFullNativeDatabaseAsZippedStream(CancellationToken cancellationToken)
		{
			var ms = new MemoryStream();

			using (var zipArchive = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (var path in AllNativeDatabasePaths)
				{
					if (!_fileService.FileExists(path))
						continue;

					var entry = zipArchive.CreateEntry(
						Path.GetFileName(path),
						CompressionLevel.Optimal);

					using (var entryStream = entry.Open())
						using (var fileStream = _fileService.OpenRead(path))
							await fileStream.CopyToAsync(entryStream, 4096, cancellationToken);
				}
			}

			ms.Seek(0, SeekOrigin.Begin);
			return ms;
		}

		public abstract void MigrateTestNotificationSettingsDirectly();
	}
}
