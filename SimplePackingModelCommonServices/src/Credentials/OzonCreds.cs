/*
 * Plain settable holder for a client identifier and an API key.
 */
namespace SimplePacking.Model.Common.Services.Credentials
{
    public class OzonCreds
    {
        public string ClientId { get; set; }
        public string ApiKey { get; set; }
    }
}
