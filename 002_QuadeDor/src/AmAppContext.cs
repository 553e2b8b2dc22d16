/*
 * Runs the application's startup sequence. A centred waiting form is shown first, and once it
 * appears the shared CoreWorker starts loading the Root. When the Root reports it is initialized,
 * the waiting form is closed. The close handler then swaps in a MainForm built from parameters
 * stored in the registry. The message loop ends only when a main form closes after the worker has
 * been released.
 */
using System;
using System.Windows.Forms;
using QuadeDor.GUI;
using QuadeDor.Objects;
using QuadeDor.account_manager_run.Properties;
using JaldeRen;
using DRAREREX.Misc;

namespace QuadeDor
{
    internal class AmAppContext : ApplicationContext
    {
        private readonly Root _root;

        internal AmAppContext(String id)
            : base(new WaitingForm(Resources.GUIWaitingFormDBWaitingText) { StartPosition = FormStartPosition.CenterScreen })//после запуска формы и ее открытия запустится старт рабочего потока 
           
        {
            _root = new Root(id, createDelegate);

            _root.Initialized += delegate
            {
                // Close goes through Invoke so it runs on the thread that owns the waiting form.
                MainForm.Invoke(new Action(MainForm.Close));

            };
            MainForm.Shown += delegate
            {
                // Loading starts only after the waiting form is visible.
                CoreWorker.Instance.BeginWork(WorkCommand.Load, _root);
              
            };
            Application.AddMessageFilter(CoreWorker.Instance);
        }

        #region Методы

        /// <summary>
        /// Maps a message's SourceType to the tree node the Root builds. Any other type throws
        /// InvalidOperationException.
        /// </summary>
        private static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "AM_USER_RIGHT":
                    return new UserRight(msg);
                case "AM_DEPARTMENT_TYPE":
                    return new DepartmentType(msg);
                case "AM_WORKTIME_SUPPORT":
                    return  new WTSupport(msg);
                default:
                    throw new InvalidOperationException(Resources.IncorrectTree);
            }
        }
        #endregion

        protected override void OnMainFormClosed(object sender, EventArgs e)
        {
            // Only a released worker lets the base handler end the message loop. Otherwise each
            // closed main form is replaced by a new one.
            if (CoreWorker.Instance.IsReleased)
            {
                base.OnMainFormClosed(sender, e);
                return;
            }

            MainFormParams formParams = RegistryGUIHelper.Get().GetMainFormParameters();
           
            _root.RefreshVolatileData();

            //Создание новой формы с заготовленными параметрами
            MainForm = formParams != null
    ? new MainForm(_root, formParams.ClientSize, formParams.Location, formParams.SelectedTabIndex)
    : new MainForm(_root, new System.Drawing.Size(800, 600), new System.Drawing.Point(100, 100), 0);

            MainForm.Show();
        }
    }
}
