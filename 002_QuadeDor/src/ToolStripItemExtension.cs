using System.Windows.Forms;

namespace QuadeDor
{
  /// <summary>
  /// Методы расширения для 'ToolStripItem'
  /// </summary>
  static class ToolStripItemExtension
  {
    /// <summary>
    /// Установка видимости компонента
    /// </summary>
    /// <param name="theToolStripItem">Компонент</param>
    /// <param name="isVisible">True - компонент виден</param>
    internal static void SetVisibility(this ToolStripItem theToolStripItem, bool isVisible)
    {
      // A null item is ignored, so callers need no null check first.
      if (theToolStripItem != null)
        theToolStripItem.Visible = isVisible;
    }
  }
}
