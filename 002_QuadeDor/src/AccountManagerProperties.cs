using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Управление общими сведениями о сборке осуществляется с помощью 
// набора атрибутов. Измените эти значения атрибутов, чтобы изменить сведения,
// связанные со сборкой.
[assembly: AssemblyTitle("AccountManager")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("AccountManager")]
[assembly: AssemblyCopyright("Copyright ©  2005-2006")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

//В результате установки параметра ComVisible равным false типы в этой сборке становятся невидимыми 
// для COM-компонентов.  Если необходимо обратиться к типу в этой сборке через 
// COM, задайте атрибуту ComVisible значение true для этого типа.
[assembly: ComVisible(false)]

[assembly: AssemblyVersion("1.11.1.5")]

//Неделимая. Укажите значение для строгого имени, чтобы подписать сборку.
[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyFile("")]
[assembly: AssemblyKeyName("")]
