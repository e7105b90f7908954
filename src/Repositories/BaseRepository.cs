/*
 * Supplies the Basic authorization value shared by the repositories that derive from this class.
 */
using BrariRa.Config;
using BrariRa.Models;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;

namespace BrariRa.Repositories
{
    public class BaseRepository
    {
        protected string GetAuthHeader(string email, string password)
        {
            // Joins as "email:password" with ASCII encoding, so non-ASCII characters become '?',
            // then Base64-encodes the bytes.
            var enc = Convert.ToBase64String(
                Encoding.ASCII.GetBytes(
                    string.Format("{0}:{1}", email, password))
                );
            return enc;
        }
    }
}
