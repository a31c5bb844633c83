/// <summary>
/// Holds two integer fields, a count and a maximum count, and has no behaviour of its own.
/// </summary>
internal class _dataResult1
{
    public int max_count;

    public int count;
}
