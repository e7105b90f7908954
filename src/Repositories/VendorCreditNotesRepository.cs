using System;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;

namespace BrariRa.Repositories
{
    /// <summary>
    /// Client for the VendorCreditNotes endpoint. It has the same credential and query conventions
    /// as the other repositories, but no list method.
    /// </summary>
    public class VendorCreditNotesRepository : BaseRepository
    {
        string _email, _password, _company, _role, _apiBase;
        Guid _appid;
        Config.ServerEnum _server;
        /// <summary>
        /// BASE_URL is used only by GetAsync. InsertAsync and DeleteAsync spell out
        /// "VendorCreditNotes" themselves, so renaming the resource means changing all three
        /// places.
        /// </summary>
        const string BASE_URL = "VendorCreditNotes";

        /// <summary>
        /// An unrecognised server value resolves to the production base address, the same as
        /// Production itself.
        /// </summary>
        public VendorCreditNotesRepository(string email, string password, string company, string role, Guid appid, Config.ServerEnum server = Config.ServerEnum.Production)
        {
            _email = email;
            _password = password;
            _company = Uri.EscapeDataString(company);
            _role = Uri.EscapeDataString(role);
            _appid = appid;
            _server = server;

            if (_server == Config.ServerEnum.Development)
                _apiBase = "http://localhost:16414/api/";
            else if (_server == Config.ServerEnum.Staging)
                _apiBase = "https://api-staging.example/api/";
            else if (_server == Config.ServerEnum.Beta)
                _apiBase = "https://api-beta.example/api/";
            else
                _apiBase = "https://www.tortalia.net/api/";
        }

        /// <summary>
        /// ID and DocID are optional query filters sent with capitalised names. DocID is
        /// URI-escaped, so it may contain '&amp;', '#' or spaces.
        /// </summary>
        public async Task<Models.VendorCreditNote> GetAsync(Guid? ID = null, string DocID = null)
        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}{1}?company={2}&role={3}&appid={4}",
                _apiBase, BASE_URL, _company, _role, _appid);

            // Append ID to the request string if it was specified

            if (ID != null)
                url += string.Format("&ID={0}", ID);

            // Append DocID to the request string if it was specified

            if (DocID != null)
                url += string.Format("&DocID={0}", Uri.EscapeDataString(DocID));

            /// Setup the authorization header for the client, Basic followed by the credentials in base 64

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            /// Start the API request of type GET with our parameters
            HttpResponseMessage response = await client.GetAsync(url);

            // Check if there was an error on the request
            // if error, create the api response to have the response message with the response code
            // if not error, content will be inside response message with the documents, erros or place response

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // The response body is discarded. The caller sees only "Ha ocurrido un error"
                // followed by the HTTP status name.
                string apiBadResponseString = await response.Content.ReadAsStringAsync();
                Models.ApiResponse errorObject = new Models.ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            // An empty or non-JSON body breaks here, or at the success check that follows.
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // transform the data in type T object from the api to a string
            if (returnedMsg.data == null)
                throw new Exception("Documento no existe");

            // The data field reaches this line non-null, because of the check above.
            var dataString = returnedMsg.data.ToString();

            // Trasnform string format of the list to an actual list of type T in the program
            Models.VendorCreditNote doc = JsonConvert.DeserializeObject<Models.VendorCreditNote>(dataString);

            // Fields missing from the JSON stay at their defaults in the returned object.
            return doc;
        }

        /// <summary>
        /// Inserts a document to the specified vendor
        /// </summary>
        /// <param name="record">record of type T to be inserted</param>
        /// <returns>Guid that represents the document in the database</returns>
        public async Task<Guid> InsertAsync(Models.VendorCreditNote record)
        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}VendorCreditNotes?company={1}&role={2}&appid={3}",
                _apiBase, _company, _role, _appid);

            /// Setup the authorization header for the client, Basic followed by the credentials in base 64

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));
            
            // Serialize the object to insert into string format
            string jsonString = JsonConvert.SerializeObject(record);

            // Create the string content to send to the web api
            StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");

            /// Start the API request of type POST with our parameters
            HttpResponseMessage response = await client.PostAsync(url, content);

            // Check if there was an error on the request
            // if error, create the api response to have the response message with the response code
            // if not error, content will be inside response message with the documents, erros or place response

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // Only HTTP 200 is accepted as success. A 201 from the insert would be reported as
                // an error.
                string apiBadResponseString = await response.Content.ReadAsStringAsync();
                Models.ApiResponse errorObject = new Models.ApiResponse();
                errorObject.message = "Ha ocurrido un error " + response.StatusCode;
                throw new ApplicationException(errorObject.message);
            }
            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            // Failures in the envelope are rethrown with the server's own message.
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);

            // transform the data in type T object from the api to a Guid in string format
            var guidString = returnedMsg.data.ToString();

            // Trasnform string format to Guid
            Guid ID = Guid.Parse(guidString);

            // The new identifier comes from data. A null data throws a NullReferenceException, and
            // a non-GUID string throws a FormatException.
            return ID;
        }

        /// <summary>
        /// The status code is not inspected here. Success depends entirely on the envelope's
        /// success flag.
        /// </summary>
        public async Task DeleteAsync(Guid ID)
        {
            /// Create object to store data from the API in a generic format
            using HttpClient client = new HttpClient();

            /// Add the required fields that the API will check, in this case company name, role and app product

            string url = string.Format("{0}VendorCreditNotes/?company={1}&role={2}&appid={3}&id={4}",
                _apiBase, _company, _role, _appid, ID);

            /// Setup the authorization header for the client, Basic followed by the credentials in base 64

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", GetAuthHeader(_email, _password));

            /// Start the API request of type DELETE with our parameters
            HttpResponseMessage response = await client.DeleteAsync(url);

            // Get the content from the response message, the content is always an object of type 
            // ApiResponse this object will contain the documents, error message and success of the API

            string apiResponseString = await response.Content.ReadAsStringAsync();
            // A non-JSON error page from the server makes this line throw before the success check
            // runs.
            var returnedMsg = JsonConvert.DeserializeObject<Models.ApiResponse>(apiResponseString);

            // Check if respose from api was error and return the error message
            if (!returnedMsg.success)
                throw new Exception(returnedMsg.message);
        }
    }
}
