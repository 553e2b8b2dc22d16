using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Объект, который содержит информацию о типе расписания и выводится как название
    /// </summary>
    class SchemeTypeComboItem
    {
        /// <summary>
        /// Тип расписания
        /// </summary>
        internal readonly StorageObjects.SchemeTypes SchemeType;

        internal SchemeTypeComboItem(StorageObjects.SchemeTypes schemeType)
        {
            SchemeType = schemeType;
        }

        public override string ToString()
        {
            // The name is resolved each time the item is drawn, so it follows whatever
            // GetSchemeTypeName returns for the current type.
            return StorageObjects.WTScheme.GetSchemeTypeName(SchemeType);
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о способе отображения для ListView и выводится как название
    /// </summary>
    class ChangeViewMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Тип отображения
        /// </summary>
        internal ViewType View { get; private set; }

        /// <summary>
        /// The view mode is fixed at construction; text, image and click handler go straight to the
        /// base menu item.
        /// </summary>
        internal ChangeViewMenuItem(string text, System.Drawing.Image image, ViewType view, EventHandler onClick) : base(text, image, onClick)
        {
            View = view;
        }

        /// <summary>
        /// Типы отображения ListView
        /// </summary>
        internal enum ViewType
        {
            /// <summary>
            /// В виде списка
            /// </summary>
            List,
            /// <summary>
            /// В виде таблицы (с заголовком, внизу)
            /// </summary>
            Table,
            /// <summary>
            /// Со значками, сверху, содержат только имена
            /// </summary>
            LargeIcons
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о способе сортировки для ListView и выводится как название
    /// </summary>
    class ChangeSortMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Индекс колонки для сортировки, либо 0
        /// </summary>
        internal int SortColumnIndex { get; private set; }

        /// <summary>
        /// Per the field's own note, 0 stands for "no column"; the handler reads SortColumnIndex
        /// from the clicked item to pick the sort.
        /// </summary>
        internal ChangeSortMenuItem(string text, System.Drawing.Image image, int sortColumnIndex, EventHandler onClick) : base(text, image, onClick)
        {
            SortColumnIndex = sortColumnIndex;
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о точке прохода и выводится как название
    /// </summary>
    class AccessPointComboItem
    {
        /// <summary>
        /// Считыватель с которым связан этот объект
        /// </summary>
        internal StorageObjects.Reader Reader { get; private set; }

        internal AccessPointComboItem(StorageObjects.Reader reader)
        {
            Reader = reader;
        }

        public override string ToString()
        {
            // A null reader is allowed and means "any access point", shown with the resource text
            // instead of a name.
            if (Reader != null)
                return Reader.Name;
            else
                return account_manager_run.Properties.Resources.GUIALSearchAnyAccessPointType;
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о папке и выводится как её название
    /// </summary>
    class FolderComboItem
    {
        /// <summary>
        /// Папка, связанная с этим объектом
        /// </summary>
        internal StorageObjects.LogicFolder Folder { get; private set; }

        internal FolderComboItem(StorageObjects.LogicFolder folder)
        {
            Folder = folder;
        }

        public override string ToString()
        {
            // Folder must not be null here, unlike the reader and department type items, which
            // have a fallback text.
            return Folder.Name;
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о типе подразделения и выводится как название
    /// </summary>
    class DepartmentTypeComboItem
    {
        /// <summary>
        /// Тип подразделения, который связан с данным объектом
        /// </summary>
        internal Objects.DepartmentType DepType { get; private set; }

        internal DepartmentTypeComboItem(Objects.DepartmentType depType)
        {
            DepType = depType;
        }

        public override string ToString()
        {
            // A null type is the default department type and shows the resource text; otherwise
            // the name comes from the "name" parameter.
            if (DepType != null)
                return DepType.DrarerexParams.GetParam("name");
            else
                return account_manager_run.Properties.Resources.GUIDepDefaultType;
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о типе точки прохода и выводится как название
    /// </summary>
    class AccessPointTypeComboItem
    {
        string _typeDescription;
        /// <summary>
        /// Строка с информацией о типе, которую нужно подставить при создании новой ТП
        /// </summary>
        internal string CoreTypeString { get; private set; }

        /// <summary>
        /// The visible description and the core type string are kept apart, so the list shows one
        /// text while creating a new access point uses the other.
        /// </summary>
        internal AccessPointTypeComboItem(string typeDescription, string coreType)
        {
            _typeDescription = typeDescription;
            CoreTypeString = coreType;
        }

        public override string ToString()
        {
            return _typeDescription;
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о интервале и выводится как его название
    /// </summary>
    class AreaComboItem
    {
        /// <summary>
        /// Интервал, связанный с данным объектом
        /// </summary>
        internal StorageObjects.CoreArea Area { get; private set; }

        internal AreaComboItem(StorageObjects.CoreArea area)
        {
            Area = area;
        }

        public override string ToString()
        {
            // Area must not be null, since ToString reads its name with no fallback.
            return Area.Name;
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о регионе и выводится как его название
    /// </summary>
    class RegionComboItem
    {
        /// <summary>
        /// Регион, связанный с данным объектом
        /// </summary>
        internal StorageObjects.CoreRegion Region { get; private set; }

        internal RegionComboItem(StorageObjects.CoreRegion region)
        {
            Region = region;
        }

        public override string ToString()
        {
            // Region must not be null, since ToString reads its name with no fallback.
            return Region.Name;
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о преобразовании изображения и слово для её вывода
    /// </summary>
    class RotateFlipComboItem
    {
        string _visibleName;
        /// <summary>
        /// Тип трансформации изображения
        /// </summary>
        internal System.Drawing.RotateFlipType RotateFlip { get; private set; }

        /// <summary>
        /// The visible word is passed in by the caller, so the list text and the actual transform
        /// are matched only by the caller.
        /// </summary>
        internal RotateFlipComboItem(System.Drawing.RotateFlipType rotateFlip, string visibleName)
        {
            _visibleName = visibleName;
            RotateFlip = rotateFlip;
        }

        public override string ToString()
        {
            return _visibleName;
        }
    }

    /// <summary>
    /// Объект, который содержит информацию о сканнере и содержит его информацию об устройстве
    /// </summary>
    class ScannerComboItem
    {
        /// <summary>
        /// No ToString override here, so the list shows the default type name unless the caller
        /// sets a display member.
        /// </summary>
        internal WIA.DeviceInfo Info { get ; private set; }

        internal ScannerComboItem(WIA.DeviceInfo info)
        {
            Info = info;
        }
    }

    /// <summary>
    /// Объект, который содержит схему шаблона распознавания документа и выводится как её описание
    /// </summary>
    class DocRecogTemplateComboItem
    {
        /// <summary>
        /// Схема шаблона
        /// </summary>
        internal readonly string Scheme;
        /// <summary>
        /// Описание шаблона
        /// </summary>
        internal readonly string Description;

        internal DocRecogTemplateComboItem(string scheme, string description)
        {
            Scheme = scheme;
            Description = description;
        }

        /// <summary>
        /// The description is what the list shows; Scheme is carried along for use once the item is
        /// chosen.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}
