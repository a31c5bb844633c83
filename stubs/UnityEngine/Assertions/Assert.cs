// Stand-in of the engine: UnityEngine.Assertions. The project imports this namespace and calls nothing in it; the one type here
// makes the import resolve.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
