/*
 * Uploads a stream to a given upload URL asynchronously and accepts a cancellation token.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Database.Native_App
{
	public interface IAzureBlobService
	{
		Task UploadStream(Stream stream, string uploadUrl, CancellationToken cancellationToken);
	}
}
