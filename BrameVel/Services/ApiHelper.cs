/*
 * Wraps calls to the app's web API. Each request builds a fresh HttpClient through GetHttpClient,
 * which waits until the device is online and the server answers, then attaches a bearer token kept
 * in Shared.Instance.Token and Application.Current.Properties. The request helpers deserialize a
 * non-empty success body with Json.NET. On a 401 they call GetToken and repeat themselves once
 * with autoRetry false. Other failures go to HandleFailResponse, HandleNoResponse or HandleError,
 * which post a report through PostExceptionAsync and then log the user out on the UI thread. The
 * public helpers catch exceptions and return default, false or null instead of throwing.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using BrameVel.Contracts;
using BrameVel.Models;
using BrameVel.Utilities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BrameVel.Services
{
	/// <summary>
	/// Token state lives in Shared.Instance.Token and Application.Current.Properties rather than in
	/// fields, while the connectivity flags further down belong to each instance.
	/// </summary>
	public class ApiHelper : IApiHelper
	{

		private const string ApplicationJson = "application/json";
		private const string ApplicationOctet = "application/octet-stream";

		private System.Version Currentversion { get; set; }
		private System.Version BaseVersion6740 { get; set; }

		private IDevice _device;
		public ApiHelper()
		{
			// _device supplies IsInternetConnected for the checks in GetHttpClient; GlobalInstance
			// makes DependencyService hand back its shared instance rather than a new one.
			_device = DependencyService.Get<IDevice>(DependencyFetchTarget.GlobalInstance);
		}

		public async Task<T> GetJsonAsync<T>(string resourceUrl, bool autoRetry = true)
		{
			// Stays default(T) on a failed status, an empty body or an exception, so the caller
			// cannot tell these apart from a body that deserializes to null.
			T responseObject = default(T);
			try
			{
				using (HttpClient client = await GetHttpClient())
				{
					// The URL is built by string concatenation, so resourceUrl must supply the
					// separator the base URL lacks; an absolute string bypasses the client's
					// BaseAddress.
					HttpResponseMessage response = await client.GetAsync(Shared.Instance.ApiUrl + resourceUrl).ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
						// A whitespace-only body counts as no response, so HandleNoResponse runs
						// and logs the user out even though the status was a success.
						if (!string.IsNullOrWhiteSpace(content))
						{
							responseObject = JsonConvert.DeserializeObject<T>(content);
						}
						else
						{
							HandleNoResponse(response);
						}
					}
					else if (autoRetry && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						// On 401 a new token is fetched and the whole call is repeated once. A 401
						// on the repeat is handled like any other failure status.
						await GetToken();
						return await GetJsonAsync<T>(resourceUrl, false);
					}
					else
					{
						HandleFailResponse(response);
					}
				}
			}
			catch (Exception ex)
			{
				// The context names the method and the full URL so the posted log shows which call
				// failed.
				HandleError(ex, "GetJsonAsync::" + Shared.Instance.ApiUrl + resourceUrl);
			}
			return (responseObject);
		}
		/// <summary>
		/// Boolean variant: true only for a success status, and the response body is never read.
		/// </summary>
		public async Task<bool> PostJsonAsync<T>(string postUrl, T payload, bool autoRetry = true)
		{
			try
			{
				using (HttpClient client = await GetHttpClient())
				{
					StringContent content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, ApplicationJson);
					// Replaces the content type set by the StringContent constructor, which
					// carries a charset parameter, with a bare application/json.
					content.Headers.ContentType = new MediaTypeHeaderValue(ApplicationJson);
					var response = await client.PostAsync(Shared.Instance.ApiUrl + postUrl, content).ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						return true;
					}
					else
					{
						if (autoRetry && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
						{
							await GetToken();
							// Same 401 handling as GetJsonAsync: fetch a new token, then repeat
							// the same post once.
							return await PostJsonAsync<T>(postUrl, payload, false);
						}
						else
						{
							HandleFailResponse(response);
						}
					}
				}
			}
			catch (Exception ex)
			{
				HandleError(ex, "PostJsonAsync<T>::" + Shared.Instance.ApiUrl + postUrl);
			}
			return false;
		}

		/// <summary>
		/// Unlike the boolean overload, this keeps the charset parameter that StringContent adds to
		/// the content type.
		/// </summary>
		public async Task<R> PostJsonAsync<T, R>(string postUrl, T payload, bool autoRetry = true)
		{
			R responseObject = default(R);
			try
			{
				StringContent content;
				HttpResponseMessage response;

				using (HttpClient client = await GetHttpClient())
				{
					content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, ApplicationJson);
					response = await client.PostAsync(Shared.Instance.ApiUrl + postUrl, content).ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						string contentString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
						if (!string.IsNullOrWhiteSpace(contentString))
						{
							responseObject = JsonConvert.DeserializeObject<R>(contentString);
						}
						else
						{
							HandleNoResponse(response);
						}
					}
					else if (autoRetry && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						await GetToken();
						return await PostJsonAsync<T, R>(postUrl, payload, false);
					}
					else
					{
						HandleFailResponse(response);
					}
				}
			}
			catch (Exception ex)
			{
				HandleError(ex, "PostJsonAsync<T, R>::" + Shared.Instance.ApiUrl + postUrl);
			}
			return (responseObject);
		}

		/// <summary>
		/// Sends a HTTP Post Request to the specified URL, containing the payload in the request body.
		/// </summary>
		/// <typeparam name="R">Response Type</typeparam>
		/// <param name="resourceUrl">Controller API path</param>
		/// <param name="payload">Request body - Image Content</param>
		/// <returns>Response object</returns>
		public async Task<R> PostHttpAsync<R>(string resourceUrl, HttpContent payload, bool autoRetry = true)
		{
			// The payload is sent as given, so the caller sets its content type; the 401 repeat
			// passes the same HttpContent instance back in.
			R responseObject = default(R);
			try
			{
				using (HttpClient client = await GetHttpClient())
				{
					HttpResponseMessage response = await client.PostAsync(Shared.Instance.ApiUrl + resourceUrl, payload).ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
						if (!string.IsNullOrWhiteSpace(content))
						{
							responseObject = JsonConvert.DeserializeObject<R>(content);
						}
						else
						{
							HandleNoResponse(response);
						}
					}
					else if (autoRetry && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						await GetToken();
						return await PostHttpAsync<R>(resourceUrl, payload, false);
					}
					else
					{
						HandleFailResponse(response);
					}
				}
			}
			catch (Exception ex)
			{
				HandleError(ex, "PostHttpAsync<R>::" + Shared.Instance.ApiUrl + resourceUrl);
			}
			return (responseObject);
		}

		/// <summary>
		/// Sends a HTTP Post Request to the specified URL, containing the payload in the request body.
		/// </summary>
		/// <param name="resourceUrl">Controller API path</param>
		/// <param name="payload">Request body - Image Content</param>
		/// <returns>Response object</returns>
		public async Task<bool> PostHttpAsync(string resourceUrl, HttpContent payload, bool autoRetry = true)
		{
			// Returns true only for a success status; the body is not read.
			try
			{
				using (HttpClient client = await GetHttpClient())
				{
					HttpResponseMessage response = await client.PostAsync(Shared.Instance.ApiUrl + resourceUrl, payload).ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						return true;
					}
					else if (autoRetry && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						await GetToken();
						return await PostHttpAsync(resourceUrl, payload, false);
					}
					else
					{
						HandleFailResponse(response);
					}
				}
			}
			catch (Exception ex)
			{
				HandleError(ex, "PostHttpAsync::" + Shared.Instance.ApiUrl + resourceUrl);
			}

			return false;
		}

		/// <summary>
		/// This helper does not retry on 401. GetAsync buffers the whole body by default, so the
		/// returned response stays readable after the client is disposed at the end of the using
		/// block. The caller owns and disposes it, and gets null on failure.
		/// </summary>
		public async Task<HttpResponseMessage> GetStreamAsync(string resourceUrl)
		{
			try
			{
				using (HttpClient client = await GetHttpClient())
				{
					HttpResponseMessage response = await client.GetAsync(Shared.Instance.ApiUrl + resourceUrl).ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						return response;
					}
					else
					{
						HandleFailResponse(response);
					}
				}
			}
			catch (Exception ex)
			{
				HandleError(ex, "GetStreamAsync::" + Shared.Instance.ApiUrl + resourceUrl);
			}

			return null;
		}
		/// <summary>
		/// Tests a candidate base URL. It requests a token from baseURL + /token, then uses that
		/// token to post the consumer type and version to the compatibility endpoint. It builds its
		/// own clients instead of using GetHttpClient, so it neither waits for connectivity nor
		/// changes the stored token.
		/// </summary>
		public async Task<Models.Version> ValidateApiBaseUrlAndCompatibility(string baseURL, string AppName, string AppVersion)
		{


			// Starts as incompatible with the generic error, so any path that does not overwrite
			// it reports failure; a successful but empty compatibility body also leaves this
			// value.
			var versionCheck = new Models.Version() { IsCompatible = false, Message = MessageConstants.Compatibility_Error };
			try
			{
				using (HttpClient client = new HttpClient())
				{
					client.BaseAddress = new Uri(baseURL);
					client.Timeout = new System.TimeSpan(0, 0, 120);
					var form = new FormUrlEncodedContent(new List<KeyValuePair<string, string>> {
						new KeyValuePair<string, string>("username", "Quickbook"),
							new KeyValuePair<string, string>("password", ApiConstants.APIPassword),
							new KeyValuePair<string, string>("grant_type", "password" )
							});
					var response = await client.PostAsync(baseURL + "/token", form).ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						Token token = JsonConvert.DeserializeObject<Token>(await response.Content.ReadAsStringAsync());
						using (HttpClient compatibilityClient = new HttpClient())
						{
							compatibilityClient.BaseAddress = new Uri(baseURL);
							compatibilityClient.Timeout = new System.TimeSpan(0, 0, 120);
							compatibilityClient.DefaultRequestHeaders.Accept.Clear();
							compatibilityClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(ApplicationJson));
							compatibilityClient.DefaultRequestHeaders.Add("Cache-Control", "no-cache");
							compatibilityClient.DefaultRequestHeaders.Add("Authorization", "bearer " + token.access_token);

							try
							{


								// ConsumerType joins the app name and Device.RuntimePlatform with
								// an underscore: app name X on Android gives X_Android.
								var content = new StringContent(JsonConvert.SerializeObject(new { ConsumerType = AppName + "_" + Device.RuntimePlatform, Version = AppVersion }), Encoding.UTF8, ApplicationJson);

								var compatibilityResponse = await compatibilityClient.PostAsync(baseURL + "/api/ConsumerCompatibility/CheckCompatibility", content).ConfigureAwait(false);
								if (compatibilityResponse.IsSuccessStatusCode)
								{
									string output = await compatibilityResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
									if (!string.IsNullOrWhiteSpace(output))
									{
										versionCheck = JsonConvert.DeserializeObject<Models.Version>(output);
									}
								}
								else if (compatibilityResponse.StatusCode == System.Net.HttpStatusCode.NotFound)
								{
									// A 404 means the server lacks the compatibility endpoint;
									// AllowApiConfiguration is set only on this path.
									versionCheck.IsCompatible = false;
									versionCheck.Message = MessageConstants.Compatibility_NotSupported;
									versionCheck.AllowApiConfiguration = true;
								}
								else
								{
									versionCheck.IsCompatible = false;
									versionCheck.Message = MessageConstants.Compatibility_Error;
								}
							}
							catch (Exception)
							{
								versionCheck.IsCompatible = false;
								versionCheck.Message = MessageConstants.Compatibility_Error;
							}


						}



					}
					else
					{
						versionCheck.IsCompatible = false;
						versionCheck.Message = MessageConstants.Admin_ApiURLConnectionFailed;
					}
				}
			}
			catch (Exception ex)
			{
				// Outer failures, such as new Uri throwing UriFormatException for a malformed
				// baseURL, return the exception's own message as the result message.
				versionCheck.IsCompatible = false;
				versionCheck.Message = ex.Message;
				return versionCheck;
			}


			return versionCheck;




		}

		/// <summary>
		/// Posts an error report to /api/Logs/LogError through GetHttpClient and swallows every
		/// exception, so reporting cannot throw back into the handlers that call it. A non-401
		/// failure is not passed to a handler, which keeps a failed report from triggering another
		/// report.
		/// </summary>
		public async Task<R> PostExceptionAsync<R>(string errorMessage, string contextMessage, string stackTrace, bool autoRetry = true)
		{

			R responseObject = default(R);

			var payload = new { errorMessage = errorMessage, contextMessage = contextMessage, stackTrace = stackTrace };

			try
			{
				StringContent content;
				HttpResponseMessage response;
				using (HttpClient client = await GetHttpClient())
				{
					content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, ApplicationJson);
					response = await client.PostAsync(Shared.Instance.ApiUrl + "/api/Logs/LogError", content).ConfigureAwait(false);

					if (response.IsSuccessStatusCode)
					{
						string postresponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
						// Any exception from deserializing lands in the empty catch and leaves
						// default(R).
						responseObject = JsonConvert.DeserializeObject<R>(postresponse);
					}
					else if (autoRetry && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
					{
						await GetToken();
						// On 401 a new token is fetched and the report is sent once more.
						return await PostExceptionAsync<R>(errorMessage, contextMessage, stackTrace, false);
					}
				}
			}
			catch (Exception)
			{
			}
			return (responseObject);
		}

		/// <summary>
		/// Reads version info from /api/Diagnostics/GetVersionInfo, using Shared.Instance.ApiUrl
		/// when BaseURL is null or empty. It uses a plain client with no token, and a 5-second
		/// cancellation caps the wait well below the 120-second client timeout. Caught exceptions
		/// are tracked in App Center and return default(T); a non-success status returns default(T)
		/// without tracking.
		/// </summary>
		public async Task<T> GetWebAppVersion<T>(string BaseURL)
		{

			T responseObject = default(T);
			using (HttpClient client = new HttpClient())
			{
				try
				{
					if (string.IsNullOrEmpty(BaseURL))
					{
						BaseURL = Shared.Instance.ApiUrl;
					}

					client.BaseAddress = new Uri(BaseURL);
					client.Timeout = new System.TimeSpan(0, 0, 120);

					var cts = new CancellationTokenSource();
					cts.CancelAfter(TimeSpan.FromSeconds(5));

					try
					{
						HttpResponseMessage response = await client.GetAsync(BaseURL + "/api/Diagnostics/GetVersionInfo", cts.Token);
						if (response.IsSuccessStatusCode)
						{
							string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
							if (!string.IsNullOrWhiteSpace(content))
							{
								responseObject = JsonConvert.DeserializeObject<T>(content);
							}
							else
							{
								HandleNoResponse(response);
							}
						}
					}
					catch (TaskCanceledException ex)
					{
						// TaskCanceledException derives from OperationCanceledException, so this
						// clause takes HttpClient's timeout and cancellation cases, and the next
						// clause takes any other cancellation.
						Crashes.TrackError(ex);
						return (responseObject);
					}
					catch (OperationCanceledException ex)
					{
						Crashes.TrackError(ex);
						return (responseObject);
					}
				}
				catch (UriFormatException ex)
				{
					Crashes.TrackError(ex);
					// Only a URL that cannot be parsed also alerts the user; the alert is queued
					// on the UI thread and not awaited.
					Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert(MessageConstants.Error_Heading, MessageConstants.Admin_ApiURLNotValid, MessageConstants.Alert_OK));
					return (responseObject);
				}
				catch (Exception ex)
				{
					Crashes.TrackError(ex);
					return (responseObject);
				}
			}
			return (responseObject);
		}

#pragma warning disable CS1998
		/// <summary>
		/// Only keeps isPopupDisplayed in step with isNointernetCheck, setting it when the
		/// no-internet flag is set and clearing it when the flag clears; it shows nothing itself.
		/// </summary>
		public async void DisplayMessage()
#pragma warning restore CS1998
		{
			try
			{
				if (isNointernetCheck && !isPopupDisplayed)
				{
					isPopupDisplayed = true;
				}
				else if (!isNointernetCheck && isPopupDisplayed)
				{
					isPopupDisplayed = false;
				}
			}
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
			catch (Exception ex)
#pragma warning restore CS0168 // The variable 'ex' is declared but never used
			{
			}
		}

		/// <summary>
		/// Builds the client every helper uses and blocks until the API can be reached. A device
		/// that is online but fails the server check counts as having no internet. After one
		/// 2-second recheck, a server that is still unreachable makes it poll every 2 seconds, with
		/// no limit, until both checks pass. If the recheck succeeds instead, the user is sent to
		/// login. Finally the token is renewed when missing or expired and attached as a bearer
		/// header.
		/// </summary>
		async Task<HttpClient> GetHttpClient()
		{
			HttpClient client = new HttpClient();
			client.BaseAddress = new Uri(Shared.Instance.ApiUrl);
			client.Timeout = new System.TimeSpan(0, 0, 120);
			client.DefaultRequestHeaders.Accept.Clear();
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(ApplicationJson));
			client.DefaultRequestHeaders.Add("Cache-Control", "no-cache");
			bool IsNoInternet = !_device.IsInternetConnected();
			if ((!IsNoInternet))
			{
				IsNoInternet = !await CheckServerStatus(Shared.Instance.ApiUrl);
			}


			if (IsNoInternet)
			{
				await Task.Delay(2000);
				IsNoInternet = !_device.IsInternetConnected();
				if ((!IsNoInternet))
				{
					IsNoInternet = !await CheckServerStatus(Shared.Instance.ApiUrl);
				}
				if (IsNoInternet)
				{
					if (!isNointernetCheck)
					{
						isNointernetCheck = true;
					}
					do
					{
						await Task.Delay(2000);
						// Inside the loop the variable's meaning flips: it is true when the device
						// is online and the server check passes, so the loop ends on true.
						IsNoInternet = _device.IsInternetConnected();
						if ((IsNoInternet))
						{
							IsNoInternet = await CheckServerStatus(Shared.Instance.ApiUrl);
						}

					}
					while (IsNoInternet != true);
					// Cleared after polling ends without a redirect to login, so the caller's
					// request goes ahead on this client.
					isNointernetCheck = false;
				}
				else
				{
					isNointernetCheck = false;
					DisplayMessage();
					PageHelper.RedirectToLogin();
				}
			}
			// The Authorization header is added only if the device reports a connection at this
			// moment; otherwise the client goes out without one.
			if (_device.IsInternetConnected())
			{
				// A new token is fetched when the in-memory token, the stored token or the stored
				// expiry is missing.
				if (string.IsNullOrWhiteSpace(Shared.Instance.Token) ||
					!Application.Current.Properties.ContainsKey("token") ||
					!Application.Current.Properties.ContainsKey("expireat"))
				{
					await GetToken();
				}
				else
				{
					DateTime expireAt = Convert.ToDateTime(Application.Current.Properties["expireat"]);
					// The expiry is compared with local DateTime.Now, which matches how GetToken
					// stores it.
					if (expireAt <= DateTime.Now || expireAt == DateTime.MinValue)
					{
						await GetToken();
					}
				}
				client.DefaultRequestHeaders.Add("Authorization", "bearer " + Shared.Instance.Token);
			}
			return client;
		}

		/// <summary>
		/// isNointernetCheck is true while GetHttpClient is polling for the server; DisplayMessage
		/// mirrors it into isPopupDisplayed.
		/// </summary>
		bool isNointernetCheck;
		bool isPopupDisplayed;
		/// <summary>
		/// Requests a password-grant token and stores it in Application.Current.Properties, saved
		/// with SavePropertiesAsync, and in Shared.Instance.Token, which GetHttpClient puts in the
		/// header. On a failure status it returns false and leaves the old values. The 401 paths
		/// ignore the result and repeat the call anyway.
		/// </summary>
		async Task<bool> GetToken()
		{
			using (HttpClient client = new HttpClient())
			{
				client.BaseAddress = new Uri(Shared.Instance.ApiUrl);
				client.Timeout = new System.TimeSpan(0, 0, 120);
				var form = new FormUrlEncodedContent(new List<KeyValuePair<string, string>> {
						new KeyValuePair<string, string>("UserName", "Quickbook"),
							new KeyValuePair<string, string>("Password", ApiConstants.APIPassword),
							new KeyValuePair<string, string>("grant_type", "password" )
							});
				var response = await client.PostAsync(Shared.Instance.ApiUrl + "/token", form).ConfigureAwait(false);
				if (response.IsSuccessStatusCode)
				{
					Token loginResponse = JsonConvert.DeserializeObject<Token>(await response.Content.ReadAsStringAsync());
					Application.Current.Properties["token"] = loginResponse.access_token;
					// expires_in is counted in seconds from now: 3600 gives an expiry one hour
					// after this line runs, by the device clock.
					Application.Current.Properties["expireat"] = DateTime.Now.AddSeconds(Convert.ToInt32(loginResponse.expires_in));
					await Application.Current.SavePropertiesAsync();
					Shared.Instance.Token = loginResponse.access_token;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// async void, so callers carry on at once without waiting. It posts the reason phrase,
		/// HTTP method and URI to the log endpoint, then shows an alert and logs out on the UI
		/// thread.
		/// </summary>
		async void HandleFailResponse(HttpResponseMessage response)
		{
			await PostExceptionAsync<bool>("Room Panel Platform:" + Device.RuntimePlatform + ", API-HandleFailResponse:", "API internal error ReasonPhrase #" + response.ReasonPhrase + "." , response.RequestMessage.Method + " " + response.RequestMessage.RequestUri).ConfigureAwait(false);
			Device.BeginInvokeOnMainThread(() =>
			{
				Application.Current.MainPage.DisplayAlert(MessageConstants.Error_Heading, MessageConstants.API_Fail_Error, "Ok");
				PageHelper.LogOut();
			});
		}

		/// <summary>
		/// Same flow as HandleFailResponse, with the no-response message in the alert.
		/// </summary>
		async void HandleNoResponse(HttpResponseMessage response)
		{
			await PostExceptionAsync<bool>("Room Panel Platform:" + Device.RuntimePlatform + ", API-HandleNoResponse:", "API internal error ReasonPhrase #" + response.ReasonPhrase + "." , response.RequestMessage.Method + " " + response.RequestMessage.RequestUri).ConfigureAwait(false);
			Device.BeginInvokeOnMainThread(() =>
			{
				Application.Current.MainPage.DisplayAlert(MessageConstants.Error_Heading, MessageConstants.API_NoResponse, "Ok");
				PageHelper.LogOut();
			});
		}

		async void HandleError(Exception ex, string callerDetail)
		{
			// Reports the inner exception's text when there is one, else the whole exception;
			// unlike the other handlers it logs out without an alert.
			await PostExceptionAsync<bool>("Room Panel-Platform:" + Device.RuntimePlatform + ", API-HandleError:" + callerDetail, ex.InnerException== null?ex.ToString(): ex.InnerException.ToString(), ex.StackTrace.ToString()).ConfigureAwait(false);
			Device.BeginInvokeOnMainThread(() =>
			{

				PageHelper.LogOut();
			});
		}

		/// <summary>
		/// Returns the IsConnect flag from /api/Diagnostics/TestApiConnection; a failure status, an
		/// exception or a timeout gives false. The client timeout and the token both expire after 5
		/// seconds, which bounds a single check at about that long.
		/// </summary>
		public async Task<bool> CheckServerStatus(string BaseURL)
		{
			using (HttpClient client = new HttpClient())
			{
				try
				{
					if (string.IsNullOrEmpty(BaseURL))
					{
						BaseURL = Shared.Instance.ApiUrl;
					}
					client.BaseAddress = new Uri(BaseURL);
					client.Timeout = new System.TimeSpan(0, 0, 5);

					var cts = new CancellationTokenSource();
					cts.CancelAfter(TimeSpan.FromSeconds(5));

					try
					{
						HttpResponseMessage response = await client.GetAsync(BaseURL + "/api/Diagnostics/TestApiConnection", cts.Token);
						if (response.IsSuccessStatusCode)
						{
							return JsonConvert.DeserializeObject<ServerStatus>(await response.Content.ReadAsStringAsync()).IsConnect;
						}
					}
					catch (TaskCanceledException ex)
					{
						Crashes.TrackError(ex);
						return false;
					}
					catch (OperationCanceledException ex)
					{
						Crashes.TrackError(ex);
						return false;
					}
				}
				catch (Exception ex)
				{

					Crashes.TrackError(ex);
					return false;
				}

			}
			return false;
		}
	}
}
