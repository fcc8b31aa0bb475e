/*
 * Declares private storage for a list of Params together with row and column counts.
 */
using System.Collections.Generic;

using BveTool.ParamLists;

namespace BveTool
{
    class VehicleParamsHolder
    {
        private List<Params> buffer;
        private int maxRow;
        private int maxColumn;
    }
}
