using System.IO;
using System.Linq;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.PeakStatistics;
using Sellezo.PyroSmart.Utils;
using Xunit;

namespace Sellezo.PyroSmart.Analysis.Tests
{
    public class PeakStatisticsTests
    {
        [Fact]
        public void StatisticsAreAppendedToBothFilesInTheCurrentDirectory()
        {
            // C is followed, past the blank T, by an A like the base before it: C and that A are plus-shift
            // positions, which give homopolymer rows and no single-peak rows, as the TT does.
            string order = "ACTAGTC";
            var well = new TestWell("ACAGTTC", order, new double[] { 50, 52, 1, 49, 51, 97, 50 }, 1).RunToScale();
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The analysis writes its statistics files to the current directory. The finally block
            // restores the directory even if Calculate throws, so other tests keep their own
            // working directory.
            string current = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(folder);
            try
            {
                Directory.SetCurrentDirectory(folder);
                // "run" and 7 come back as the first two fields of every row.
                PeakStatisticsAnalysis.Calculate(new PeakStatisticsInData(well.Theoretical, Quality.NONE, well), new PeakStatisticsParameters("run", 7, 1.0));
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }

            var singlePeakRows = File.ReadAllLines(Path.Combine(folder, "singlePeakStatistics.txt"));
            Assert.StartsWith("run;7;0;AC;", Assert.Single(singlePeakRows));
            var homopolymerRows = File.ReadAllLines(Path.Combine(folder, "homopolymerStatistics.txt"));
            // The third field is the dispensation index: 1 is C, 3 is A, 5 is the TT. The field
            // after it is the homopolymer length, for example 2 for the TT.
            Assert.Equal(new[] { "1", "3", "5" }, homopolymerRows.Select(row => row.Split(';')[2]));
            Assert.StartsWith("run;7;1;1;C;A-AG;", homopolymerRows[0]);
            Assert.StartsWith("run;7;5;2;T;GA-C;", homopolymerRows[2]);
        }
    }
}
