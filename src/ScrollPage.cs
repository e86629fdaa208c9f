using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Paged scroll view: when a drag ends it snaps to the nearest page of the content and reports a
/// page change as (totalPage, curPage).
/// </summary>
public class ScrollPage : MonoBehaviour, IEndDragHandler
{
    public event Action<int, int> OnPageChanged;

    private int curPage = 0;

    public void OnEndDrag(PointerEventData eventData)
    {
        ScrollRect rect = GetComponent<ScrollRect>();
        int totalPage = rect.content.childCount;
        // Pages sit at even steps of the normalized position, e.g. 0, 0.5 and 1 for three pages.
        int page = totalPage > 1 ? Mathf.RoundToInt(rect.horizontalNormalizedPosition * (totalPage - 1)) : 0;
        float target = totalPage > 1 ? page / (float)(totalPage - 1) : 0;
        DOTween.To(() => rect.horizontalNormalizedPosition, x => rect.horizontalNormalizedPosition = x, target, 0.2f);
        if (page != curPage)
        {
            curPage = page;
            OnPageChanged?.Invoke(totalPage, curPage);
        }
    }
}
