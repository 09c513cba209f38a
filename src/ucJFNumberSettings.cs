/*
 * Builds the JF Numbering settings page from a format text box and two check boxes. Each control
 * takes its starting value from the project's settings under the cable-numbering directory and
 * writes back on every change, with no save step, so the next cable added already uses the new
 * value. Stored values are read only once, when the page is constructed. Callers such as Program
 * and the tests create the page by reflection from its registered type, passing the workspace as
 * the only constructor argument.
 */
using System.Windows.Forms;
using static AldaVio.GlobalDataAccess.SettingsPaths;
using static AldaVio.GlobalDataAccess.SettingsUtilities;

namespace AldaVio.JFNumbers
{
  /// <summary>
  /// The "JF Numbering" project settings page: the settings MyPlugin reads, written back on change.
  /// </summary>
  public class ucJFNumberSettings : UserControl
  {
    /// <summary>
    /// Kept so the check-box handlers made later in AddCheckBox can read and write this project's
    /// settings.
    /// </summary>
    private Workspace WorkSpace { get; set; }

    public ucJFNumberSettings(Workspace ws)
    {
      WorkSpace = ws;
      Dock = DockStyle.Fill;

      TextBox txtFormat = new TextBox();
      txtFormat.Dock = DockStyle.Top;
      // The default "{2}{3}" joins the jackfield system and the pin, so a cable on JF1 pin 12
      // becomes "JF112".
      txtFormat.Text = GetProjectSetting(CableNumberingDir, "WCJFNO_FMT_STRING", "{2}{3}", ws);
      txtFormat.TextChanged += (s, e) => SetProjectSetting(CableNumberingDir, "WCJFNO_FMT_STRING", txtFormat.Text, ws);

      // Docked controls stack from the last one added.
      Controls.Add(AddCheckBox("Destination wins", "WCJFNO_DST_WINS", false));
      // Following the rule above, the page shows from the top: label, format box, Source wins,
      // then Destination wins.
      Controls.Add(AddCheckBox("Source wins", "WCJFNO_SRC_WINS", true));
      Controls.Add(txtFormat);
      Controls.Add(new Label { Text = "Format: {0} signal type, {1} prefix, {2} jackfield system, {3} pin", Dock = DockStyle.Top, Height = 40 });
    }

    private CheckBox AddCheckBox(string caption, string key, bool defaultValue)
    {
      CheckBox chk = new CheckBox();
      chk.Text = caption;
      chk.Dock = DockStyle.Top;
      // The default is used only when the key is absent; a stored value that is not "true" or
      // "false" in any case shows unchecked, even if the default is true.
      chk.Checked = bool.TryParse(GetProjectSetting(CableNumberingDir, key, defaultValue.ToString(), WorkSpace), out bool value) && value;
      // bool.ToString stores "True" or "False", which the TryParse above reads back.
      chk.CheckedChanged += (s, e) => SetProjectSetting(CableNumberingDir, key, chk.Checked.ToString(), WorkSpace);
      return chk;
    }
  }
}
