/*
 * OpenFilePanel returns null for every input, so callers must handle a null path.
 */
namespace RaiderHeroes.App.Scripts
{
    public static class JDFileOpenHelper
    {
        public static string OpenFilePanel(string title, string dir, string fileExt)
        {            
            return null;
        }
    }
}
