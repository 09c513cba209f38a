// Stand-in for the host program: a workspace with its open project in memory, a main form with no window.
using System;
using System.Collections.Generic;
using System.Linq;
using AldaVio.Delegates;
using AldaVio.Enums;
using AldaVio.ProjectFile.DAL;

namespace AldaVio.Interfaces
{
  public interface IWorkspace { }
  public interface IPluginCore { bool HasPermissionToRun(IWorkspace ws, Identity id); void Load(IWorkspace ws); void Unload(IWorkspace ws); }
}

namespace AldaVio
{
  public class Identity { }
  public class ProjectConnection { public List<Systems> Systems = new(); public List<SignalTypes> SignalTypes = new(); public Dictionary<string, string> Settings = new(); }
  public class Workspace : Interfaces.IWorkspace
  {
    public Forms.MainForm MainForm = new();
    public ProjectConnection CurrentProjectConnection = new();
    public event EventHandler<QueryNextNumberEventArgs> QueryNextCableNumber;
    public QueryNextNumberEventArgs AddCable(Cables cable, CableErrors error)
    {
      QueryNextNumberEventArgs e = new() { AddedCable = cable, CableError = error };
      QueryNextCableNumber?.Invoke(this, e);
      return e;
    }
  }
}

namespace AldaVio.Forms
{
  public class CommandLine : List<string> { public void AppendHistory(string line) { Add(line); Console.WriteLine(line); } }
  public class MainForm
  {
    public DevExpress.XtraBars.RibbonStatusBar ribbonStatusBar1 = new();
    public CommandLine TheCommandLine = new();
    public bool WaitFormShown;
    public void ShowWaitForm() => WaitFormShown = true;
    public void HideWaitForm() => WaitFormShown = false;
  }
}

namespace AldaVio.Delegates
{
  public class QueryNextNumberEventArgs : EventArgs { public Cables AddedCable; public CableErrors CableError; public bool Handled; }
}

namespace AldaVio.Enums { public enum CableErrors { Success, OnlySrc, OnlyDst, NoCommonSignalType } }

namespace AldaVio.SettingsForm
{
  public class SettingsPanelItem(Type type, string caption, string category, System.Drawing.Image image) { public Type Type = type; public string Caption = caption, Category = category; }
  public static class SettingsPanelItemsContainer { public static List<SettingsPanelItem> SettingsPanelItems = new(); }
}

namespace AldaVio.GlobalDataAccess
{
  public static class SettingsPaths { public const string CableNumberingDir = "CableNumbering"; }
  public static class SettingsUtilities
  {
    public static string GetProjectSetting(string dir, string key, string value, Workspace ws) => ws.CurrentProjectConnection.Settings.TryGetValue(dir + key, out string stored) ? stored : value;
    public static void SetProjectSetting(string dir, string key, string value, Workspace ws) => ws.CurrentProjectConnection.Settings[dir + key] = value;
  }
}

namespace AldaVio.HelperClasses
{
  public class Utilities(Workspace ws) { public SignalTypes GetSignalTypeByName(string name) => ws.CurrentProjectConnection.SignalTypes.FirstOrDefault(t => t.Name == name); }
}

namespace AldaVio.ProjectFile.DAL
{
  public class Cables { public string SRCSys, SRCLoc, SRCPin, DestSys, DestLoc, DestPin, SignalType, CableNo, CableMask; }
  public class Systems { public string Sysname, Location, Flags; }
  public class SignalTypes { public string Name, CableNoPrefix; }

  public class Condition(Func<Systems, bool> test)
  {
    public bool Test(Systems s) => test(s);
    public static Condition operator &(Condition a, Condition b) => new(s => a.Test(s) && b.Test(s));
    public static bool operator true(Condition c) => false;
    public static bool operator false(Condition c) => false;
  }

  public class Column(Func<Systems, string> value)
  {
    public string Value(Systems s) => value(s);
    public static Condition operator ==(Column c, string v) => new(s => c.Value(s) == v);
    public static Condition operator !=(Column c, string v) => new(s => c.Value(s) != v);
  }

  // Its own query: Load adds the project's systems that match.
  public class SystemsCollection(ProjectConnection connection) : List<Systems>
  {
    private Condition where;
    public bool IsLazyLoadDisabled;
    public SystemsCollection es => this;
    public Column Sysname = new(s => s.Sysname), Location = new(s => s.Location);
    public SystemsCollection Query => this;
    public void Where(Condition condition) { where = condition; }
    public bool Load() { AddRange(connection.Systems.Where(where.Test)); return Count > 0; }
  }
}
