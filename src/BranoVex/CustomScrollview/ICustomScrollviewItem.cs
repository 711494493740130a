using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace BranoVex.CustomScrollview
{
    /// <summary>
    /// Generic interface to work with the CustomScrollview
    /// </summary>
    public interface ICustomScrollviewItem
    {
        int ItemId { get; }

        /// <summary>
        /// Read and written by the scroll view to fade the item.
        /// </summary>
        float Alpha { get; set; }
    }
}
