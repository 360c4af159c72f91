/*
 * Carries the authentication state to AuthStatusChanged handlers; the flag is set once in the
 * constructor and is read-only after that.
 */
using System;

namespace JalbeTra.Services.General
{
    public class AuthStatusChangedEventArgs:EventArgs
    {
        private bool isAuthenticated;
        public AuthStatusChangedEventArgs(bool isAuthenticated)
        {
            this.isAuthenticated = isAuthenticated;
        }

        public bool IsAuthenticated => isAuthenticated;
    }
}
