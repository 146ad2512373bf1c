/*
 * The contract for talking to the booking server: generic JSON get and post, server version and
 * status checks, and exception reporting.
 */
using System.Threading.Tasks;

namespace BrameVel.Services
{
    /// <summary>
    /// Calls to the booking server's API.
    /// </summary>
    public interface IApiHelper
    {
        /// <summary>
        /// Every call that has autoRetry retries by default unless false is passed.
        /// </summary>
        Task<T> GetJsonAsync<T>(string resourceUrl, bool autoRetry = true);

        /// <summary>
        /// This overload returns only a success flag and no response body.
        /// </summary>
        Task<bool> PostJsonAsync<T>(string postUrl, T payload, bool autoRetry = true);

        Task<R> PostJsonAsync<T, R>(string postUrl, T payload, bool autoRetry = true);

        Task<Models.Version> ValidateApiBaseUrlAndCompatibility(string baseURL, string AppName, string AppVersion);

        Task<R> PostExceptionAsync<R>(string errorMessage, string contextMessage, string stackTrace, bool autoRetry = true);

        Task<T> GetWebAppVersion<T>(string BaseURL);

        Task<bool> CheckServerStatus(string BaseURL);
    }
}
