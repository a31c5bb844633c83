/// <summary>
/// Frame config ids; KeyValueList gives its BaseType keys their own equality tester.
/// </summary>
public class _FrameConfig
{
    public class CSVMsgIDEnum
    {
        public enum BaseType
        {
        }
    }
}
