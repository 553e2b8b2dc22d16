using System;
using System.Linq;
using System.Resources;
using System.Collections.Generic;

using JaldeRen;

namespace QuadeDor
{
    /// <summary>
    /// Представляет библиотеку расширений для внутренних методов проекта.
    /// </summary>
    static class ExtensionMethods
    {
        /// <summary>
        /// Метод чтения общего события.
        /// </summary>
        /// <param name="handler">принимает тип делегата EventHandler</param>
        /// <param name="sender">принимает источник сообщения</param>
        internal static void Raise(this EventHandler handler, object sender)
        {
            // Firing with no subscribers is a no-op and does not throw a NullReferenceException.
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Метод чтения события указаного типа.
        /// </summary>
        /// <typeparam name="T">указывает тип события, наследуемый от EventArgs</typeparam>
        /// <param name="handler">принимает тип делегата EventHandler</param>
        /// <param name="sender">принимает источник сообщения</param>
        /// <param name="args">содержит данные о сообщении указаного типа</param>
        internal static void Raise<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            // When the delegate is null, the method returns quietly and the args are never used.
            if (handler != null)
                handler(sender, args);
        }

        /// <summary>
        /// Метод копирования входящего списка.
        /// </summary>
        /// <typeparam name="T">принимает тип сообщения</typeparam>
        /// <param name="dst">принимающий список</param>
        /// <param name="src">список источник</param>
        internal static void CopyOrDefault<T>(this IList<T> dst, IList<T> src)
        {
            // A null target throws at once, before any element is written.
            if (dst == null)
                throw new NullReferenceException();

            // A null source is handled as an empty one, so every slot of dst becomes default(T).
            src = src ?? new T[] { };
            // The length always comes from dst. Extra src items are dropped and missing ones are
            // filled with default. For example, with dst of 3 and src of [a], the result is [a,
            // default, default].
            for (int i = 0; i < dst.Count; i++)
                dst[i] = i < src.Count ? src[i] : default(T);
        }

        /// <summary>
        /// Метод безопасного получения строки из файла локализации.
        /// </summary>
        /// <param name="resourceManager">принимает тип классая ResourceManager</param>
        /// <param name="name">принимает имя строки из файла локализации</param>
        /// <returns>возвращает получаемую строку или её код</returns>
        internal static string GetStringSafe(this ResourceManager resourceManager, string name)
        {
            // Without a manager, the key itself is returned so the journal still shows something.
            if (resourceManager != null)
            {
                try
                {
                    var result = resourceManager.GetString(name);
                    // A missing or empty resource falls back to the key, so this method never
                    // returns null or an empty string.
                    return String.IsNullOrEmpty(result) ? name : result;
                }
                catch
                {
                }
            }

            // Any exception from GetString is swallowed, and the key is returned in its place.
            return name;
        }

        /// <summary>
        /// string.Format with this string as the format.
        /// </summary>
        internal static string FormatWith(this string format, params object[] args)
        {
            return String.Format(format, args);
        }

        /// <summary>
        /// Метод получения полного имени.
        /// </summary>
        /// <param name="user">принимает тип пристоединённого пользователя</param>
        /// <returns>возвращает полное имя пользователя</returns>
        internal static string GetFullName(this User user)
        {
            // Blank parts are dropped, so no doubled or trailing spaces appear. For example,
            // "Ivan", "", "Petrovich" gives "Ivan Petrovich". The order is Name, then surname,
            // then patronymic.
            if (user == null)
                throw new ArgumentNullException("user");

            return String.Join(" ", new[] { user.Name, user.ExtendedParams["surname"], user.ExtendedParams["patronymic"] }.Where(part => !String.IsNullOrWhiteSpace(part)));
        }
    }
}
