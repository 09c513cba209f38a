/*
 * Exercises MyPlugin through the example host. Each test gets a fresh project from
 * Program.OpenProject and a new plug-in that must pass its permission check and load in the
 * constructor; Dispose unloads it afterwards. Cables go in as the comma lines Program.AddCable
 * parses. The checks read the cable number, the Handled flag, the status bar item, the
 * command-line history and the static settings-page list, which every workspace shares.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AldaVio;
using AldaVio.Delegates;
using AldaVio.GlobalDataAccess;
using AldaVio.JFNumbers;
using Xunit;
using static AldaVio.SettingsForm.SettingsPanelItemsContainer;

public class PluginTests : IDisposable
{
  readonly Workspace ws = Program.OpenProject();
  readonly MyPlugin plugin = new();

  public PluginTests()
  {
    Assert.True(plugin.HasPermissionToRun(ws, new()));
    plugin.Load(ws);
  }

  public void Dispose() => plugin.Unload(ws);

  QueryNextNumberEventArgs Add(string line = "CAM1,Studio A,1,JF1,MCR,12,VIDEO")
  {
    var e = Program.AddCable(ws, line);
    // Whatever happens while a cable is numbered, the wait form must be hidden again by the time
    // the event returns.
    Assert.False(ws.MainForm.WaitFormShown);
    return e;
  }

  [Fact]
  public void LoadAddsCheckedItemThirdAndOnePage()
  {
    // Index 2 because the status bar already holds two host items.
    var item = ws.MainForm.ribbonStatusBar1.ItemLinks[2].Item;
    Assert.Equal(("JF Cable Number Enabled", true), (item.Caption, item.Checked));
    // The page list is static, so loading a second plug-in on another project must still leave
    // exactly one JF Numbering page.
    new MyPlugin().Load(Program.OpenProject());
    Assert.Equal("Project", Assert.Single(SettingsPanelItems, p => p.Caption == "JF Numbering").Category);
  }

  [Fact]
  public void UnloadRemovesItemPageAndHandler()
  {
    plugin.Unload(ws);
    Assert.Equal(2, ws.MainForm.ribbonStatusBar1.ItemLinks.Count);
    Assert.Empty(SettingsPanelItems);
    // With its handler gone the cable keeps a null number; Dispose then calls Unload once more.
    Assert.Null(Add().AddedCable.CableNo);
  }

  [Fact]
  public void UncheckedItemLeavesCables()
  {
    ws.MainForm.ribbonStatusBar1.ItemLinks[2].Item.Checked = false;
    // Unchecking the status bar item turns numbering off while the plug-in stays loaded.
    Assert.Null(Add().AddedCable.CableNo);
  }

  [Fact]
  public void NamesCableAfterJackfieldEnd()
  {
    var e = Add();
    // The default format "{2}{3}" gives JF1 followed by pin 12, and the command line records
    // exactly one message.
    Assert.Equal(("JF112", true), (e.AddedCable.CableNo, e.Handled));
    Assert.NotNull(e.AddedCable.CableMask);
    Assert.Equal("The JF Number Plugin Generated CableNo: JF112", Assert.Single(ws.MainForm.TheCommandLine));
  }

  /// <summary>
  /// Both ends being jackfields, source JF1 pin 3 wins by default, giving JF13. A location not
  /// matching the project (JF1 at TX) leaves the number null. In the AUDIO case, {0}/{1}{2}.{3}
  /// traces to AUDIO/ + A + JF1 + .12. A cable error still gets a number but is not marked handled.
  /// </summary>
  [Theory]
  [InlineData("JF2,TX,7,CAM1,Studio A,1,VIDEO", "JF27", true)]
  [InlineData("JF1,MCR,3,JF2,TX,4,VIDEO", "JF13", true)]
  [InlineData("CAM1,Studio A,1,JF1,TX,2,VIDEO", null, false)]
  [InlineData("CAM1,Studio A,1,P1,MCR,2,VIDEO", null, false)]
  [InlineData("CAM1,Studio A,1,JF1,MCR,12,AUDIO", "AUDIO/AJF1.12", true, "WCJFNO_FMT_STRING", "{0}/{1}{2}.{3}")]
  [InlineData("CAM1,Studio A,1,JF1,MCR,12,VIDEO,OnlySrc", "JF112", false)]
  [InlineData("CAM1,Studio A,1,JF1,MCR,12,VIDEO,OnlyDst", "JF112", false)]
  public void NumberingRules(string line, string cableNo, bool handled, string key = "", string value = "")
  {
    // P1's flag merely contains Jackfield and does not count, while JF2's upper-case JACKFIELD
    // does in the first case.
    ws.CurrentProjectConnection.Systems.Add(new() { Sysname = "P1", Location = "MCR", Flags = "Jackfield panel" });
    // Only the AUDIO case sets a real key; the others store an empty value under the bare
    // directory name.
    SettingsUtilities.SetProjectSetting(SettingsPaths.CableNumberingDir, key, value, ws);
    var e = Add(line);
    Assert.Equal(cableNo, e.AddedCable.CableNo);
    Assert.Equal(handled, e.Handled);
  }

  [Fact]
  public void SettingsPageWritesSettingsForNextCable()
  {
    var page = (Control)Activator.CreateInstance(SettingsPanelItems.Single().Type, ws);
    var format = page.Controls.OfType<TextBox>().Single();
    var checks = page.Controls.OfType<CheckBox>().ToDictionary(c => c.Text);
    Assert.Equal(("{2}{3}", true, false), (format.Text, checks["Source wins"].Checked, checks["Destination wins"].Checked));
    format.Text = "{1}{3}";
    checks["Destination wins"].Checked = true;
    // With both boxes checked the destination end is used: the format "{1}{3}" gives prefix V plus
    // JF2's pin 4, so the result is V4.
    Assert.Equal("V4", Add("JF1,MCR,3,JF2,TX,4,VIDEO").AddedCable.CableNo);
  }
}
