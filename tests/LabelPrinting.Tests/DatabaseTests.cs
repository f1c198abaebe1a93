using System;
using System.Data;
using System.IO;
using Configuration;
using Xunit;

namespace LabelPrinting.Tests
{
    // Configuration.Database over the OleDb stand-in: the program's Jet connection string, with a Windows-style
    // "\\" path as the program builds it, opens an SQLite file; the program's Access SQL runs on it.
    public class DatabaseTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "lp-db-" + Guid.NewGuid().ToString("N"));

        public DatabaseTests()
        {
            Directory.CreateDirectory(directory);
            File.Create(Path.Combine(directory, "cut.mdb")).Dispose();
            Database.connection.Close();
            Database.connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + directory + "\\cut.mdb";
        }

        public void Dispose()
        {
            Database.connection.Close();
            Directory.Delete(directory, true);
        }

        [Fact]
        public void NewOrderGetsItsAutoNumberAndReadsBack()
        {
            Database.ExecuteUpdate("CREATE TABLE orders (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, created TEXT)");
            int first = Database.InsertAndGetId("INSERT INTO orders (name, created) VALUES ('A1', '10.12.2026')");
            int second = Database.InsertAndGetId("INSERT INTO orders (name, created) VALUES ('A2', '')");
            Assert.Equal(first + 1, second);
            DataTable table = Database.QueryTable("SELECT * FROM orders ORDER BY id", "orders");
            Assert.Equal("orders", table.TableName);
            Assert.Equal(new object[] { (long)second, "A2", "" }, table.Rows[1].ItemArray);
            using (var reader = Database.QueryReader("SELECT name FROM orders WHERE id = " + first))
            {
                Assert.True(reader.Read());
                Assert.Equal("A1", reader.GetString(0));
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void RegistrationUpdatesOnlyAnExistingRow()
        {
            Database.ExecuteUpdate("CREATE TABLE antiquesms (collnum INTEGER, validateCode TEXT)");
            string sql = "Update antiquesms set validateCode = 'AB''CD' where collnum = 1";
            Assert.Equal(0, Database.ExecuteUpdate(sql));
            Database.ExecuteUpdate("INSERT INTO antiquesms (collnum, validateCode) VALUES (1, '')");
            Assert.Equal(1, Database.ExecuteUpdate(sql));
            Assert.Equal("AB'CD", Database.GetScalar("SELECT validateCode FROM antiquesms"));
        }

        [Fact]
        public void FailedStatementsAreSwallowedByGetScalarAndRethrownByExecuteCommand()
        {
            Assert.Null(Database.GetScalar("SELECT x FROM missing"));
            Assert.ThrowsAny<Exception>(() => Database.ExecuteCommand("UPDATE missing SET x = 1"));
            Assert.True(Database.ExecuteCommand("CREATE TABLE present (x INTEGER)"));
        }

        [Fact]
        public void AMissingDatabaseFileIsNotCreated()
        {
            Database.connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + directory + "\\absent.mdb";
            Assert.ThrowsAny<Exception>(() => Database.OpenConnection());
            Assert.False(File.Exists(Path.Combine(directory, "absent.mdb")));
        }
    }
}
