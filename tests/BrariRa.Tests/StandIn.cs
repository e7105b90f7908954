using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ApiServer;
using BrariRa.Config;
using BrariRa.Models;
using Newtonsoft.Json;
using Xunit;

namespace BrariRa.Tests
{
    /// <summary>
    /// Starts the stand-in API in-process on port 16414 once for the whole run.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        readonly StandInServer _server = new StandInServer(StandIn.Email, StandIn.Password);

        public StandInFixture() { _server.Start(); }

        public void Dispose() { _server.Stop(); }
    }

    /// <summary>
    /// One collection, so no two tests run against the stand-in at once.
    /// </summary>
    [CollectionDefinition(StandIn.Name)]
    public class StandInCollection : ICollectionFixture<StandInFixture> { }

    /// <summary>
    /// The account the tests use, and the test's own data posted straight to the stand-in.
    /// </summary>
    public static class StandIn
    {
        public const string Name = "StandIn", Email = "tester@example.com", Password = "secret",
            Company = "TestCompany", Role = "Admin";
        public const ServerEnum Server = ServerEnum.Development;
        public static readonly Guid AppID = Guid.NewGuid();

        public static string Unique(string prefix) => prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Posts a record to a resource that the library can't insert into, and returns its ID.
        /// </summary>
        public static async Task<Guid> PostAsync(string resource, object record)
        {
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(Email + ":" + Password)));
            var response = await client.PostAsync(StandInServer.Prefix + "api/" + resource + "?appid=" + AppID,
                new StringContent(JsonConvert.SerializeObject(record), Encoding.UTF8, "application/json"));
            var envelope = JsonConvert.DeserializeObject<ApiResponse>(await response.Content.ReadAsStringAsync());
            return Guid.Parse(envelope.data.ToString());
        }

        /// <summary>
        /// A lookup of a record that is gone throws "Documento no existe".
        /// </summary>
        public static async Task AssertGone(Func<Task> lookup)
        {
            var e = await Assert.ThrowsAsync<Exception>(lookup);
            Assert.Equal("Documento no existe", e.Message);
        }
    }
}
