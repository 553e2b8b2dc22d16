/*
 * Represents one received event as a list view row, holding the message, template, rule and a
 * state whose numeric value also selects the row's image. The columns are rebuilt from message
 * parameters according to a show configuration. Source type, event name and user can each be
 * hidden, while source name and the date-time column are always present. The first value becomes
 * the item text and the rest its subitems, so column positions shift when columns are hidden.
 */
using DRAREREX.Misc;
using System.Windows.Forms;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace QuadeDor
{
    internal class EventInstance : ListViewItem
    {
        internal EventsState State { get; set; }

        internal readonly DateTime TimeStamp;
        internal readonly Msg Message;
        internal readonly Template Template;
        internal readonly Rule Rule;
        internal bool PhotoUpdated { get; set; }

        internal EventInstance(Msg message, Template template, Rule rule, EventsState state, ShowConfiguration showCfg)
        {
            // Records when the row was created locally, not the time carried in the message.
            TimeStamp = DateTime.Now;
            Message = message;
            Template = template;
            Rule = rule;
            State = state;
            PhotoUpdated = false;
            // The numeric value of the state is used directly as an index into the list's image
            // list.
            ImageIndex = (int)state;
            ForeColor = event_manager_run.Properties.Settings.Default.ListForecolor;
            updateSubitems(showCfg);
        }

        internal void UpdateSubitems(ShowConfiguration showCfg)
        {
            updateSubitems(showCfg);
        }

        internal void updateSubitems(ShowConfiguration showCfg)
        {
            List<string> subItemsTemp = new List<string>();

            if (!showCfg.HideType)
            {
                subItemsTemp.Add(Message.GetParam("rule_service_src_type_name")); //Тип источника
            }

            subItemsTemp.Add(Message.GetParam("rule_service_src_name")); //Имя источника

            if (!showCfg.HideEvent)
            {
                subItemsTemp.Add(Message.GetParam("rule_service_action_name")); //Событие
            }

            if (showCfg.UserViewMode != ShowConfiguration.UserViewModes.Hide) //Пользователь
            {
                string userStr;
                // Without the rule_service_pflag parameter, the user column shows a dash.
                if (!Message.ContainsParam("rule_service_pflag"))
                {
                    userStr = "-";
                }
                else
                { 
                    string surname = Message.GetParam("rule_service_pfmt_surname");
                    string first = Message.GetParam("rule_service_pfmt_name");
                    string second = Message.GetParam("rule_service_pfmt_patronymic");
                    // Output starts from the surname; for example first "Ivan", surname "Petrov",
                    // patronymic "Sergeevich" gives "Petrov I. S." in SurnameFP and "Petrov Ivan
                    // Sergeevich" in Full.
                    StringBuilder userSB = new StringBuilder(surname);
                    
                    switch (showCfg.UserViewMode)
                    {
                        case ShowConfiguration.UserViewModes.SurnameFP:
                            // A name that starts with whitespace, such as " Ivan", is left out
                            // rather than abbreviated.
                            if (!string.IsNullOrWhiteSpace(first) && !char.IsWhiteSpace(first.First()))
                            {
                                userSB.AppendFormat(" {0}.", first.First());
                            }

                            if (!string.IsNullOrWhiteSpace(second) && !char.IsWhiteSpace(second.First()))
                            {
                                userSB.AppendFormat(" {0}.", second.First());
                            }
                            break;
                        case ShowConfiguration.UserViewModes.Full:
                            if (!string.IsNullOrWhiteSpace(first))
                            {
                                userSB.AppendFormat(" {0}", first);
                            }
                            if (!string.IsNullOrWhiteSpace(second))
                            {
                                userSB.AppendFormat(" {0}", second);
                            }
                            break;
                        case ShowConfiguration.UserViewModes.Surname:
                            break;
                        default:
                            // Any mode other than Hide and the three handled here is rejected.
                            throw new InvalidOperationException("Unexpected UserViewType: " + showCfg.UserViewMode);
                    }
                    userStr = userSB.ToString();
                }

                subItemsTemp.Add(userStr); 
            }

            subItemsTemp.Add(Message.GetParam("date") + " " + Message.GetParam("time")); //Дата и время

            // Subitems are cleared before refilling, so repeated updates replace the columns
            // instead of appending to them.
            SubItems.Clear();
            Text = subItemsTemp.First();
            // The remaining values become subitems with the configured list colour and the item's
            // own back colour and font.
            SubItems.AddRange(subItemsTemp.Skip(1).ToArray(), event_manager_run.Properties.Settings.Default.ListForecolor, BackColor, Font);
        }
    }
}
