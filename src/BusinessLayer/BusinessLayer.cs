/*
 * Reads the gateway base URL from appSettings once into a writable static field; LocationBL and
 * PricingData have no members.
 */
using System.Configuration;

namespace BusinessLayer
{
    public static class Config
    {
        public static string CellDe_CellDeGetwayUrl = ConfigurationManager.AppSettings["CellDe_CellDeGetwayUrl"];
    }

    public class LocationBL
    {
    }

    public class PricingData
    {
    }
}
