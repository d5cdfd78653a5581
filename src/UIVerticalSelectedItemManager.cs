using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical list of selectable items; the vertical twin of UIHorizontalSelectedItemManager. Every
/// child of the layout group is an item.
/// </summary>
public class UIVerticalSelectedItemManager : MonoBehaviour
{
	//Events - Handlers
	public delegate void ItemClicked();
	public event ItemClicked OnItemClicked;

	public VerticalLayoutGroup vlgScroll;
	public GameObject SelectedItem;

	int itemTotalHeight = 165;

	private RectTransform rtVLGScrollRect = null;

	void Awake()
	{
		rtVLGScrollRect = vlgScroll.GetComponent<RectTransform>();
	}

	// Use this for initialization
	void Start ()
	{
		// Height of each item is the layout height split evenly over all children.
		itemTotalHeight = (int)(rtVLGScrollRect.rect.height / vlgScroll.transform.childCount);
	}

	public void OnItem_Click(GameObject go)
	{
		CentreOn (go);

		if (OnItemClicked != null)
			OnItemClicked ();
	}

	public void CentreOn(GameObject go)
	{
		SelectedItem = go;

		Vector2 target = new Vector2(0.0f, go.transform.GetSiblingIndex() * itemTotalHeight);
		rtVLGScrollRect.offsetMax = target;
		rtVLGScrollRect.offsetMin = target;
	}
}
