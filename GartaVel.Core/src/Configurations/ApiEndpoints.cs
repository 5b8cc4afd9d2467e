/*
 * Holds two base web addresses as writable static string fields.
 */
namespace GartaVel.Core.Configurations
{
    public static class ApiEndpoints
    {
        public static string ApiEndpoint = "https://api.example";
        public static string AlphaVantageEndpoint = "https://www.alphavantage.co";
    }
}
