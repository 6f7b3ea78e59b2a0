/*
 * Uploads a stream to the blob at the given URL without a separate credential, so access must come
 * from the URL itself.
 */
using Azure.Storage.Blobs;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Database.Native_App
{
    public class AzureBlobService : IAzureBlobService
    {
        public async Task UploadStream(Stream stream, string uploadUrl, CancellationToken cancellationToken)
        {
            BlobClient blobClient = new BlobClient(new Uri(uploadUrl));
            await blobClient.UploadAsync(stream, null, cancellationToken);
        }
    }
}
