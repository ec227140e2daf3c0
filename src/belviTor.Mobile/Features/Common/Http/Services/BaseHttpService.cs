using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Services.Http;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using Microsoft.Maui.Networking;
#if ANDROID
using Android.App;
using Android.Content;
using Android.Net.Wifi;
#endif
using System.Net;

namespace belviTor.Mobile.Features.Common.Http.Services
{
	public class BaseHttpService : IBaseHttpService
	{
		private const int InternetStateLogSamplePercent = 20;
		private readonly ILogger<BaseHttpService> _logger;
		private readonly HttpClient _httpClient;
		private readonly AuthenticationStateProvider _authStateProvider;
		private readonly IStringLocalizer<CommonRes> _commonLoc;
		public BaseHttpService(IHttpClientFactory httpClientFactory, AuthenticationStateProvider authStateProvider, ILogger<BaseHttpService> logger, IStringLocalizer<CommonRes> commonLoc)
		{
			_logger = logger;
			_httpClient = httpClientFactory.CreateClient("belviTor.API");
			_authStateProvider = authStateProvider;
			_commonLoc = commonLoc;
		}

		private async Task LogInternetStateAsync(Uri requestUri, HttpMethod method)
		{
			try
			{
				if (!ShouldSample())
				{
					return;
				}

				var parts = new List<string>
				{
					BuildNetworkAccessSummary(),
					BuildProfileSummary(),
					await BuildWifiSummaryAsync(),
					$"RequestMethod={method.Method}",
					$"RequestUrl={requestUri}",
					BuildHeadersSummary()
				};

				var message = string.Join("; ", parts.Where(p => !string.IsNullOrEmpty(p)));
				Sentry.SentrySdk.Logger.LogInfo(message);
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, "Failed to log internet state");
			}
		}

		private static bool ShouldSample()
		{
			return RandomNumberGenerator.GetInt32(100) < InternetStateLogSamplePercent;
		}

		private static string BuildNetworkAccessSummary()
		{
			var access = Connectivity.Current.NetworkAccess;
			return $"NetworkAccess={access}";
		}

		private static string BuildProfileSummary()
		{
			var profiles = Connectivity.Current.ConnectionProfiles;
			if (profiles is null || !profiles.Any())
			{
				return string.Empty;
			}

			return "Profiles=" + string.Join(',', profiles);
		}

		private static async Task<string> BuildWifiSummaryAsync()
		{
			var profiles = Connectivity.Current.ConnectionProfiles;
			if (!profiles.Contains(ConnectionProfile.WiFi))
			{
				return string.Empty;
			}

#if ANDROID
			try
			{
				if (Android.App.Application.Context.GetSystemService(Context.WifiService) is not WifiManager wifiManager || wifiManager.ConnectionInfo is null)
				{
					return "WiFi: no connection info";
				}

				var wifiRssi = wifiManager.ConnectionInfo.Rssi;
				int wifiLevel = WifiManager.CalculateSignalLevel(wifiRssi, 5);
				var wifiLevelText = wifiLevel switch
				{
					0 => "Very Low",
					1 => "Low",
					2 => "Medium",
					3 => "High",
					4 => "Very High",
					_ => "Unknown"
				};

				return $"WiFi_RSSI={wifiRssi}dBm; WiFi_Level={wifiLevel}({wifiLevelText})";
			}
			catch (Exception ex)
			{
				return "WiFi: failed to read RSSI: " + ex.Message;
			}
#else
			return string.Empty;
#endif
		}

		private string BuildHeadersSummary()
		{
			var parts = new List<string>();
			foreach (var header in _httpClient.DefaultRequestHeaders)
			{
				var value = string.Join(',', header.Value);
				if (string.Equals(header.Key, "Authorization", StringComparison.OrdinalIgnoreCase))
				{
					var scheme = value.Split(' ', 2).Length > 0 ? value.Split(' ', 2)[0] : string.Empty;
					parts.Add($"{header.Key}={scheme} <redacted>");
				}
				else
				{
					parts.Add($"{header.Key}={value}");
				}
			}

			if (!parts.Any())
			{
				return string.Empty;
			}

			return "Headers=[" + string.Join(';', parts) + "]";
		}

