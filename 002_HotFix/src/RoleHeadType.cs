/// <summary>
/// Portrait kinds of a role icon: 0 the small head, 1 the full body (as DataCaptain.GetCaptainPhoto reads headType).
/// </summary>
public enum RoleHeadType
{
    Mini = 0,
}
