/*
 * Drives NotchCurveMakerMain without a form. The tests cover set indexes, import of speed-current
 * and current-force CSV files, label and fit edits, removal, export and drawing. Each test
 * instance writes two speed-current curves to its own temporary folder, and Dispose removes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MyGraphics;
using Xunit;

namespace BveTool.Tests
{
    /// <summary>
    /// 曲線セットエディタが使う順にNotchCurveMakerMainを動かす
    /// </summary>
    public class CurveSetEditorTests : IDisposable
    {
        readonly TempFolder folder = new TempFolder();
        readonly string low, high;

        public CurveSetEditorTests()
        {
            // 1000/(10+v)と2000/(10+v)の点 (分数回帰でそのまま戻る)
            low = folder.Write("low.csv", "0,100", "10,50", "20,33.3333333", "40,20", "90,10");
            // Uses the same speeds with doubled currents, so at every speed the second notch is
            // twice the first.
            high = folder.Write("high.csv", "0,200", "10,100", "20,66.6666667", "40,40", "90,20");
        }

        public void Dispose()
        {
            folder.Dispose();
        }

        /// <summary>
        /// Every file must import successfully, so a failed import fails the calling test here.
        /// </summary>
        static NotchCurveMakerMain Maker(State state, Passenger passenger, Type type, params string[] files)
        {
            var maker = new NotchCurveMakerMain(new CurveSetType { State = state, Passenger = passenger, Type = type });
            foreach (var file in files) Assert.True(maker.CsvImport(file));
            return maker;
        }

        string[] Export(NotchCurveMakerMain maker)
        {
            // Each export overwrites out.csv in the test's folder.
            var path = Path.Combine(folder.Folder, "out.csv");
            maker.ExportCsv(path);
            return File.ReadAllLines(path);
        }

        [Fact]
        public void EveryCurveSetHasItsOwnSlot()
        {
            var indexes = new List<int>();
            foreach (State state in Enum.GetValues(typeof(State)))
                foreach (Passenger passenger in Enum.GetValues(typeof(Passenger)))
                    foreach (Type type in Enum.GetValues(typeof(Type)))
                        indexes.Add(new CurveSetType { State = state, Passenger = passenger, Type = type }.Index);
            Assert.Equal(Enumerable.Range(0, 12), indexes.OrderBy(i => i));
        }

        [Fact]
        public void SpeedCurrentSetExportsTruncatedTable()
        {
            var maker = Maker(State.Power, Passenger.Loaded, Type.SpeedCurrent, low, high);
            Assert.True(maker.CreateOutputPath());

            var lines = Export(maker);
            // Expects three header lines and one row per km/h from 0 to 160, with truncated
            // values. At 5 km/h, 1000/15 = 66.7 gives 66 and 2000/15 = 133.3 gives 133; at 160
            // km/h, 1000/170 = 5.9 gives 5 and 2000/170 = 11.8 gives 11.
            Assert.Equal(3 + 161, lines.Length);
            Assert.Equal("BveTs Vehicle Performance Table 2.00,", lines[0]);
            Assert.Equal("#,0,1,", lines[1]);
            Assert.Equal("#,low,high,", lines[2]);
            Assert.Equal("5,66,133,", lines[3 + 5]);
            Assert.Equal("160,5,11,", lines[3 + 160]);
        }

        [Fact]
        public void EditedLabelAndFitKindReachTheExport()
        {
            var maker = Maker(State.Power, Passenger.Empty, Type.SpeedCurrent, low, high);
            maker.NotchIndex = 0;
            maker.SetLabelText("N1");
            maker.SetApproxType(CurveType.Constant);

            Assert.Equal(CurveType.Constant, maker.CurrentData.Param.Approx);
            var lines = Export(maker);
            // The new label replaces the file name in the label row.
            Assert.Equal("#,N1,high,", lines[2]);
            // 平均 (100+50+33.3+20+10)/5 = 42.7
            Assert.Equal("5,42,133,", lines[3 + 5]);
            // The constant fit gives the same 42 at every speed, while the second notch keeps its
            // fractional curve.
            Assert.Equal("160,42,11,", lines[3 + 160]);
        }

        [Fact]
        public void CurrentForceSetConvertsBy1000AndIsNotExported()
        {
            var maker = Maker(State.Power, Passenger.Empty, Type.CurrentForce, folder.Write("force.csv", "100,10", "200,20", "300,30"));

            Assert.Equal(CurveType.QuadraticRegression, maker.CurrentData.Param.Approx);
            // Current-force values are multiplied by 1000: the quadratic fit through (100, 10),
            // (200, 20), (300, 30) gives 15 at 150, read as 15000, and the constant fit gives the
            // mean 20, read as 20000.
            Assert.Equal(15000, maker.CurrentData.Func(150), 3);
            maker.SetApproxType(CurveType.Constant);
            Assert.Equal(20000, maker.CurrentData.Func(150), 3);
            Assert.False(maker.CreateOutputPath());
        }

        [Fact]
        public void BrakeSetInterpolatesLinearly()
        {
            var brake = Maker(State.Brake, Passenger.Loaded, Type.SpeedCurrent, low);
            Assert.Equal(CurveType.LinearInterpolation, brake.CurrentData.Param.Approx);
            // Linear interpolation between (0, 100) and (10, 50) gives 75 at 5 km/h.
            Assert.Equal(75, brake.CurrentData.Func(5), 6);
        }

        [Fact]
        public void FileWithoutPointsAddsAZeroNotch()
        {
            var maker = Maker(State.Power, Passenger.Empty, Type.SpeedCurrent, folder.Write("empty.csv", "#,speed,current"));

            // A file holding only a comment line still adds a notch, labelled by the file name
            // without extension, whose value is 0 at every speed.
            Assert.Equal("empty", maker.CurrentData.Param.Label);
            Assert.True(maker.CreateOutputPath());
            var lines = Export(maker);
            Assert.Equal(3 + 161, lines.Length);
            Assert.All(lines.Skip(3), line => Assert.EndsWith(",0,", line));
        }

        [Fact]
        public void RemoveThenAddSelectsTheNewCurve()
        {
            var maker = Maker(State.Brake, Passenger.Empty, Type.SpeedCurrent, low, high, low);
            // 末尾の選択中の曲線を消すと、一つ前の曲線が選ばれる
            maker.RemoveNotchCurve(maker.NotchIndex);
            Assert.Equal(1, maker.NotchIndex);
            Assert.Equal("high", maker.CurrentData.Param.Label);
            maker.NotchIndex = 0;
            // Importing while notch 0 is selected appends the new curve at the end and selects it,
            // at index 2.
            maker.CsvImport(folder.Write("third.csv", "0,1", "100,2"));

            Assert.Equal(2, maker.NotchIndex);
            Assert.Equal("third", maker.CurrentData.Param.Label);
        }

        [Fact]
        public void GraphManagerDrawsTheSelectedNotchInItsColour()
        {
            var bitmap = new Bitmap(800, 500);
            var redraws = 0;
            var maker = Maker(State.Power, Passenger.Empty, Type.SpeedCurrent);
            maker.CreateGraphManager(bitmap, (s, e) => redraws++);
            maker.CsvImport(low);
            maker.CsvImport(high);
            maker.NotchIndex = 1;
            maker.DrawGraph();

            // 速度-電流は横0～160、縦0～800: 5km/hで66.7A (y=458)と133.3A (y=417)
            Assert.True(TempFolder.Near(bitmap, 25, 417, BveColor.Default[1]));
            Assert.True(TempFolder.Near(bitmap, 25, 458, Color.FromArgb(127, 0, 0)));
            // The invalidate callback is expected twice after two imports and one DrawGraph.
            Assert.Equal(2, redraws);
        }
    }
}
