/*
 * Models the filter operators Equal, Like, Range, List and SubQuery as a record with fixed shared
 * instances. It converts implicitly to and from the integer ids 0 to 4 and prints as its name.
 */
namespace Britevex.Analiza.App.Domain.Enumerations;
public record AddOperation(int Id, string Name)
{
    public static readonly AddOperation Equal = new AddOperation(0, "Equal");
    public static readonly AddOperation Like = new AddOperation(1, "Like");
    public static readonly AddOperation Range = new AddOperation(2, "Range");
    public static readonly AddOperation List = new AddOperation(3, "List");
    public static readonly AddOperation SubQuery = new AddOperation(4, "SubQuery");

    public static implicit operator int(AddOperation addOperation) => addOperation.Id;
    /// <summary>
    /// Converting an int back returns the shared instance for that id; any id outside 0–4, such as
    /// 5, throws.
    /// </summary>
    public static implicit operator AddOperation(int id) => Create(id);

    private static AddOperation Create(int id)
    {
        return id switch
        {
            0 => Equal,
            1 => Like,
            2 => Range,
            3 => List,
            4 => SubQuery,
            _ => throw new Exception($"Add Operation is not supported: {id}"),
        };
    }

    public override string ToString()
    {
        return Name;
    }
}
