/*
 * Numbers new cables whose source or destination system is flagged as a jackfield, replacing the
 * cable number with one built from a per-project format string. Load adds a checked status-bar
 * toggle, adds a "JF Numbering" settings panel entry, and subscribes to the workspace's
 * next-cable-number query; Unload reverses these. The handler reads the toggle, looks up both end
 * systems, picks one end, formats the number and sets Handled. Load must run before the handler or
 * Unload, since both use the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaVio;
using AldaVio.Interfaces;
using AldaVio.Forms;
using AldaVio.SettingsForm;
using AldaVio.Delegates;
using DevExpress.XtraBars;
using AldaVio.ProjectFile.DAL;
using AldaVio.GlobalDataAccess;
using AldaVio.HelperClasses;
using AldaVio.Enums;

namespace AldaVio.JFNumbers
{
  public class MyPlugin : AldaVio.Interfaces.IPluginCore
  {
    /// <summary>
    /// Status-bar toggle created in Load; while it is unchecked the handler returns without
    /// touching the event args.
    /// </summary>
    private BarCheckItem bci = null;
    private BarItemLink bil = null;
    /// <summary>
    /// Unload removes this instance, even if Load skipped adding it because an entry with the same
    /// caption already existed.
    /// </summary>
    private SettingsPanelItem spi = null;

    #region IPluginCore Members

    private Workspace WorkSpace { get; set; }

    /// <summary>
    /// Grants permission for any workspace and identity.
    /// </summary>
    public bool HasPermissionToRun(IWorkspace ws, Identity id)
    {
      return true;
    }

    public void Load(IWorkspace ws)
    {
      // Casts to the concrete Workspace because the status bar and events used below are reached
      // through it; any other IWorkspace implementation throws InvalidCastException here.
      WorkSpace = (Workspace)ws;

      #region Generate Rule 
      bci = new BarCheckItem();
      bci.Caption = "JF Cable Number Enabled";
      bci.Name = "AldaVio_JFNUMBER_Name";
      bci.Glyph = Properties.Resources.Run_Rules_Now;
      bci.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
      bci.Visibility = BarItemVisibility.Always;
      bci.Checked = true;
      bil = WorkSpace.MainForm.ribbonStatusBar1.ItemLinks.Insert(2, bci);


      spi = new SettingsPanelItem(typeof(ucJFNumberSettings), "JF Numbering", "Project", Properties.Resources.Run_Rules_Now);

      // Matches on caption only, so loading again does not add a second "JF Numbering" entry.
      bool found = false;
      foreach (SettingsPanelItem ipsi in SettingsPanelItemsContainer.SettingsPanelItems)
      {
        if (ipsi.Caption == spi.Caption)
        {
          found = true;
          break;
        }
      }
      if (!found)
      {
        SettingsPanelItemsContainer.SettingsPanelItems.Add(spi);
      }

   
      WorkSpace.QueryNextCableNumber += WorkSpace_QueryNextCableNumber;

      #endregion
    }

    public void Unload(IWorkspace ws)
    {
      WorkSpace.MainForm.ribbonStatusBar1.ItemLinks.Remove(bil);
      bci = null;
      WorkSpace.QueryNextCableNumber -= WorkSpace_QueryNextCableNumber;


      SettingsPanelItemsContainer.SettingsPanelItems.Remove(spi);

    }


    private void WorkSpace_QueryNextCableNumber(object sender, QueryNextNumberEventArgs e)
    {
      if (!bci.Checked) return;

      Workspace ws = (Workspace)sender;

      if (ws == null) return;

      // Every path after this point hides the wait form again, whether through the switch returns
      // or the final lines.
      ws.MainForm.ShowWaitForm();

      // Defaults: format "{2}{3}", source wins true, destination wins false; a value that fails to
      // parse leaves the flag false.
      string format = SettingsUtilities.GetProjectSetting(SettingsPaths.CableNumberingDir, "WCJFNO_FMT_STRING", "{2}{3}", ws);
      string temp = SettingsUtilities.GetProjectSetting(SettingsPaths.CableNumberingDir, "WCJFNO_SRC_WINS", true.ToString(), ws);
      bool preferSource = false;
      bool.TryParse(temp, out preferSource);

      temp = SettingsUtilities.GetProjectSetting(SettingsPaths.CableNumberingDir, "WCJFNO_DST_WINS", false.ToString(), ws);
      bool preferDest = false;
      bool.TryParse(temp, out preferDest);

      Utilities u = new Utilities(ws);

      Systems systemA = null, systemB = null;
      SystemsCollection sysc = new SystemsCollection(ws.CurrentProjectConnection);
      sysc.es.IsLazyLoadDisabled = true;

      // Matches the source end by system name and location; when Load() finds rows, the first row
      // is used.
      sysc.Query
        .Where(sysc.Query.Sysname == e.AddedCable.SRCSys &&
               sysc.Query.Location == e.AddedCable.SRCLoc);
      if (sysc.Query.Load())
      {
        systemA = sysc[0];
      }

      sysc = new SystemsCollection(ws.CurrentProjectConnection);
      sysc.es.IsLazyLoadDisabled = true;
      sysc.Query
        .Where(sysc.Query.Sysname == e.AddedCable.DestSys &&
               sysc.Query.Location == e.AddedCable.DestLoc);
      if (sysc.Query.Load())
      {
        systemB = sysc[0];
      }

      

      bool aJF = false, bJF = false;

      // The whole Flags value must equal "jackfield", ignoring case; a null or empty value counts
      // as not a jackfield.
      if (systemA != null && !String.IsNullOrEmpty(systemA.Flags))
        aJF = systemA.Flags.ToLower() == "jackfield";
      if (systemB != null && !String.IsNullOrEmpty(systemB.Flags))
        bJF = systemB.Flags.ToLower() == "jackfield";

      if (aJF || bJF)
      {
        // Both ends are JF: preferSource drops the destination end, preferDest the source end.
        if (aJF && bJF)
        {
          // With defaults (source true, destination false) the source end is used. If both are
          // true, both flags clear and the else branch below uses the destination.
          if (preferSource)
          {
            bJF = false;
          }
          if (preferDest)
          {
            aJF = false;
          }
        }

        SignalTypes signalType = u.GetSignalTypeByName(e.AddedCable.SignalType);


        // Format arguments: {0} signal type, {1} its prefix, {2} system, {3} pin; with the default
        // "{2}{3}", system "R1" and pin "7" give "R17".
        if (aJF)
        {
            e.AddedCable.CableNo = string.Format(format, e.AddedCable.SignalType,
                                             signalType.CableNoPrefix,
                                             e.AddedCable.SRCSys,
                                             e.AddedCable.SRCPin);

        }
        else
        {
          e.AddedCable.CableNo = string.Format(format, e.AddedCable.SignalType,
                                               signalType.CableNoPrefix,
                                               e.AddedCable.DestSys,
                                               e.AddedCable.DestPin);
        }


        // Only Success sets Handled to true, logs the number and sets the cable mask. OnlySrc and
        // any unlisted value fall through to the end, which sets Handled to false.
        switch (e.CableError)
        {
          case CableErrors.OnlySrc:
            break;
          case CableErrors.OnlyDst:
            e.Handled = false;
            ws.MainForm.HideWaitForm();
            return;
          case CableErrors.Success:
            ws.MainForm.TheCommandLine.AppendHistory(string.Format("The JF Number Plugin Generated CableNo: {0}", e.AddedCable.CableNo));
            e.AddedCable.CableMask = "[a-z A-Z0-9_\\.\\-\\,\\>]*";
            e.Handled = true;
            ws.MainForm.HideWaitForm();
            return;
          case CableErrors.NoCommonSignalType:
            e.Handled = false;
            ws.MainForm.HideWaitForm();
            return;
        }

      }
      // Also reached when neither end is a jackfield, in which case CableNo is left unchanged.
      ws.MainForm.HideWaitForm();
      e.Handled = false;
    }
    #endregion


  }
}
