using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves a vertical scroll so that one of its items is centred.
/// </summary>
public class ScrollController : MonoBehaviour
{
	public ScrollRect scrollRect;

	public void SetCenterItem (int index)
	{
		int count = scrollRect.content.childCount;
		// 1 is the top of the list and 0 its bottom.
		scrollRect.verticalNormalizedPosition = count > 1 ? 1f - (float)index / (count - 1) : 1f;
	}
}
