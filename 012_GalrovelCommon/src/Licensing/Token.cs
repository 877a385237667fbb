/*
 * Wraps native SLL.dll calls in a lazily created singleton that tracks one active serial and polls
 * whether it is still present. The private constructor calls InitLicense and starts a background
 * thread whose only work is creating the timer. SetActiveToken stores a serial only when it
 * differs from the current one and the native check accepts it, raises TokenActivated, then starts
 * polling every 2000 ms. A failed poll raises TokenRemoved, clears the serial and stops the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Galrovel.Common.Licensing
{
    public class Token
    {

        [DllImport("SLL.dll", CharSet = CharSet.Ansi)]
        private static extern bool InitLicense();

        [DllImport("SLL.dll", CharSet = CharSet.Ansi)]
        private static extern bool CheckTokenExist(string serial);

        [DllImport("SLL.dll", CharSet = CharSet.Ansi)]
        private static extern string GetConnectedDevices();

        private static Token _instance;
        public static Token Instance { get { return _instance ?? (_instance = new Token()); } }

        public event EventHandler<TokenEventArgs> TokenRemoved;

        public event EventHandler<TokenEventArgs> TokenActivated;

        private string _activeToken;

        private readonly Thread _timerThread;
        private Timer _tokenTimer;
        private bool _timerIsRunning;

        private Token()
        {
            InitLicense();
            _timerThread = new Thread(RunTimer) { IsBackground = true };
            _timerThread.Start();
        }

        public IList<string> GetTokens()
        {
            var resultStr = GetConnectedDevices();
            // Splitting on '|' gives one entry per device; an empty result returns null rather
            // than an empty list, so callers must check for null.
            return !resultStr.IsEmpty() ? resultStr.Split('|').Select(o => o).ToList() : null;
        }

        public bool TokenIsConnected(string serial)
        {
            return CheckTokenExist(serial);
        }

        public string GetActiveToken()
        {
            return _activeToken;
        }

        public void SetActiveToken(string serial)
        {
            if (Equals(_activeToken, serial)) return;
            if (!CheckTokenExist(serial)) return;
            _activeToken = serial;
            TokenActivated.RaiseEventOnUIThread(this, new TokenEventArgs(serial));
            StartTimer();
        }

        private void RunTimer()
        {
            _tokenTimer = new Timer(CheckToken);
        }

        private void StartTimer()
        {
            // The flag keeps a later activation from restarting the period, so switching serials
            // reuses the running timer.
            if (_timerIsRunning) return;
            _tokenTimer.Change(0, 2000);
            _timerIsRunning = true;
        }

        private void StopTimer()
        {
            _tokenTimer.Change(-1, -1);
            _timerIsRunning = false;
        }

        private void CheckToken(object state)
        {
            var result = CheckTokenExist(_activeToken);
            if (!result)
            {
                TokenRemoved.RaiseEventOnUIThread(this, new TokenEventArgs(_activeToken));
                _activeToken = null;
            }
            // After a failed check the serial is null here, so polling stops until SetActiveToken
            // runs again.
            if (_activeToken.IsEmpty()) StopTimer();
        }
    }

    public class TokenEventArgs : EventArgs
    {
        internal TokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }
}
