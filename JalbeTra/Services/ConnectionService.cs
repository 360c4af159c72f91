/*
 * Wraps the Xamarin.Essentials connectivity API for the app. It re-raises connectivity changes
 * with this service as the sender, and reports whether full internet access is available.
 */
using JalbeTra.Contracts.General;
using System;
using Xamarin.Essentials;

namespace JalbeTra.Services
{
    public class ConnectionService : IConnectionService
    {
        public ConnectionService()
        {
            // Subscribes to a static event, so every instance keeps receiving and forwarding
            // changes.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            ConnectivityChanged?.Invoke(this, e);
        }

        /// <summary>
        /// True only for NetworkAccess.Internet. Constrained, local-only or unknown access counts
        /// as not connected.
        /// </summary>
        public bool IsConnected => Connectivity.NetworkAccess == NetworkAccess.Internet;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
