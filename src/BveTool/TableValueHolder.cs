/*
 * Splits a table of string rows into one series per value column: series i holds (speed from cell
 * 0, value from cell i + 1) for every row where both cells parse. RefleshBuffer rebuilds the
 * series and maxIndex, which the indexer uses as its bound. GetSpeedArray and GetValueArray copy
 * one series out as parallel arrays. A column with no usable rows still gets a slot, filled with a
 * one-point (0, 0) placeholder, so series numbers stay aligned with column positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BveTool.ParamLists;

namespace BveTool
{
    /// <summary>
    /// テーブル値を値の根拠を明示するためにTableValue構造体にして保持する
    /// </summary>
    class TableValueHolder
    {
        private List<List<TableValue>> buffer;
        private int maxRow;
        private int maxColumn;
        /// <summary>
        /// Number of series in buffer and the bound the indexer checks; 0 after null input or when
        /// no row has a second cell.
        /// </summary>
        private int maxIndex;
        private List<TableValue> nullRow;

        public TableValueHolder(List<List<string>> stringList) 
        {
            // Created once per holder and added by reference, so every empty series in buffer is
            // this same list, and a change to one shows in all.
            nullRow = new List<TableValue>();
            nullRow.Add(new TableValue(0, 0));

            RefleshBuffer(stringList);
        }

        /// <summary>
        /// stringListを元にbufferを初期化する
        /// </summary>
        /// <param name="stringList">参照する文字列</param>
        /// <returns>初期化にしたならばtrue</returns>
        public bool RefleshBuffer(List<List<string>> stringList) 
        {
            // Null input clears buffer, and maxIndex 0 makes the indexer return the default row.
            if (stringList == null) 
            {
                buffer = null;
                maxRow = 0;
                maxColumn = 0;
                maxIndex = 0;

                return false;
            }

            buffer = new List<List<TableValue>>();

            // The column count is that of the widest row of this table.
            maxColumn = 0;
            foreach (var row in stringList) 
            {
                if (maxColumn < row.Count) maxColumn = row.Count;
            }

            // Column 0 holds the speed, so there are maxColumn - 1 series. Example: rows
            // ["0","1","2"] and ["10","3"] give maxColumn 3 and two series, series 0 =
            // (0,1),(10,3) and series 1 = (0,2), since the second row has no third cell.
            for (int i = 0; i < maxColumn - 1; i++) 
            {
                List<TableValue> tmpBuffer = new List<TableValue>();

                foreach (List<string> line in stringList) 
                {
                    double speed, value;

                    // Rows whose first cell is "#", that have no cell for this series, or whose speed
                    // or value does not parse, are skipped.
                    if (i + 1 < line.Count && line[0] != "#" && double.TryParse(line[0], out speed)
                        && double.TryParse(line[i + 1], out value)) 
                    {
                        tmpBuffer.Add(new TableValue(speed, value));
                    }
                }

                if (tmpBuffer.Count == 0) buffer.Add(nullRow);
                else buffer.Add(tmpBuffer);
            }

            maxIndex = buffer.Count;

            return true;
        }
        
        /// <summary>
        /// indexの速度配列を返す
        /// </summary>
        /// <param name="index">取得する列インデックス番号</param>
        /// <returns>速度値の配列</returns>
        public double[] GetSpeedArray(int index) 
        {
            // Needs a non-null buffer, so it must not follow a null reload; an index outside the
            // series gives null.
            if (index < 0 || index >= buffer.Count) return null;

            // For a placeholder series this yields a one-element array holding 0.
            double[] buf = new double[buffer[index].Count];

            for (int i = 0; i < buffer[index].Count; i++) 
            {
                buf[i] = buffer[index][i].Speed;
            }
            

            return buf;
        }

        /// <summary>
        /// indexの値配列を返す
        /// </summary>
        /// <param name="index">取得する列インデックス番号</param>
        /// <returns>値の配列</returns>
        public double[] GetValueArray(int index) 
        {
            if (index < 0 || index >= buffer.Count) return null;

            double[] buf = new double[buffer[index].Count];

            for (int i = 0; i < buffer[index].Count; i++) 
            {
                buf[i] = buffer[index][i].Value;
            }


            return buf;
        }

        /// <summary>
        /// 与えられたTableValueのリストがNullRowと等しいかどうかを調べる
        /// </summary>
        /// <param name="tv">調べるTableValueのリスト(return true OR false)</param>
        /// <returns></returns>
        public static bool NullRow(List<TableValue> tv) 
        {
            // Returns true only for a list of at least two entries whose first entry is not (0,
            // 0): nullRow itself (one entry) gives false, [(0,5),(10,6)] gives true and
            // [(0,0),(10,6)] gives false.
            if (tv == null) return false;
            else if (tv.Count < 2) return false;
            else if (tv[0].Speed == 0 && tv[0].Value == 0) return false;
            else return true;
        }

        public List<TableValue> this[int index] 
        {
            get
            {
                // maxIndex is tested first, so after null input (maxIndex 0) the test stops before
                // touching the null buffer. The fallback is a new one-point (0, 0) list on each
                // call, separate from nullRow.
                if (0 <= index && index < maxIndex && buffer.Count != 0)
                    return buffer[index];

                else return new List<TableValue>{new TableValue(0, 0)};
            }
        }

        /// <summary>
        /// Returns the internal list itself, so a caller that changes it changes this holder; it is
        /// null after null input.
        /// </summary>
        public List<List<TableValue>> Buffer 
        {
            get 
            {
                return buffer;
            }
        }

        public int MaxIndex 
        {
            get { return maxIndex; }
        }
    }
}
