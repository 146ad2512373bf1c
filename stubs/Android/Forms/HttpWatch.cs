// Stands in for the device's network activity indicator: it counts the app's HTTP requests in flight.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace StandIn
{
    /// <summary>
    /// Counts HttpClient requests from start to response (or failure), through the diagnostic
    /// events that HttpClient's handler raises.
    /// </summary>
    public class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int inFlight;

        public static int InFlight => Volatile.Read(ref inFlight);

        internal static void Start()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref inFlight);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
