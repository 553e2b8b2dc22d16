using System;
using System.Drawing;
using System.Linq;

using SolveTra.Fingerprints.Intellect;

namespace SolveTra.Fingerprints.Data {

    /// <summary>
    /// Класс данных для экстеншена отпечатков пальцев
    /// </summary>
    public class FingerprintData
        : ICloneable, IDisposable {

        /// <summary>
        /// Глобальный идентификатор отпечатка пальца
        /// </summary>
        internal System.Guid    Guid            { get; set; }
        /// <summary>
        /// Тип пальца
        /// </summary>
        internal FingerprintIntellectFingerTypes
                                FingerType      { get; set; }
        /// <summary>
        /// Отпечаток пальца используется для принуждения
        /// </summary>
        internal bool           IsDuress        { get; set; }
        /// <summary>
        /// Первая выборка отпечатка пальца
        /// </summary>
        internal byte[]         Template1       { get; set; }
        /// <summary>
        /// Вторая выборка отпечатка пальца
        /// </summary>
        internal byte[]         Template2       { get; set; }
        /// <summary>
        /// Есть результат верификации
        /// </summary>
        internal bool           HasMatching     { get; set; }
        /// <summary>
        /// Результат верификации
        /// </summary>
        internal bool           Matching        { get; set; }
        /// <summary>
        /// Есть значение верификации
        /// </summary>
        internal bool           HasMatchingScore   { get; set; }
        /// <summary>
        /// Результат верификации
        /// </summary>
        internal float          MatchingScore      { get; set; }
        /// <summary>
        /// Изображения отпечатка пальца
        /// </summary>
        internal Bitmap         Image1          { get; set;  }
        /// <summary>
        /// Изображения отпечатка пальца
        /// </summary>
        internal Bitmap         Image2          { get; set; }
        /// <summary>
        /// Есть значения качества отпечатка 1
        /// </summary>
        internal bool           HasQuality1     { get; set; }
        /// <summary>
        /// Качество отпечатка пальца  1
        /// </summary>
        internal int            Quality1        { get; set; }
        /// <summary>
        /// Есть значения качества отпечатка 2
        /// </summary>
        internal bool           HasQuality2     { get; set; }
        /// <summary>
        /// Качество отпечатка 2
        /// </summary>
        internal int            Quality2        { get; set; }

        /// <summary>
        /// Конструктор класса FingerprintData
        /// </summary>
        public FingerprintData() {
            // A new record has an empty guid, an Undefined finger, no samples and no results. The
            // Has flags tell whether a value was reported, since 0 or false is also a valid
            // reported value.
            Guid = System.Guid.Empty;
            FingerType = FingerprintIntellectFingerTypes.Undefined;
            IsDuress = false;
            Template1 = null;
            Template2 = null;
            HasMatching = false;
            Matching = false;
            HasMatchingScore = false;
            MatchingScore = 0f;
            Image1 = null;
            Image2 = null;
            HasQuality1 = false;
            Quality1 = 0;
            HasQuality2 = false;
            Quality2 = 0;
        }

        #region Интерфейс ICloneable
        /// <summary>
        /// Создает новый объект, который является копией текущего экземпляра.
        /// </summary>
        /// <returns>Новый объект, который является копией текущего экземпляра.</returns>
        public object Clone() {
            // MemberwiseClone shares the arrays and bitmaps with the original. These four fields
            // are copied so the clone can be changed or disposed without touching the original.
            FingerprintData ret = (FingerprintData)MemberwiseClone();
            ret.Template1 = Template1 != null ? Template1.ToArray() : null;
            ret.Template2 = Template2 != null ? Template2.ToArray() : null;
            ret.Image1 = Image1 != null ? (Bitmap)Image1.Clone() : null;
            ret.Image2 = Image2 != null ? (Bitmap)Image2.Clone() : null;
            return ret;
        }
        #endregion

        #region Захват неуправляемых ресурсов
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Both images are disposed on every call, whether it comes from Dispose or from the
        /// finalizer. A Bitmap stored in Image1 or Image2 must not be used elsewhere once this
        /// object is disposed; use Clone to keep a copy.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (_disposedValue) {
                Template1 = null;
                Template2 = null;
                _disposedValue = true;
            }
            if (Image1 != null)
                Image1.Dispose();
            if (Image2 != null)
                Image2.Dispose();
        }
        ~FingerprintData() {
            Dispose(false);
        }

        private bool _disposedValue = false;
        #endregion
    }
}
