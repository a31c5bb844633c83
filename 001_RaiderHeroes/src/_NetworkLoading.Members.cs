public partial class _NetworkLoading
{
    public bool ContainIndex(int index)
    {
        // True when any entry in _list has this Index; an empty list gives false.
        return _list.Exists(item => item.Index == index);
    }
}
