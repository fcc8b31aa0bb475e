/*
 * Runs NewNotchCurveMakerMain through the main form's sequence: table import, curve calculation,
 * axis changes, drawing, acceleration view and both exports. The BackgroundWorker is never
 * started; CalcCurvePoints and Export are called directly on the test thread. Expected pixels are
 * worked out for the 800 × 500 bitmap with x from 0 to 160 km/h and, after LoadAndScale, y from 0
 * to 100000 N.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using MyGraphics;
using Xunit;

namespace BveTool.Tests
{
    /// <summary>
    /// メインフォームが使う順にNewNotchCurveMakerMainを動かす
    /// </summary>
    public class NotchDataMakerTests
    {
        readonly Bitmap bitmap = new Bitmap(800, 500);
        readonly NewNotchCurveMakerMain maker;
        readonly BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };

        public NotchDataMakerTests()
        {
            // Passes an empty callback, since the tests read the bitmap directly.
            maker = new NewNotchCurveMakerMain(bitmap, (s, e) => { });
        }

        /// <summary>
        /// ノッチ0は水平と右下がりの小さいほう、ノッチ2は大きいほう、ノッチ1は列なし、
        /// notchindexが数でない最後の列は無視される表
        /// </summary>
        static string WriteTable(TempFolder folder)
        {
            // The flat curve is 40 kN at every speed; the slope curve falls as 100 − v kN, passing
            // through (35, 65).
            folder.Write("flat.csv", "0,40", "100,40");
            folder.Write("slope.csv", "0,100", "35,65", "100,0");
            // Columns sharing a notchindex form one notch: "less" keeps the smaller of notch 0's
            // columns and "greater" the larger of notch 2's. Units convert from kN to N, and
            // output runs from 50 to 110 km/h in steps of 10, clamped to 0–45000.
            return folder.Write("params.csv",
                "Notch Data Maker Parameter Table 1.00",
                "unitconversion,kN",
                "outputspeedmin,50",
                "outputspeedmax,110",
                "outputspeedinterval,10",
                "outputvaluemin,0",
                "outputvaluemax,45000",
                "notchindex,0,0,2,2,x",
                "notchlabel,P1,,P3,,",
                "interpolationmethod,LinearRegression,LinearRegression,LinearRegression,LinearRegression,Constant",
                "curvedatafilename,flat.csv,slope.csv,flat.csv,slope.csv,flat.csv",
                "curvecrossing,less,,greater,,");
        }

        /// <summary>
        /// 表を読み込み、曲線を計算し、縦軸を0～100000にする (読み込み完了後のフォームと同じ状態)
        /// </summary>
        void LoadAndScale(TempFolder folder)
        {
            maker.CsvParamsImport(WriteTable(folder));
            maker.CalcCurvePoints(worker);
            // With y from 0 to 100000 on 500 pixels, a value sits at pixel y = 500 − value/200.
            maker.ChangeYAxisScale(100000, 10000);
        }

        [Fact]
        public void TableLoadsNotchesAndUnitConversion()
        {
            using (var folder = new TempFolder())
            {
                Assert.True(maker.CsvParamsImport(WriteTable(folder)));
                // Notch 1 has no columns but still appears, without a label.
                Assert.Equal(new[] { "0 - P1", "1", "2 - P3" }, maker.NotchIndexLabel);
                Assert.Equal("[kN] -> [N]", maker.StatusLabel);
                // This is the largest point, 100 kN on the slope, after conversion to N.
                Assert.Equal(100000, maker.MaxPointY, 6);
            }
        }

        [Fact]
        public void TableIsReadInTheEncodingItNames()
        {
            using (var folder = new TempFolder())
            {
                folder.Write("flat.csv", "0,40", "100,40");
                var path = folder.Write("params.csv",
                    "Notch Data Maker Parameter Table 1.00:UTF-8",
                    "notchindex,0",
                    "notchlabel,弱め",
                    "curvedatafilename,flat.csv");
                // The ":UTF-8" suffix on the header line selects the encoding, so the Japanese
                // label is read intact.
                Assert.True(maker.CsvParamsImport(path));
                Assert.Equal(new[] { "0 - 弱め" }, maker.NotchIndexLabel);
            }
        }

        [Fact]
        public void TableWithoutValidNotchIndexIsRefused()
        {
            using (var folder = new TempFolder())
            {
                folder.Write("flat.csv", "0,40", "100,40");
                var path = folder.Write("params.csv",
                    "Notch Data Maker Parameter Table 1.00",
                    "notchindex,-1,x",
                    "curvedatafilename,flat.csv,flat.csv");
                // Neither -1 nor x is a usable index, so the import returns false.
                Assert.False(maker.CsvParamsImport(path));
            }
        }

        [Fact]
        public void ExportWritesMergedConvertedClampedTable()
        {
            using (var folder = new TempFolder())
            {
                maker.CsvParamsImport(WriteTable(folder));
                var output = Path.Combine(folder.Folder, "out.csv");
                maker.Export(output, worker);

                var lines = File.ReadAllLines(output);
                // A leading byte order mark, if one is written, is trimmed before comparing.
                Assert.Equal("BveTs Vehicle Performance Table 1.00", lines[0].TrimStart('\uFEFF'));
                Assert.Equal("#,0,1,2", lines[1]);
                Assert.Equal("#,P1,,P3", lines[2]);
                var rows = lines.Skip(3).Select(l => l.Split(',').Select(double.Parse).ToArray()).ToArray();
                // At 50 km/h the slope is 50 kN, so notch 0 keeps min(40, 50) → 40000 and notch
                // 2's 50000 is clamped to 45000. From 60 km/h the slope is 40 or less, so notch 2
                // stays at 40000 and notch 0 follows the slope, clamped to 0 at 110. Notch 1 is 0
                // throughout.
                var expected = new[]
                {
                    new double[] { 50, 40000, 0, 45000 },
                    new double[] { 60, 40000, 0, 40000 },
                    new double[] { 70, 30000, 0, 40000 },
                    new double[] { 80, 20000, 0, 40000 },
                    new double[] { 90, 10000, 0, 40000 },
                    new double[] { 100, 0, 0, 40000 },
                    new double[] { 110, 0, 0, 40000 },
                };
                Assert.Equal(expected.Length, rows.Length);
                for (var i = 0; i < rows.Length; i++)
                    for (var j = 0; j < 4; j++)
                        Assert.Equal(expected[i][j], rows[i][j], 6);
            }
        }

        [Fact]
        public void CurrentZeroTableTakesTheZeroOfTheForceCurrentFit()
        {
            using (var folder = new TempFolder())
            {
                folder.Write("current.csv", "0,300", "100,200");
                // 力 = 0.001 I^2 - 10 は I = 100 で0
                folder.Write("force.csv", "50,-7.5", "100,0", "200,30", "300,80");
                // Only notch 0 names a force-current file; the second column is empty.
                var path = folder.Write("params.csv",
                    "Notch Data Maker Parameter Table 1.00",
                    "notchindex,0,1",
                    "notchlabel,P1,P2",
                    "curvedatafilename,current.csv,current.csv",
                    "forcecurrentfilename,force.csv,");
                maker.CsvParamsImport(path);
                var output = Path.Combine(folder.Folder, "zero.csv");
                maker.ExportCurrentZero(output);

                var lines = File.ReadAllLines(output);
                Assert.Equal("#,0,1", lines[1]);
                Assert.Equal("#,P1,P2", lines[2]);
                var zeros = lines[3].Split(',').Select(double.Parse).ToArray();
                // Row 3 starts with 0, followed by one zero-current value per notch.
                Assert.Equal(0, zeros[0]);
                Assert.Equal(100, zeros[1], 3);
                // 力-電流の曲線がなければ1
                Assert.Equal(1, zeros[2]);
            }
        }

        [Fact]
        public void DrawChartHighlightsTheSelectedNotchWithItsPoints()
        {
            using (var folder = new TempFolder())
            {
                LoadAndScale(folder);
                maker.DrawChart(2);

                // 75km/hでノッチ2は40000N (y=300)、ノッチ0は25000N (y=375)を半分の明るさで
                Assert.True(TempFolder.Near(bitmap, 375, 300, BveColor.Default[2]));
                // x = 75/160 × 800 = 375, and y = 500 − value/200 puts 40000 at 300 and 25000 at
                // 375; the unselected notch is drawn dimmed rather than in its own colour.
                Assert.True(TempFolder.Near(bitmap, 375, 375, Color.FromArgb(128, 0, 0)));
                Assert.False(TempFolder.Near(bitmap, 375, 375, BveColor.Default[0]));
                // 測定点(35km/h, 65000N)
                Assert.True(TempFolder.Near(bitmap, 175, 175, Color.White));
            }
        }

        [Fact]
        public void AccelerationViewScalesCurvesAndPointsUntilReleased()
        {
            using (var folder = new TempFolder())
            {
                LoadAndScale(folder);

                maker.SetAccelerationMode(0.5);
                maker.DrawChart(2);
                // A rate of 0.5 halves values: notch 2 becomes 20000 N at y = 400, and the point
                // becomes 32500 N at y = 337.
                Assert.True(TempFolder.Near(bitmap, 375, 400, BveColor.Default[2]));
                Assert.False(TempFolder.Near(bitmap, 375, 300, BveColor.Default[2]));
                Assert.True(TempFolder.Near(bitmap, 175, 337, Color.White));

                maker.ReleaseAccelerationMode();
                maker.DrawChart(2);
                // Releasing the mode restores the unscaled curves and points.
                Assert.True(TempFolder.Near(bitmap, 375, 300, BveColor.Default[2]));
                Assert.True(TempFolder.Near(bitmap, 175, 175, Color.White));
            }
        }

        [Fact]
        public void PositionTextReadsValuesUnderThePixel()
        {
            // 800x500の画像に横0～160、縦0～1000
            Assert.Equal("80.00, 800.00", maker.GetPositionText(400, 100));
            maker.ChangeXAxisScale(320, 20);
            // Doubling the x maximum doubles the x reading, and the y scale is unchanged.
            Assert.Equal("160.00, 800.00", maker.GetPositionText(400, 100));
        }
    }
}
