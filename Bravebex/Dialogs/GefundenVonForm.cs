/*
 * A settings dialog for the GefundenVon run. Init loads templates, age limits, the separator,
 * options and a name-to-short-name mapping from the profile's GefundenVon section into the
 * controls and the grid. CollectData writes them back under the same keys. The grid and
 * twoNameList hold the same rows, so every reorder first reads the grid into the list and then
 * rebuilds the grid from it. The run button saves, runs GefundenVon on the database file and
 * closes the form, and the form serves as its status display through IStatusVisualizer.
 */
using AMS.Profile;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Bravebex.Controls;
using Bravebex.Properties;
using Bravebex.Utils;

namespace Bravebex.Dialogs {
  /// <summary>
  /// Init must run after construction and before the form is shown, because the Shown handler and
  /// the run use filename and bravebexForm.
  /// </summary>
  public class GefundenVonForm : Form, IStatusVisualizer {

    /// <summary>
    /// Database path from Init. The run gets its last path segment and the full path, and
    /// HasGefundenVonCustomField derives the GSAK file from it.
    /// </summary>
    protected string filename;
    protected BravebexForm bravebexForm;
    /// <summary>
    /// Set by Init and cleared in the Shown handler, so an automatic run starts at most once per
    /// Init.
    /// </summary>
    protected bool autoStart;

    private IContainer components;
    private Button buttonCancel;
    private Button buttonUndLos;
    private CheckBox checkBoxSortAscending;
    private CheckBox checkBoxShowSummary;
    public ComboBox textBoxVorlage1;
    private Label label1;
    private Label label2;
    public NumericUpDown upDownAge1;
    private Label label3;
    private Label label4;
    public NumericUpDown upDownAge2;
    private Label label5;
    private Label label6;
    public ComboBox textBoxVorlage2;
    private Label label7;
    public ComboBox textBoxVorlage3;
    private Label label8;
    public NumericUpDown upDownMaxEntries;
    private Label label9;
    public ComboBox textBoxSeparator;
    private DataGridView dataGridView;
    private Label label10;
    private CheckBox checkBoxOnlyCurrent;
    private DataGridViewTextBoxColumn colName;
    private DataGridViewTextBoxColumn ShortName;
    private ToolTip toolTip1;
    private Label statusLabel;
    private Button buttonOK;
    private Panel panelArrows;
    private Button buttonUp;
    private Button buttonDown;
    private Button buttonSort;

    /// <summary>
    /// Keys are unique, so rows with the same name collapse into one entry when CollectData
    /// rebuilds this from the grid.
    /// </summary>
    protected IDictionary<string, string> userMapping = new Dictionary<string, string>();
    /// <summary>
    /// Lags behind the grid after user edits until ReadTwoNames runs.
    /// </summary>
    protected SortableBindingList<TwoName> twoNameList = new SortableBindingList<TwoName>();

    public GefundenVonForm() {
      InitializeComponent();
    }

