// Stand-in for Telerik's Telerik.Windows.Data.QueryableCollectionView: a read-only list over the
// given items; WPF builds its own sortable view over it on the thread that binds it.
using System.Collections;
using System.Collections.ObjectModel;

namespace Telerik.Windows.Data;

public class QueryableCollectionView : ReadOnlyCollection<object>
{
    public QueryableCollectionView(IEnumerable source) : base(source?.Cast<object>().ToList() ?? new List<object>())
    {
    }
}
