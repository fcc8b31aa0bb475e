/*
 * Loads a parameter table, computes every notch curve on a background worker, and shows the curves
 * on a chart with adjustable axes, an optional acceleration view and a cursor readout. LoadTable
 * runs CsvParamsImport on the UI thread and then CalcCurvePoints in calcWorker. TableLoaded fills
 * the notch list, enables export and the acceleration view, and selects notch 0, which draws the
 * chart. Table export also runs on a worker with progress shown in the status bar, while the
 * current-zero table is written directly. NewNotchCurveMakerMain holds the data and draws into the
 * bitmap shown by the picture box; AcceptDrops and AskCsv are shared with CurveSetEditorForm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MyGraphics;
using MyFileIO;

namespace BveTool
{
    /// <summary>
    /// ノッチデータメーカーのメインフォーム
    /// </summary>
    class MainForm : Form
    {
        Bitmap bitmap = new Bitmap(800, 500);
        PictureBox pictureBox = new PictureBox();
        ListBox notchList = new ListBox();
        NumericUpDown xMax = new NumericUpDown();
        NumericUpDown xInterval = new NumericUpDown();
        NumericUpDown yMax = new NumericUpDown();
        NumericUpDown yInterval = new NumericUpDown();
        CheckBox accelerationCheck = new CheckBox();
        TextBox rateBox = new TextBox();
        ToolStripMenuItem exportItem, currentZeroItem;
        ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        ToolStripStatusLabel positionLabel = new ToolStripStatusLabel();
        ToolStripProgressBar progressBar = new ToolStripProgressBar();
        BackgroundWorker calcWorker = new BackgroundWorker();
        BackgroundWorker exportWorker = new BackgroundWorker();
        NewNotchCurveMakerMain maker;

        public MainForm()
        {
            Text = "ノッチデータメーカー";
            ClientSize = new Size(1020, 610);

            var fileMenu = new ToolStripMenuItem("ファイル(&F)");
            fileMenu.DropDownItems.Add("パラメータファイルを開く(&O)...", null, OpenTable);
            exportItem = new ToolStripMenuItem("性能テーブルを出力(&E)...", null, ExportTable);
            currentZeroItem = new ToolStripMenuItem("電流ゼロ点テーブルを出力(&Z)...", null, ExportCurrentZero);
            fileMenu.DropDownItems.Add(exportItem);
            fileMenu.DropDownItems.Add(currentZeroItem);
            fileMenu.DropDownItems.Add("グラフをPNGで保存(&S)...", null, (s, e) => MyHandle.SaveManager(bitmap, "グラフ"));
            fileMenu.DropDownItems.Add(new ToolStripSeparator());
            fileMenu.DropDownItems.Add("終了(&X)", null, (s, e) => Close());
            var toolMenu = new ToolStripMenuItem("ツール(&T)");
            // Each use opens a new, non-modal editor owned by this form, with its own bitmap and
            // makers.
            toolMenu.DropDownItems.Add("曲線セットエディタ(&C)...", null, (s, e) => new CurveSetEditorForm().Show(this));
            var menu = new MenuStrip();
            menu.Items.Add(fileMenu);
            menu.Items.Add(toolMenu);

            var statusStrip = new StatusStrip();
            statusLabel.Spring = true;
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            statusStrip.Items.AddRange(new ToolStripItem[] { statusLabel, positionLabel, progressBar });

            var axisPanel = new FlowLayoutPanel();
            axisPanel.Dock = DockStyle.Top;
            axisPanel.AutoSize = true;
            // These defaults are set before the ValueChanged handlers are attached, so they are
            // not passed to the maker, which keeps its own starting scale until a box changes.
            AddInput(axisPanel, "X軸最大", xMax, 1000, 160);
            AddInput(axisPanel, "X軸間隔", xInterval, 1000, 10);
            AddInput(axisPanel, "Y軸最大", yMax, 10000000, 1000);
            AddInput(axisPanel, "Y軸間隔", yInterval, 10000000, 100);
            accelerationCheck.Text = "加速度表示 倍率";
            accelerationCheck.AutoSize = true;
            rateBox.Text = "1";
            axisPanel.Controls.Add(accelerationCheck);
            axisPanel.Controls.Add(rateBox);

            notchList.Dock = DockStyle.Left;
            notchList.Width = 200;
            pictureBox.Dock = DockStyle.Fill;
            pictureBox.Image = bitmap;

            Controls.Add(pictureBox);
            Controls.Add(notchList);
            Controls.Add(axisPanel);
            Controls.Add(menu);
            Controls.Add(statusStrip);
            MainMenuStrip = menu;

            // The callback invalidates the picture box so that whatever the maker draws into the
            // shared bitmap appears on screen.
            maker = new NewNotchCurveMakerMain(bitmap, (s, e) => pictureBox.Invalidate());

            // 表が読み込まれるまでは出力と加速度表示を使わせない
            exportItem.Enabled = currentZeroItem.Enabled = accelerationCheck.Enabled = false;

            // BackgroundWorker raises ProgressChanged and RunWorkerCompleted on the UI thread that
            // started it, so the progress bar, list and menu items are touched only there.
            calcWorker.WorkerReportsProgress = true;
            calcWorker.DoWork += (s, e) => maker.CalcCurvePoints(calcWorker);
            calcWorker.ProgressChanged += (s, e) => progressBar.Value = e.ProgressPercentage;
            calcWorker.RunWorkerCompleted += TableLoaded;
            exportWorker.WorkerReportsProgress = true;
            // The output path arrives as the worker argument passed in by ExportTable.
            exportWorker.DoWork += (s, e) => maker.Export((string)e.Argument, exportWorker);
            exportWorker.ProgressChanged += (s, e) => progressBar.Value = e.ProgressPercentage;

            notchList.SelectedIndexChanged += (s, e) => maker.DrawChart(notchList.SelectedIndex);
            // Both values go together, so changing either box rescales the axis with the current
            // pair.
            xMax.ValueChanged += (s, e) => maker.ChangeXAxisScale((int)xMax.Value, (int)xInterval.Value);
            xInterval.ValueChanged += (s, e) => maker.ChangeXAxisScale((int)xMax.Value, (int)xInterval.Value);
            yMax.ValueChanged += (s, e) => maker.ChangeYAxisScale((int)yMax.Value, (int)yInterval.Value);
            yInterval.ValueChanged += (s, e) => maker.ChangeYAxisScale((int)yMax.Value, (int)yInterval.Value);
            // Converts the pixel under the mouse to axis values; the tests show (400, 100) on the
            // default 0–160 by 0–1000 axes reading "80.00, 800.00".
            pictureBox.MouseMove += (s, e) => positionLabel.Text = maker.GetPositionText(e.X, e.Y);
            accelerationCheck.CheckedChanged += (s, e) => ApplyAcceleration();
            // A new rate is applied only while the acceleration view is on; otherwise it takes
            // effect when the box is ticked.
            rateBox.TextChanged += (s, e) => { if (accelerationCheck.Checked) ApplyAcceleration(); };

            // Only the first dropped file is loaded as a parameter table.
            AcceptDrops(files => LoadTable(files[0]), this, pictureBox, notchList);
        }

        /// <summary>
        /// コントロールにファイルをドロップできるようにする
        /// </summary>
        internal static void AcceptDrops(Action<string[]> drop, params Control[] controls)
        {
            foreach (var control in controls)
            {
                control.AllowDrop = true;
                // Drag enter and drop both go through FilePathManager, and the string array that
                // FileListDragDrop returns is handed to the callback.
                control.DragEnter += (s, e) => FilePathManager.FileListDragEnter(e);
                control.DragDrop += (s, e) => drop(FilePathManager.FileListDragDrop(e));
            }
        }

        /// <summary>
        /// CSVファイルを選ぶダイアログを出し、選ばれたらtrueを返す
        /// </summary>
        internal static bool AskCsv(FileDialog dialog)
        {
            dialog.Filter = "CSVファイル(*.csv)|*.csv";
            return dialog.ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// ラベル付きの整数入力(1以上)をパネルに追加する
        /// </summary>
        static void AddInput(Control panel, string caption, NumericUpDown input, int maximum, int value)
        {
            panel.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            // The minimum of 1 keeps axis maxima and intervals above zero.
            input.Minimum = 1;
            input.Maximum = maximum;
            input.Value = value;
            input.Width = 80;
            panel.Controls.Add(input);
        }

        void OpenTable(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (AskCsv(dialog)) LoadTable(dialog.FileName);
        }

        /// <summary>
        /// パラメータファイルを読み込み、曲線の計算を始める
        /// </summary>
        void LoadTable(string path)
        {
            // A new load is refused while a calculation is running or when the import returns
            // false; the list is cleared only after a successful import.
            if (calcWorker.IsBusy || !maker.CsvParamsImport(path)) return;
            notchList.Items.Clear();
            calcWorker.RunWorkerAsync();
        }

        void TableLoaded(object sender, RunWorkerCompletedEventArgs e)
        {
            // The tests show labels in the form "index - label", such as "0 - P1", and a bare
            // index for a notch without a label.
            notchList.Items.AddRange(maker.NotchIndexLabel);
            statusLabel.Text = maker.StatusLabel;
            exportItem.Enabled = currentZeroItem.Enabled = accelerationCheck.Enabled = true;
            // A rate entered before loading is applied to the new curves.
            if (accelerationCheck.Checked) ApplyAcceleration();
            // Selecting the first notch fires the list handler, which draws the chart.
            notchList.SelectedIndex = 0;
        }

        /// <summary>
        /// 加速度表示の設定を曲線に反映する(倍率が数値でなければ何もしない)
        /// </summary>
        void ApplyAcceleration()
        {
            double rate;
            // Turning the view off always redraws, but turning it on with an unparsable rate
            // returns before DrawChart and leaves the chart as it was.
            if (!accelerationCheck.Checked) maker.ReleaseAccelerationMode();
            else if (double.TryParse(rateBox.Text, out rate)) maker.SetAccelerationMode(rate);
            else return;
            maker.DrawChart(notchList.SelectedIndex);
        }

        void ExportTable(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog();
            // A second export is not started while one is running.
            if (!exportWorker.IsBusy && AskCsv(dialog)) exportWorker.RunWorkerAsync(dialog.FileName);
        }

        void ExportCurrentZero(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog();
            // Unlike table export, this writes on the UI thread without progress.
            if (AskCsv(dialog)) maker.ExportCurrentZero(dialog.FileName);
        }
    }
}
