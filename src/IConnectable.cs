/// <summary>
/// Something whose links to others can be made and broken at run time (nodes, power sources).
/// </summary>
public interface IConnectable
{
    void AddConnection(IConnectable connection);
    void RemoveConnection(IConnectable connection);
    bool Contains(IConnectable connection);
}
