/*
 * Pairs the message that triggered the work with the queue of commands to run for it, and both are
 * fixed at construction.
 */
using System.Collections.Generic;
using DRAREREX.Misc;

namespace Valnotra.ValnotraRun.Objects
{
    class Task
    {
        internal Task(Msg msg, Queue<Commands.BaseCommand> commands)
        {
            IntellectReact = msg;
            Commands = commands;
        }

        internal Msg IntellectReact { get; private set; }

        internal Queue<Commands.BaseCommand> Commands { get; private set; }
    }
}
