/// <summary>
/// Entrust kinds numbered from 1, so a zero value matches neither Service nor Extra.
/// </summary>
public enum EntrustType
{
    Service  =  1 ,
    Extra    =  2 ,

}
