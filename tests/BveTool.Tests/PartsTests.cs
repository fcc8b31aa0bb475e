/*
 * Exercises the curve, table, unit and graph parts without the screen. The tests check that a
 * curve keeps the unit conversion given at construction across refits, that holders turn rows of
 * strings into number arrays, that force units convert to newtons, and that point sets drawn on a
 * bitmap keep their own pens.
 */
using System.Collections.Generic;
using System.Drawing;
using MyGraphics;
using MyMath;
using Xunit;

namespace BveTool.Tests
{
    /// <summary>
    /// 画面を通さずに部品を直接動かす
    /// </summary>
    public class PartsTests
    {
        /// <summary>
        /// Copies each string array into its own list, giving the rows-of-cells shape the holders
        /// take.
        /// </summary>
        static List<List<string>> Rows(params string[][] rows)
        {
            var list = new List<List<string>>();
            foreach (var row in rows) list.Add(new List<string>(row));
            return list;
        }

        [Fact]
        public void SingleCurveDataKeepsItsUnitConversionOnEveryRefit()
        {
            var x = new List<double> { 0, 1, 2 };
            var y = new List<double> { 1, 2, 3 };
            var param = new SingleCurveParam { Approx = CurveType.LinearInterpolation };

            // Linear interpolation between (0, 1) and (1, 2) at 0.5 gives 1.5.
            Assert.Equal(1.5, new SingleCurveData(param, x, y).Func(0.5), 9);
            var converted = new SingleCurveData(param, x, y, v => v * 1000);
            converted.RefleshFunc();
            Assert.Equal(1500, converted.Func(0.5), 6);
            // The conversion passed here maps everything to 0, yet 1.5 × 1000 = 1500 is still
            // expected, so the constructor's conversion must win.
            converted.RefleshFunc(v => 0);
            Assert.Equal(1500, converted.Func(0.5), 6);
        }

        [Fact]
        public void HoldersGiveTheirValues()
        {
            double[] x, y;
            // The first column becomes x and the second becomes y, row by row.
            Assert.True(new GraphcelDataHolder(Rows(new[] { "1", "2" }, new[] { "3", "4" })).GetArray(out x, out y));
            Assert.Equal(new double[] { 1, 3 }, x);
            Assert.Equal(new double[] { 2, 4 }, y);

            // 短い行はその列を持たないだけで、狭い表で読み直せば列も減る
            var table = new TableValueHolder(Rows(new[] { "0", "1", "2" }, new[] { "10", "3" }));
            // Index 0 is the cell after the leading one in each row, giving 1 and 3.
            Assert.Equal(new double[] { 1, 3 }, table.GetValueArray(0));
            Assert.Equal(new double[] { 2 }, table.GetValueArray(1));
            Assert.True(table.RefleshBuffer(Rows(new[] { "0", "5" })));
            // The two-cell row leaves a highest index of 1.
            Assert.Equal(1, table.MaxIndex);
        }

        [Fact]
        public void ForceUnitsConvertToNewtons()
        {
            Settings.SetForceUnit();
            Settings.ForceUnitSetting = Settings.ForceUnit.KilogramForce;
            // One kilogram-force is 9.80665 N.
            Assert.Equal(9.80665, Settings.UnitConvert(1), 9);
            Settings.ForceUnitSetting = Settings.ForceUnit.TonForcePerMotor;
            // 39226.6 N is four times 9806.65 N, one tonne-force.
            Assert.Equal(39226.6, Settings.UnitConvert(1), 6);
        }

        [Fact]
        public void EachPointSetIsPaintedInItsOwnColour()
        {
            // 100x100の画像に横0～160、縦0～1000
            var bitmap = new Bitmap(100, 100);
            var graph = new DrawGraph(bitmap);
            // x 16 of 160 maps to pixel 10 and y 500 of 1000 to pixel 50, and x 80 maps to pixel
            // 50.
            graph.AddPoints(Pens.Red, new double[] { 16 }, new double[] { 500 });
            graph.AddPoints(Pens.Blue, new double[] { 80 }, new double[] { 500 });
            graph.Draw();

            Assert.True(TempFolder.Near(bitmap, 10, 50, Color.Red));
            Assert.True(TempFolder.Near(bitmap, 50, 50, Color.Blue));
        }
    }
}
