/*
 * Reads and writes one folder's Data.csv in Shift-JIS. ReadLines loads the whole file on every
 * call. ReadCell turns a zero-based slot row and a column into one comma-split cell. ReadColumn,
 * ReadGrid and ReadInt are built on these two. Write rebuilds the file from the league number and
 * 32 rows, so a later read gets back the same values.
 */
using System.IO;
using System.Text;

/// <summary>
/// The CSV a save or template folder keeps: the first line holds the league number (an index into
/// Launcher.ProcessNames), each following line one slot as "slot,label,p1,p2,p3,p4,p5". Missing
/// rows and cells read as null.
/// </summary>
public sealed class CsvDataFile
{
    public const int RowCount = 32;
    public const int GridWidth = 5;

    private string[] ReadLines(string folder)
    {
        try
        {
            // Any failure to read, such as a missing folder or file, is caught here, so every
            // reader sees an empty file and returns nulls or 0.
            return File.ReadAllLines(folder + @"\Data.csv", Encoding.GetEncoding("shift_jis"));
        }
        catch
        {
            return new string[0];
        }
    }

    private string ReadCell(string[] lines, int row, int column)
    {
        if (row + 1 >= lines.Length)
        {
            return null;
        }
        string[] cells = lines[row + 1].Split(',');
        // An empty cell reads as null, the same as a missing one. In "a,,b", column 1 gives null.
        if (column >= cells.Length || cells[column] == string.Empty)
        {
            return null;
        }
        return cells[column];
    }

    public string[] ReadColumn(string folder, int column)
    {
        string[] lines = ReadLines(folder);
        string[] values = new string[RowCount];
        for (int row = 0; row < RowCount; row++)
        {
            values[row] = ReadCell(lines, row, column);
        }
        return values;
    }

    public string[,] ReadGrid(string folder)
    {
        string[] lines = ReadLines(folder);
        string[,] grid = new string[RowCount, GridWidth];
        for (int row = 0; row < RowCount; row++)
        {
            for (int column = 0; column < GridWidth; column++)
            {
                // Grid column 0 is file column 2, after the slot and label cells.
                grid[row, column] = ReadCell(lines, row, column + 2);
            }
        }
        return grid;
    }

    public int ReadInt(string folder)
    {
        string[] lines = ReadLines(folder);
        if (lines.Length == 0)
        {
            return 0;
        }
        // Only the first line is read, and text that does not parse gives 0.
        return Converter.ParseIntSafe(lines[0]);
    }

    public void Write(string folder, int league, string[] slots, string[] labels, string[,] grid)
    {
        StringBuilder text = new StringBuilder();
        text.Append(league.ToString()).Append("\r\n");
        for (int row = 0; row < RowCount; row++)
        {
            // slots and labels need at least 32 entries and grid must be 32 by 5. A null value
            // appends nothing, so it is written as an empty cell and reads back as null.
            text.Append(slots[row]).Append(',').Append(labels[row]);
            for (int column = 0; column < GridWidth; column++)
            {
                text.Append(',').Append(grid[row, column]);
            }
            text.Append("\r\n");
        }
        File.WriteAllText(folder + @"\Data.csv", text.ToString(), Encoding.GetEncoding("shift_jis"));
    }
}