		public async Task<Result<TResponse>> GetAsync<TRequest, TResponse>(Uri url, TRequest request)
		{
			try
			{
				await AddAuthorizationHeaderAsync();
				await LogInternetStateAsync(url, HttpMethod.Get);
				var response = await _httpClient.GetAsync(url);
				if (response.IsSuccessStatusCode)
				{
					return await response.Content.ReadFromJsonAsync<Result<TResponse>>();
				}
				else if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
				{
					return CreateErrorResult<TResponse>(_commonLoc[CommonRes.Error_UnauthorizedApiMessage]);
				}
				else
				{
					return CreateErrorResult<TResponse>(_commonLoc[CommonRes.Error_GenericApiMessage]);
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, "Error while sending GET request to {Url}", url);
				return CreateErrorResult<TResponse>(_commonLoc[CommonRes.Error_GenericApiMessage]);
			}
		}

		public async Task<Result<TResponse>> GetAsync<TResponse>(Uri url)
		{
			try
			{
				await AddAuthorizationHeaderAsync();
				await LogInternetStateAsync(url, HttpMethod.Get);
				var response = await _httpClient.GetAsync(url);
				if (response.IsSuccessStatusCode)
				{
					return await response.Content.ReadFromJsonAsync<Result<TResponse>>();
				}
				else if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
				{
					return CreateErrorResult<TResponse>(_commonLoc[CommonRes.Error_UnauthorizedApiMessage]);
				}
				else
				{
					return CreateErrorResult<TResponse>(_commonLoc[CommonRes.Error_GenericApiMessage]);
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, "Error while sending GET request to {Url}", url);
				return CreateErrorResult<TResponse>(_commonLoc[CommonRes.Error_GenericApiMessage]);
			}
		}

		public async Task<Result<TResponse>> PostAsync<TRequest, TResponse>(Uri url, TRequest request)
		{
			try
			{
				await AddAuthorizationHeaderAsync();
				await LogInternetStateAsync(url, HttpMethod.Post);
				var response = await _httpClient.PostAsJsonAsync(url, request);
				if (response.IsSuccessStatusCode)
				{
					return await response.Content.ReadFromJsonAsync<Result<TResponse>>();
				}
				else if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
				{
					return CreateErrorResult<TResponse>(_commonLoc[CommonRes.Error_UnauthorizedApiMessage]);
				}
				else
				{
					return CreateErrorResult<TResponse>(_commonLoc[CommonRes.Error_GenericApiMessage]);
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, "Error while sending POST request to {Url}", url);
				return CreateErrorResult<TResponse>(_commonLoc[CommonRes.Error_GenericApiMessage]);
			}
		}

		public async Task<Result> PostAsync<TRequest>(Uri url, TRequest request)
		{
			try
			{
				await AddAuthorizationHeaderAsync();
				await LogInternetStateAsync(url, HttpMethod.Post);
				var response = await _httpClient.PostAsJsonAsync(url, request);
				if (response.IsSuccessStatusCode)
				{
					return await response.Content.ReadFromJsonAsync<Result>();
				}
				else if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
				{
					return CreateErrorResult(_commonLoc[CommonRes.Error_UnauthorizedApiMessage]);
				}
				else
				{
					return CreateErrorResult(_commonLoc[CommonRes.Error_GenericApiMessage]);
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, "Error while sending POST request to {Url}", url);
				return CreateErrorResult(_commonLoc[CommonRes.Error_GenericApiMessage]);
			}
		}

		private async Task AddAuthorizationHeaderAsync()
		{
			var state = await _authStateProvider.GetAuthenticationStateAsync();
			var claim = state.User.FindFirst("AccessToken");
			var token = claim?.Value;
			if (string.IsNullOrEmpty(token))
			{
				_httpClient.DefaultRequestHeaders.Authorization = null;
				return;
			}

			_httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
		}

		private static Result<T> CreateErrorResult<T>(string msg)
		{
			return new Result<T>()
			{
				IsSuccess = false,
				ErrorMessage = msg,
			};
		}

		private static Result CreateErrorResult(string msg)
		{
			return new Result()
			{
				ErrorMessage = msg,
				IsSuccess = false,
			};
		}
		protected static string FormatErrors(Dictionary<string, List<string>> errors)
		{
			return string.Join(Environment.NewLine, errors.SelectMany(kvp => kvp.Value.Select(error => $"{kvp.Key}: {error}")));
		}
	}
}
