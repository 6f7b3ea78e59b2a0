/*
 * Checks what sign-in sends by running a local HttpListener as the account server, catching the
 * one request the login call makes, and comparing its decoded Username and Password fields with
 * fixed SHA-1 digests in hex. The listener must be running before Phone.Start points the app at
 * its port. The reply is sent before the login task is awaited, so the await can finish.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.API;
using MvvmCross;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalveVel.Tests
{
    // Sign-in sends the e-mail and the password as SHA-1 hashes (Base64 of the 20 bytes) made by the
    // registered hash service; the account server compares them with what it stored.
    [Collection(nameof(Phone))]
    public class PasswordHashTests
    {
        [Fact]
        public async Task SignInSendsTheSha1OfEmailAndPassword()
        {
            // Port 0 lets the system choose a free port. It is released at once so HttpListener
            // can bind it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Phone.Start($"http://127.0.0.1:{port}/");

            var login = Mvx.IoCProvider.Resolve<IAccountProvider>().LoginAsync("anna@test.example", "Secret-1");
            var context = await listener.GetContextAsync();
            var body = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            // A 500 reply ends the call. The login's result is not checked, only the body it sent.
            context.Response.StatusCode = 500;
            context.Response.Close();
            await login;
            listener.Stop();

            // The Base64 fields are turned back into bytes and then into hex, so they compare with
            // the fixed digests.
            Assert.Equal("B87C32608A4C8DCBFD60DD3C13EAEFDF5B2186DA", Convert.ToHexString(Convert.FromBase64String((string)body["Username"])));
            Assert.Equal("0824C5D55FC2E9F152ECE322DF2B964271E94F9F", Convert.ToHexString(Convert.FromBase64String((string)body["Password"])));
        }
    }
}
