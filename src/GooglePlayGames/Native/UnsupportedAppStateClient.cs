/*
 * Implements AppStateClient for platforms without app state. Construction succeeds, but loading or
 * updating any slot throws NotImplementedException before the listener can be called.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.Native
{
    internal class UnsupportedAppStateClient : AppStateClient
    {
        public UnsupportedAppStateClient ()
        {

        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            throw new NotImplementedException("App State is not supported on this platform.");
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            throw new NotImplementedException("App State is not supported on this platform.");
        }
    }
}
