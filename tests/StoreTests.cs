/*
 * Inserts a uniquely named row into the PostgreSQL store table through the SupportTool connection
 * string, then expects api/getstore to return that row with its enterprise name. It needs a
 * reachable database with that table.
 */
using Npgsql;
using System;
using System.Configuration;
using System.Linq;
using Xunit;

namespace SupportToolWrapperService.Tests
{
    public class StoreTests
    {
        [Fact]
        public void GetStoreAnswersTheRowsOfTheStoreTable()
        {
            // A fresh Guid keeps the name unique, so Single finds exactly this row even though
            // rows from earlier runs are never deleted.
            string storeName = "Store " + Guid.NewGuid();
            using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["SupportTool"].ConnectionString))
            using (NpgsqlCommand insert = new NpgsqlCommand("INSERT INTO store (storename, enterprisename) VALUES (@name, @enterprise)", connection))
            {
                insert.Parameters.AddWithValue("name", storeName);
                insert.Parameters.AddWithValue("enterprise", "Test Enterprise");
                connection.Open();
                insert.ExecuteNonQuery();
            }

            var answer = Api.Get("api/getstore");

            Assert.True((bool)answer["IsSuccess"]);
            // Single fails if no row, or more than one row, has this name.
            var store = answer["Data"].Single(row => (string)row["StoreName"] == storeName);
            Assert.Equal("Test Enterprise", (string)store["EnterpriseName"]);
        }
    }
}
