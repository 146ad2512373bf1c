/*
 * Sends unhandled exceptions and debug messages to the server through the IApiHelper resolved from
 * the common service locator. Both methods return true once the post completes. If resolving or
 * posting fails, they record the failure with App Center Crashes and return false instead of
 * throwing.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using BrameVel.Services;
using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;

namespace BrameVel.Droid.Services
{
    public class Logger
    {
        //Uploads the unhandled exception to the Server API
        public async static Task<bool> LogUnhandledException(Exception exception)
        {
            try
            {
                // The error text holds the exception type, the local time and the full ToString
                // output, e.g. "[System.NullReferenceException] Time: …" followed by "Error:
                // Unhandled Exception" and the details.
                string errorMessage = String.Format("[{0}] Time: {1}\r\nError: Unhandled Exception\r\n{2}",
                    exception.GetType(),
                    DateTime.Now,
                    exception.ToString());
                Assembly assembly = Assembly.GetExecutingAssembly();
                string method = "UnHandled Exception";
                // The assembly's full name and a fixed method label make up the context string
                // sent as the message.
                string message = string.Format("Room Panel-ANDROID=>Assembly:{0},Method:{1},", assembly, method);
                // Posts the context string, the formatted error and the stack trace, in that
                // order.
                await CommonServiceLocator.ServiceLocator.Current.GetInstance<IApiHelper>().PostExceptionAsync<bool>(message, errorMessage, exception.StackTrace);
                return true;
            }
            catch(Exception e)
            {
                // Any failure, a missing service registration included, is tracked with App Center
                // instead of reaching the caller.
                Crashes.TrackError(e);
                return false;
            }
        }

        //Uploads a message to the Server API
        public async static Task<bool> Log(string msg, [CallerMemberName] string caller = "")
        {
            try
            {
                // The calling method's name, filled in by the compiler, tags the message.
                await CommonServiceLocator.ServiceLocator.Current.GetInstance<IApiHelper>()
                    .PostExceptionAsync<bool>(msg, "[" + caller + "] DEBUG", "DEBUG MESSAGE");
                return true;
            }
            catch(Exception e)
            {
                Crashes.TrackError(e);
                return false;
            }
        }


    }
}
