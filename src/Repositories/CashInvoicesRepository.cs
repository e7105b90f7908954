/*
 * Wraps the CashInvoices API endpoint with calls to list, fetch, insert, delete and mark invoices
 * as printed. The constructor fixes the credentials, the escaped company and role, the app id and
 * the base address. Each call then builds a URL with a new HttpClient and a Basic header from
 * GetAuthHeader. It reads an ApiResponse envelope and throws on a non-200 status or a false
 * success flag. The printed and unprinted lists add optional location and date filters. These run
 * locally on the page the server returns, after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BrariRa.Models;
using Newtonsoft.Json;
using System.Text;
using System.Net.Http.Headers;
using BrariRa.Config;
using System.Linq;
using System.Net;

namespace BrariRa.Repositories
{
    /// <summary>
    /// Instances keep only constructor-set, read-only state, so calls on one instance do not affect
    /// each other.
    /// </summary>
    public class CashInvoicesRepository : BaseRepository
    {
        private string _email = null;
        private string _password = null;
        private string _company = null;
        private string _role = null;
        private Guid _appid;
        private ServerEnum _server;
        private string _apiBase = null;
        /// <summary>
        /// Used only by GetAsync; the other methods write the segment into their format strings
        /// directly.
        /// </summary>
        private const string BASE_URL = "CashInvoices";
        /// <summary>
        /// Here server has no default, so callers must always choose a target; any value other than
        /// Development, Staging or Beta, Production included, takes the last address.
        /// </summary>
        public CashInvoicesRepository(string email, string password, string company, string role, Guid appid, 
            ServerEnum server)
        {
            _email = email;
            _password = password;
            // Escaped once so the URLs below can use the values directly; escaping them again
            // would double-encode characters such as spaces.
            _company = Uri.EscapeDataString(company);
            _role = Uri.EscapeDataString(role);
            _appid = appid;
            _server = server;
            if (_server == ServerEnum.Development)
                _apiBase = "http://localhost:16414/api/";
            else if (_server == ServerEnum.Staging)
                _apiBase = "https://staging.cloudapi.example/api/";
            else if (_server == ServerEnum.Beta)
                _apiBase = "https://beta.cloudapi.example/api/";
            else
                _apiBase = "https://www.cloudapi.example/api/";
        }

        public async Task<List<CashInvoiceFromList>> GetListAsync(int skip = 0)
        {
            // One client per call, disposed when the method returns.
            using var client = new HttpClient();
            var url = string.Format("{0}CashInvoices?skip={1}&company={2}&role={3}&appid={4}", 
                _apiBase, skip, _company, _role, _appid);
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            // Any non-200 status throws ApplicationException naming the status; the body is read
            // but left out of the message.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
            // The envelope's data is turned back into JSON text and parsed again as a list of
            // CashInvoiceFromList.
            var dataString = returnedMsg.data.ToString();
            var list = JsonConvert.DeserializeObject<List<CashInvoiceFromList>>(dataString);
            return list;
        }

        /// <summary>
        /// The filter arguments never reach the server; only skip does.
        /// </summary>
        public async Task<List<CashInvoiceFromList>> GetUnPrintedListAsync(Guid? LocationID = null,
            DateTime? DateFrom = null, DateTime? DateTo = null,
            int skip = 0)
        {
            using var client = new HttpClient();
            var url = string.Format("{0}CashInvoices/Unprinted?skip={1}&company={2}&role={3}&appid={4}",
                _apiBase, skip, _company, _role, _appid);
                
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
            var dataString = returnedMsg.data.ToString();
            var list = JsonConvert.DeserializeObject<List<CashInvoiceFromList>>(dataString);
            // Filters run on the page already fetched with skip, so the result can be shorter than
            // a server page, or even empty, while later pages still hold matches.
            if (LocationID != null)
                list = list.Where(t => t.LocationID == LocationID.Value).ToList();
            // Both date bounds are inclusive and compared against the whole DocDate value. For
            // example, DateFrom 1 March and DateTo 31 March at midnight keep an invoice dated 31
            // March at midnight but drop one at 31 March 10:00.
            if (DateFrom != null)
                list = list.Where(t => t.DocDate >= DateFrom.Value).ToList();
            if (DateTo != null)
                list = list.Where(t => t.DocDate <= DateTo.Value).ToList();

            return list;
        }

        /// <summary>
        /// Same flow as GetUnPrintedListAsync, but against the Printed route, with the same local
        /// filtering after the page arrives.
        /// </summary>
        public async Task<List<CashInvoiceFromList>> GetPrintedListAsync(Guid? LocationID = null,
            DateTime? DateFrom = null, DateTime? DateTo = null,
            int skip = 0)
        {
            using var client = new HttpClient();
            var url = string.Format("{0}CashInvoices/Printed?skip={1}&company={2}&role={3}&appid={4}",
                _apiBase, skip, _company, _role, _appid);
            
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
            var dataString = returnedMsg.data.ToString();

            var list = JsonConvert.DeserializeObject<List<CashInvoiceFromList>>(dataString);
            // Each filter is applied only when its argument has a value; with all three null the
            // page comes back as received.
            if (LocationID != null)
                list = list.Where(t => t.LocationID == LocationID.Value).ToList();
            if (DateFrom != null)
                list = list.Where(t => t.DocDate >= DateFrom.Value).ToList();
            if (DateTo != null)
                list = list.Where(t => t.DocDate <= DateTo.Value).ToList();

            return list;
        }

        /// <summary>
        /// Looks up by ID, by DocID, or by both, since each given key is appended. With neither key
        /// the request carries only company, role and appid, and the outcome depends on the server.
        /// </summary>
        public async Task<CashInvoice> GetAsync(Guid? ID = null, string DocID = null)
        {
            using var client = new HttpClient();
            var url = string.Format("{0}{1}?company={2}&role={3}&appid={4}",
                _apiBase, BASE_URL, _company, _role, _appid);
            if (ID != null)
                url += string.Format("&ID={0}", ID);
            // DocID is free text, so it is escaped here, unlike ID, whose Guid text needs no
            // escaping.
            if (DocID != null)
                url += string.Format("&DocID={0}", Uri.EscapeDataString(DocID));
            
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
            // A successful envelope without data is raised as a missing document instead of
            // returning null.
            if (returnedMsg.data == null)
                throw new Exception("Documento no existe");
            var dataString = returnedMsg.data.ToString();
            var doc = JsonConvert.DeserializeObject<CashInvoice>(dataString);
            return doc;
        }

        public async Task<Guid> InsertAsync(CashInvoice record)
        {
            using var client = new HttpClient();
            var url = string.Format("{0}CashInvoices?company={1}&role={2}&appid={3}",
                _apiBase, _company, _role, _appid);
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            // The record is posted as a UTF-8 JSON body.
            var jsonString = JsonConvert.SerializeObject(record);
            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(url, content);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
            var guidString = returnedMsg.data.ToString();
            // The server returns the new id in data; Guid.Parse throws FormatException if that
            // text is not a GUID.
            Guid ID = Guid.Parse(guidString);
            return ID;
        }

        public async Task DeleteAsync(Guid ID)
        {
            using var client = new HttpClient();
            var url = string.Format(@"{0}CashInvoices/?company={1}&role={2}&appid={3}&id={4}",
                _apiBase, _company, _role, _appid, ID);
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            // The status is not checked; the reply body is parsed whatever the status, and only a
            // false success flag raises an error.
            HttpResponseMessage response = await client.DeleteAsync(url);
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
        }

        /// <summary>
        /// Sends an empty POST, so the id in the query string is the whole request; afterwards the
        /// invoice should appear under the Printed route rather than Unprinted.
        /// </summary>
        public async Task MarkPrintedAsync(Guid ID)
        {
            using var client = new HttpClient();
            var url = string.Format(@"{0}CashInvoices/MarkPrinted/?company={1}&role={2}&appid={3}&id={4}",
                _apiBase, _company, _role, _appid, ID);
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            // As with delete, only the envelope's success flag is checked, not the HTTP status.
            HttpResponseMessage response = await client.PostAsync(url, null);
            string apiResponseString = await response.Content.ReadAsStringAsync();
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
        }
    }
}
