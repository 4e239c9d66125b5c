using UnityEngine;

/// <summary>
/// Base of a row in a recycled scroll list (UIRecycleScroll): the list finds its rows by this
/// component and moves, names and shows them.
/// </summary>
public class UIContentBase : MonoBehaviour {
}
