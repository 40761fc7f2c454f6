/// <summary>
/// Holds one chat code, SyncSociatyId, fixed at the value 10.
/// </summary>
public enum ChatType
{
    SyncSociatyId = 10
}
