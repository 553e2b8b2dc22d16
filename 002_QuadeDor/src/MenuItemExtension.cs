using System.Windows.Forms;

namespace QuadeDor
{
  /// <summary>
  /// Методы расширения для 'MenuItem'
  /// </summary>
  static class MenuItemExtension
  {
    /// <summary>
    /// Установка видимости пункта меню
    /// </summary>
    /// <param name="theMenuItem">Пункт меню</param>
    /// <param name="isVisible">True - пункт меню виден</param>
    internal static void SetVisibility(this MenuItem theMenuItem, bool isVisible)
    {
      // A null item is ignored, so callers need no null check.
      if (theMenuItem != null)
        theMenuItem.Visible = isVisible;
    }
  }
}
