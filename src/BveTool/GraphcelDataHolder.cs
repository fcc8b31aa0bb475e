/*
 * Turns a table of string rows into (x, y) points. Only rows whose first two cells both parse as
 * doubles are kept. The constructor fills three lists in step, so Buffer, X and Y share one index
 * per point. Buffer stores each pair as a PointF, while X and Y keep the full double values.
 * GetArray reads back from Buffer, so its numbers carry float precision. With null input the point
 * list stays null, and GetArray returns false with both outputs null.
 */
using BveTool.ParamLists;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BveTool
{
    class GraphcelDataHolder
    {
        private List<PointF> buffer;
        private List<double> x;
        private List<double> y;
        private int maxRow;
        private int maxColumn;
        private int maxIndex;
        private List<TableValue> nullRow;

        public List<double> X
        {
            get
            {
                return this.x;
            }
        }

        public List<double> Y
        {
            get
            {
                return this.y;
            }
        }

        public List<PointF> Buffer
        {
            get
            {
                return this.buffer;
            }
            set
            {
                // Setting replaces only the point list; X and Y keep the lists built by the
                // constructor, and GetArray reads the new list.
                this.buffer = value;
            }
        }
    
        public GraphcelDataHolder(List<List<string>> stringList) 
        {
            if(stringList == null)
            {
                this.buffer = null;
                this.maxRow = 0;
                this.maxColumn = 0;
                return;
            }

            this.buffer = new List<PointF>();
            this.x = new List<double>();
            this.y = new List<double>();

            for(int i = 0; i < stringList.Count; i++)
            {
                try
                {
                    double x, y;
                    // A row with fewer than two cells throws on the index, and the empty catch
                    // skips it, as does a row whose cells do not parse; for example ["10", "2.5"]
                    // adds (10, 2.5) and ["#", "x"] adds nothing.
                    if(double.TryParse(stringList[i][0], out x) && double.TryParse(stringList[i][1], out y))
                    {
                        this.buffer.Add(new PointF((float)x, (float)y));
                        this.x.Add(x);
                        this.y.Add(y);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 格納されている配列をdoubleで出力する
        /// </summary>
        /// <param name="x">[Out] xの配列</param>
        /// <param name="y">[Out] yの配列</param>
        /// <returns></returns>
        public bool GetArray(out double[] x, out double[] y)
        {
            if (this.buffer == null)
            {
                x = null;
                y = null;
                return false;
            }

            //用意する配列の大きさを指定
            x = new double[this.buffer.Count];
            y = new double[this.buffer.Count];

            //配列を順番にチェックして
            for (int i = 0; i < this.buffer.Count; i++)
            {
                //入れていく
                x[i] = this.buffer[i].X;
                // Values come from float PointF fields, so 0.1 comes back as the float nearest 0.1
                // widened to double, not the double 0.1 held in X.
                y[i] = this.buffer[i].Y;
            }

            return true;
        }
    }
}
