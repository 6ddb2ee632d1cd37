using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Bravebex.Utils
{
    /// <summary>
    /// Eine BindingList, die sich nach der natürlichen Ordnung ihrer Elemente sortieren lässt.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T> where T : System.IComparable<T>
    {
        public void Sort()
        {
            List<T> sorted = Items.OrderBy(item => item).ToList();
            Items.Clear();
            sorted.ForEach(Items.Add);
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
    }
}