    public void Init(BravebexForm theBravebexForm, string theFilename, bool theAutoStart = false) {
      bravebexForm = theBravebexForm;
      filename = theFilename;
      autoStart = theAutoStart;
      // Each key has a default, so a fresh profile shows the three templates, ages 100 and 800,
      // the separator "," and 10 entries per cache.
      Profile pp = FormHelper.GetProfile();
      textBoxVorlage1.Text = pp.GetValue("GefundenVon", "Template1", "$S($D.$M.$Y)");
      SpinUpDownHelper.Value(upDownAge1, pp.GetValue("GefundenVon", "MaxAge1", 100));
      textBoxVorlage2.Text = pp.GetValue("GefundenVon", "Template2", "$S($M.$Y)");
      SpinUpDownHelper.Value(upDownAge2, pp.GetValue("GefundenVon", "MaxAge2", 800));
      textBoxVorlage3.Text = pp.GetValue("GefundenVon", "Template3", "$S($Y)");
      string separator = pp.GetValue("GefundenVon", "Separator", ",");
      // CollectData stores the separator wrapped as "@...@", so unwrap it here. For example, "@ |
      // @" becomes " | ". A value that was never wrapped, such as the default ",", is used as it
      // stands. A lone "@" is also kept, because of the length check.
      if (separator.Length > 1 && separator.StartsWith("@") && separator.EndsWith("@")) {
        separator = separator.Substring(1, separator.Length - 2);
      }
      textBoxSeparator.Text = separator;
      checkBoxSortAscending.Checked = pp.GetValue("GefundenVon", "SortAscending", false);
      checkBoxShowSummary.Checked = pp.GetValue("GefundenVon", "ShowSummary", true);
      checkBoxOnlyCurrent.Checked = pp.GetValue("GefundenVon", "OnlyCurrent", false);
      SpinUpDownHelper.Value(upDownMaxEntries, pp.GetValue("GefundenVon", "MaxEntriesPerCache", 10));

      GefundenVon.FillFriendsMapping(userMapping, null, pp, true);

      // Cleared first, so a second Init replaces the rows of the first instead of appending to
      // them.
      twoNameList.Clear();
      foreach (var entry in userMapping) {
        twoNameList.Add(new TwoName(entry.Key, entry.Value));
      }
      // The example names appear only when the profile holds no mapping at all.
      if (twoNameList.Count == 0) { // add some default values
        twoNameList.Add(new TwoName("Wanderer42", "wand"));
        twoNameList.Add(new TwoName("Bergfalke", "bfal"));
        twoNameList.Add(new TwoName("Waldlaeufer", "wald"));
      }
      // Unbound rows: Mono's grid drops and then fails on a row the user adds to a bound list.
      ShowTwoNames();

      // This only warns. The dialog stays usable even when the field is missing.
      if (!HasGefundenVonCustomField()) {
        MessageBox.Show(bravebexForm, "Das Datenbank Feld 'GefundenVon' ist in der GSAK Datenbank nicht vorhanden.\n" +
                                "Gehe in GSAK zu 'Edit'-'Custom Fields' und füge ein Feld mit dem Namen 'GefundenVon' zu deiner GSAK Datenbank hinzu!",
                                "Fehlendes Datenbank Feld",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }

      // A dialog that starts automatically gets a taskbar entry. An interactive one does not.
      ShowInTaskbar = autoStart;
    }

    protected bool HasGefundenVonCustomField() {
      // Open throws when the file is missing, and nothing here catches it, so the exception leaves
      // Init.
      string gsakFilename = InputControl.getGsakFileName(filename);
      // FailIfMissing makes Open throw when the file does not exist, instead of creating an empty
      // database.
      using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source=\"{0}\";FailIfMissing=True;Pooling=True;Read Only=False;JournalMode=Persist;Synchronous=Off", gsakFilename))) {
        conn.Open();
        ISet<string> customFields = GSAKReader.ReadCustomFields(conn);
        conn.Close();
        return customFields.Contains("GefundenVon");
      }
    }

    /// <summary>
    /// Writes every setting back under the same key Init reads it from, so the next Init restores
    /// it.
    /// </summary>
    protected void CollectData() {
      Profile pp = FormHelper.GetProfile();
      pp.SetValue("GefundenVon", "Template1", textBoxVorlage1.Text);
      pp.SetValue("GefundenVon", "MaxAge1", (int)upDownAge1.Value);
      pp.SetValue("GefundenVon", "Template2", textBoxVorlage2.Text);
      pp.SetValue("GefundenVon", "MaxAge2", (int)upDownAge2.Value);
      pp.SetValue("GefundenVon", "Template3", textBoxVorlage3.Text);
      // An empty separator is stored as "@@", which has length 2, so Init unwraps it with
      // Substring(1, 0) back to "".
      pp.SetValue("GefundenVon", "Separator", "@" + textBoxSeparator.Text + "@");
      pp.SetValue("GefundenVon", "SortAscending", checkBoxSortAscending.Checked);
      pp.SetValue("GefundenVon", "ShowSummary", checkBoxShowSummary.Checked);
      pp.SetValue("GefundenVon", "OnlyCurrent", checkBoxOnlyCurrent.Checked);
      pp.SetValue("GefundenVon", "MaxEntriesPerCache", (int)upDownMaxEntries.Value);

      // Rows with an empty name are dropped. When a name appears twice, the later row's short name
      // wins and only one entry is saved.
      ReadTwoNames();
      userMapping.Clear();
      foreach (TwoName entry in twoNameList) {
        if (!string.IsNullOrEmpty(entry.FirstName)) {
          userMapping[entry.FirstName] = entry.SecondName;
        }
      }
      // Each User.i key is paired with the ShortUser.i key at the same index.
      int i = 0;
      foreach (var entry in userMapping) {
        pp.SetValue("GefundenVon", "User." + i, entry.Key);
        pp.SetValue("GefundenVon", "ShortUser." + i, entry.Value);
        i++;
      }
      // The loop above rewrote indices 0 to i-1. This removes the leftover User entries of a
      // longer, older list, so they are not read back. It stops at the first missing index and
      // never goes past 999.
      for (; i <= 999; i++) {
        if (pp.GetValue("GefundenVon", "User." + i, null) == null) break;
        pp.RemoveEntry("GefundenVon", "User." + i);
      }
    }

    /// <summary>
    /// The run is synchronous on the UI thread: Doit returns only when it is finished, then the
    /// cursor is reset and the form closes.
    /// </summary>
    private void buttonUndLos_Click(object sender, EventArgs e) {
      TopLevel = true;
      this.BringToFront();
      CollectData();
      this.Cursor = Cursors.WaitCursor;
      GefundenVon gefundenVon = new GefundenVon();
      char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
      // RemoveEmptyEntries ignores a trailing separator, so "C:\x\db\" still yields "db". An empty
      // filename makes Last() throw.
      string[] pieces = filename.Split(separators, StringSplitOptions.RemoveEmptyEntries);
      // The run gets this form and only the last path segment, so "C:\GSAK\data\Default" passes
      // "Default".
      gefundenVon.Init(this, pieces.Last());
      // Only cache waypoints are passed. Without a BravebexForm, the option is ignored and every cache
      // is processed.
      if (checkBoxOnlyCurrent.Checked && bravebexForm != null) {
        IList<string> onlyCachesNames = bravebexForm.Waypoints.Where(wp => wp.IsCache).Select(wp => wp.Name).ToList();
        gefundenVon.ListOfCaches = onlyCachesNames;
      }
      gefundenVon.Doit(filename);
      this.Cursor = Cursors.Default;
      Close();
    }



    /// <summary>
    /// These placeholders are non-empty, so a row left unedited is saved as a real mapping.
    /// </summary>
    private void dataGridView_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e) {
      DataGridViewCellCollection cells = e.Row.Cells;
      // Index 0 is the name column and 1 the short-name column, in the order the designer adds
      // them.
      cells[0].Value = "<Cacher Name>";
      cells[1].Value = "<Kurzname>";
    }

    private void buttonCancel_Click(object sender, EventArgs e) {
      Close();
    }

    private void GefundenVonForm_Shown(object sender, EventArgs e) {
      TopLevel = true;
      this.BringToFront();
      // The flag is cleared before DoEvents, so a re-entrant Shown cannot start the run twice.
      // DoEvents and Yield let the form paint before the long run blocks the UI thread.
      if (autoStart) {
        autoStart = false;
        Application.DoEvents();
        Thread.Yield();
        buttonUndLos_Click(sender, e);
      }
    }

    #region IStatusVisualizer interface implementaion

    public string StatusText {
      get { return statusLabel.Text; }
      set {
        statusLabel.Text = value;
        // The run executes on the UI thread, so the label only repaints when messages are pumped
        // here.
        Application.DoEvents();
      }
    }

    /// <summary>
    /// DoEvents lets the close be processed at once, while the run still holds the UI thread.
    /// </summary>
    public void CloseVisualizer() {
      Close();
      Application.DoEvents();
    }

    #endregion

    /// <summary>
    /// This saves the settings without filling the database field.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e) {
      Cursor = Cursors.WaitCursor;
      CollectData();
      Close();
      Cursor = Cursors.Default;
    }

    /// <summary>
    /// Uses the same key that FormClosed saves the position under.
    /// </summary>
    private void GefundenVonForm_Load(object sender, EventArgs e) {
      FormHelper.RestoreFormPosition(this, "GefundenVonForm");
      dataGridView.RowHeadersWidth = 24;
    }

    private void GefundenVonForm_FormClosed(object sender, FormClosedEventArgs e) {
      FormHelper.SaveFormPosition(this, "GefundenVonForm");
    }

    /// <summary>
    /// Moves the current row up one place. Nothing happens on the first row or when there is no
    /// current row.
    /// </summary>
    private void buttonUp_Click(object sender, EventArgs e) {
      if (dataGridView.CurrentRow != null) {
        int current = dataGridView.CurrentRow.Index;
        if (current > 0) {
          int dest = current - 1;
          SwapTwoNames(current, dest);
          // ShowTwoNames rebuilt every row, so the selection and current cell are set again on the
          // moved row.
          dataGridView.Rows[dest].Selected = true;
          dataGridView.CurrentCell = dataGridView.Rows[dest].Cells[0];
        }
      }
    }

    /// <summary>
    /// With three rows, indices 0 to 2, the bound is 2, so row 1 moves to 2 and row 2 stays where
    /// it is.
    /// </summary>
    private void buttonDown_Click(object sender, EventArgs e) {
      if (dataGridView.CurrentRow != null) {
        int current = dataGridView.CurrentRow.Index;
        // The bound excludes the grid's new-row line, whose index equals the list count.
        if (current < twoNameList.Count - 1) {
          int dest = current + 1;
          SwapTwoNames(current, dest);
          dataGridView.Rows[dest].Selected = true;
          dataGridView.CurrentCell = dataGridView.Rows[dest].Cells[0];
        }
      }
    }

    /// <summary>
    /// Remove then insert is correct for adjacent moves. After the removal, index "to" lands the
    /// item just past or just before its neighbour.
    /// </summary>
    private void SwapTwoNames(int from, int to) {
      // Reads the grid first so that edits not yet in the list survive the rebuild.
      ReadTwoNames();
      TwoName swap = twoNameList[from];
      // For example, moving from 2 to 1 in [A,B,C] removes C to give [A,B], then inserting at 1
      // gives [A,C,B].
      twoNameList.RemoveAt(from);
      twoNameList.Insert(to, swap);
      ShowTwoNames();
    }

    /// <summary>
    /// Reads the grid first so that unsaved edits are sorted with the rest, then rebuilds the grid
    /// in the new order.
    /// </summary>
    private void buttonSort_Click(object sender, EventArgs e) {
      ReadTwoNames();
      twoNameList.Sort();
      ShowTwoNames();
    }

    /// <summary>
    /// Replaces all grid rows with the list. Any grid edit not yet read back is lost, so callers
    /// read the grid first whenever it may hold edits.
    /// </summary>
    private void ShowTwoNames() {
      dataGridView.Rows.Clear();
      foreach (TwoName entry in twoNameList) {
        dataGridView.Rows.Add(entry.FirstName, entry.SecondName);
      }
    }

    /// <summary>
    /// Skips the grid's new-row line. A null name can reach the list; Compare treats it as "" and
    /// CollectData skips it.
    /// </summary>
    private void ReadTwoNames() {
      twoNameList.Clear();
      foreach (DataGridViewRow row in dataGridView.Rows) {
        if (!row.IsNewRow) {
          twoNameList.Add(new TwoName((string)row.Cells[0].Value, (string)row.Cells[1].Value));
        }
      }
    }

    /// <summary>
    /// The designer's container owns the tooltip, so disposing the container also disposes the
    /// tooltip.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Texts, sizes and positions come from the form's resources through ApplyResources. The limits
    /// set here bound the spin boxes: ages 1 to 1000 and 1 to 10000, entries 1 to 200. Enter
    /// triggers buttonUndLos and Escape triggers buttonCancel.
    /// </summary>
    private void InitializeComponent() {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(GefundenVonForm));
      this.buttonCancel = new Button();
      this.buttonUndLos = new Button();
      this.checkBoxSortAscending = new CheckBox();
      this.checkBoxShowSummary = new CheckBox();
      this.textBoxVorlage1 = new ComboBox();
      this.label1 = new Label();
      this.label2 = new Label();
      this.upDownAge1 = new NumericUpDown();
      this.label3 = new Label();
      this.label4 = new Label();
      this.upDownAge2 = new NumericUpDown();
      this.label5 = new Label();
      this.label6 = new Label();
      this.textBoxVorlage2 = new ComboBox();
      this.label7 = new Label();
      this.textBoxVorlage3 = new ComboBox();
      this.label8 = new Label();
      this.upDownMaxEntries = new NumericUpDown();
      this.label9 = new Label();
      this.textBoxSeparator = new ComboBox();
      this.dataGridView = new DataGridView();
      this.colName = new DataGridViewTextBoxColumn();
      this.ShortName = new DataGridViewTextBoxColumn();
      this.label10 = new Label();
      this.checkBoxOnlyCurrent = new CheckBox();
      this.toolTip1 = new ToolTip(this.components);
      this.statusLabel = new Label();
      this.buttonOK = new Button();
      this.panelArrows = new Panel();
      this.buttonUp = new Button();
      this.buttonDown = new Button();
      this.buttonSort = new Button();
      ((ISupportInitialize)(this.upDownAge1)).BeginInit();
      ((ISupportInitialize)(this.upDownAge2)).BeginInit();
      ((ISupportInitialize)(this.upDownMaxEntries)).BeginInit();
      ((ISupportInitialize)(this.dataGridView)).BeginInit();
      this.panelArrows.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
      // 
      // buttonUndLos
      // 
      resources.ApplyResources(this.buttonUndLos, "buttonUndLos");
      this.buttonUndLos.Name = "buttonUndLos";
      this.buttonUndLos.UseVisualStyleBackColor = true;
      this.buttonUndLos.Click += new EventHandler(this.buttonUndLos_Click);
      // 
      // checkBoxSortAscending
      // 
      resources.ApplyResources(this.checkBoxSortAscending, "checkBoxSortAscending");
      this.checkBoxSortAscending.Name = "checkBoxSortAscending";
      this.checkBoxSortAscending.UseVisualStyleBackColor = true;
      // 
      // checkBoxShowSummary
      // 
      resources.ApplyResources(this.checkBoxShowSummary, "checkBoxShowSummary");
      this.checkBoxShowSummary.Name = "checkBoxShowSummary";
      this.checkBoxShowSummary.UseVisualStyleBackColor = true;
      // 
      // textBoxVorlage1
      // 
      resources.ApplyResources(this.textBoxVorlage1, "textBoxVorlage1");
      this.textBoxVorlage1.FormattingEnabled = true;
      this.textBoxVorlage1.Items.AddRange(new object[] {
        resources.GetString("textBoxVorlage1.Items"),
        resources.GetString("textBoxVorlage1.Items1")});
      this.textBoxVorlage1.Name = "textBoxVorlage1";
      this.toolTip1.SetToolTip(this.textBoxVorlage1, resources.GetString("textBoxVorlage1.ToolTip"));
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // upDownAge1
      // 
      resources.ApplyResources(this.upDownAge1, "upDownAge1");
      this.upDownAge1.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
      this.upDownAge1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.upDownAge1.Name = "upDownAge1";
      this.upDownAge1.Value = new decimal(new int[] { 100, 0, 0, 0 });
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // upDownAge2
      // 
      resources.ApplyResources(this.upDownAge2, "upDownAge2");
      this.upDownAge2.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.upDownAge2.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.upDownAge2.Name = "upDownAge2";
      this.upDownAge2.Value = new decimal(new int[] { 800, 0, 0, 0 });
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // textBoxVorlage2
      // 
      resources.ApplyResources(this.textBoxVorlage2, "textBoxVorlage2");
      this.textBoxVorlage2.FormattingEnabled = true;
      this.textBoxVorlage2.Items.AddRange(new object[] {
        resources.GetString("textBoxVorlage2.Items"),
        resources.GetString("textBoxVorlage2.Items1")});
      this.textBoxVorlage2.Name = "textBoxVorlage2";
      this.toolTip1.SetToolTip(this.textBoxVorlage2, resources.GetString("textBoxVorlage2.ToolTip"));
      // 
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.Name = "label7";
      // 
      // textBoxVorlage3
      // 
      resources.ApplyResources(this.textBoxVorlage3, "textBoxVorlage3");
      this.textBoxVorlage3.FormattingEnabled = true;
      this.textBoxVorlage3.Items.AddRange(new object[] {
        resources.GetString("textBoxVorlage3.Items"),
        resources.GetString("textBoxVorlage3.Items1")});
      this.textBoxVorlage3.Name = "textBoxVorlage3";
      this.toolTip1.SetToolTip(this.textBoxVorlage3, resources.GetString("textBoxVorlage3.ToolTip"));
      // 
      // label8
      // 
      resources.ApplyResources(this.label8, "label8");
      this.label8.Name = "label8";
      // 
      // upDownMaxEntries
      // 
      resources.ApplyResources(this.upDownMaxEntries, "upDownMaxEntries");
      this.upDownMaxEntries.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
      this.upDownMaxEntries.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.upDownMaxEntries.Name = "upDownMaxEntries";
      this.upDownMaxEntries.Value = new decimal(new int[] { 10, 0, 0, 0 });
      // 
      // label9
      // 
      resources.ApplyResources(this.label9, "label9");
      this.label9.Name = "label9";
      // 
      // textBoxSeparator
      // 
      resources.ApplyResources(this.textBoxSeparator, "textBoxSeparator");
      this.textBoxSeparator.FormattingEnabled = true;
      this.textBoxSeparator.Items.AddRange(new object[] {
        resources.GetString("textBoxSeparator.Items"),
        resources.GetString("textBoxSeparator.Items1"),
        resources.GetString("textBoxSeparator.Items2")});
      this.textBoxSeparator.Name = "textBoxSeparator";
      // 
      // dataGridView
      // 
      this.dataGridView.AllowUserToOrderColumns = true;
      this.dataGridView.AllowUserToResizeRows = false;
      resources.ApplyResources(this.dataGridView, "dataGridView");
      this.dataGridView.BackgroundColor = SystemColors.ControlLight;
      this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridView.Columns.AddRange(new DataGridViewColumn[] {
        this.colName,
        this.ShortName});
      // Set after the columns exist: Mono's grid fails to size columns that are still being added.
      this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
      this.dataGridView.MultiSelect = false;
      this.dataGridView.Name = "dataGridView";
      this.dataGridView.DefaultValuesNeeded += new DataGridViewRowEventHandler(this.dataGridView_DefaultValuesNeeded);
      // 
      // colName
      // 
      this.colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      this.colName.DataPropertyName = "FirstName";
      this.colName.FillWeight = 60F;
      resources.ApplyResources(this.colName, "colName");
      this.colName.MaxInputLength = 50;
      this.colName.Name = "colName";
      // 
      // ShortName
      // 
      this.ShortName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      this.ShortName.DataPropertyName = "SecondName";
      this.ShortName.FillWeight = 40F;
      resources.ApplyResources(this.ShortName, "ShortName");
      this.ShortName.MaxInputLength = 20;
      this.ShortName.Name = "ShortName";
      // 
      // label10
      // 
      resources.ApplyResources(this.label10, "label10");
      this.label10.Name = "label10";
      // 
      // checkBoxOnlyCurrent
      // 
      resources.ApplyResources(this.checkBoxOnlyCurrent, "checkBoxOnlyCurrent");
      this.checkBoxOnlyCurrent.Name = "checkBoxOnlyCurrent";
      this.checkBoxOnlyCurrent.UseVisualStyleBackColor = true;
      // 
      // toolTip1
      // 
      this.toolTip1.AutomaticDelay = 300;
      // 
      // statusLabel
      // 
      resources.ApplyResources(this.statusLabel, "statusLabel");
      this.statusLabel.Name = "statusLabel";
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
      // 
      // panelArrows
      // 
      this.panelArrows.Controls.Add(this.buttonUp);
      this.panelArrows.Controls.Add(this.buttonDown);
      resources.ApplyResources(this.panelArrows, "panelArrows");
      this.panelArrows.Name = "panelArrows";
      // 
      // buttonUp
      // 
      resources.ApplyResources(this.buttonUp, "buttonUp");
      this.buttonUp.Name = "buttonUp";
      this.buttonUp.UseVisualStyleBackColor = true;
      this.buttonUp.Click += new EventHandler(this.buttonUp_Click);
      // 
      // buttonDown
      // 
      resources.ApplyResources(this.buttonDown, "buttonDown");
      this.buttonDown.Name = "buttonDown";
      this.buttonDown.UseVisualStyleBackColor = true;
      this.buttonDown.Click += new EventHandler(this.buttonDown_Click);
      // 
      // buttonSort
      // 
      resources.ApplyResources(this.buttonSort, "buttonSort");
      this.buttonSort.Name = "buttonSort";
      this.buttonSort.UseVisualStyleBackColor = true;
      this.buttonSort.Click += new EventHandler(this.buttonSort_Click);
      // 
      // GefundenVonForm
      // 
      this.AcceptButton = this.buttonUndLos;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.buttonSort);
      this.Controls.Add(this.panelArrows);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.statusLabel);
      this.Controls.Add(this.checkBoxOnlyCurrent);
      this.Controls.Add(this.label10);
      this.Controls.Add(this.dataGridView);
      this.Controls.Add(this.label9);
      this.Controls.Add(this.textBoxSeparator);
      this.Controls.Add(this.upDownMaxEntries);
      this.Controls.Add(this.label8);
      this.Controls.Add(this.label7);
      this.Controls.Add(this.textBoxVorlage3);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.upDownAge2);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.textBoxVorlage2);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.upDownAge1);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.textBoxVorlage1);
      this.Controls.Add(this.checkBoxShowSummary);
      this.Controls.Add(this.checkBoxSortAscending);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonUndLos);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GefundenVonForm";
      this.ShowInTaskbar = false;
      this.FormClosed += new FormClosedEventHandler(this.GefundenVonForm_FormClosed);
      this.Load += new EventHandler(this.GefundenVonForm_Load);
      this.Shown += new EventHandler(this.GefundenVonForm_Shown);
      ((ISupportInitialize)(this.upDownAge1)).EndInit();
      ((ISupportInitialize)(this.upDownAge2)).EndInit();
      ((ISupportInitialize)(this.upDownMaxEntries)).EndInit();
      ((ISupportInitialize)(this.dataGridView)).EndInit();
      this.panelArrows.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    /// <summary>
    /// A mapping row bound to the grid. The parameterless constructor lets the binding list create
    /// rows for new grid lines.
    /// </summary>
    protected class TwoName : IComparer<TwoName>, IComparable<TwoName>{
      protected string firstName;
      protected string secondName;

      /// <summary>
      /// Both names start as empty strings, not null.
      /// </summary>
      public TwoName() {
        this.firstName = this.secondName = "";
      }

      public TwoName(string first, string second) {
        this.firstName = first;
        this.secondName = second;
      }

      public string FirstName { [DebuggerStepThrough] get { return firstName; } [DebuggerStepThrough] set { firstName = value; } }
      public string SecondName { [DebuggerStepThrough] get { return secondName; } [DebuggerStepThrough] set { secondName = value; } }
      /// <summary>
      /// Shows as "name/short", for example "Bergfalke/bfal".
      /// </summary>
      override public string ToString() {
        return FirstName + "/" + SecondName;
      }

      /// <summary>
      /// The explicit interface member forwards to the public Compare, so both interfaces share one
      /// ordering.
      /// </summary>
      int IComparer<TwoName>.Compare(TwoName x, TwoName y) {
        return Compare(x, y);
      }

      /// <summary>
      /// Rows sort by name and then by short name, with null treated as "". The comparison is
      /// culture-sensitive.
      /// </summary>
      public int Compare(TwoName x, TwoName y) {
        int res = String.Compare(x.FirstName ?? "", y.FirstName ?? "");
        if (res == 0) {
          res = String.Compare(x.SecondName ?? "", y.SecondName ?? "");
        }
        return res;
      }

      /// <summary>
      /// Compares this row with other by name and then by short name, so ("Berg","b") sorts after
      /// ("Berg","a").
      /// </summary>
      public int CompareTo(TwoName other) {
        return Compare(this, other);
      }
    }

  }
}
