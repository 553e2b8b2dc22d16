/*
 * Status record for one object: its number, name and status strings.
 */
namespace QuadeDor
{
	public class ObjectStatus
	{
		public int ObjectNo;
		public string ObjectName;
		public string[] Status;
	}
}
