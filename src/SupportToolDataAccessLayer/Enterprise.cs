/*
 * Reads every row of the PostgreSQL store table, in storeid order, into EnterpriseModel objects,
 * with a fresh connection per call.
 */
using ModelLayer;
using Npgsql;
using System.Collections.Generic;
using System.Configuration;

namespace SupportToolDataAccessLayer
{
    public class Enterprise
    {
        public List<EnterpriseModel> GetStoreDetails()
        {
            List<EnterpriseModel> stores = new List<EnterpriseModel>();
            using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["SupportTool"].ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand("SELECT storeid, storename, enterprisename FROM store ORDER BY storeid", connection))
            {
                connection.Open();
                // Columns are read by position in SELECT order; GetInt32 and GetString can't read
                // NULL, so a NULL in any of the three columns makes the call throw.
                using (NpgsqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        stores.Add(new EnterpriseModel { StoreID = reader.GetInt32(0), StoreName = reader.GetString(1), EnterpriseName = reader.GetString(2) });
            }
            // An empty table gives an empty list, not null.
            return stores;
        }
    }
}
