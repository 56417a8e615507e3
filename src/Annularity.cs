/*
 * Reads a list with the index wrapped around its length; an empty list gives default(T).
 */
using System.Collections;
using System.Collections.Generic;

public class Annularity<T>
{
    private IList<T> DataCol;

    public Annularity(IList<T> DataCol)
    {
        this.DataCol = DataCol;
    }

    public T GetData(int Index)
    {
        if (DataCol.Count == 0)
        {
            return default(T);
        }

        Index %= DataCol.Count;

        // C# % keeps the dividend's sign, so -1 with 3 items gives -1, which is shifted here to 2.
        if (Index < 0)
        {
            Index += DataCol.Count;
        }

        return DataCol[Index];
    }
}
