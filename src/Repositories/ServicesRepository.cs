/*
 * Exposes the Services endpoints of a remote JSON API as async list, lookup, insert and delete
 * calls that work with item models. Each method builds a new HttpClient and appends the escaped
 * company and role and the app id to the query. It sends Basic authentication from the stored
 * credentials and unwraps the ApiResponse envelope, throwing with the server's message when
 * success is false. The constructor picks the base address once from the server tier.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BrariRa.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using BrariRa.Config;

namespace BrariRa.Repositories
{
	public class ServicesRepository : BaseRepository
	{
		string _email;
		string _password;
		string _company;
		string _role;
		Guid _appid;
		ServerEnum _server;
		string _apiBase;
		/// <summary>
		/// Company and role are escaped once here and reused in every URL; email and password are
		/// kept unescaped for the authorization header. A null company or role makes construction
		/// throw.
		/// </summary>
		public ServicesRepository(string email, string password, string company, string role, Guid appid, ServerEnum server = ServerEnum.Production)
		{
			_email = email; _password = password;
			_company = Uri.EscapeDataString(company);
			_role = Uri.EscapeDataString(role);
			_appid = appid;
			_server = server;
			// Production, and any value not matched above, falls to the last branch.
			if (_server == ServerEnum.Development) _apiBase = "http://localhost:16414/api/";
			else if (_server == ServerEnum.Staging) _apiBase = "https://staging.api-host.example/api/";
			else if (_server == ServerEnum.Beta) _apiBase = "https://beta.api-host.example/api/";
			else _apiBase = "https://www.api-host.example/api/";
		}

		/// <summary>
		/// Returns one page of services as list rows, starting at offset skip; no page size is
		/// sent, and the rows are deserialized from the envelope's data text.
		/// </summary>
		public async Task<List<ItemFromList>> GetListAsync(int skip = 0)
		{
			using HttpClient client = new HttpClient();
			string url = $"{_apiBase}Services?skip={skip}&company={ _company}&role={ _role}&appid={_appid}";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
			HttpResponseMessage response = await client.GetAsync(url);
			// Any status other than 200 throws ApplicationException naming the status code; the
			// response body is read but not included in the exception.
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
			List<ItemFromList> list = JsonConvert.DeserializeObject<List<ItemFromList>>(dataString);
			return list;
		}

		/// <summary>
		/// Looks up an item by any mix of id, name and sku, adding each given value as its own
		/// query parameter. Name and sku are escaped because they are free text, so a name of
		/// A&amp;B is sent as name=A%26B and does not split the query.
		/// </summary>
		public async Task<Item> GetAsync(Guid? ID = null, string name = null, string sku=null)
		{
			using HttpClient client = new HttpClient();
			string url = $"{_apiBase}Services?company={ _company}&role={ _role}&appid={_appid}";
			if (ID.HasValue) url += $"&id={ID}";
			if (name != null) url += $"&name={Uri.EscapeDataString(name)}";
			if (sku != null) url += $"&sku={Uri.EscapeDataString(sku)}";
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
			// A success envelope without data becomes a not-found exception, so callers never
			// receive null from this method.
			if (returnedMsg.data == null) throw new Exception("Documento no existe");
			string dataString = returnedMsg.data.ToString();
			Item doc = JsonConvert.DeserializeObject<Item>(dataString);
			return doc;
		}
		/// <summary>
		/// Serializes the item as UTF-8 JSON and returns the new ID parsed from the envelope's data
		/// text; text that is not a GUID makes Guid.Parse throw.
		/// </summary>
		public async Task<Guid> InsertAsync(Item record)
		{
			using HttpClient client = new HttpClient();
			string url = $"{_apiBase}Services?company={_company}&role={ _role}&appid={_appid}";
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
		/// The HTTP status is not checked here; the envelope's success flag alone decides whether
		/// an exception is thrown.
		/// </summary>
		public async Task DeleteAsync(Guid ID)
		{
			using HttpClient client = new HttpClient();
			string url = $@"{_apiBase}Services/?company={_company}&role={ _role}&appid={_appid}&id={ID}";
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
			HttpResponseMessage response = await client.DeleteAsync(url);
			string apiResponseString = await response.Content.ReadAsStringAsync();
			ApiResponse returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
			if (returnedMsg.success == false) throw new Exception(returnedMsg.message);
		}
	}
}
