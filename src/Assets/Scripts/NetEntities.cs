/// <summary>
/// Holds a list of Storage records that starts empty rather than null.
/// </summary>
public class NetEntities
{
    public System.Collections.Generic.List<SqlAdapter.Storage> Storage = new System.Collections.Generic.List<SqlAdapter.Storage>();
}
