/*
 * Shows a floating info panel for the meme under the cursor. Start subscribes to each listed slot
 * view's hover events. On enter, the panel fills in the name, cost, pattern size and type list and
 * marks the matching type views. On exit, it hides and unmarks them all. While the panel is
 * visible, Update keeps it at the cursor plus an offset.
 */
using System.Collections.Generic;
using UniRx;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public sealed class MemeSlotsInfoViewer : MonoBehaviour
{
    [SerializeField] private List<MemeSlotView> memeSlots = new();
    
    [Space]
    [SerializeField] private RectTransform memeInfoContainer; 
    [SerializeField] private Vector2 infoOffsetFromCursor;
    [SerializeField] private TMP_Text memeName;
    [SerializeField] private TMP_Text memeTypes;
    [SerializeField] private TMP_Text memeSize;
    [SerializeField] private TMP_Text memeCost;
    [SerializeField] private List<HighlitableMemeTypeView> memeTypesViews;

    private void Start()
    {
        foreach (var slot in memeSlots)
        {
            slot.OnHoverEnter.Subscribe(meme =>
            {
                memeInfoContainer.gameObject.SetActive(true);

                memeName.SetText(meme.MemeName);
                memeCost.SetText("{0}", meme.Cost);
                // The size is the pattern's first dimension by its second; a 2 by 3 array shows
                // 2x3.
                memeSize.SetText($"{meme.Pattern.GetLength(0)}x{meme.Pattern.GetLength(1)}");

                // Cleared first because the loop below appends to it.
                memeTypes.text = "";    
                memeTypesViews.ForEach(memeTypeView =>
                {
                    // MemeTypes is a bit set; a view is marked when its type's bits overlap it.
                    // With flags 5, the types with values 1 and 4 are marked and listed as "first
                    // / second", in the views' list order.
                    if (((int)memeTypeView.MemeType & (int)meme.MemeTypes) != 0)
                    {
                        memeTypeView.Mark();
                        memeTypes.text += (memeTypes.text.Length > 0 ? " / " : "") + memeTypeView.MemeType.ToString();
                    }
                });
            }).AddTo(this);
            
            slot.OnHoverExit.Subscribe(_ =>
            {
                memeInfoContainer.gameObject.SetActive(false);
                // Every view is unmarked, not only the marked ones.
                memeTypesViews.ForEach(memeTypeView => memeTypeView.Unmark());
            }).AddTo(this);
        }
    }

    private void Update()
    {
        if (!memeInfoContainer.gameObject.activeSelf) return;
        
        Vector2 mousePosition = Mouse.current.position.ReadValue();
        // With a null camera, the screen point maps as for an overlay canvas onto the parent
        // rect's plane.
        bool isConvertable = RectTransformUtility.ScreenPointToWorldPointInRectangle(
            (RectTransform)memeInfoContainer.parent,
            mousePosition,
            null,
            out Vector3 localPoint
        );

        // If the point can't be mapped, the panel stays where it was.
        if (!isConvertable) return;

        memeInfoContainer.position = localPoint + (Vector3)infoOffsetFromCursor;
    }
}
