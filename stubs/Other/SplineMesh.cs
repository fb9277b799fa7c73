// Stand-in for SplineMesh's ListChangedEventArgs (its ListChangeType enum is in src/, so the kind is not carried).
using System;
using System.Collections.Generic;

namespace SplineMesh
{
    public class ListChangedEventArgs<T> : EventArgs
    {
        public List<T> newItems;
        public List<T> removedItems;
        public int insertIndex, removeIndex;
    }
}
