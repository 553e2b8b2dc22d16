/*
 * A PrintDocument prints a fixed list of images, one per page, each drawn at the page origin.
 * OnBeginPrint rewinds the enumerator, so each print run starts from the first image.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace QuadeDor.GUI
{
    internal sealed class PrintDucumentEx : PrintDocument
    {
        private List<Image> _images;
        private IEnumerator<Image> _imagesEnumerator;

        internal PrintDucumentEx(IEnumerable<Image> images, PrinterSettings settings)
        {
            _images = new List<Image>(images);
            _imagesEnumerator = _images.GetEnumerator();
            _imagesEnumerator.MoveNext();
            PrinterSettings = settings;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            _imagesEnumerator = _images.GetEnumerator();
            _imagesEnumerator.MoveNext();
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            if (_imagesEnumerator.Current != null)
                e.Graphics.DrawImage(_imagesEnumerator.Current, 0, 0);
            // Paging continues while another image remains, so an empty list yields one blank
            // page.
            e.HasMorePages = _imagesEnumerator.MoveNext();
        }
    }
}
