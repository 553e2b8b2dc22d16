/*
 * Presents a CameraField in a property grid. The camera is edited by name and stored by id through
 * CameraSource.Source, compression and display type are held to the values listed in their
 * sources, and the stream number is passed through as given.
 */
using System.Linq;

namespace EditorWpf
{
	public class CameraConfig
	{
		public CameraConfig(CameraField source)
		{
			_source = source;
		}

		[LocalizedCategory("CATEGORY_COMMON")]
		[LocalizedDisplayName("DISPLAY_NAME_CAMERA")]
		[Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemsSource(typeof(CameraSource))]
		public string Camera
		{
			get { return CameraSource.Source.GetNameById(_source.Id); }
			set { _source.Id = CameraSource.Source.GetIdByName(value); }
		}

		[LocalizedCategory("CATEGORY_COMMON")]
		[LocalizedDisplayName("DISPLAY_NAME_COMPRESS")]
		[Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemsSource(typeof(CompressionSource))]
		public int Compression
		{
			get
			{
				// A stored value not in CompressionSource.Fields reads as the first entry, -1; for
				// example, a stored 9 shows as -1.
				var item = CompressionSource.Fields.FirstOrDefault(v => v.Item1 == _source.Compression);
				return item != null ? item.Item1 : CompressionSource.Fields.First().Item1;
			}
			set
			{
				// Applies the same rule on write: setting 7 stores -1, while 3 is stored as is.
				var item = CompressionSource.Fields.FirstOrDefault(v => v.Item1 == value);
				_source.Compression = item == null ? CompressionSource.Fields.First().Item1 : item.Item1;
			}
		}

		[LocalizedCategory("CATEGORY_COMMON")]
		[LocalizedDisplayName("DISPLAY_NAME_STREAM")]
		[Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemsSource(typeof(StreamSource))]
		public int Stream
		{
			// Does no check here; StreamSource only offers 0 to 4.
			get { return _source.Stream; }
			set { _source.Stream = value; }
		}

		[LocalizedCategory("CATEGORY_COMMON")]
		[LocalizedDisplayName("DISPLAY_NAME_SHOW_TYPE")]
		[Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemsSource(typeof(ShowTypeSource))]
		public ShowTypes ShowType
		{
			get
			{
				// Treats unlisted values the same way on read and on write, falling back to the
				// first entry, ShowTypes.Stream.
				var item = ShowTypeSource.Fields.FirstOrDefault(v => v.Item1 == _source.ShowType);
				return item != null ? item.Item1 : ShowTypeSource.Fields.First().Item1;
			}
			set
			{
				var item = ShowTypeSource.Fields.FirstOrDefault(v => v.Item1 == value);
				_source.ShowType = item == null ? ShowTypeSource.Fields.First().Item1 : item.Item1;
			}
		}

		private CameraField _source;
	}
}
