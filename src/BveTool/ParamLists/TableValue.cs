/*
 * Pairs a speed with a table value; CompareTo orders by Speed alone, so sorting puts points in
 * speed order, and ToPointF narrows both to float for drawing.
 */
using System;
using System.Drawing;

namespace BveTool.ParamLists 
{
    internal struct TableValue : IComparable 
    {
        public double Speed;
        public double Value;

        public TableValue(double s, double v) 
        {
            Speed = s;
            Value = v;
        }

        /// <summary>
        /// SpeedとValueをPointFに入れて返す
        /// </summary>
        /// <returns>SpeedとValueの入ったPointF型</returns>
        public PointF ToPointF()
        {
            return new PointF((float)Speed, (float)Value);
        }

        public int CompareTo(object obj) 
        {
            // obj must be a boxed TableValue; any other type throws on the unboxing cast.
            return Speed.CompareTo(((TableValue)obj).Speed);
        }
    }
}
