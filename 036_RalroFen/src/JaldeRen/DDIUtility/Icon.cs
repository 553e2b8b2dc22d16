/*
 * Pairs a file name with an icon name; ToString shows the icon name.
 */
namespace JaldeRen.DDIUtility {
	public class Icon {
		public string FileName;
		public string IconName;

		public override string ToString() {
			return IconName;
		}
	}
}
