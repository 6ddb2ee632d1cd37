/*
 * A user control that holds a file name, a filter text and an additional-waypoints code, keeps
 * short histories of the first two, and turns user input into two events. Typing in either combo
 * box raises ValueChanged, while Enter or picking a history entry raises ReloadRequested. Code
 * that sets values (CommandLineArgument, AddFilenameAndFilterToHistory) turns on SuspendEvents
 * around its changes, so those writes fire neither event. Filename normalizes paths so a GSAK
 * account folder and its sqlite.db3 file give the same folder text, and GsakFilename maps that
 * folder back to the database file.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Bravebex;

namespace Bravebex.Controls
{
  public partial class InputControl : UserControl
  {
    //---------------------------------------------------------------------------
    public event EventHandler ReloadRequested;
    public event EventHandler ValueChanged;

    //---------------------------------------------------------------------------
    public InputControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// While true, the four handlers below raise no events; the methods here set it back to false
    /// when they finish.
    /// </summary>
    public bool SuspendEvents { get; set; }

    //---------------------------------------------------------------------------
    public void AddFilenameAndFilterToHistory()
    {
      // Moves the current file name and filter to the top of their histories. Trimming to at most
      // 9 entries before the insert keeps each list at 10 or fewer.
      SuspendEvents = true;
      ComboBox.ObjectCollection fnameItems = FilenameItems;
      while (fnameItems.Count >= 10) fnameItems.RemoveAt(fnameItems.Count - 1);
      string fname = Filename;
      // Removing first avoids a duplicate when the name is already listed; an empty name is
      // removed but not reinserted.
      fnameItems.Remove(fname);
      if (!string.IsNullOrEmpty(fname)) fnameItems.Insert(0, fname);
      // Re-assigns the saved text after the list edits, passing it through the Filename setter.
      Filename = fname;
      ComboBox.ObjectCollection fltItems = FilterItems;
      while (fltItems.Count >= 10) fltItems.RemoveAt(fltItems.Count - 1);
      string flt = Filter;
      fltItems.Remove(flt);
      // Filters that mention latitude or longitude, in any case, stay out of the history, as do
      // empty ones.
      if (!flt.ToLower().Contains("latitude") && !flt.ToLower().Contains("longitude") && !string.IsNullOrEmpty(flt)) fltItems.Insert(0, flt);
      Filter = flt;
      SuspendEvents = false;
    }

    //---------------------------------------------------------------------------
    public string CommandLineArgument
    {
      set
      {
        // Example: "C:\data||Name='x'||true" gives Filename "C:\data", Filter "Name='x'" and
        // AdditionalWaypoints "*". Without a third part, AdditionalWaypoints keeps its previous
        // text.
        SuspendEvents = true;
        // looks like: fname||filter||additionalWaypoints
        // or just     fname
        int idx1 = value.IndexOf("||");
        if (idx1 == -1)
        {
          Filename = value;
          Filter = "";
        }
        else
        {
          // The search starts past the first separator so that it finds the second "||".
          int idx2 = value.IndexOf("||", idx1 + 2);
          if (idx2 == -1)
          {
            Filename = value.Substring(0, idx1);
            Filter = value.Substring(idx1 + 2);
          }
          else
          {
            Filename = value.Substring(0, idx1);
            Filter = value.Substring(idx1 + 2, idx2 - idx1 - 2);
            AdditionalWaypoints = value.Substring(idx2 + 2).Trim();
          }
        }
        SuspendEvents = false;
      }
    }

    public bool IsGSAK
    {
      // True when the resolved path ends in .db3, ignoring case; an existing folder counts because
      // GsakFilename appends sqlite.db3 to it.
      get { return GsakFilename.ToLower().EndsWith(".db3"); }
    }


    //---------------------------------------------------------------------------
    public string Filename
    {
      get { return fileNameCombobox.Text; }
      set
      {
        // Example: " C:\GSAK\data\Default\sqlite.db3 " is trimmed, loses the 10 characters of
        // "sqlite.db3", then its one trailing backslash, giving "C:\GSAK\data\Default".
        value = value.Trim();
        // a command line argument?
        int idx = value.IndexOf("||");
        // need to cut it
        if (idx != -1)
          value = value.Substring(0, idx);
        // if the file is pointing directly to sqlite.db3, which is common if the user right clicks on that file and reloads
        // we would prefer to take just the account folder
        if (value.EndsWith("sqlite.db3"))
          value = value.Substring(0, value.Length - 10);
        // get rid of irritating last backslashes which could trap us if no *.db3 is found
        if (value.EndsWith("\\"))
          value = value.Substring(0, value.Length - 1);
        fileNameCombobox.Text = value;
      }
    }

    public string GsakFilename
    {
      get
      {
        string fname = Filename;
        return getGsakFileName(fname);
      }
    }

    /// <summary>
    /// An existing directory is treated as an account folder and gets "\sqlite.db3" appended; any
    /// other string, including a missing path, comes back unchanged.
    /// </summary>
    public static string getGsakFileName(string filename)
    {
      if (Directory.Exists(filename))
        return filename + "\\sqlite.db3";
      else
        return filename;
    }

    //---------------------------------------------------------------------------
    public ComboBox.ObjectCollection FilenameItems
    {
      get { return fileNameCombobox.Items; }
    }

    //---------------------------------------------------------------------------
    public string Filter
    {
      get { return filterCombobox.Text; }
      set
      {
        // Null becomes an empty string.
        value = value == null ? "" : value.Trim();
        filterCombobox.Text = value;
      }
    }

    //---------------------------------------------------------------------------
    public ComboBox.ObjectCollection FilterItems
    {
      get { return filterCombobox.Items; }
    }

    //---------------------------------------------------------------------------
    public string AdditionalWaypoints
    {
      get { return textBoxWaypoints.Text; }
      set
      {
        try
        {
          // "true" or "false" in any case become "*" or ""; any other text fails to parse and is
          // kept as given, so waypoint codes such as "FP" pass through.
          value = bool.Parse(value) ? "*" : "";
        }
        catch 
        { 
        }
        textBoxWaypoints.Text = value;
      }
    }



    //---------------------------------------------------------------------------
    private void combobox_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Enter requests a reload; the key is marked handled even while events are suspended, so the
      // combo box does no default processing of it.
      if (e.KeyChar == '\r')
      {
        if (!SuspendEvents && ReloadRequested != null)
          ReloadRequested(this, e);
        e.Handled = true;
      }
    }

    private void fileNameCombobox_TextChanged(object sender, System.EventArgs e)
    {
      if (!SuspendEvents && ValueChanged != null)
        ValueChanged(this, e);
    }
    private void filterCombobox_TextChanged(object sender, System.EventArgs e)
    {
      if (!SuspendEvents && ValueChanged != null)
        ValueChanged(this, e);
    }
    /// <summary>
    /// Choosing a list entry asks for a reload at once, unlike typing, which only raises
    /// ValueChanged.
    /// </summary>
    private void combobox_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (!SuspendEvents && ReloadRequested != null)
        ReloadRequested(this, e);
    }

    private void buttonWaypoints_Click(object sender, EventArgs e)
    {
      MessageBox.Show(this, "* = Alle\n" +
        "F = Final Location\n" +
        "P = Parking Area\n" +
        "Q = Virtual Stage\n" +
        "R = Reference Point\n" +
        "S = Physical Stage\n" +
        "T = Trailhead\n", "Wegpunkt Typ Info\n");

    }

  }
}
