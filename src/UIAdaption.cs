/*
 * Positions a list of UI widgets in a row or column, either flowing from the first widget or
 * spreading out from the middle one. A separate mode instead sizes a background to fit a label's
 * printed text. Start schedules DoAdaption 0.05 s later. DoAdaption checks the setup for the
 * chosen mode, keeps only the usable widgets and dispatches to one layout method. Each widget is
 * placed from the local position, size and pivotOffset of the neighbour placed just before it, so
 * list order decides the result.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 自动调整物体的位置
/// 需要保证各部分的pivot坐标都为原始锚点
/// </summary>
public class UIAdaption : MonoBehaviour {
	public List<UIWidget> adaptionWidgets;
	public float spacing;
	public AdaptionType adaptionType;

    public UILabel label;
    public UIWidget background;
    public Vector2 sizeOffset = Vector2.zero;
    private void Start() {        
		// Invoke finds the method by its string name, so renaming DoAdaption breaks the delayed
		// call.
		Invoke ("DoAdaption",0.05f);
	}

	public void DoAdaption() {
		// List modes need at least one widget, while the background mode needs both label and
		// background. Either failure logs an error and moves nothing.
		if (adaptionType !=  AdaptionType.AdaptionBgSizeByLb && adaptionWidgets.Count == 0) {
			Debug.LogError ("Please set adaptionWidgets");
			return;
		}
        if (adaptionType == AdaptionType.AdaptionBgSizeByLb)
        {
            if(label == null || background == null)
            {
                Debug.LogError("Please set UILabel and Background");
                return;
            }
        }
		List<UIWidget> widgetsList = new List<UIWidget> ();
		for (int i = 0; i < adaptionWidgets.Count; i++) {
			// Only widgets that are active themselves and have local z below 10000 take part. The
			// rest are skipped and take no space, so the next widget closes the gap.
			if(adaptionWidgets[i].gameObject.activeSelf){
				if(adaptionWidgets[i].transform.localPosition.z < 10000) {
					widgetsList.Add (adaptionWidgets [i]);
				}
			}
		}
		switch (adaptionType) {
		case AdaptionType.LeftToRight:
			AdaptionLeftToRight (widgetsList);		
			break;
		case AdaptionType.TopToBottom:
			AdaptionTopToBottom (widgetsList);		
			break;
		case AdaptionType.CenterToLeftRight:
			AdaptionCenterToLeftRight (widgetsList);		
			break;
		case AdaptionType.CenterToTopBottom:
			AdaptionCenterToTopBottom (widgetsList);		
			break;
        case AdaptionType.AdaptionBgSizeByLb:
            AdaptionBgSizeByLb();
            break;
		}
	}

	/// <summary>
	/// The first widget stays where it is, and each later one goes to the right of the one before.
	/// Example: previous x 0, width 100, pivotOffset.x 0.5 gives 50; next width 40 with
	/// pivotOffset.x 0 gives 0; with spacing 10 the next widget lands at x 60.
	/// </summary>
	private void AdaptionLeftToRight(List<UIWidget> widgetsList) {
		for (int i = 1; i < widgetsList.Count; i++) {
			float commonX = widgetsList[i -1].transform.localPosition.x;
			float offsetPre = (1 - widgetsList [i - 1].pivotOffset.x) * widgetsList[i - 1].width;
			float offsetNext = widgetsList [i].pivotOffset.x * widgetsList[i].width;
			Vector3 pos = widgetsList [i].transform.localPosition;
			pos.x = commonX +  offsetPre + offsetNext + spacing;
			widgetsList [i].transform.localPosition = pos;
		}
	}

	/// <summary>
	/// The gap is pivotOffset.y times the previous height, plus (1 − pivotOffset.y) times the next
	/// height, plus spacing, measured downward. Example: previous y 0, height 80, pivotOffset.y
	/// 0.5; next height 20 with pivotOffset.y 1; spacing 5 gives y −45.
	/// </summary>
	private void AdaptionTopToBottom(List<UIWidget> widgetsList) {
		for (int i = 1; i < widgetsList.Count; i++) {
			float commonY = widgetsList[i - 1].transform.localPosition.y;
            float offsetPre = widgetsList[i - 1].pivotOffset.y * widgetsList[i - 1].height;
            float offsetNext = (1 - widgetsList[i].pivotOffset.y) * widgetsList[i].height;

			Vector3 pos = widgetsList [i].transform.localPosition;
			pos.y = commonY - (offsetPre + offsetNext + spacing);
			widgetsList [i].transform.localPosition = pos;
		}
	}

	private void AdaptionCenterToLeftRight(List<UIWidget> widgetsList) {
		// The widget at Count / 2 stays fixed, and the others are placed outward from it: lower
		// indices go left, higher ones go right. With four widgets, index 2 is fixed, 1 and then 0
		// move left, and 3 moves right. With one widget or none, nothing moves.
		int middleIndex = widgetsList.Count / 2;
		for (int i = middleIndex -1; i >= 0; i--) {
			float commonX = widgetsList[i + 1].transform.localPosition.x;
			float offsetPre = widgetsList [i + 1].pivotOffset.x * widgetsList[i + 1].width;
			float offsetNext =  (1 - widgetsList[i].pivotOffset.x) * widgetsList[i].width;

			Vector3 pos = widgetsList [i].transform.localPosition;
			pos.x = commonX - (offsetPre + offsetNext + spacing);
			widgetsList [i].transform.localPosition = pos;
		}

		for (int i = middleIndex + 1; i < widgetsList.Count; i++) {
			float commonX = widgetsList[i - 1].transform.localPosition.x;
			float offsetPre = (1 - widgetsList [i - 1].pivotOffset.x) * widgetsList[i - 1].width;
			float offsetNext = widgetsList [i].pivotOffset.x * widgetsList[i].width;
			Vector3 pos = widgetsList [i].transform.localPosition;
			pos.x = commonX +  offsetPre + offsetNext + spacing;
			widgetsList [i].transform.localPosition = pos;
		}
	}

	private void AdaptionCenterToTopBottom(List<UIWidget> widgetsList) {
		// Same centre split as the horizontal version: lower indices stack above the fixed widget
		// and higher indices below it.
		int middleIndex = widgetsList.Count / 2;
		for (int i = middleIndex -1; i >= 0; i--) {
			float commonY = widgetsList[i + 1].transform.localPosition.y;
            float offsetPre = (1 - widgetsList[i + 1].pivotOffset.y) * widgetsList[i + 1].height;
			float offsetNext = widgetsList[i].pivotOffset.y * widgetsList[i].height;

			Vector3 pos = widgetsList [i].transform.localPosition;
			pos.y = commonY + offsetPre + offsetNext + spacing;
			widgetsList [i].transform.localPosition = pos;
		}

		for (int i = middleIndex + 1; i < widgetsList.Count; i++) {
			float commonY = widgetsList[i - 1].transform.localPosition.y;
            float offsetPre = widgetsList[i - 1].pivotOffset.y * widgetsList[i - 1].height;
            float offsetNext = (1 - widgetsList[i].pivotOffset.y) * widgetsList[i].height;

			Vector3 pos = widgetsList [i].transform.localPosition;
			pos.y = commonY - (offsetPre + offsetNext + spacing);
			widgetsList [i].transform.localPosition = pos;
		}
	}

    /// <summary>
    /// Sizes are truncated to int: a printed size of 123.6 × 30 with sizeOffset (20, 10) gives 143
    /// × 40.
    /// </summary>
    private void AdaptionBgSizeByLb()
    {
        background.width = (int)(label.printedSize.x + sizeOffset.x);
        background.height = (int)(label.printedSize.y + sizeOffset.y);
    }

    #region Enum

    /// <summary>
    /// Unity stores these values by member order, so inserting a member before existing ones
    /// changes the mode that saved objects use.
    /// </summary>
    public enum AdaptionType {
		TopToBottom,
		LeftToRight,
		CenterToLeftRight,
        CenterToTopBottom,
        AdaptionBgSizeByLb
    }
	#endregion
}
