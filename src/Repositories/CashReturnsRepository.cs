/*
 * Wraps the cash-return endpoints of a remote JSON API in async methods that list, look up,
 * insert, delete and mark documents as printed. Each method creates and disposes its own
 * HttpClient and builds a query string from the escaped company and role plus the app id. It sends
 * Basic authentication from the stored credentials. Every response is read as an ApiResponse
 * envelope: a false success flag becomes an exception carrying the server's message, and the data
 * field is turned back into text and deserialized into the target model. The constructor fixes the
 * base address once, so an instance talks to one server tier for its whole life.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BrariRa.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using BrariRa.Config;

namespace BrariRa.Repositories
{
    public class CashReturnsRepository: BaseRepository
    {
    	string _email;
        string _password;
        string _company;
        string _role;
        Guid _appid;
		ServerEnum _server;
        string _apiBase;
        /// <summary>
        /// Company and role are escaped here once, so the methods can splice them straight into
        /// query strings; email and password stay unescaped because they only feed the
        /// authorization header. A null company or role makes Uri.EscapeDataString throw, so
        /// construction fails before any request is made.
        /// </summary>
        public CashReturnsRepository(string email, string password,string company,string role,Guid appid,ServerEnum server=ServerEnum.Production)
        {
			_email=email; _password=password;
			_company = Uri.EscapeDataString(company);
			_role = Uri.EscapeDataString(role);
			_appid = appid;
			_server = server;
			// Production, and any value other than Development, Staging or Beta, falls through to
			// the last branch; every base ends in a slash so resource paths can be appended
			// directly.
			if (_server==ServerEnum.Development) _apiBase= "http://localhost:16414/api/";
			else if (_server==ServerEnum.Staging) _apiBase= "https://staging.api-host.example/api/";
			else if (_server==ServerEnum.Beta) _apiBase= "https://beta.api-host.example/api/";
			else  _apiBase= "https://www.api-host.example/api/";
		}

		/// <summary>
		/// Only GetAsync builds its URL from this constant; the other methods write the same
		/// segment inline.
		/// </summary>
		const string BASE_URL = "CashReturns";
			
		/// <summary>
		/// Fetches one page of cash returns; skip is passed through unchanged as the offset, and no
		/// page size is sent.
		/// </summary>
		public async Task<List<CashReturnFromList>> GetListAsync(int skip=0)
		{
			using HttpClient client = new HttpClient();
			string url = $"{_apiBase}CashReturns?skip={skip}&company={ _company}&role={ _role}&appid={_appid}";
			// The header is set on each new client because no client outlives a single call.
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
			HttpResponseMessage response = await client.GetAsync(url);
			// Only 200 counts as success; any other status, including other 2xx codes, throws
			// ApplicationException whose message carries the status code but not the body read
			// just below.
			if (response.StatusCode != System.Net.HttpStatusCode.OK)
			{
				string apiBadResponseString = await response.Content.ReadAsStringAsync();
				ApiResponse errorObject = new ApiResponse();
				errorObject.message = "Ha ocurrido un error " + response.StatusCode;
				throw new ApplicationException(errorObject.message);

			}
			string apiResponseString = await response.Content.ReadAsStringAsync();
			// Results arrive wrapped in an envelope; data is converted back to JSON text with
			// ToString so it can be deserialized into the concrete list type.
			ApiResponse returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
			if (returnedMsg.success == false) throw new Exception(returnedMsg.message);
			string dataString = returnedMsg.data.ToString();
			List<CashReturnFromList> list = JsonConvert.DeserializeObject<List<CashReturnFromList>>(dataString);
			return list;
		}
		/// <summary>
		/// Uses the same request as GetListAsync against the Unprinted path, but the location and
		/// date filters are not sent to the server. They are applied locally to the page that came
		/// back, so the result can be smaller than that page: if skip=0 returns 20 rows and 5
		/// match, 5 are returned.
		/// </summary>
		public async Task<List<CashReturnFromList>> GetUnPrintedListAsync(Guid? LocationID=null, DateTime? DateFrom=null, DateTime? DateTo=null, int skip=0)
		{
			
			using HttpClient client = new HttpClient();
			string url = $"{_apiBase}CashReturns/Unprinted?skip={skip}&company={ _company}&role={ _role}&appid={_appid}";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
			HttpResponseMessage response = await client.GetAsync(url);
			if (response.StatusCode != System.Net.HttpStatusCode.OK)
			{
				string apiBadResponseString = await response.Content.ReadAsStringAsync();
				ApiResponse errorObject = new ApiResponse();
				errorObject.message = "Ha ocurrido un error " + response.StatusCode;
				throw new ApplicationException(errorObject.message);

			}
			string apiResponseString = await response.Content.ReadAsStringAsync();
			ApiResponse returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
			if (returnedMsg.success == false) throw new Exception(returnedMsg.message);
			string dataString = returnedMsg.data.ToString();
			List<CashReturnFromList> list = JsonConvert.DeserializeObject<List<CashReturnFromList>>(dataString);
			// The filters combine as AND, and each one applies only when its argument has a value.
			// Both date bounds are inclusive, so a DateFrom equal to DateTo keeps only documents
			// whose DocDate equals that exact instant, time part included.
			if (LocationID.HasValue) list = list.Where(t => t.LocationID == LocationID.Value).ToList();
			if (DateFrom.HasValue) list = list.Where(t => t.DocDate >= DateFrom.Value).ToList();
			if (DateTo.HasValue) list = list.Where(t => t.DocDate <= DateTo.Value).ToList();
			return list;
		}
		/// <summary>
		/// Mirrors GetUnPrintedListAsync for the Printed path, with the same local, inclusive
		/// filtering applied after the page is fetched.
		/// </summary>
		public async Task<List<CashReturnFromList>> GetPrintedListAsync(Guid? LocationID = null, DateTime? DateFrom = null, DateTime? DateTo = null, int skip = 0)
		{

			using HttpClient client = new HttpClient();
			string url = $"{_apiBase}CashReturns/Printed?skip={skip}&company={ _company}&role={ _role}&appid={_appid}";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
			HttpResponseMessage response = await client.GetAsync(url);
			if (response.StatusCode != System.Net.HttpStatusCode.OK)
			{
				string apiBadResponseString = await response.Content.ReadAsStringAsync();
				ApiResponse errorObject = new ApiResponse();
				errorObject.message = "Ha ocurrido un error " + response.StatusCode;
				throw new ApplicationException(errorObject.message);

			}
			string apiResponseString = await response.Content.ReadAsStringAsync();
			ApiResponse returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
			if (returnedMsg.success == false) throw new Exception(returnedMsg.message);
			string dataString = returnedMsg.data.ToString();
			List<CashReturnFromList> list = JsonConvert.DeserializeObject<List<CashReturnFromList>>(dataString);
			if (LocationID.HasValue) list = list.Where(t => t.LocationID == LocationID.Value).ToList();
			if (DateFrom.HasValue) list = list.Where(t => t.DocDate >= DateFrom.Value).ToList();
			if (DateTo.HasValue) list = list.Where(t => t.DocDate <= DateTo.Value).ToList();
			return list;
		}

		/// <summary>
		/// Looks up one cash return by ID, DocID or both. Each value is appended only when given;
		/// with neither, the request carries only the shared parameters and the outcome is left to
		/// the server.
		/// </summary>
		public async Task<CashReturn> GetAsync(Guid? ID = null, string DocID = null)
		{
			using HttpClient client = new HttpClient();
			string url = $"{_apiBase}{BASE_URL}?company={ _company}&role={ _role}&appid={_appid}";
			if (ID.HasValue) url += $"&ID={ID}";
			// DocID is URI-escaped because it is free text.
			if (DocID != null) url += $"&DocID={Uri.EscapeDataString(DocID)}";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
			HttpResponseMessage response = await client.GetAsync(url);
			if (response.StatusCode != System.Net.HttpStatusCode.OK)
			{
				string apiBadResponseString = await response.Content.ReadAsStringAsync();
				ApiResponse errorObject = new ApiResponse();
				errorObject.message = "Ha ocurrido un error " + response.StatusCode;
				throw new ApplicationException(errorObject.message);

			}
			string apiResponseString = await response.Content.ReadAsStringAsync();
			ApiResponse returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
			if (returnedMsg.success == false) throw new Exception(returnedMsg.message);
			// A successful envelope with no data means no match, and it is raised as an exception
			// instead of being returned as null.
			if (returnedMsg.data == null) throw new Exception("Documento no existe");
			string dataString = returnedMsg.data.ToString();
			CashReturn doc = JsonConvert.DeserializeObject<CashReturn>(dataString);
			return doc;
		}
		/// <summary>
		/// Posts the record as UTF-8 JSON and returns the ID the server assigns, read from the
		/// envelope's data; Guid.Parse throws FormatException if that text is not a GUID.
		/// </summary>
		public async Task<Guid> InsertAsync(CashReturn record)
		{
			using HttpClient client = new HttpClient();
			string url = $"{_apiBase}CashReturns?company={_company}&role={ _role}&appid={_appid}";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
			string jsonString = JsonConvert.SerializeObject(record);
			StringContent content = new StringContent(jsonString, System.Text.Encoding.UTF8, "application/json");
			HttpResponseMessage response = await client.PostAsync(url, content);
			if (response.StatusCode != System.Net.HttpStatusCode.OK)
			{
				string apiBadResponseString = await response.Content.ReadAsStringAsync();
				ApiResponse errorObject = new ApiResponse();
				errorObject.message = "Ha ocurrido un error " + response.StatusCode;
				throw new ApplicationException(errorObject.message);

			}
			string apiResponseString = await response.Content.ReadAsStringAsync();
			ApiResponse returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
			if (returnedMsg.success == false) throw new Exception(returnedMsg.message);
			string guidString = returnedMsg.data.ToString();
			Guid ID = Guid.Parse(guidString);
			return ID;
		}

		/// <summary>
		/// No status-code check is made here. The body is parsed as an envelope whatever the
		/// status, so only the server's success flag and message decide whether this throws.
		/// </summary>
		public async Task DeleteAsync(Guid ID)
		{
			using HttpClient client = new HttpClient();
			string url = $@"{_apiBase}CashReturns/?company={_company}&role={ _role}&appid={_appid}&id={ID}";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
			HttpResponseMessage response = await client.DeleteAsync(url);
			string apiResponseString = await response.Content.ReadAsStringAsync();
			ApiResponse returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
			if (returnedMsg.success == false) throw new Exception(returnedMsg.message);
		}
		/// <summary>
		/// Posts with no body and, like DeleteAsync, checks only the envelope's success flag, not
		/// the HTTP status.
		/// </summary>
		public async Task MarkPrintedAsync(Guid ID)
		{
			using HttpClient client = new HttpClient();
			string url = $@"{_apiBase}CashReturns/MarkPrinted/?company={_company}&role={ _role}&appid={_appid}&id={ID}";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
			HttpResponseMessage response = await client.PostAsync(url,null);
			string apiResponseString = await response.Content.ReadAsStringAsync();
			ApiResponse returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
			if (returnedMsg.success == false) throw new Exception(returnedMsg.message);
		}
	}
}
