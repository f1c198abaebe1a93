using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LabelPrinting.Tests
{
    // The licence job's form, shown for real (under Xvfb).
    public class ReportAndRegistrationFormTests
    {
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
