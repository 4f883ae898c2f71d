/*
 * Plain settable holder for a single token string.
 */
namespace SimplePacking.Model.Common.Services.Credentials
{
    public class WildberriesCreds
    {
        public string Token { get; set; }
    }
}
