using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Configuration;
using Xunit;

namespace LabelPrinting.Tests
{
    // The registration form, where the start ends without a licence: it stores only the code Codec makes for this
    // machine's number; any other code is refused and antiquesms keeps its empty code.
    public class RegistrationTests : IDisposable
    {
        private readonly TestDatabase database = new TestDatabase();

        public void Dispose()
        {
            this.database.Dispose();
        }

        [Fact]
        public void RegistrationRefusesACodeNotMadeForThisMachine()
        {
            using (Dialogs dialogs = new Dialogs())
            using (VelvoLix.FrmReg form = new VelvoLix.FrmReg())
            {
                form.Show();
                Application.DoEvents();
                Field<TextBox>(form, "txtRegCode").Text = VelvoLix.Codec.Encode(VelvoLix.Codec.EncryptMD5("another machine")).Substring(0, 24);
                Field<ToolStripButton>(form, "btnRegister").PerformClick();
                Assert.Equal(new[] { "MessageBoxForm: ºÁÑ×: ×¢²áÂë´íÎó." }, dialogs.Seen);   // "wrong registration code"
                Assert.Equal("", Database.GetScalar("select validateCode from antiquesms where collnum = 1"));
            }
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }

    // A database made from the shipped schema (copied beside the tests) in a temp directory, opened as the program opens
    // its own: through the Jet connection string.
    internal sealed class TestDatabase : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "lp-db-" + Guid.NewGuid().ToString("N"));
        public readonly string FileName;

        public TestDatabase()
        {
            Directory.CreateDirectory(this.directory);
            this.FileName = Path.Combine(this.directory, "yntStaticcsv.xml");
            File.Create(this.FileName).Dispose();
            Database.connection.Close();
            Database.connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + this.FileName;
            Database.ExecuteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
        }

        public void Dispose()
        {
            Database.connection.Close();
            Directory.Delete(this.directory, true);
        }
    }
}
