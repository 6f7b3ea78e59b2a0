// Stand-in for Plugin.Connectivity (Xam.Plugin.Connectivity): connectivity read from this machine's own network
// interfaces (loopback counts), and reachability as a real TCP connect.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public interface IConnectivity : IDisposable
    {
        /// <summary>
        /// The implementation below counts loopback interfaces as connected, so this is true on
        /// nearly any machine, while the library reports whether the device has a working network
        /// connection.
        /// </summary>
        bool IsConnected { get; }

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> Implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

        public static IConnectivity Current => Implementation.Value;
    }

    internal class ConnectivityImplementation : IConnectivity
    {
        private ConnectivityChangedEventHandler _changed;
        private bool _lastConnected;

        /// <summary>True while any interface is up; the loopback interface counts.</summary>
        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces()
            .Any(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback || n.OperationalStatus == OperationalStatus.Up);

        /// <summary>
        /// Tries a TCP connect within msTimeout. host may be a host name or a URL; a URL that names its own port is
        /// tried on that port, otherwise on the given one.
        /// </summary>
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (string.IsNullOrWhiteSpace(host))
            {
                throw new ArgumentNullException(nameof(host));
            }

            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
            {
                host = uri.Host;
                port = uri.IsDefaultPort ? port : uri.Port;
            }

            try
            {
                using (var client = new TcpClient())
                {
                    var connect = client.ConnectAsync(host, port);
                    if (await Task.WhenAny(connect, Task.Delay(msTimeout)).ConfigureAwait(false) != connect)
                    {
                        return false;
                    }

                    await connect.ConfigureAwait(false);
                    return client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Raised when the machine's network availability or addresses change.</summary>
        public event ConnectivityChangedEventHandler ConnectivityChanged
        {
            add
            {
                lock (this)
                {
                    if (_changed == null)
                    {
                        _lastConnected = IsConnected;
                        NetworkChange.NetworkAddressChanged += OnNetworkChanged;
                        NetworkChange.NetworkAvailabilityChanged += OnNetworkChanged;
                    }

                    _changed += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _changed -= value;
                    if (_changed == null)
                    {
                        NetworkChange.NetworkAddressChanged -= OnNetworkChanged;
                        NetworkChange.NetworkAvailabilityChanged -= OnNetworkChanged;
                    }
                }
            }
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            var connected = IsConnected;
            ConnectivityChangedEventHandler handler;
            lock (this)
            {
                if (connected == _lastConnected)
                {
                    return;
                }

                _lastConnected = connected;
                handler = _changed;
            }

            handler?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
        }

        public void Dispose()
        {
            lock (this)
            {
                NetworkChange.NetworkAddressChanged -= OnNetworkChanged;
                NetworkChange.NetworkAvailabilityChanged -= OnNetworkChanged;
                _changed = null;
            }
        }
    }
}
