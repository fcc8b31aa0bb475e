/*
 * Checks FuncManager's merging, composition and several fit kinds on small data with exact
 * answers.
 */
using System;
using System.Collections.Generic;
using MyMath;
using Xunit;

namespace BveTool.Tests
{
    public class FuncManagerTests
    {
        [Fact]
        public void CompareMergesCurvesByEachCurvesFlag()
        {
            Func<double, double> a = x => x, b = x => 10 - x, c = x => 3;

            // フラグがtrueなら小さいほう、falseなら大きいほうを残す: max(min(a, b), c)
            var merged = FuncManager.Compare(new List<Func<double, double>> { a, b, c }, new List<bool> { true, false, true });
            // At x = 1: min(1, 9) = 1, then max(1, 3) = 3. At x = 9: min(9, 1) = 1, then max(1, 3)
            // = 3.
            Assert.Equal(3, merged(1));
            Assert.Equal(4, merged(4));
            Assert.Equal(3, merged(9));

            Assert.Equal(0, FuncManager.Compare(new List<Func<double, double>>(), new List<bool>())(5));
            // Compose applies the first function and then the second: (3 + 1) × 2 = 8.
            Assert.Equal(8, FuncManager.Compose(x => x + 1, x => 2 * x)(3));
        }

        [Fact]
        public void CreateFitsTheKindItNames()
        {
            var x = new double[] { 0, 1, 2, 3, 4 };
            var y = new double[] { 1, 0.5, 1 / 3.0, 0.25, 0.2 };

            // The points lie on 1/(1 + x), so the fractional fit at 10 gives 1/11, linear
            // interpolation at 1.5 gives (0.5 + 1/3)/2, and the constant is the mean.
            Assert.Equal(1 / 11.0, FuncManager.Create(x, y, CurveType.FractionalRegression)(10), 9);
            Assert.Equal(0.4166666667, FuncManager.Create(x, y, CurveType.LinearInterpolation)(1.5), 9);
            Assert.Equal(y[0] + y[1] + y[2] + y[3] + y[4], 5 * FuncManager.Create(x, y, CurveType.Constant)(7), 9);
            // スプラインは5点未満では作られず、0を返す
            Assert.Equal(0, FuncManager.Create(new double[] { 0, 1 }, new double[] { 2, 3 }, CurveType.SplineInterpolation)(0.5));
            // 点がなければ点(0, 0)から作られる
            Assert.Equal(0, FuncManager.Create(null, null, CurveType.Constant)(7));
        }
    }
}
