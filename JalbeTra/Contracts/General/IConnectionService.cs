/*
 * Declares the network connectivity state and a change event carrying Xamarin.Essentials
 * arguments.
 */
using System;
using Xamarin.Essentials;

namespace JalbeTra.Contracts.General
{
    public interface IConnectionService
    {
        bool IsConnected { get; }
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
