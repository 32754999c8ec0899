/*
 * Plain data holder for an index, a CommandKind source and two integer ranges.
 */
using System;
using System.Windows.Forms;

public sealed class QueuedCommand
{
    public int      Index;
    public CommandKind Source;
    public int      Low;
    public int      High;
    public int      Start;
    public int      End;



    public QueuedCommand()
    {
        ;
    }
}
