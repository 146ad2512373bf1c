using System;
using System.Threading;
using Xamarin.Forms;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Runs the callback on the main thread after each interval, once or until stopped. Stop
    /// cancels the runs started before it, so Stop then Start leaves one run going.
    /// </summary>
    public class ExtendedTimer
    {
        private readonly TimeSpan _interval;
        private readonly Action _callback;
        private readonly bool _autoReset;
        private int _run;

        public ExtendedTimer(TimeSpan interval, Action callback, bool autoReset)
        {
            _interval = interval;
            _callback = callback;
            _autoReset = autoReset;
        }

        public void Start()
        {
            int run = Interlocked.Increment(ref _run);
            Device.StartTimer(_interval, () =>
            {
                if (run != Volatile.Read(ref _run))
                {
                    return false;
                }
                _callback();
                return _autoReset && run == Volatile.Read(ref _run);
            });
        }

        public void Stop()
        {
            Interlocked.Increment(ref _run);
        }
    }
}
