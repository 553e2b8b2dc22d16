using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Valnotra.ValnotraRun.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valnotra.ValnotraRun.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		internal static string ErrorCaption
		{
			get
			{
				return ResourceManager.GetString("ErrorCaption", resourceCulture);
			}
		}
		internal static string LoggerCaption
		{
			get
			{
				return ResourceManager.GetString("LoggerCaption", resourceCulture);
			}
		}
		internal static string NoParametersError
		{
			get
			{
				return ResourceManager.GetString("NoParametersError", resourceCulture);
			}
		}

		internal static Icon notifyIcon
		{
			get
			{
				object obj = ResourceManager.GetObject("notifyIcon", resourceCulture);
				return ((Icon)(obj));
			}
		}

		internal static Icon notifyIcon_Icon
		{
			get
			{
				object obj = ResourceManager.GetObject("notifyIcon_Icon", resourceCulture);
				return ((Icon)(obj));
			}
		}
		internal static string Port
		{
			get
			{
				return ResourceManager.GetString("Port", resourceCulture);
			}
		}
		internal static string RCP_MODE_01
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_01", resourceCulture);
			}
		}
		internal static string RCP_MODE_02
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_02", resourceCulture);
			}
		}
		internal static string RCP_MODE_10
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_10", resourceCulture);
			}
		}
		internal static string RCP_MODE_11
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_11", resourceCulture);
			}
		}
		internal static string RCP_MODE_12
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_12", resourceCulture);
			}
		}
		internal static string RCP_MODE_13
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_13", resourceCulture);
			}
		}
		internal static string RCP_MODE_20
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_20", resourceCulture);
			}
		}
		internal static string RCP_MODE_30
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_30", resourceCulture);
			}
		}
		internal static string RCP_MODE_F0
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_F0", resourceCulture);
			}
		}
		internal static string RCP_MODE_F1
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_F1", resourceCulture);
			}
		}
		internal static string RCP_MODE_F2
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_F2", resourceCulture);
			}
		}
		internal static string RCP_MODE_F3
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_F3", resourceCulture);
			}
		}
		internal static string RCP_MODE_F4
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_F4", resourceCulture);
			}
		}
		internal static string RCP_MODE_F5
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_F5", resourceCulture);
			}
		}
		internal static string RCP_MODE_F6
		{
			get
			{
				return ResourceManager.GetString("RCP_MODE_F6", resourceCulture);
			}
		}
		internal static string Reason0
		{
			get
			{
				return ResourceManager.GetString("Reason0", resourceCulture);
			}
		}
		internal static string Reason1
		{
			get
			{
				return ResourceManager.GetString("Reason1", resourceCulture);
			}
		}
		internal static string Reason10
		{
			get
			{
				return ResourceManager.GetString("Reason10", resourceCulture);
			}
		}
		internal static string Reason100
		{
			get
			{
				return ResourceManager.GetString("Reason100", resourceCulture);
			}
		}
		internal static string Reason11
		{
			get
			{
				return ResourceManager.GetString("Reason11", resourceCulture);
			}
		}
		internal static string Reason12
		{
			get
			{
				return ResourceManager.GetString("Reason12", resourceCulture);
			}
		}
		internal static string Reason13
		{
			get
			{
				return ResourceManager.GetString("Reason13", resourceCulture);
			}
		}
		internal static string Reason14
		{
			get
			{
				return ResourceManager.GetString("Reason14", resourceCulture);
			}
		}
		internal static string Reason15
		{
			get
			{
				return ResourceManager.GetString("Reason15", resourceCulture);
			}
		}
		internal static string Reason16
		{
			get
			{
				return ResourceManager.GetString("Reason16", resourceCulture);
			}
		}
		internal static string Reason17
		{
			get
			{
				return ResourceManager.GetString("Reason17", resourceCulture);
			}
		}
		internal static string Reason18
		{
			get
			{
				return ResourceManager.GetString("Reason18", resourceCulture);
			}
		}
		internal static string Reason19
		{
			get
			{
				return ResourceManager.GetString("Reason19", resourceCulture);
			}
		}
		internal static string Reason2
		{
			get
			{
				return ResourceManager.GetString("Reason2", resourceCulture);
			}
		}
		internal static string Reason20
		{
			get
			{
				return ResourceManager.GetString("Reason20", resourceCulture);
			}
		}
		internal static string Reason21
		{
			get
			{
				return ResourceManager.GetString("Reason21", resourceCulture);
			}
		}
		internal static string Reason22
		{
			get
			{
				return ResourceManager.GetString("Reason22", resourceCulture);
			}
		}
		internal static string Reason23
		{
			get
			{
				return ResourceManager.GetString("Reason23", resourceCulture);
			}
		}
		internal static string Reason24
		{
			get
			{
				return ResourceManager.GetString("Reason24", resourceCulture);
			}
		}
		internal static string Reason25
		{
			get
			{
				return ResourceManager.GetString("Reason25", resourceCulture);
			}
		}
		internal static string Reason26
		{
			get
			{
				return ResourceManager.GetString("Reason26", resourceCulture);
			}
		}
		internal static string Reason27
		{
			get
			{
				return ResourceManager.GetString("Reason27", resourceCulture);
			}
		}
		internal static string Reason28
		{
			get
			{
				return ResourceManager.GetString("Reason28", resourceCulture);
			}
		}
		internal static string Reason3
		{
			get
			{
				return ResourceManager.GetString("Reason3", resourceCulture);
			}
		}
		internal static string Reason4
		{
			get
			{
				return ResourceManager.GetString("Reason4", resourceCulture);
			}
		}
		internal static string Reason5
		{
			get
			{
				return ResourceManager.GetString("Reason5", resourceCulture);
			}
		}
		internal static string Reason6
		{
			get
			{
				return ResourceManager.GetString("Reason6", resourceCulture);
			}
		}
		internal static string Reason65535
		{
			get
			{
				return ResourceManager.GetString("Reason65535", resourceCulture);
			}
		}
		internal static string Reason7
		{
			get
			{
				return ResourceManager.GetString("Reason7", resourceCulture);
			}
		}
		internal static string Reason8
		{
			get
			{
				return ResourceManager.GetString("Reason8", resourceCulture);
			}
		}
		internal static string Reason9
		{
			get
			{
				return ResourceManager.GetString("Reason9", resourceCulture);
			}
		}
		internal static string ReasonUnknown
		{
			get
			{
				return ResourceManager.GetString("ReasonUnknown", resourceCulture);
			}
		}
		internal static string WrongZoneNumber
		{
			get
			{
				return ResourceManager.GetString("WrongZoneNumber", resourceCulture);
			}
		}
	}
}
