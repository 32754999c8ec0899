/*
 * Wraps one OLE DB table for typed reads and writes in two modes. With mode 1, values come from
 * the current row of the open reader and the row argument is mostly ignored; otherwise they come
 * from Rows of the DataTable in table. Callers assign the public fields, so table, reader,
 * adapter, Data and TableName must be set before the matching calls. Most typed getters catch
 * lookup and parse errors and return sentinels instead of throwing. Save pushes Data back through
 * adapter, and CloseAll disposes everything.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

public sealed class DataStore2
{
    public string                  TableName;
    public DataSet                 Data;
    public DataTable               table;
    public OleDbDataAdapter        adapter;
    public OleDbCommandBuilder     commandBuilder;
    public OleDbDataReader         reader;
    public OleDbCommand            command;
    public DataView                view;
    /// <summary>
    /// The value 1 selects reader mode (QueryMode.READER); any other value uses the DataTable path.
    /// </summary>
    public int                     mode;

    public static class QueryMode
    {
        public const int SELECT = 0;
        public const int READER = 1;
    }

    public DataStore2()
    {
        ;
    }


    public DataTable GetTable()
    {
        return this.table;
    }


    /// <summary>
    /// Clears table and Data before disposing them, then disposes command, adapter, builder and
    /// reader, skipping each null one. The fields still hold their disposed objects afterwards.
    /// </summary>
    public void CloseAll()
    {
        if ( table != null )
        {
            table.Clear();
        }

        if ( Data != null )
        {
            Data.Clear();
        }

        if ( table != null )
        {
            table.Dispose();
        }

        if ( Data != null )
        {
            Data.Dispose();
        }

        if ( command != null )
        {
            command.Dispose();
        }

        if ( adapter != null )
        {
            adapter.Dispose();
        }

        if ( commandBuilder != null )
        {
            commandBuilder.Dispose();
        }

        if ( reader != null )
        {
            reader.Dispose();
        }
    }


    /// <summary>
    /// Names resolve only in reader mode, through GetOrdinal, which throws for an unknown column.
    /// In table mode this returns -1 and the getters index columns by name instead.
    /// </summary>
    public int GetColumnIndex( string column )
    {
        if ( column == string.Empty )
        {
            return ( -1 );
        }

        if ( this.mode == 1 )
        {
            return ( this.reader.GetOrdinal( column ) );
        }

        return ( -1 );
    }


    /// <summary>
    /// Returns null when row is at or beyond the row count; a negative index is passed on to Rows.
    /// </summary>
    public DataRow GetRow( int row )
    {
        if ( row >= GetRowCount() )
        {
            return null;
        }

        return this.table.Rows[row];
    }


    public DataRow NewRow()
    {
        return this.table.NewRow();
    }


    public bool AddRow( DataRow newRow )
    {
        this.table.Rows.Add( newRow );

        return true;
    }


    /// <summary>
    /// Delete marks an existing row as Deleted, so Rows.Count is unchanged until the adapter saves
    /// or changes are accepted. A row added and not yet saved is removed at once.
    /// </summary>
    public bool DeleteRow( int row )
    {
        this.table.Rows[row].Delete();

        return true;
    }


    public bool ReplaceRow( int row, DataRow newRow )
    {
        return true;
    }


    public int GetRowCount()
    {
        return this.table.Rows.Count;
    }


    public DataView GetView()
    {
        return this.CreateView( string.Empty, string.Empty );
    }


    public DataView GetFilteredView( string filter )
    {
        return this.CreateView( filter, string.Empty );
    }


    /// <summary>
    /// The sort slot of the DataView constructor is passed empty, and Sort is set afterwards only
    /// when non-empty. The new view replaces view, so GetViewText and GetViewRow always index the
    /// latest one built.
    /// </summary>
    public DataView CreateView( string filter, string sort )
    {
        this.view = new DataView( this.table, filter, string.Empty, DataViewRowState.CurrentRows );

        if ( sort != string.Empty )
            this.view.Sort = sort;

        return this.view;
    }


    /// <summary>
    /// A negative row returns empty text before the mode is checked. In reader mode DBNull becomes
    /// empty text through ToString, and errors such as an unknown column name are caught and return
    /// empty text.
    /// </summary>
    public string GetText( int row, string column )
    {
        try
        {
            if ( row < 0 )
            {
                return string.Empty;
            }

            if ( this.mode == 1 )
            {
                object value = this.reader.GetValue( this.GetColumnIndex( column ) );

                if ( value == null )
                {
                    return string.Empty;
                }

                return ( value.ToString() );
            }

            return ( this.table.Rows[row][column].ToString() );
        }
        catch
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// In reader mode GetString throws for a non-string or DBNull column, and the catch turns that
    /// into empty text.
    /// </summary>
    public string GetText( int row, int column )
    {
        try
        {
            if ( row < 0 )
            {
                return string.Empty;
            }

            if ( this.mode == 1 )
            {
                return ( this.reader.GetString( column ) );
            }

            return ( this.table.Rows[row][column].ToString() );
        }
        catch
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// Nothing is caught here, so bad rows or columns throw to the caller. A negative row returns
    /// an empty string object, not null.
    /// </summary>
    public object GetData( int row, string column )
    {
        if ( row < 0 )
        {
            return string.Empty;
        }

        if ( this.mode == 1 )
        {
            return ( this.reader.GetData( this.GetColumnIndex( column ) ) );
        }

        return ( this.table.Rows[row][column] );
    }


    /// <summary>
    /// Values go through bool.Parse on their text, so only True or False (any case, spaces trimmed)
    /// succeed. Text such as 1 is caught and gives false, as do DBNull and empty cells. Reader mode
    /// does not check row.
    /// </summary>
    public bool GetBool( int row, string column )
    {
        try
        {
            if ( this.mode == 1 )
            {
                object value;
                value = this.reader.GetValue( this.GetColumnIndex( column ) );

                if ( value == System.DBNull.Value )
                    return false;

                return ( bool.Parse( value.ToString() ) );
            }

            if ( row < 0 )
            {
                return false;
            }

            if ( this.table.Rows[row][column].ToString() == string.Empty )
            {
                return false;
            }


            return ( bool.Parse( this.table.Rows[row][column].ToString() ) );
        }
        catch ( Exception )
        {
            return false;
        }
    }


    public bool GetBool( int row, int column )
    {
        try
        {
            if ( this.mode == 1 )
            {
                object value;
                value = this.reader.GetValue( column );

                if ( value == System.DBNull.Value )
                    return false;

                return ( bool.Parse( value.ToString() ) );
            }

            if ( row < 0 )
            {
                return false;
            }

            if ( this.table.Rows[row][column].ToString() == string.Empty )
            {
                return false;
            }


            return ( bool.Parse( this.table.Rows[row][column].ToString() ) );
        }
        catch
        {
            return false;
        }
    }


    /// <summary>
    /// DBNull in reader mode and any parse or lookup failure give -1, while an empty table cell
    /// gives 0, so a stored -1 reads the same as a failure. For example, a cell holding 12.5 fails
    /// int.Parse and returns -1.
    /// </summary>
    public int GetInt( int row, string column )
    {
        try
        {
            if ( this.mode == 1 )
            {
                object value;
                value = this.reader.GetValue( this.GetColumnIndex( column ) );
                if ( value == System.DBNull.Value )
                    return -1;

                return ( int.Parse( value.ToString() ) );
            }

            if ( row < 0 )
            {
                return ( -1 );
            }

            if ( this.table.Rows[row][column].ToString() == string.Empty )
            {
                return 0;
            }

            return ( int.Parse( this.table.Rows[row][column].ToString() ) );
        }
        catch
        {
            return ( -1 );
        }
    }


    /// <summary>
    /// Same rules as the name-based GetInt, with the column addressed by ordinal in both modes.
    /// </summary>
    public int GetInt( int row, int column )
    {
        try
        {
            if ( this.mode == 1 )
            {
                object value;
                value = this.reader.GetValue( column );
                if ( value == System.DBNull.Value )
                    return -1;

                return ( int.Parse( value.ToString() ) );
            }

            if ( row < 0 )
            {
                return ( -1 );
            }

            if ( this.table.Rows[row][column].ToString() == string.Empty )
            {
                return 0;
            }

            return ( int.Parse( this.table.Rows[row][column].ToString() ) );
        }
        catch
        {
            return ( -1 );
        }
    }


    /// <summary>
    /// In reader mode both DBNull and empty text return 0, unlike GetInt's -1. A negative row in
    /// table mode, or any failure, returns -1.
    /// </summary>
    public long GetLong( int row, string column )
    {
        try
        {
            if ( this.mode == 1 )
            {
                object value = this.reader.GetValue( this.GetColumnIndex( column ) );
                if ( value == System.DBNull.Value )
                    return 0;

                if ( value.ToString() == string.Empty )
                    return 0;

                return ( long.Parse( value.ToString() ) );
            }

            if ( row < 0 )
            {
                return ( -1 );
            }

            if ( this.table.Rows[row][column].ToString() == string.Empty )
            {
                return 0;
            }

            return ( long.Parse( this.table.Rows[row][column].ToString() ) );
        }
        catch ( Exception )
        {
            return ( -1 );
        }
    }


    /// <summary>
    /// Parsing uses the current culture, so decimal separators follow the thread's locale. DBNull
    /// gives -1 and an empty cell gives 0.
    /// </summary>
    public decimal GetDecimal( int row, string column )
    {
        try
        {
            if ( this.mode == 1 )
            {
                object value = this.reader.GetValue( this.GetColumnIndex( column ) );
                if ( value == System.DBNull.Value )
                    return -1;

                return ( decimal.Parse( value.ToString() ) );
            }

            if ( row < 0 )
            {
                return ( -1 );
            }

            if ( this.table.Rows[row][column].ToString() == string.Empty )
            {
                return 0;
            }

            return ( decimal.Parse( this.table.Rows[row][column].ToString() ) );
        }
        catch
        {
            return ( -1 );
        }
    }


    /// <summary>
    /// The row check runs before the mode check, so a negative row returns -1 even in reader mode;
    /// GetDouble below does the same.
    /// </summary>
    public float GetFloat( int row, string column )
    {
        try
        {
            if ( row < 0 )
            {
                return ( -1 );
            }

            if ( this.mode == 1 )
            {
                object value = this.reader.GetValue( this.GetColumnIndex( column ) );
                if ( value == System.DBNull.Value )
                    return -1;

                return ( float.Parse( value.ToString() ) );
            }

            if ( this.table.Rows[row][column].ToString() == string.Empty )
            {
                return 0;
            }

            return ( float.Parse( this.table.Rows[row][column].ToString() ) );
        }
        catch
        {
            return ( -1 );
        }
    }


    public double GetDouble( int row, string column )
    {
        try
        {
            if ( row < 0 )
            {
                return ( -1 );
            }

            if ( this.mode == 1 )
            {
                object value = this.reader.GetValue( this.GetColumnIndex( column ) );
                if ( value == System.DBNull.Value )
                    return -1;

                return ( double.Parse( value.ToString() ) );
            }

            if ( this.table.Rows[row][column].ToString() == string.Empty )
            {
                return 0;
            }

            return ( double.Parse( this.table.Rows[row][column].ToString() ) );
        }
        catch
        {
            return ( -1 );
        }
    }


    /// <summary>
    /// A negative row or DBNull returns the fixed sentinel built on the first line. In table mode
    /// the cell is cast to DateTime, so a non-date value throws because nothing is caught. The
    /// ToString and Parse round trip drops fractional seconds.
    /// </summary>
    public DateTime GetDateTime( int row, string column )
    {
        DateTime result = new DateTime( 1900, 1, 1, 1, 1, 1 );

        if ( row < 0 )
        {
            return ( result );
        }

        if ( this.mode == 1 )
        {
            object value = this.reader.GetValue( this.GetColumnIndex( column ) );
            if ( value == System.DBNull.Value )
                return result;

            return ( DateTime.Parse( value.ToString() ) );
        }

        if ( this.table.Rows[row][column] == System.DBNull.Value )
        {
            return ( result );
        }

        DateTime stored;
        stored = ( DateTime )this.table.Rows[row][column];
        result = DateTime.Parse( stored.ToString() );

        return ( result );
    }


    /// <summary>
    /// Indexes the view from the last CreateView call; view stays null until one of the view
    /// methods has run.
    /// </summary>
    public string GetViewText( int row, string column )
    {
        if ( row < 0 )
        {
            return string.Empty;
        }

        return ( this.view[row][column].ToString() );
    }


    /// <summary>
    /// Setters write straight into the table with no row check; the DataTable converts or rejects
    /// the value against the column's type.
    /// </summary>
    public void SetValue( int row, string column, string value )
    {
        this.table.Rows[row][column] = value;
    }


    public void SetValue( int row, string column, float value )
    {
        this.table.Rows[row][column] = value;
    }


    public void SetValue( int row, string column, double value )
    {
        this.table.Rows[row][column] = value;
    }


    public void SetValue( int row, string column, long value )
    {
        this.table.Rows[row][column] = value;
    }


    public void SetValue( int row, string column, int value )
    {
        this.table.Rows[row][column] = value;
    }


    public DataRow GetViewRow( int row )
    {
        return this.view[row].Row;
    }


    /// <summary>
    /// Returns true when Data is null, because nothing is attempted. On failure it shows the
    /// exception message and returns false. Update sends only changed rows, using the adapter's
    /// insert, update and delete commands.
    /// </summary>
    public bool Save()
    {
        bool saved = false;

        try
        {
            if ( this.Data != null )
            {
                this.adapter.Update( this.Data, this.TableName );
            }

            saved = true;
        }
        catch ( Exception error )
        {
            MessageBox.Show( error.Message );
        }

        return saved;
    }
}
