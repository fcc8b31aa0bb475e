/*
 * Builds curve functions as closures. Create fits a point set with a chosen CurveType, Compose
 * chains two functions, and Compare merges several curves into one notch curve by taking minima or
 * maxima in order.
 */
using System;
using System.Collections.Generic;
using BveTool;

namespace MyMath
{
    /// <summary>
    /// 曲線の関数を作成・合成します。
    /// </summary>
    static class FuncManager
    {
        /// <summary>
        /// 点群から、指定の種類で回帰または補間した関数を作成します。
        /// </summary>
        /// <param name="x">xの配列</param>
        /// <param name="y">yの配列</param>
        /// <param name="type">近似・補間の種類</param>
        public static Func<double, double> Create(double[] x, double[] y, CurveType type)
        {
            // The InterpolationSet is built once here and captured, and each call of the returned
            // function evaluates it with the same type.
            var set = new InterpolationSet(x, y);
            return value => set.Value(value, type);
        }

        /// <summary>
        /// fの出力をgに渡す合成関数 x → g(f(x)) を返します。
        /// </summary>
        public static Func<double, double> Compose(Func<double, double> f, Func<double, double> g)
        {
            return x => g(f(x));
        }

        /// <summary>
        /// 複数の曲線を一つのノッチの関数にまとめます。
        /// 最初の曲線から順に、各曲線のフラグがtrueなら次の曲線と小さいほうを、falseなら大きいほうを残します。
        /// 曲線がなければ零関数を返します。
        /// </summary>
        /// <param name="funcs">曲線の関数</param>
        /// <param name="crossLower">各曲線と次の曲線の交わり方</param>
        public static Func<double, double> Compare(List<Func<double, double>> funcs, List<bool> crossLower)
        {
            if (funcs.Count == 0) return x => 0;

            return x =>
            {
                var result = funcs[0](x);
                // Flag crossLower[i] decides between the running result and curve i+1, so
                // crossLower needs at least funcs.Count - 1 entries and the last curve's flag is
                // never read. For example, with a = x, b = 10 - x, c = 3 and flags true, false, at
                // x = 4: min(4, 6) = 4, then max(4, 3) = 4.
                for (var i = 0; i < funcs.Count - 1; i++)
                {
                    var next = funcs[i + 1](x);
                    if (crossLower[i] ? next < result : next > result) result = next;
                }
                return result;
            };
        }
    }
}
