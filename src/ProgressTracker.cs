/*
 * Tracks one state per index and reports when all indexes agree; Initialize must be called first.
 * Each assign stores a state, then compares every entry with entry 0, and when all match it resets
 * them to -1 and returns true. With size 2, assigning (0,5) gives false and then (1,5) gives true
 * and resets. Because -1 is the reset value, assigning -1 can also complete a match. Values
 * survive resets.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

public sealed class ProgressTracker
{
    int   count;
    int[] states;

    public int[] Values;


    public ProgressTracker()
    {
        ;
    }

    public void Initialize( int size )
    {
        this.states = new int[size];
        this.Values = new int[size];
        this.count = size;

        Reset();
    }

    public void Reset()
    {
        for ( int i = 0; i < this.count; i++ )
        {
            this.states[i] = -1;
        }
    }

    public bool TryAssign( int index, int state )
    {
        this.states[index] = state;

        int i;
        for ( i = 1; i < this.count; i++ )
        {
            if ( this.states[0] != this.states[i] )
            {
                break;
            }
        }

        if ( i >= this.count )
        {
            Reset();

            return true;
        }

        return false;
    }

    public bool TryAssignWithValue( int index, int state, int value )
    {
        this.states[index] = state;
        this.Values[index] = value;

        int i;
        for ( i = 1; i < this.count; i++ )
        {
            if ( this.states[0] != this.states[i] )
            {
                break;
            }
        }

        if ( i >= this.count )
        {
            Reset();

            return true;
        }

        return false;
    }

    public bool HasAnyValue()
    {
        for ( int i = 0; i < this.count; i++ )
        {
            if ( this.states[i] > -1 )
            {
                return true;
            }
        }

        return false;
    }
}
