namespace BveTool.ParamLists
{
    /// <summary>
    /// 車両パラメータの一行分 (VehicleParamsHolderが保持するだけで、メンバはまだ使われていない)
    /// </summary>
    class Params
    {
    }
}
