/*
 * Names the fitting kinds that FuncManager.Create hands to InterpolationSet: a constant, three
 * regressions and three interpolations.
 */
namespace BveTool
{
    /// <summary>
    /// 散布データから曲線を作る近似・補間の種類
    /// </summary>
    public enum CurveType
    {
        Constant,
        LinearRegression,
        QuadraticRegression,
        FractionalRegression,
        LinearInterpolation,
        SplineInterpolation,
        AkimaInterpolation
    }
}
