/*
 * Two event argument types: one carries a department with a selected person, the other a
 * department with an integer index. Each value is set once by the constructor and is read-only
 * outside the class.
 */
using QuadeDor.StorageObjects;
using System;

namespace QuadeDor.GUI
{
	internal class SelectDepartmentArgs : EventArgs
	{
		internal Department SelectedDepartment { get; private set; }

		internal Person SelectedPerson { get; private set; }

		internal SelectDepartmentArgs(Department department, Person selectedPerson)
		{
			SelectedDepartment = department;
			SelectedPerson = selectedPerson;
		}
	}

	internal class ChangeDepartmentTypeIndexArgs : EventArgs
	{
		internal Department SelectedDepartment { get; private set; }

		internal int CurrentIndex { get; private set; }

		internal ChangeDepartmentTypeIndexArgs(Department department, int currentIndex)
		{
			SelectedDepartment = department;
			CurrentIndex = currentIndex;
		}
	}
}
