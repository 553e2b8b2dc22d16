/*
 * Starts the Windows Forms application. Main localises the resources and stops with a message box
 * unless at least one argument is given. It then adds a DLL search directory, configures
 * SprParser, and shows a DebugForm around a Root built from the first argument. createDelegate is
 * passed into that Root and turns each message into a node object according to its SourceType.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using JaldeRen;
using SharpHandlers;

using DRAREREX.Misc;
using DRAREREX.LocalizationForm;
using DebugForm;

using zk.run.Devices;
using zk.run.Properties;

namespace zk.run
{
	internal static class Program
	{
		/// <summary>
		/// Several source types share one node class, such as the three door variants, and an
		/// unknown type throws InvalidOperationException.
		/// </summary>
		private static TreeBase createDelegate(DRAREREX.Misc.Msg msg)
		{
			switch(msg.SourceType)
			{
				case "ZK_CONTROLLER": return new ControllerC3(msg);
				case "ZK_CONTROLLER_C5": return new ControllerC5(msg);
                case "ZK_CONTROLLER_INBIO": return new ControllerInbio(msg);
                case "ZK_EC10": return new ControllerEC10(msg);
                case "ZK_DOOR":
				case "ZK_DOOR_C5":
                case "ZK_DOOR_INBIO":
					return new Door(msg);
                case "ZK_DOOR_EC10":
                    return new DoorEc10(msg);
                case "ZK_GROUP":
				case "ZK_GROUP_C5":
					return new Group(msg);
				case "ZK_MULTICARD":
				case "ZK_MULTICARD_C5":
					return new MultiCard(msg);
				default : throw new InvalidOperationException("Bad tree structure");
			}
		}

        [STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			UILocalizer.Get().LocalizeResource(typeof(Resources));
			// Only args[0] is used, and further arguments are ignored.
			if(args.GetLength(0) < 1)
			{
				MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
				return;
			}

            DLLHelper.AddDllRelativeDirectory("ZKACS");
			#region SprParser inits

			// из соответствия columnIndex -> paramName
			Dictionary<int, string> colParamsCorrespondings = new Dictionary<int, string>
			{
				{0, "surname"},
				{1, "patronymic"}
			};

			// параметры, которым после загрузки из таблицы будет произведено присвоение значения параметра-описания
			Dictionary<string, string> targetWithDES = null;

			// параметры, которые будут выводиться в комментарии в функции ChooseOneTable
			List<string> descWithCom = new List<string>
			{
				"zk_fingerprints",
				"surname",
				"patronymic"
			};

			SprParser.Init(colParamsCorrespondings, null, descWithCom);
			// The same four door source types that createDelegate turns into Door or DoorEc10.
			SprParser.InitReaderTypes("ZK_DOOR", "ZK_DOOR_C5", "ZK_DOOR_INBIO", "ZK_DOOR_EC10");

			#endregion

			DebugForm.DebugForm debug = new DebugForm.DebugForm(new Root(args[0], createDelegate), Notices.Consts.PORT, Resources.notifyIcon, Resources.LoggerCaption);
			// Blocks until the form is closed, which ends the program.
			Application.Run(debug);
        }
    }
}
