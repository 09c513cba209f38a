// Stand-in for the DevExpress bar controls that the plug-in uses.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils { public enum DefaultBoolean { True } }

namespace DevExpress.XtraBars
{
  public enum BarItemVisibility { Always }
  public class BarCheckItem { public string Caption, Name; public Image Glyph; public Utils.DefaultBoolean AllowGlyphSkinning; public BarItemVisibility Visibility; public bool Checked; }
  public class BarItemLink { public BarCheckItem Item; }
  public class BarItemLinkCollection : List<BarItemLink>
  {
    public BarItemLink Insert(int index, BarCheckItem item) { Insert(index, new BarItemLink { Item = item }); return this[index]; }
  }
  // The host's own two items stand first.
  public class RibbonStatusBar { public BarItemLinkCollection ItemLinks = new() { new(), new() }; }
}
