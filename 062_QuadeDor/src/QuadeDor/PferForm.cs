/*
 * Shows a window with one list row per module id and one column per PerformancePart. Callers on
 * any thread use Update or Drop, which hand the work to the UI thread with BeginInvoke, but only
 * while the form is visible. Update adds a row the first time an id is seen and after that changes
 * just one cell. Drop blanks every cell of an existing row except the given part. Cell positions
 * come from the static map, which must match the column order set in InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JaldeRen;

namespace QuadeDor
{
   public class PerformanceForm : Form
   {
      /// <summary>
      /// Subitem index for each part. Index 0 is the ID column, so parts start at 1 and follow the
      /// order of the column headers.
      /// </summary>
      private static Dictionary<PerformancePart, int> _syncPartToIndex;

   private static int getIndexOfPerfPart(PerformancePart part)
   {
      return _syncPartToIndex[part];
   }

   static PerformanceForm()
   {
      _syncPartToIndex = new Dictionary<PerformancePart, int>();
      // Example: SkipCount maps to 6, the seventh column, "Пропусков".
      _syncPartToIndex.Add(PerformancePart.Name,         1);
      _syncPartToIndex.Add(PerformancePart.LeftBound,    2);
      _syncPartToIndex.Add(PerformancePart.RightBound,   3);
      _syncPartToIndex.Add(PerformancePart.EventsToRead, 4);
      _syncPartToIndex.Add(PerformancePart.ReactsToDo ,  5);
      _syncPartToIndex.Add(PerformancePart.SkipCount ,   6);
      _syncPartToIndex.Add(PerformancePart.NoPollFlag ,  7);
      _syncPartToIndex.Add(PerformancePart.OnlineFlag ,  8);
      _syncPartToIndex.Add(PerformancePart.PollNow ,     9);
      _syncPartToIndex.Add(PerformancePart.AnswerTime , 10);
   }

   public PerformanceForm(String rootId)
   {
      InitializeComponent();
      GUIHelper.SetListViewDoubleBuffered(mainList);
      // Appends the root id to the designer title.
      Text = Text + " " + rootId;
   }

   #region сброс информации о модуле

   private void drop(String id, PerformancePart part, Object value)
   {
      // Find matches on item Name, which update sets to the id, so an unknown id leaves the list
      // unchanged.
      var items = mainList.Items.Find(id,false);
      if (items.Count()!=0)
      {
         var indexOfPart = getIndexOfPerfPart(part);
         // With SkipCount, cells 1 to 10 are blanked and only cell 6 gets the value.
         for (int i=1;i<= _syncPartToIndex.Count;i++)
            items.First().SubItems[i].Text = (i==indexOfPart) ? value.ToString() : String.Empty;
      }
   }

   private delegate void OnDrop(String id, PerformancePart part, Object value);

   internal void Drop(String id, PerformancePart part, Object value)
   {
      // While the form is hidden the value is discarded, not queued.
      if (Visible)
         this.BeginInvoke(new OnDrop(drop), id, part, value);
   }


   #endregion

   #region обновление информации о модуле

   private void update(String id, PerformancePart part, Object value)
   {
      var items = mainList.Items.Find(id,false);
      var indexOfPart = getIndexOfPerfPart(part);
      if (items.Length==0)
      {
         var newItem = new ListViewItem(id);
         // Adds the subitems in index order so each sits at its mapped position after the id text
         // at 0.
         for (int i = 1; i <= _syncPartToIndex.Count; i++)
            newItem.SubItems.Add((i == indexOfPart) ? value.ToString() : String.Empty);
         newItem.Name = id;
         mainList.Items.Add(newItem);
      } else
      {
         var item = items.First();
         // Writes only on a change, so the row color is recomputed only when the online value
         // differs.
         if (item.SubItems[indexOfPart].Text!=value.ToString())
         {
            item.SubItems[indexOfPart].Text = value.ToString();
            if (part==PerformancePart.OnlineFlag)
               item.BackColor = (bool)value ? Color.Black : Color.Red;
         }
      }
   }
   
   private delegate void OnUpdate(String id, PerformancePart part, Object value);

   internal void Update(String id, PerformancePart part, Object value)
   {
      if (Visible)
         this.BeginInvoke(new OnUpdate(update), id, part, value);
   }

   #endregion

   protected override void Dispose(bool disposing)
   {
      if (disposing && (components != null))
      {
         components.Dispose();
      }
      base.Dispose(disposing);
   }

   private IContainer components;
   private ListView mainList;
   private ColumnHeader ctrlId;
   private ColumnHeader ctrlName;
   private ColumnHeader ctrlReactsToDo;
   private ColumnHeader ctrlEventsToRead;
   private ColumnHeader ctrlSkipCount;
   private ColumnHeader ctrlNoPollFlag;
   private ColumnHeader ctrlLeftBound;
   private ColumnHeader ctrlRightBound;
   private ColumnHeader сtrlOnlineFlag;
   private ColumnHeader ctrlPollNowFlag;
   private ColumnHeader ctrlAnswerTime;

   private void InitializeComponent()
   {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PerformanceForm));
         this.mainList = new System.Windows.Forms.ListView();
         this.ctrlId = new System.Windows.Forms.ColumnHeader();
         this.ctrlName = new System.Windows.Forms.ColumnHeader();
         this.ctrlLeftBound = new System.Windows.Forms.ColumnHeader();
         this.ctrlRightBound = new System.Windows.Forms.ColumnHeader();
         this.ctrlEventsToRead = new System.Windows.Forms.ColumnHeader();
         this.ctrlReactsToDo = new System.Windows.Forms.ColumnHeader();
         this.ctrlSkipCount = new System.Windows.Forms.ColumnHeader();
         this.ctrlNoPollFlag = new System.Windows.Forms.ColumnHeader();
         this.сtrlOnlineFlag = new System.Windows.Forms.ColumnHeader();
         this.ctrlPollNowFlag = new System.Windows.Forms.ColumnHeader();
         this.ctrlAnswerTime = new System.Windows.Forms.ColumnHeader();
         this.SuspendLayout();
         // 
         // mainList
         // 
         this.mainList.BackColor = System.Drawing.Color.Black;
         this.mainList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ctrlId,
            this.ctrlName,
            this.ctrlLeftBound,
            this.ctrlRightBound,
            this.ctrlEventsToRead,
            this.ctrlReactsToDo,
            this.ctrlSkipCount,
            this.ctrlNoPollFlag,
            this.сtrlOnlineFlag,
            this.ctrlPollNowFlag,
            this.ctrlAnswerTime});
         this.mainList.Dock = System.Windows.Forms.DockStyle.Fill;
         this.mainList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.mainList.ForeColor = System.Drawing.Color.Gold;
         this.mainList.FullRowSelect = true;
         this.mainList.GridLines = true;
         this.mainList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
         this.mainList.LabelWrap = false;
         this.mainList.Location = new System.Drawing.Point(0, 0);
         this.mainList.MultiSelect = false;
         this.mainList.Name = "mainList";
         this.mainList.Size = new System.Drawing.Size(1006, 384);
         this.mainList.TabIndex = 0;
         this.mainList.UseCompatibleStateImageBehavior = false;
         this.mainList.View = System.Windows.Forms.View.Details;
         // 
         // ctrlId
         // 
         this.ctrlId.Text = "ID";
         this.ctrlId.Width = 34;
         // 
         // ctrlName
         // 
         this.ctrlName.Text = "Имя";
         this.ctrlName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.ctrlName.Width = 348;
         // 
         // ctrlLeftBound
         // 
         this.ctrlLeftBound.Text = "Левая гр.";
         this.ctrlLeftBound.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.ctrlLeftBound.Width = 62;
         // 
         // ctrlRightBound
         // 
         this.ctrlRightBound.Text = "Правая гр.";
         this.ctrlRightBound.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.ctrlRightBound.Width = 68;
         // 
         // ctrlEventsToRead
         // 
         this.ctrlEventsToRead.Text = "Событий непр.";
         this.ctrlEventsToRead.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.ctrlEventsToRead.Width = 86;
         // 
         // ctrlReactsToDo
         // 
         this.ctrlReactsToDo.Text = "Команд для вып.";
         this.ctrlReactsToDo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.ctrlReactsToDo.Width = 102;
         // 
         // ctrlSkipCount
         // 
         this.ctrlSkipCount.Text = "Пропусков";
         this.ctrlSkipCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.ctrlSkipCount.Width = 68;
         // 
         // ctrlNoPollFlag
         // 
         this.ctrlNoPollFlag.Text = "Нет опроса";
         this.ctrlNoPollFlag.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.ctrlNoPollFlag.Width = 70;
         // 
         // ctrlOnlineFlag
         // 
         this.сtrlOnlineFlag.Text = "На связи";
         this.сtrlOnlineFlag.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.сtrlOnlineFlag.Width = 62;
         // 
         // ctrlPollNowFlag
         // 
         this.ctrlPollNowFlag.Text = "Пул";
         this.ctrlPollNowFlag.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.ctrlPollNowFlag.Width = 32;
         // 
         // ctrlAnswerTime
         // 
         this.ctrlAnswerTime.Text = "Ср. отклик";
         this.ctrlAnswerTime.Width = 68;
         // 
         // PerformanceForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(1006, 384);
         this.Controls.Add(this.mainList);
         this.DoubleBuffered = true;
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.Name = "PerformanceForm";
         this.Text = "Утилита мониторинга GateParking";
         this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
         this.ResumeLayout(false);



   }
   }

}
