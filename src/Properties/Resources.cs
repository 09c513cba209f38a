// Missing art: a blank 16x16 placeholder for the plug-in's glyph.
using System.Drawing;

namespace AldaVio.JFNumbers.Properties
{
  internal static class Resources
  {
    internal static readonly Bitmap Run_Rules_Now = new Bitmap(16, 16);
  }
}
