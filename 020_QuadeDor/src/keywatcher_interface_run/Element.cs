using Microsoft.Win32;

using DRAREREX.Misc;


namespace QuadeDor.keywatcher_interface_run
{
	/// <summary>
	/// Класс для хранения кеев для списков
	/// </summary>
	class Element
	{
		internal string Id { get; set; }
		internal string Name { get; set; }
		public Element(string id, string name)
		{
			Id = id;
			Name = name;
		}

		/// <summary>
		/// CheckedListBox shows and sorts items by this text, so lists appear ordered by key name.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
