/*
 * Wraps the CreditInvoices routes of a remote HTTP API. It lists pages of credit invoices, filters
 * the unprinted and printed lists, fetches one invoice, inserts, deletes and marks as printed. The
 * constructor fixes the credentials, the escaped company and role, the app id and the API base,
 * and every method reads these fields to build its own query string. Each method creates and
 * disposes its own HttpClient and attaches a Basic header from the inherited GetAuthHeader. It
 * sends one request and unwraps an ApiResponse envelope whose success flag decides between
 * returning data and throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;

using BrariRa.Models;
using BrariRa.Config;

namespace BrariRa.Repositories
{
    public class CreditInvoicesRepository : BaseRepository
    {
        /// <summary>
        /// The credentials are stored as given and passed to GetAuthHeader on every request, so
        /// they travel with each call.
        /// </summary>
        private string _email;
        private string _password;
        private string _company;
        private string _role;
        private Guid _appid;
        private ServerEnum _server;
        private string _apiBase;

        /// <summary>
        /// Only GetAsync reads BASE_URL. The other methods write the same path segment inline, so
        /// renaming the route means editing both places.
        /// </summary>
        private const string BASE_URL = "CreditInvoices";

        /// <summary>
        /// Any server value other than Development, Staging or Beta falls through to the last base
        /// address, and that includes the Production default. Uri.EscapeDataString throws
        /// ArgumentNullException on null, so company and role must not be null.
        /// </summary>
        public CreditInvoicesRepository(string email, string password, string company, string role, Guid appid, ServerEnum server = ServerEnum.Production)
        {
            _email = email;
            _password = password;
            // The values are escaped once here so the methods can put them straight into URLs. A
            // value that is already escaped gets encoded again: for example, %20 becomes %2520.
            _company = Uri.EscapeDataString(company);
            _role = Uri.EscapeDataString(role);
            _appid = appid;
            _server = server;

            // Only the development base on localhost uses plain http. The others send the Basic
            // credentials over https.
            if (_server == ServerEnum.Development)
                _apiBase = @"http://localhost:16414/api/";
            else if (_server == ServerEnum.Staging)
                _apiBase = @"https://staging.erpservice.example/api/";
            else if (_server == ServerEnum.Beta)
                _apiBase = @"https://beta.erpservice.example/api/";
            else
                _apiBase = @"https://www.erpservice.example/api/";
        }



        /// <summary>
        /// Fetches one server-side page that starts at skip and does no client-side filtering. Only
        /// GetAsync checks data for null, so here a response without data fails at the ToString
        /// call with a NullReferenceException.
        /// </summary>
        public async Task<List<CreditInvoiceFromList>> GetListAsync(int skip = 0)
        {
            using HttpClient client = new HttpClient();

            // company and role were URI-escaped in the constructor.
            string url = string.Format(@"{0}CreditInvoices?skip={1}&company={2}&role={3}&appid={4}", _apiBase, skip, _company, _role, _appid);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            // Any status other than 200 throws, including other 2xx codes such as 201 or 204. The
            // message is the fixed prefix plus the HttpStatusCode name, so a 404 ends in NotFound,
            // and the response body is not included.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            // A 200 response still carries its own success flag. If the flag is false, a plain
            // Exception is thrown with the server's message. Callers therefore see
            // ApplicationException for HTTP failures and Exception for API-level ones.
            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // The payload is read only after success is confirmed: data is turned into a string
            // and then parsed a second time as the typed list.
            var dataString = returnedMsg.data.ToString();

            List<CreditInvoiceFromList> list = JsonConvert.DeserializeObject<List<CreditInvoiceFromList>>(dataString);

            return list;
        }

        /// <summary>
        /// Requests the Unprinted route for the page at skip and then narrows that page locally.
        /// The filters never reach the server, so a result holds at most one page's items and may
        /// be empty even when later pages have matches.
        /// </summary>
        public async Task<List<CreditInvoiceFromList>> GetUnPrintedListAsync(Guid? LocationID = null, DateTime? DateFrom = null, DateTime? DateTo = null, int skip = 0)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CreditInvoices/Unprinted?skip={1}&company={2}&role={3}&appid={4}", _apiBase, skip, _company, _role, _appid);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            var dataString = returnedMsg.data.ToString();

            List<CreditInvoiceFromList> list = JsonConvert.DeserializeObject<List<CreditInvoiceFromList>>(dataString);



            // The filters combine with AND, and each runs only when its argument has a value. Both
            // date bounds are inclusive and compare the full DocDate, time included, so a DateTo
            // at midnight drops documents from later that same day.
            if (LocationID.HasValue)
                list = list.Where(t => t.LocationID == LocationID.Value).ToList();
            if (DateFrom.HasValue)
                list = list.Where(t => t.DocDate >= DateFrom.Value).ToList();
            if (DateTo.HasValue)
                list = list.Where(t => t.DocDate <= DateTo.Value).ToList();

            return list;
        }


        /// <summary>
        /// Follows the same flow as GetUnPrintedListAsync against the Printed route, with the same
        /// page-local filters.
        /// </summary>
        public async Task<List<CreditInvoiceFromList>> GetPrintedListAsync(Guid? LocationID = null, DateTime? DateFrom = null, DateTime? DateTo = null, int skip = 0)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CreditInvoices/Printed?skip={1}&company={2}&role={3}&appid={4}", _apiBase, skip, _company, _role, _appid);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            var dataString = returnedMsg.data.ToString();

            List<CreditInvoiceFromList> list = JsonConvert.DeserializeObject<List<CreditInvoiceFromList>>(dataString);



            if (LocationID.HasValue)
                list = list.Where(t => t.LocationID == LocationID.Value).ToList();
            if (DateFrom.HasValue)
                list = list.Where(t => t.DocDate >= DateFrom.Value).ToList();
            if (DateTo.HasValue)
                list = list.Where(t => t.DocDate <= DateTo.Value).ToList();

            return list;
        }


        /// <summary>
        /// Looks up one invoice by ID, by DocID or by both, adding each only when it is non-null.
        /// With neither, the request carries just company, role and appid, and the outcome is left
        /// to the server.
        /// </summary>
        public async Task<CreditInvoice> GetAsync(Guid? ID = null, string DocID = null)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}{1}?company={2}&role={3}&appid={4}", _apiBase, BASE_URL, _company, _role, _appid);

            if (ID != null)
                url += string.Format(@"&ID={0}", ID);
            // DocID is URI-escaped, so reserved characters in it can't alter the query.
            if (DocID != null)
                url += string.Format(@"&DocID={0}", Uri.EscapeDataString(DocID));


            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // A successful envelope with null data is treated as a missing document and thrown as
            // a plain Exception, so callers can't tell it apart by type from a success=false
            // failure.
            if (returnedMsg.data == null)
                throw new Exception("Documento no existe");
            var dataString = returnedMsg.data.ToString();

            CreditInvoice doc = JsonConvert.DeserializeObject<CreditInvoice>(dataString);

            return doc;
        }


        /// <summary>
        /// Posts the record as UTF-8 JSON using Newtonsoft's default settings and returns the Guid
        /// the server places in data. Guid.Parse throws FormatException if that text is not a GUID.
        /// </summary>
        public async Task<Guid> InsertAsync(CreditInvoice record)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CreditInvoices?company={1}&role={2}&appid={3}", _apiBase, _company, _role, _appid);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            string jsonString = JsonConvert.SerializeObject(record);
            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(url, content);
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var apiBadResponseString = await response.Content.ReadAsStringAsync();
                ApiResponse errorObject = new ApiResponse();

                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);

            }

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            var guidString = returnedMsg.data.ToString();

            Guid ID = Guid.Parse(guidString);

            return ID;
        }

        /// <summary>
        /// The id goes in the query string. Unlike the read methods and InsertAsync, this method
        /// does not check the status code: the body is parsed as an envelope whatever the status,
        /// and only its success flag decides whether to throw.
        /// </summary>
        public async Task DeleteAsync(Guid ID)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CreditInvoices/?company={1}&role={2}&appid={3}&id={4}", _apiBase, _company, _role, _appid, ID);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            var response = await client.DeleteAsync(url);

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

        }


        /// <summary>
        /// Posts with no content to the MarkPrinted route. Like DeleteAsync, it relies on the
        /// envelope's success flag alone rather than on the HTTP status.
        /// </summary>
        public async Task MarkPrintedAsync(Guid ID)
        {
            using HttpClient client = new HttpClient();

            string url = string.Format(@"{0}CreditInvoices/MarkPrinted/?company={1}&role={2}&appid={3}&id={4}", _apiBase, _company, _role, _appid, ID);

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            var response = await client.PostAsync(url, null);

            var apiResponseString = await response.Content.ReadAsStringAsync();

            var returnedMsg = JsonConvert.DeserializeObject<ApiResponse>(apiResponseString);
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

        }
    }
}
