/*
 * Keeps a horizontal scrolling list snapped so that one item is centred and enlarged. Dragging
 * shrinks every item. When the drag ends, SlideToNearest waits for the scroll to slow, picks the
 * nearest slot and lets Update ease the content there, and then the chosen item grows. Item i is
 * child i+1 of the layout group.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIHorizontalSelectedItemManager : MonoBehaviour
{
	//Events - Handlers
	public delegate void ItemClicked();
	public event ItemClicked OnItemClicked;

	public ScrollRect scrollRect;
	public HorizontalLayoutGroup hlgScroll;
	public GameObject SelectedItem;
	
	int itemTotalWidth = 165;
	int itemHalfWidth = 60;
	
	private bool isLerping = false;
	private RectTransform rtHLGScrollRect = null;
	private Vector2 centreTarget = new Vector2();
	Vector3 shrinkScale = new Vector3(0.75f, 0.75f, 1.0f);
	Vector3 growScale = new Vector3(1.2f, 1.2f, 1.0f);

	void Awake()
	{
		rtHLGScrollRect = hlgScroll.GetComponent<RectTransform>();
	}

	// Use this for initialization
	void Start ()
	{
		// Each item gets an equal share of the content width; for example, 660 units over 4
		// children gives 165 per item and 82 as the half width.
		itemTotalWidth = (int)(rtHLGScrollRect.rect.width / hlgScroll.transform.childCount);
		itemHalfWidth = itemTotalWidth / 2;

		foreach (Transform t in hlgScroll.transform)
		{
			LayoutElement le = t.gameObject.GetComponent<LayoutElement>();
			le.preferredWidth = itemTotalWidth;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isLerping)
		{
			float oldTargetX = rtHLGScrollRect.offsetMax.x;
			// Each frame moves a fraction of 3 × deltaTime of the remaining distance, so the
			// motion slows near the target; once a frame moves less than 0.5 units, the content
			// snaps exactly and the selected item grows.
			float newTargetX = Mathf.Lerp(rtHLGScrollRect.offsetMax.x, centreTarget.x, 3.0f * Time.deltaTime);
			
			rtHLGScrollRect.offsetMax = new Vector2(newTargetX, 0.0f);
			rtHLGScrollRect.offsetMin = new Vector2(newTargetX, 0.0f);

			float step = oldTargetX - newTargetX;

			if (step < 0.5f && step > -0.5f)
			{
				isLerping = false;
				CentreOn (centreTarget);
				GrowSelectedItem ();
			}
		}
	}

	public void OnBeginDrag()
	{
		Debug.Log ("Begin Dragging");
		isLerping = false;
		// Stopping coroutines cancels a pending SlideToNearest, so its fallback snap can't fire
		// during the new drag.
		StopAllCoroutines ();
		ShrinkAllItems ();
	}

	public void OnEndDrag()
	{
		Debug.Log ("End Dragging");
		StartCoroutine (SlideToNearest ());	
	}

	IEnumerator SlideToNearest()
	{
		// waiting for a smaller velocity
		while (scrollRect.velocity.sqrMagnitude > 50.0f)
		{
			yield return new WaitForSeconds(0.05f);
		}

		// Rounds to the nearest slot: with offset -250, width 165 and half width 82, (250 + 82) /
		// 165 = 2, which gives a target of -330.
		int nearestIndex = (int) (-rtHLGScrollRect.offsetMax.x + itemHalfWidth) / itemTotalWidth;

		centreTarget = new Vector2(-(nearestIndex * itemTotalWidth), 0.0f);

		SelectedItem = hlgScroll.transform.GetChild(nearestIndex+1).gameObject;
		isLerping = true;

		// If easing still hasn't finished after 2 s, the content is snapped and the item grown
		// anyway.
		yield return new WaitForSeconds(2.0f);

		// hammer check - something went wrong with the lerping
		if (isLerping)
		{
			isLerping = false;
			CentreOn (centreTarget);
			GrowSelectedItem ();
		}
	}	

	public void OnItem_Click(GameObject go)
	{
		// Subtracting one from the sibling index turns a child into its item index, the inverse of
		// the +1 used elsewhere.
		int itemIndex = go.transform.GetSiblingIndex() - 1;
		FocusOn (itemIndex);

		if (OnItemClicked != null)
			OnItemClicked ();
	}

	public void FocusOn(int itemIndex)
	{
		ShrinkAllItems ();
		centreTarget = new Vector2(-(itemIndex * itemTotalWidth), 0.0f);
		SelectedItem = hlgScroll.transform.GetChild(itemIndex+1).gameObject;

		CentreOn (centreTarget);
		GrowSelectedItem ();
	}

	void CentreOn(Vector2 target)
	{
		rtHLGScrollRect.offsetMax = target;
		rtHLGScrollRect.offsetMin = target;
	}

	void CentreOn(GameObject go)
	{
		int itemIndex = go.transform.GetSiblingIndex() - 1;
		centreTarget = new Vector2(-(itemIndex * itemTotalWidth), 0.0f);
		SelectedItem = hlgScroll.transform.GetChild(itemIndex+1).gameObject;

		CentreOn(centreTarget);
	}

	void GrowSelectedItem()
	{
		if (SelectedItem != null)
		{
			TweenScale tscale = SelectedItem.GetComponent<TweenScale>();

			RectTransform rt = SelectedItem.GetComponent<RectTransform> ();

			if (tscale != null)
			{			
				// Tweens start from the current scale, so an interrupted grow or shrink carries on
				// from where it stopped.
				tscale.from = rt.localScale;
				tscale.to = growScale;

				tscale.duration = 0.5f;
				
				tscale.ResetToBeginning();
				tscale.PlayForward();
			}

		}
	}

	void ShrinkItem(GameObject item)
	{
		if (item != null)
		{
			TweenScale tscale = item.GetComponent<TweenScale>();

			RectTransform rt = item.GetComponent<RectTransform> ();

			if (tscale != null && rt != null)
			{			
				tscale.from = rt.localScale;
				tscale.to = shrinkScale;
				
				tscale.duration = 0.5f;

				tscale.ResetToBeginning();
				tscale.PlayForward();
			}
		}
	}

	void ShrinkAllItems()
	{
		foreach (Transform t in hlgScroll.transform)
		{
			ShrinkItem(t.gameObject);
		}
	}
}
