// Stand-in for SplineMesh's ListChangedEventArgs (its ListChangeType enum is in src/, so the kind is not carried).
using System;

namespace SplineMesh
{
    public class ListChangedEventArgs<T> : EventArgs
    {
    }
}
