/*
 * Lets the user pick a curve set by state, passenger load and type, then import, relabel, refit,
 * remove and export that set's notch curves. ChooseCurveSet turns the three combo boxes into an
 * index into makers and creates a NotchCurveMakerMain the first time that index is used.
 * ShowNotches and ShowSelected then copy that maker's notches into the list and the inputs. The
 * input handlers write edits back to the current maker and redraw, while the updating flag stops
 * them whenever the form fills the inputs itself. Every maker draws into the one shared bitmap, so
 * only the selected set's graph is visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BveTool
{
    /// <summary>
    /// 曲線セット(力行・ブレーキ × 空車・満車 × 軸の組み合わせ)ごとにノッチ曲線を整備するフォーム
    /// </summary>
    class CurveSetEditorForm : Form
    {
        Bitmap bitmap = new Bitmap(800, 500);
        PictureBox pictureBox = new PictureBox();
        ComboBox stateBox = new ComboBox();
        ComboBox passengerBox = new ComboBox();
        ComboBox typeBox = new ComboBox();
        ListBox notchList = new ListBox();
        TextBox labelBox = new TextBox();
        NumericUpDown forceIndexBox = new NumericUpDown();
        ComboBox approxBox = new ComboBox();
        ToolStripMenuItem exportItem;

        /// <summary>
        /// CurveSetType.Indexごとの整備クラス(初めて選ばれたときに作る)
        /// </summary>
        NotchCurveMakerMain[] makers = new NotchCurveMakerMain[12];
        /// <summary>
        /// Holds the maker for the set now shown; every handler and menu item works on it.
        /// </summary>
        NotchCurveMakerMain maker;
        CurveSetType curveSetType;

        /// <summary>
        /// 入力欄を画面側から書き換えている間は、変更を曲線に反映しない
        /// </summary>
        bool updating;

        public CurveSetEditorForm()
        {
            Text = "曲線セットエディタ";
            ClientSize = new Size(1020, 610);

            var fileMenu = new ToolStripMenuItem("ファイル(&F)");
            fileMenu.DropDownItems.Add("ノッチ曲線を追加(&A)...", null, AddCurves);
            fileMenu.DropDownItems.Add("選択したノッチ曲線を削除(&D)", null, (s, e) => RemoveNotch());
            exportItem = new ToolStripMenuItem("性能テーブルを出力(&E)...", null, ExportSet);
            fileMenu.DropDownItems.Add(exportItem);
            fileMenu.DropDownItems.Add("曲線セットの情報(&I)", null, (s, e) => maker.ShowSingleCurveData());
            var menu = new MenuStrip();
            menu.Items.Add(fileMenu);

            var setPanel = new FlowLayoutPanel();
            setPanel.Dock = DockStyle.Top;
            setPanel.AutoSize = true;
            AddInput(setPanel, "状態", stateBox, Enum.GetValues(typeof(State)));
            AddInput(setPanel, "乗車", passengerBox, Enum.GetValues(typeof(Passenger)));
            AddInput(setPanel, "種類", typeBox, Enum.GetValues(typeof(Type)));

            var notchPanel = new FlowLayoutPanel();
            notchPanel.Dock = DockStyle.Left;
            notchPanel.Width = 210;
            notchPanel.FlowDirection = FlowDirection.TopDown;
            notchList.Size = new Size(200, 300);
            notchPanel.Controls.Add(notchList);
            notchPanel.Controls.Add(new Label { Text = "ラベル", AutoSize = true });
            labelBox.Width = 200;
            notchPanel.Controls.Add(labelBox);
            notchPanel.Controls.Add(new Label { Text = "力行加速度のインデックス", AutoSize = true });
            // The minimum is -1 so that ShowSelected can write -1 when no notch is selected,
            // because a NumericUpDown rejects values outside its range.
            forceIndexBox.Minimum = -1;
            notchPanel.Controls.Add(forceIndexBox);
            notchPanel.Controls.Add(new Label { Text = "近似の種類", AutoSize = true });
            approxBox.DropDownStyle = ComboBoxStyle.DropDownList;
            approxBox.Width = 200;
            foreach (var ct in Enum.GetValues(typeof(CurveType))) approxBox.Items.Add(ct);
            notchPanel.Controls.Add(approxBox);

            pictureBox.Dock = DockStyle.Fill;
            pictureBox.Image = bitmap;

            Controls.Add(pictureBox);
            Controls.Add(notchPanel);
            Controls.Add(setPanel);
            Controls.Add(menu);
            MainMenuStrip = menu;

            // This runs before the handlers below are attached, so filling the list and inputs for
            // the first set raises none of them. AddInput has likewise already set each combo box
            // to its first value without calling ChooseCurveSet.
            ChooseCurveSet();

            stateBox.SelectedIndexChanged += (s, e) => ChooseCurveSet();
            passengerBox.SelectedIndexChanged += (s, e) => ChooseCurveSet();
            typeBox.SelectedIndexChanged += (s, e) => ChooseCurveSet();
            notchList.SelectedIndexChanged += (s, e) =>
            {
                if (updating) return;
                maker.NotchIndex = notchList.SelectedIndex;
                ShowSelected();
            };
            labelBox.TextChanged += (s, e) =>
            {
                if (updating) return;
                maker.SetLabelText(labelBox.Text);
                // The flag is raised while the list entry is replaced. If that raises the list's
                // SelectedIndexChanged, the handler returns early instead of running ShowSelected
                // and rewriting the label box being typed in.
                updating = true;
                notchList.Items[maker.NotchIndex] = labelBox.Text;
                updating = false;
                maker.DrawGraph();
            };
            forceIndexBox.ValueChanged += (s, e) =>
            {
                if (updating) return;
                maker.SetForceIndex((int)forceIndexBox.Value);
                maker.DrawGraph();
            };
            approxBox.SelectedIndexChanged += (s, e) =>
            {
                if (updating) return;
                maker.SetApproxType((CurveType)approxBox.SelectedItem);
                maker.DrawGraph();
            };

            // Files dropped on the form, the graph or the list are imported into the current set,
            // just as with the add menu item.
            MainForm.AcceptDrops(ImportFiles, this, pictureBox, notchList);
        }

        /// <summary>
        /// ラベル付きの選択欄をパネルに追加し、先頭の値を選ぶ
        /// </summary>
        static void AddInput(Control panel, string caption, ComboBox input, Array values)
        {
            panel.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            input.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (var value in values) input.Items.Add(value);
            input.SelectedIndex = 0;
            panel.Controls.Add(input);
        }

        /// <summary>
        /// 選ばれた曲線セットに切り替える
        /// </summary>
        void ChooseCurveSet()
        {
            curveSetType = new CurveSetType();
            curveSetType.State = (State)stateBox.SelectedItem;
            curveSetType.Passenger = (Passenger)passengerBox.SelectedItem;
            curveSetType.Type = (Type)typeBox.SelectedItem;
            if (makers[curveSetType.Index] == null)
            {
                // A new maker gets a graph manager on the shared bitmap, with a callback that
                // invalidates the picture box so the redrawn bitmap reaches the screen.
                makers[curveSetType.Index] = new NotchCurveMakerMain(curveSetType);
                makers[curveSetType.Index].CreateGraphManager(bitmap, (s, e) => pictureBox.Invalidate());
            }
            maker = makers[curveSetType.Index];
            // Export is enabled only when CreateOutputPath returns true; in the tests a
            // speed-current set does and a current-force set does not.
            exportItem.Enabled = maker.CreateOutputPath();
            ShowNotches();
        }

        /// <summary>
        /// ノッチの一覧を作り直し、選択中のノッチを表示する
        /// </summary>
        void ShowNotches()
        {
            updating = true;
            notchList.Items.Clear();
            // Each notch is listed by the label of its first entry, so list positions match
            // maker.NotchIndex.
            foreach (var notch in maker.Data[curveSetType.Index]) notchList.Items.Add(notch[0].Param.Label);
            // Setting SelectedIndex while updating is true makes the list handler return early, so
            // ShowSelected runs once, below.
            notchList.SelectedIndex = maker.NotchIndex;
            updating = false;
            ShowSelected();
        }

        /// <summary>
        /// 選択中のノッチのラベル、力行加速度のインデックス、近似の種類を入力欄に出してグラフを描く
        /// </summary>
        void ShowSelected()
        {
            var current = maker.CurrentData;
            updating = true;
            labelBox.Text = current == null ? "" : current.Param.Label;
            forceIndexBox.Value = current == null ? -1 : current.Param.ForceIndex;
            // The cast to object gives the conditional one type for both null and the enum value;
            // null clears the box.
            approxBox.SelectedItem = current == null ? null : (object)current.Param.Approx;
            // With no current notch the inputs show empty text and -1 and are disabled, so the
            // user cannot edit them until a notch exists.
            labelBox.Enabled = forceIndexBox.Enabled = approxBox.Enabled = current != null;
            updating = false;
            maker.DrawGraph();
        }

        void AddCurves(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            if (MainForm.AskCsv(dialog)) ImportFiles(dialog.FileNames);
        }

        void ImportFiles(string[] paths)
        {
            // Each path is imported into the current maker in turn, and the list is rebuilt once
            // after all files.
            foreach (var path in paths) maker.CsvImport(path);
            ShowNotches();
        }

        /// <summary>
        /// 選択中のノッチ曲線を削除し、残りの曲線から選び直す
        /// </summary>
        void RemoveNotch()
        {
            // The maker chooses the new current notch; the tests show that removing the last,
            // selected curve selects the one before it.
            maker.RemoveNotchCurve(maker.NotchIndex);
            ShowNotches();
        }

        void ExportSet(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog();
            // Writes the current set's table only if the user confirms a CSV path.
            if (MainForm.AskCsv(dialog)) maker.ExportCsv(dialog.FileName);
        }
    }
}
