/*
 * Holds commands with a due time and hands back the ones whose time has come. Enqueue stores each
 * command with a deadline, which is Environment.TickCount plus a delay, and a caller polls
 * TryDequeue, which removes and returns at most one due command per call. A Start of 0 marks a
 * command as due at once, and ResetTimes uses this to make every pending command due.
 * RemoveMatching deletes commands by kind plus optional fields, and Append merges another queue's
 * commands into this one.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;


/// <summary>
/// 時間指定コマンドのキュー
/// </summary>
public sealed class CommandQueue {
    //コマンドリスト
    private List<QueuedCommand> commands;
    public CommandQueue ()
    {
        commands = new List<QueuedCommand> ();
    }
    // コマンド数を返す
    public int GetCount ()
    {
        return commands.Count;
    }
    // リストクリア
    public void Clear ()
    {
        commands.Clear ();
    }

    //コマンドリストを返す
    private List<QueuedCommand> GetList ()
    {
        return commands;
    }

    //別のキューのコマンドを追加
    public void Append (CommandQueue queue)
    {
        // Fields of QueuedCommand are assigned through the list indexer, so it is a class and both
        // queues now hold the same objects. Changing Start through one queue changes it in the
        // other.
        commands.AddRange (queue.GetList ());
    }

    //発動時刻をリセット
    public void ResetTimes ()
    {
        int i;
        for (i = 0; i < commands.Count; i++) {
            commands [i].Start = 0;
        }
    }

    //時間の起点を指定した時間にする
    public void RebaseTimes (int iTime)
    {
        // When the first Start is non-negative, wtm takes it, so every command keeps its spacing
        // and the first one lands on iTime. Starts of 1000 and 1500 with iTime 200 become 200 and
        // 700.
        int i, wtm = -1;
        for (i = 0; i < commands.Count; i++) {
            if (wtm < 0) {
                wtm = commands [i].Start;
            }
            commands [i].Start = commands [i].Start - wtm + iTime;
        }
    }
    // コマンド追加
    public void Enqueue (CommandKind kind, int iSw, int iTime)
    {
        Enqueue (kind, iSw, 0, 0, iTime);
    }
    // コマンド追加
    public void Enqueue (CommandKind kind, int iSw, int value1, int value2, int iTime)
    {
        Enqueue (kind, iSw, value1, value2, 0, iTime);
    }
    // コマンド追加　種類　選択番号　値1　値2　値3　遅延時間
    public void Enqueue (CommandKind kind, int iSw, int value1, int value2, int value3, int iTime)
    {
        QueuedCommand command = new QueuedCommand ();
        // Stores an absolute TickCount deadline; TryDequeue compares by difference, so the wrap of
        // TickCount after about 24.9 days does not move it.
        command.Start = Environment.TickCount + iTime;
        command.Source = kind;
        command.Index = iSw;
        command.Low = value1;
        command.High = value2;
        command.End = value3;
        commands.Add (command);
    }
    //発動時刻を過ぎたコマンドを取り出す
    public bool TryDequeue (ref CommandKind kind, ref int iSw, ref int value1, ref int value2, ref int value3, ref bool immediate)
    {
        immediate = false;
        for (int i = 0; i < commands.Count; i++) {
            QueuedCommand y = commands [i];
            // Returns the first due command in list order, not the one with the earliest deadline.
            // A Start of 0 counts as due whatever the tick count is.
            if (unchecked (Environment.TickCount - y.Start) >= 0 || y.Start == 0) {
                kind = y.Source;
                iSw = y.Index;
                value1 = y.Low;
                value2 = y.High;
                value3 = y.End;
                if (y.Start == 0) {
                    immediate = true;
                }
                // Removing inside the loop is harmless because the method returns right after.
                commands.RemoveAt (i);
                return true;
            }
        }
        return false;
    }
    // 条件に合うコマンドを削除（負の値は条件なし）
    public void RemoveMatching (CommandKind kind, int iSw, int value1, int value2, int value3)
    {
        // Walks backwards so that RemoveAt does not shift unvisited entries and skip one. The kind
        // must always match, and a negative value for any other argument matches anything.
        for (int i = commands.Count - 1; i > -1; i--) {
            QueuedCommand y = commands [i];
            if (y.Source == kind) {
                if (iSw < 0 || y.Index == iSw) {
                    if (value1 < 0 || y.Low == value1) {
                        if (value2 < 0 || y.High == value2) {
                            if (value3 < 0 || y.End == value3) {
                                commands.RemoveAt (i);
                            }
                        }
                    }
                }
            }
        }
    }
}
