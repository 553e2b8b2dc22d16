using System;
using System.Linq;
using System.Text;

namespace QuadeDor
{
  /// <summary>
  /// Takes the low three bytes of an int in red, green, blue order. Example: 0x00FF8040 gives red
  /// 0x40, green 0x80, blue 0xFF.
  /// </summary>
  internal struct Color
  {
    private Color(int color)
      : this()
    {
      byte[] bytes = BitConverter.GetBytes(color);
      Red = bytes.ElementAtOrDefault(0);
      Green = bytes.ElementAtOrDefault(1);
      Blue = bytes.ElementAtOrDefault(2);
    }
    internal int Red { get; private set; }
    internal int Green { get; private set; }
    internal int Blue { get; private set; }

    internal static Color FromMFCARGB(int color)
    {
      return new Color(color);
    }
  }
}
