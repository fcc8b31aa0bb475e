/*
 * Turns a parameter CSV into one force curve per notch, draws the curves through DrawGraph and
 * writes them out as performance tables. CsvParamsImport must run first: it reads the global
 * settings, loads each column's curve data and optional force mapping, groups them by notch index,
 * and builds curveFunc and the raw cursor points. CalcCurvePoints then samples every notch curve
 * and passes the sets to the graph, with one trailing highlight slot. DrawChart fills that slot
 * and the cursor points for the chosen notch. The acceleration methods swap scaled copies of both
 * point sets in and out, and Export and ExportCurrentZero write CSV tables.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using MathNet.Numerics;
using MathNet.Numerics.LinearRegression;

using MyMath;
using MyGraphics;
using MyFileIO;

namespace BveTool
{
    /// <summary>
    /// ノッチデータメーカーのメインフォーム機能をまとめたクラス
    /// </summary>
    class NewNotchCurveMakerMain
    {
        //ノッチデータの値を格納するリスト
        List<List<SingleCurveData>> notchData;
        /// <summary>
        /// Parallel to notchData: forceFunc[i][j] is the force mapping read from the same parameter
        /// column as notchData[i][j], because both are appended at the same time, so the two lists
        /// keep the same shape.
        /// </summary>
        List<List<SingleCurveData>> forceFunc;
        /// <summary>
        /// One final function per notch, from speed to converted output value; the graph sampling
        /// and Export both evaluate it.
        /// </summary>
        List<Func<double,double>> curveFunc;

        /// <summary>
        /// Raw data points of every notch, with X as read and Y passed through the force mapping
        /// and the unit conversion; they are kept unscaled so that acceleration mode can be undone.
        /// </summary>
        List<List<double>> originCursorPointsSetX;
        List<List<double>> originCursorPointsSetY;

        /// <summary>
        /// Sampled curve points per notch as produced by CalcCurvePoints, including the trailing
        /// highlight slot.
        /// </summary>
        List<List<double>> curvePointsSetX;
        List<List<double>> curvePointsSetY;

        /// <summary>
        /// The cursor point sets currently in use: normally the same list objects as the origin
        /// sets, or the scaled acceleration sets while that mode is on.
        /// </summary>
        List<List<double>> cursorPointsSetX;
        List<List<double>> cursorPointsSetY;

        List<List<double>> accelerationCurvePointsSetX;
        List<List<double>> accelerationCurvePointsSetY;
        List<List<double>> accelerationCursorPointsSetX;
        List<List<double>> accelerationCursorPointsSetY;

        //グラフを描画するクラスを格納する変数
        DrawGraph dg;

        /// <summary>
        /// Largest raw X and largest converted Y over all data points of the last import; both are
        /// reset to 0 there, so data that is entirely negative leaves them at 0.
        /// </summary>
        double maxPointX;

        public double MaxPointX
        {
            get { return maxPointX; }
        }

        double maxPointY;

        public double MaxPointY
        {
            get { return maxPointY; }
        }

        /// <summary>
        /// Describes the unit conversion chosen by the last import, e.g. "[kN] -&gt; [N]" or
        /// "x0.5", and is empty when the table sets none.
        /// </summary>
        string statusLabel = "";

        public string StatusLabel
        {
            get { return statusLabel; }
        }

        /// <summary>
        /// Encoding name accepted on import, or empty when none was accepted; it selects the output
        /// encoding and is appended to exported header lines.
        /// </summary>
        string encodingString = "";
        string outputHeaderVersion = "1.00";
        double outputSpeedMin,outputSpeedMax,outputSpeedInterval;
        double outputValueMin,outputValueMax;

        public string[] NotchIndexLabel
        {
            get
            {
                List<string> result = new List<string>();
                for (int i = 0; i < notchData.Count; i++)
                {
                    try
                    {
                        // The label comes from the notch's first curve. A notch with no curves
                        // throws on [0] and falls back to the bare index, e.g. "3", while a
                        // labelled notch gives "3 - label".
                        if (notchData[i][0].Param.Label=="") result.Add(i.ToString());
                        else result.Add(i.ToString()+" - "+notchData[i][0].Param.Label);
                    }
                    catch { result.Add(i.ToString()); }
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// X軸スケールを変更
        /// </summary>
        /// <param name="xMax">X軸の最大値</param>
        /// <param name="xInterval">X軸の間隔</param>
        public void ChangeXAxisScale(int xMax,int xInterval)
        {
            dg.MaxX = xMax;
            dg.IntervalX = xInterval;
            //グラフ再描画
            dg.NewDraw();
        }

        /// <summary>
        /// Y軸スケールを変更
        /// </summary>
        /// <param name="yMax">Y軸の最大値</param>
        /// <param name="yInterval">Y軸の間隔</param>
        public void ChangeYAxisScale(int yMax,int yInterval)
        {
            dg.MaxY = yMax;
            dg.IntervalY = yInterval;
            //グラフ再描画
            dg.NewDraw();
        }

        /// <summary>
        /// 値を格納するクラスを初期化するメソッド
        /// </summary>
        public NewNotchCurveMakerMain(Bitmap bitmap,EventHandler refleshImage)
        {
            //グラフ描画クラスを初期化
            dg=new DrawGraph(bitmap);
            //再描画イベントを追加
            dg.RefleshImage+=refleshImage;
            //初期スケールを調整
            dg.MaxY=1000;
            dg.IntervalY=100;
            //グラフ全体を描画
            dg.NewDraw();
        }

        /// <summary>
        /// Fills scd.X and scd.Y from a .csv read through GraphcelDataHolder, one pair per buffer
        /// entry. Returns false for any other extension or when reading throws; callers either use
        /// the result to decide on labelling or ignore it.
        /// </summary>
        bool csvDataImport(string path,SingleCurveData scd)
        {
            //csv以外はfalse
            if(!FilePathManager.CheckExtension(path,".csv")) return false;

            CsvManager cm;
            GraphcelDataHolder gd;

            int j;

            try
            {
                //csvを読み込む
                cm=new CsvManager(path);
                gd=new GraphcelDataHolder(cm.StringList);
                //リストを初期化
                scd.X=new List<double>();
                scd.Y=new List<double>();
                //データを読み込む
                for(j=0;j<gd.Buffer.Count;j++)
                {
                    scd.X.Add(gd.Buffer[j].X);
                    scd.Y.Add(gd.Buffer[j].Y);
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 座標を変換してテキスト要素で返す
        /// </summary>
        /// <param name="x">X座標(画素値)</param>
        /// <param name="y">Y座標(画素値)</param>
        /// <returns>"x座標, y座標"の形式の文字列</returns>
        public string GetPositionText(int x,int y)
        {
            // Converts pixels to data units and flips Y, since pixel rows grow downward. With
            // RateX 2, x=200 gives 100.00; with MaxY 1000 and RateY 0.5, y=100 gives 1000-200 =
            // 800.00.
            double posX=x/dg.RateX,posY=dg.MaxY-y/dg.RateY;
            return posX.ToString("0.00")+", "+posY.ToString("0.00");
        }

        /// <summary>
        /// Reads the parameter table and rebuilds every notch structure. On an early false return
        /// the previously loaded notch data stays in place, because those lists are replaced only
        /// after the header and at least one notch index have been validated.
        /// </summary>
        public bool CsvParamsImport(string path)
        {
            if(!FilePathManager.CheckExtension(path,".csv"))
            {
                MessageBox.Show(path+"は有効なパラメータファイルではありません。","警告",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return false;
            }

            CsvManager cm=new CsvManager(path);
            // A usable table needs at least two rows and two columns: key names sit in column 0
            // and each further column describes one curve.
            if(cm.MaxRow<2||cm.MaxColumn<2)
            {
                MessageBox.Show(path+"は有効なパラメータファイルではありません。","警告",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return false;
            }
            string readString=cm.ReadString(0,0);
            // Cell (0,0) holds the table name, optionally followed by ":" and an encoding name;
            // only the part before the first colon is compared, case-insensitively.
            string[] s=readString.Split(':');
            try
            {
                if(s[0].ToLower()!="Notch Data Maker Parameter Table 1.00".ToLower()) throw new Exception();
            }
            catch
            {
                MessageBox.Show(path+"は有効なパラメータファイルではありません。","警告",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                return false;
            }

            encodingString="";
            // The file is reopened with the named encoding once Encoding.GetEncoding accepts it. A
            // missing encoding part raises IndexOutOfRangeException and silently falls back to
            // UTF-8; an unknown name shows a warning before the same fallback.
            try
            {
                Encoding.GetEncoding(s[1]);
                encodingString=s[1];
                cm=new CsvManager(path,s[1]);
            }
            catch(IndexOutOfRangeException){cm=new CsvManager(path,"UTF-8");}
            catch(ArgumentException)
            {
                MessageBox.Show(path+"文字エンコーディング設定が無効です。UTF-8に設定します。","警告",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                cm=new CsvManager(path,"UTF-8");
            }
            catch(Exception){cm=new CsvManager(path,"UTF-8");}

            //最大ノッチの読み取り
            int maxIndex=-1;
            // Scans every "notchindex" row for its largest integer so that all notches exist up
            // front; indices 0, 2 and 5 create six notches, leaving 1, 3 and 4 empty. Non-integer
            // cells are skipped here.
            int i,j,index;
            for(i=0;i<cm.MaxRow;i++)
            {
                try
                {
                    if(cm.ReadString(i,0).ToLower()=="notchindex")
                    {
                        for(j=1;j<cm.MaxColumn;j++)
                        {
                            if(int.TryParse(cm.ReadString(i,j),out index))
                            {
                                if(maxIndex<index) maxIndex=index;
                            }
                        }
                    }
                }
                catch {}
            }
            // Without any valid index nothing is rebuilt and the old notch data remains.
            if(maxIndex==-1) return false;
            notchData=new List<List<SingleCurveData>>();
            forceFunc=new List<List<SingleCurveData>>();
            curveFunc=new List<Func<double,double>>();
            for(i=0;i<maxIndex+1;i++)
            {
                notchData.Add(new List<SingleCurveData>());
                forceFunc.Add(new List<SingleCurveData>());
                // Placeholder zero function; the output loop below replaces it for every notch,
                // including notches that end up with no curve.
                curveFunc.Add((x)=>0);
            }
            // Defaults are reapplied on every import, so settings from a previous table do not
            // carry over; a key missing from the new table keeps these values.
            Func<double,double> unitConversion=(x)=>x;
            outputSpeedMin=0;outputSpeedMax=160;outputSpeedInterval=1;
            outputValueMin=0;outputValueMax=1e6;
            statusLabel="";
            outputHeaderVersion="1.00";
            //独立変数の読み取り
            for(i=0;i<cm.MaxRow;i++)
            {
                // Keys are matched case-insensitively and their values read from column 1. A
                // repeated key is applied again, so the last valid row wins, and an unparsable
                // value leaves the current setting.
                readString=cm.ReadString(i,0).ToLower();
                //エンコード
                if(readString=="outputencoding")
                {
                    try
                    {
                        Encoding.GetEncoding(cm.ReadString(i,1));
                        encodingString=cm.ReadString(i,1);
                    }
                    catch{}
                }
                //バージョン
                if(readString=="outputheaderversion")
                {
                    try
                    {
                        double v=double.Parse(cm.ReadString(i,1));
                        // The version is reformatted to two decimals, so "2" becomes "2.00" in the
                        // exported header.
                        outputHeaderVersion=v.ToString(".00");
                    }
                    catch {}
                }
                //単位換算
                if(readString=="unitconversion")
                {
                    try
                    {
                        string unitString=cm.ReadString(i,1).ToLower();
                        // Each named unit scales to newtons, and the /mm forms carry an extra
                        // fixed factor of 4; for example, 2 kgf/mm gives 2 × 39.2266 = 78.4532 N.
                        if(unitString=="n/mm")
                        {
                            unitConversion=(x)=>4*x;
                            statusLabel="[N/MM] -> [N]";
                        }
                        if(unitString=="kn")
                        {
                            unitConversion=(x)=>1000*x;
                            statusLabel="[kN] -> [N]";
                        }
                        if(unitString=="kn/mm")
                        {
                            unitConversion=(x)=>4000*x;
                            statusLabel="[kN/MM] -> [N]";
                        }
                        if(unitString=="kgf")
                        {
                            unitConversion=(x)=>9.80665*x;
                            statusLabel="[kgf] -> [N]";
                        }
                        if(unitString=="kgf/mm")
                        {
                            unitConversion=(x)=>39.2266*x;
                            statusLabel="[kgf/MM] -> [N]";
                        }
                        if(unitString=="tonf")
                        {
                            unitConversion=(x)=>9806.65*x;
                            statusLabel="[tonf] -> [N]";
                        }
                        if(unitString=="tonf/mm")
                        {
                            unitConversion=(x)=>39226.6*x;
                            statusLabel="[tonf/MM] -> [N]";
                        }
                        double cu;
                        // A plain non-negative number acts as a custom factor: "0.5" gives x*0.5
                        // and the status "x0.5". Negative numbers keep the previous choice. The
                        // lambda captures this iteration's own cu, so a later row cannot change
                        // it.
                        if(double.TryParse(unitString,out cu)&&cu>=0)
                        {
                            unitConversion=(x)=>cu*x;
                            statusLabel="x"+cu.ToString();
                        }
                    }
                    catch {}
                }
                //出力速度範囲(最小)
                if(readString=="outputspeedmin")
                {
                    try
                    {
                        outputSpeedMin=double.Parse(cm.ReadString(i,1));
                    }
                    catch {}
                }
                //出力速度範囲(最大)
                if(readString=="outputspeedmax")
                {
                    try
                    {
                        outputSpeedMax=double.Parse(cm.ReadString(i,1));
                    }
                    catch {}
                }
                //出力速度間隔
                if(readString=="outputspeedinterval")
                {
                    try
                    {
                        outputSpeedInterval=double.Parse(cm.ReadString(i,1));
                    }
                    catch {}
                }
                //出力範囲(最小)
                if(readString=="outputvaluemin")
                {
                    try
                    {
                        outputValueMin=double.Parse(cm.ReadString(i,1));
                    }
                    catch {}
                }
                //出力範囲(最大)
                if(readString=="outputvaluemax")
                {
                    try
                    {
                        outputValueMax=double.Parse(cm.ReadString(i,1));
                    }
                    catch {}
                }
            }
            //従属変数の読み取り
            for(i=1;i<cm.MaxColumn;i++)
            {
                //速度を返さない場合は零関数、力のほうは恒等関数にしておく
                SingleCurveData scd=new SingleCurveData();
                // Each column from 1 onward is one curve, and all rows are rescanned for it.
                // forceScd starts as an identity mapping with quadratic regression until a force
                // file is read into it.
                SingleCurveData forceScd=new SingleCurveData();
                scd.Func=(x)=>0;
                forceScd.Func=(x)=>x;
                forceScd.Param.Approx=CurveType.QuadraticRegression;

                // notchIndex stays -1 when the column has no notchindex row; such a column is
                // dropped by the notchIndex>=0 check below, even though ignoreTag stays false.
                int notchIndex=-1;
                string dataFilePath="";
                string currentFilePath="";

                bool ignoreTag=false;

                for(j=0;j<cm.MaxRow;j++)
                {
                    readString=cm.ReadString(j,0).ToLower();

                    if(readString=="notchindex")
                    {
                        try
                        {
                            string indexString=cm.ReadString(j,i);
                            notchIndex=int.Parse(indexString);
                            //イレギュラーな値はすべて無視
                            if(notchIndex<0) ignoreTag=true;
                        }
                        //例外処理も無視
                        catch { ignoreTag=true; }
                    }
                    //曲線の種類
                    if(readString=="interpolationmethod")
                    {
                        // English keys and the Japanese names both select a fitting method; any
                        // other text keeps the approximation scd was created with.
                        string methodString=cm.ReadString(j,i).ToLower();
                        //定数
                        if(methodString=="constant"||methodString=="定数") scd.Param.Approx=CurveType.Constant;
                        //線形回帰
                        if(methodString=="linearregression"||methodString=="線形回帰") scd.Param.Approx=CurveType.LinearRegression;
                        //二次回帰
                        if(methodString=="quadraticregression"||methodString=="二次回帰") scd.Param.Approx=CurveType.QuadraticRegression;
                        //分数回帰
                        if(methodString=="fractionalregression"||methodString=="分数回帰") scd.Param.Approx=CurveType.FractionalRegression;
                        //線形補間
                        if(methodString=="linearinterpolation"||methodString=="線形補間") scd.Param.Approx=CurveType.LinearInterpolation;
                        //スプライン補間
                        if(methodString=="splineinterpolation"||methodString=="スプライン補間") scd.Param.Approx=CurveType.SplineInterpolation;
                        //秋間補間
                        if(methodString=="akimainterpolation"||methodString=="秋間補間") scd.Param.Approx=CurveType.AkimaInterpolation;
                    }
                    //ファイル
                    if(readString=="curvedatafilename")
                    {
                        try
                        {
                            string fileString=cm.ReadString(j,i);
                            if(fileString!="")
                            {
                                //曲線
                                dataFilePath=Path.GetDirectoryName(path)+"\\"+fileString;
                                if(csvDataImport(dataFilePath,scd))
                                {
                                    // Data file names are relative to the parameter file's folder.
                                    // The file name becomes the label only while none is set, and
                                    // a notchlabel row overwrites it whenever it appears, so an
                                    // explicit label wins regardless of row order.
                                    if(scd.Param.Label=="")
                                    {
                                        scd.Param.Label=Path.GetFileNameWithoutExtension(dataFilePath);
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    if(readString=="forcecurrentfilename")
                    {
                        try
                        {
                            string fileString=cm.ReadString(j,i);
                            if(fileString!="")
                            {
                                //力行
                                currentFilePath=Path.GetDirectoryName(path)+"\\"+fileString;
                                csvDataImport(currentFilePath,forceScd);
                            }
                        }
                        catch { }
                    }
                    if(readString=="notchlabel")
                    {
                        if(cm.ReadString(j,i)!="")
                        {
                            scd.Param.Label=cm.ReadString(j,i);
                        }
                    }
                    if(readString=="curvecrossing")
                    {
                        // Only "less" and "greater" change CrossLower; other text leaves it as
                        // created. The flag is later passed to FuncManager.Compare when the
                        // notch's curves are merged.
                        string crossString=cm.ReadString(j,i).ToLower();
                        if(crossString=="less") scd.Param.CrossLower=true;
                        if(crossString=="greater") scd.Param.CrossLower=false;
                    }
                }
                //イレギュラーな値は無視
                if(ignoreTag) continue;
                //関数を更新
                scd.RefleshFunc();
                forceScd.RefleshFunc((x)=>x);
                //値のリストに追加
                if(notchIndex>=0)
                {
                    // Columns with a negative or unparsable notchindex were already skipped; valid
                    // ones append the curve and its force mapping at the same position, which
                    // keeps the two lists parallel.
                    notchData[notchIndex].Add(scd);
                    forceFunc[notchIndex].Add(forceScd);
                }
            }
            //ノッチごとの出力値
            for(i=0;i<notchData.Count;i++)
            {
                List<Func<double,double>> selectedList=new List<Func<double,double>>();
                List<bool> selectedCross=new List<bool>();
                for(j=0;j<notchData[i].Count;j++)
                {
                    // Each curve is chained through its force mapping, in the same order the
                    // cursor points below use. All curves of the notch are then merged by
                    // FuncManager.Compare using their CrossLower flags, and the result passes
                    // through the unit conversion.
                    selectedList.Add(FuncManager.Compose(notchData[i][j].Func,forceFunc[i][j].Func));
                    selectedCross.Add(notchData[i][j].Param.CrossLower);
                }
                curveFunc[i]=FuncManager.Compose(FuncManager.Compare(selectedList,selectedCross),unitConversion);
            }

            //点群を計算
            //カーソル
            originCursorPointsSetX=new List<List<double>>();
            originCursorPointsSetY=new List<List<double>>();
            maxPointX=0;maxPointY=0;
            for(i = 0;i < notchData.Count;i++)
            {
                List<double> pointX = new List<double>();
                List<double> pointY = new List<double>();
                for(j = 0;j < notchData[i].Count;j++)
                {
                    // Only indices present in both X and Y are used, so a data file with lists of
                    // unequal length contributes as many points as the shorter list holds.
                    for(int k = 0;k < Math.Min(notchData[i][j].X.Count,notchData[i][j].Y.Count);k++)
                    {
                        try
                        {
                            pointX.Add(notchData[i][j].X[k]);
                            pointY.Add(unitConversion(forceFunc[i][j].Func(notchData[i][j].Y[k])));
                            if(notchData[i][j].X[k]>maxPointX) maxPointX=notchData[i][j].X[k];
                            if(unitConversion(forceFunc[i][j].Func(notchData[i][j].Y[k]))>maxPointY) maxPointY=unitConversion(forceFunc[i][j].Func(notchData[i][j].Y[k]));
                        }
                        catch { }
                    }
                }
                originCursorPointsSetX.Add(pointX);
                originCursorPointsSetY.Add(pointY);
            }

            // Assigns the same list objects rather than copies, which lets ReleaseAccelerationMode
            // restore the unscaled sets by reference.
            cursorPointsSetX=originCursorPointsSetX;
            cursorPointsSetY=originCursorPointsSetY;

            return true;
        }

        /// <summary>
        /// Needs curveFunc from a successful import. Samples each notch at x = 0, 1, …, 320 (321
        /// points) and reports progress as i*100/Count; for example, notch 2 of 4 reports 50.
        /// </summary>
        public void CalcCurvePoints(BackgroundWorker bw)
        {
            List<List<double>> pointsSetX=new List<List<double>>();
            List<List<double>> pointsSetY=new List<List<double>>();

            List<Pen> colors=new List<Pen>();

            List<double> pointX = new List<double>();
            List<double> pointY = new List<double>();

            dg.ClearCurve();

            //曲線
            for(int i = 0;i < curveFunc.Count;i++)
            {
                pointX = new List<double>();
                pointY = new List<double>();
                for(int j=0;j<=320;j++)
                {
                    pointX.Add(j);
                    pointY.Add(curveFunc[i](j));
                }
                pointsSetX.Add(pointX);
                pointsSetY.Add(pointY);

                //色はBveColor定数内
                colors.Add(new Pen(Utility.ConvertColorBrightness(BveColor.Default[i%BveColor.Default.Length],0.5)));
                bw.ReportProgress(i*100/curveFunc.Count);
            }

            //選択された曲線を描画するためのダミー
            pointX=new List<double>();
            pointY=new List<double>();
            pointX.Add(0);
            pointX.Add(0);
            pointY.Add(0);
            pointY.Add(0);
            pointsSetX.Add(pointX);
            pointsSetY.Add(pointY);
            colors.Add(new Pen(Color.FromArgb(0,0,0,0)));

            curvePointsSetX=pointsSetX;
            curvePointsSetY=pointsSetY;

            //曲線を代入
            dg.CurveSetPointsX=pointsSetX;
            dg.CurveSetPointsY=pointsSetY;

            dg.CurvePens=colors;
            bw.ReportProgress(0);
        }

        /// <summary>
        /// 処理の所要時間をメッセージで返します
        /// </summary>
        /// <param name="sw">ストップウォッチクラス</param>
        static void stopWatch(Stopwatch sw)
        {
            // Shows the elapsed time, then resets and restarts the stopwatch, so successive calls
            // each report the interval since the previous call.
            sw.Stop();
            MessageBox.Show(sw.Elapsed.ToString());
            sw.Reset();
            sw.Start();
        }

        /// <summary>
        /// Scales every Y value by rate and reuses the X lists, both for the sampled curves
        /// (highlight slot included) and for the raw cursor points; with rate 0.001, a value of
        /// 5000 becomes 5. CalcCurvePoints must run first, because curvePointsSetY is read here.
        /// </summary>
        public void SetAccelerationMode(double rate)
        {
            accelerationCurvePointsSetX=curvePointsSetX;
            accelerationCurvePointsSetY=new List<List<double>>();

            foreach(List<double> list in curvePointsSetY)
            {
                List<double> addition=new List<double>();
                foreach(double point in list)
                {
                    addition.Add(point*rate);
                }
                accelerationCurvePointsSetY.Add(addition);
            }

            dg.CurveSetPointsX=accelerationCurvePointsSetX;
            dg.CurveSetPointsY=accelerationCurvePointsSetY;

            //カーソル
            accelerationCursorPointsSetX=originCursorPointsSetX;
            accelerationCursorPointsSetY=new List<List<double>>();
            foreach(List<double> list in originCursorPointsSetY)
            {
                List<double> addition=new List<double>();
                foreach(double point in list)
                {
                    addition.Add(point*rate);
                }
                accelerationCursorPointsSetY.Add(addition);
            }

            cursorPointsSetX=accelerationCursorPointsSetX;
            cursorPointsSetY=accelerationCursorPointsSetY;
        }

        /// <summary>
        /// Points the graph and the cursor back at the unscaled lists kept from import and
        /// sampling; the scaled copies are simply dropped.
        /// </summary>
        public void ReleaseAccelerationMode()
        {
            //曲線
            dg.CurveSetPointsX=curvePointsSetX;
            dg.CurveSetPointsY=curvePointsSetY;

            //カーソル
            cursorPointsSetX=originCursorPointsSetX;
            cursorPointsSetY=originCursorPointsSetY;
        }

        /// <summary>
        /// ノッチごとの電流ゼロ点を求めてCSVファイルに出力するメソッド
        /// </summary>
        /// <param name="path">ファイルパス</param>
        public void ExportCurrentZero(string path)
        {
            // For each notch, fits a quadratic to the first curve's force-mapping data and takes
            // the root with +sqrt. For example, points on y = x² − 9 give the parameters [−9, 0,
            // 1] and the root (0 + √36)/2 = 3. Roots below 1 become 1, and a notch without curves
            // or data throws and gets 1.
            List<double> zeros=new List<double>();

            for(int i=0;i<forceFunc.Count;i++)
            {
                try
                {
                    double[] parameter=Fit.Polynomial(forceFunc[i][0].X.ToArray(),forceFunc[i][0].Y.ToArray(),2,DirectRegressionMethod.QR);
                    //解の公式
                    double zero=(-parameter[1]+Math.Sqrt(Math.Pow(parameter[1],2)-4*parameter[2]*parameter[0]))/(2*parameter[2]);
                    if(zero<1) zero=1;
                    zeros.Add(zero);
                }
                catch { zeros.Add(1); }
            }

            //ファイルに書き込む文字列
            StringBuilder stb=new StringBuilder();

            stb.Append("BveTs Vehicle Performance Table ");
            stb.Append(outputHeaderVersion);
            // The header line reads, e.g., "BveTs Vehicle Performance Table 2.00:UTF-8"; the
            // suffix appears only when an encoding was accepted on import.
            stb.Append(encodingString==""?"":":"+encodingString);
            stb.Append("\r\n");

            // Writes three rows: "#," followed by the notch indices, "#," followed by the labels,
            // and "0," followed by the zero points. Each row ends after the last notch, so with
            // three notches the first row is "#,0,1,2".
            for(int i=0;i<3;i++)
            {
                if(i==0||i==1) stb.Append("#,");
                else stb.Append("0,");
                for(int j=0;j<notchData.Count;j++)
                {
                    if(i==0) stb.Append(j);
                    if(i==1) 
                    {
                        try
                        {
                            stb.Append(notchData[j][0].Param.Label);
                        }
                        catch { } 
                    }
                    if(i==2) 
                    {
                        try
                        {
                            stb.Append(zeros[j]);
                        }
                        catch { }
                    }
                    stb.Append((j==notchData.Count-1)?"\r\n":","); //ノッチ数分カンマを入れたら改行
                }
            }

            //出力
            try
            {
                //エンコード
                Encoding use=Encoding.UTF8;
                // An empty or unusable encoding name writes UTF-8, and any write failure only
                // shows a warning.
                try{use=encodingString==""?Encoding.UTF8:Encoding.GetEncoding(encodingString);}
                catch{}
                using(StreamWriter file=new StreamWriter(path,false,use)) file.Write(stb.ToString());
            }
            catch { MessageBox.Show(path+"に書き込めませんでした。","警告",MessageBoxButtons.OK,MessageBoxIcon.Exclamation); }
        }

        public void Export(string path,BackgroundWorker bw)
        {
            // Returns silently before any successful import.
            if(notchData==null) return;
            //ファイルに書き込む文字列
            StringBuilder stb=new StringBuilder();

            stb.Append("BveTs Vehicle Performance Table ");
            stb.Append(outputHeaderVersion);
            stb.Append(encodingString==""?"":":"+encodingString);
            stb.Append("\r\n");

            //ヘッダーを作成
            for(int i=0;i<2;i++)
            {
                // Two header rows follow: the notch indices, then the labels from each notch's
                // first curve; an empty notch gives an empty label cell.
                stb.Append("#,");
                //ノッチ数分カンマを入れます
                for(int j=0;j<notchData.Count;j++)
                {
                    if(i==0) stb.Append(j);
                    if(i==1) 
                    {
                        try { stb.Append(notchData[j][0].Param.Label); }
                        catch { } 
                    }
                    stb.Append((j==notchData.Count-1)?"\r\n":","); //ノッチ数分カンマを入れたら改行
                }
            }
            //本体を作成 (速度は間隔を足し続けず、行番号から求めて誤差をためない)
            int speedCount=(int)Math.Floor((outputSpeedMax-outputSpeedMin)/outputSpeedInterval+1e-9);
            for(int n=0;n<=speedCount;n++)
            {
                double speed=outputSpeedMin+n*outputSpeedInterval;
                stb.Append(speed);
                stb.Append(",");
                for(int i=0;i<curveFunc.Count;i++)
                {
                    double v=curveFunc[i](speed);
                    // Each value is clamped into [outputValueMin, outputValueMax]; with the
                    // defaults, a negative result is written as 0.
                    if(v<outputValueMin)v=outputValueMin;
                    if(v>outputValueMax)v=outputValueMax;
                    stb.Append(v);
                    stb.Append((i==curveFunc.Count-1)?"\r\n":",");
                }
                // Progress is the speed's share of the maximum; for example, speed 40 of 160
                // reports 25. It is reset to 0 once the table is finished.
                bw.ReportProgress((int)(speed*100/outputSpeedMax));
            }
            bw.ReportProgress(0);
            //出力
            try
            {
                //エンコード
                Encoding use=Encoding.UTF8;
                try{use=encodingString==""?Encoding.UTF8:Encoding.GetEncoding(encodingString);}
                catch{}
                using(StreamWriter file=new StreamWriter(path,false,use)) file.Write(stb.ToString());
            }
            catch { MessageBox.Show(path+"に書き込めませんでした。","警告",MessageBoxButtons.OK,MessageBoxIcon.Exclamation); }
        }

        /// <summary>
        /// Drawメソッドで値を反映させます
        /// </summary>
        public void DrawChart(int index)
        {
            //選択されたノッチ数によって曲線を抽出します
            //空の場合は透明な曲線を返す
            if(dg.CurveSetPointsX.Count>0 && dg.CurveSetPointsY.Count>0 && dg.CurvePens.Count>0)
            {
                // The old highlight pen is disposed before it is replaced, so each call leaves one
                // live pen in that slot. An index in range copies that notch's point lists (the
                // same objects) into the last slot with the palette colour at full brightness;
                // otherwise the slot gets a transparent pen.
                dg.CurvePens[dg.CurvePens.Count-1].Dispose();
                //曲線番に該当する部分が見つかった場合
                if(index>-1 && index<dg.CurveSetPointsX.Count && index<dg.CurveSetPointsY.Count && index<dg.CurvePens.Count)
                {
                    dg.CurveSetPointsX[dg.CurveSetPointsX.Count-1]=dg.CurveSetPointsX[index];
                    dg.CurveSetPointsY[dg.CurveSetPointsY.Count-1]=dg.CurveSetPointsY[index];
                    dg.CurvePens[dg.CurvePens.Count-1]=new Pen(BveColor.Default[index%BveColor.Default.Length]);
                }
                //見つからない場合
                else
                {
                    dg.CurvePens[dg.CurvePens.Count-1]=new Pen(Color.FromArgb(0,0,0,0));
                }
            }

            //ダミーの点を除くためにクリア
            dg.ClearPoints();
            
            //中心点群を選択
            if(index>-1)
            {
                // An index of -1 means no selection and leaves no cursor points. An index past the
                // cursor sets, or sets not yet built, throws and clears the points instead.
                try
                {
                    dg.CursorPointsX=cursorPointsSetX[index];
                    dg.CursorPointsY=cursorPointsSetY[index];
                }
                catch
                {
                    dg.ClearPoints();
                }
            }

            // Redraws with the new highlight and cursor points.
            dg.NewDraw();
        }
    }
}
