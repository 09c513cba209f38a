// The host's part: a project, the plug-in loaded, cables read from standard input.
using System;
using System.Windows.Forms;
using AldaVio;
using AldaVio.Delegates;
using AldaVio.Enums;
using AldaVio.JFNumbers;
using AldaVio.SettingsForm;

public static class Program
{
  /// <summary>
  /// Builds an in-memory project with two jackfields, JF1 at MCR and JF2 at TX, whose flags differ
  /// only in case, and a camera with no flags. Signal types VIDEO and AUDIO carry cable prefixes V
  /// and A, and the tests reuse this project.
  /// </summary>
  public static Workspace OpenProject()
  {
    Workspace ws = new();
    ws.CurrentProjectConnection.Systems.AddRange([new() { Sysname = "JF1", Location = "MCR", Flags = "Jackfield" },
      new() { Sysname = "JF2", Location = "TX", Flags = "JACKFIELD" }, new() { Sysname = "CAM1", Location = "Studio A" }]);
    ws.CurrentProjectConnection.SignalTypes.AddRange([new() { Name = "VIDEO", CableNoPrefix = "V" }, new() { Name = "AUDIO", CableNoPrefix = "A" }]);
    return ws;
  }

  public static QueryNextNumberEventArgs AddCable(Workspace ws, string line)
  {
    // There is no quoting, so a field cannot contain a comma; fewer than seven fields throws
    // IndexOutOfRangeException.
    string[] f = line.Split(',');
    // An optional eighth field must name a CableErrors member exactly, or Enum.Parse throws;
    // without it, error 0 (Success) is passed.
    return ws.AddCable(new() { SRCSys = f[0], SRCLoc = f[1], SRCPin = f[2], DestSys = f[3], DestLoc = f[4], DestPin = f[5], SignalType = f[6] },
      f.Length > 7 ? (CableErrors)Enum.Parse(typeof(CableErrors), f[7]) : 0);
  }

  public static void Main(string[] args)
  {
    Workspace ws = OpenProject();
    MyPlugin plugin = new();
    // If permission is refused the method returns before Load, so nothing is registered.
    if (!plugin.HasPermissionToRun(ws, new())) return;
    plugin.Load(ws);
    if (args.Length > 0 && args[0] == "settings")
    {
      // Load must already have registered this page, because Find returns null when no caption
      // matches.
      SettingsPanelItem page = SettingsPanelItemsContainer.SettingsPanelItems.Find(p => p.Caption == "JF Numbering");
      Form form = new() { Text = page.Caption };
      form.Controls.Add((Control)Activator.CreateInstance(page.Type, ws));
      // Application.Run blocks until the window closes, and only then are cables read.
      Application.Run(form);
    }
    // Reads until end of input, printing each cable's number (blank when none was given) and
    // whether a handler claimed it.
    for (string line; (line = Console.ReadLine()) != null;)
    {
      QueryNextNumberEventArgs e = AddCable(ws, line);
      Console.WriteLine("{0} handled: {1}", e.AddedCable.CableNo, e.Handled);
    }
    plugin.Unload(ws);
  }
}
