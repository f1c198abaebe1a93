using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LabelPrinting.Tests
{
    // Forms of the licence and report jobs, shown for real (under Xvfb).
    public class ReportAndRegistrationFormTests
    {
        [Fact]
        public void PrintPreviewListsTheHistoryRecords()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Order");
            table.Columns.Add("Qty");
            table.Rows.Add("A-1", "3");
            table.Rows.Add("B-2", "5");
            using (quavotra.Repprt.Report3 report = new quavotra.Repprt.Report3("\\none.grf", table))
            {
                report.Show();
                Application.DoEvents();
                DataGridView grid = Descendants(report).OfType<DataGridView>().Single();
                Assert.Equal(2, grid.Rows.Count);
                Assert.Equal("B-2", grid.Rows[1].Cells["Order"].Value);
                Assert.Equal("5", grid.Rows[1].Cells["Qty"].Value);
            }
        }

        [Fact]
        public void RegistrationFormShowsThisMachinesNumber()
        {
            using (VelvoLix.FrmReg form = new VelvoLix.FrmReg())
            {
                form.Show();
                Application.DoEvents();
                // txtMachineNo, read-only once loaded
                Assert.Contains(Descendants(form).OfType<TextBox>(), t => t.ReadOnly && t.Text == VelvoLix.Codec.getMNum());
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandchild in Descendants(child))
                {
                    yield return grandchild;
                }
            }
        }
    }
}
