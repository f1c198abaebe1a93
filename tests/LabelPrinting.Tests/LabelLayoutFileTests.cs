using System.IO;
using App.Labels;
using Xunit;

namespace LabelPrinting.Tests
{
    // GenerateLabels reads the label layout (labels per row, rows and columns per label, texts) with LabelConfig.
    public class LabelLayoutFileTests
    {
        [Fact]
        public void LayoutFileGivesTheLabelGrid()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<Labels><Config><RowLabNum>3</RowLabNum><LabRows>4</LabRows><LabColumn>2</LabColumn>"
                + "<GeneralLab>Cut</GeneralLab><LabContent>[长]x[宽]</LabContent><Other>9</Other></Config></Labels>");
            LabelConfig config = new LabelConfig();
            try
            {
                Assert.True(config.LoadFromXml(path));
            }
            finally
            {
                File.Delete(path);
            }
            Assert.Equal(new[] { "3", "4", "2", "Cut", "[长]x[宽]" },
                new[] { config.RowLabNum, config.LabRows, config.LabColumn, config.GeneralLab, config.LabContent });
        }
    }
}
