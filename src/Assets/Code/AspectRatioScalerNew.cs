/*
 * Scales the target uniformly so content laid out at a fixed width and height fits this object's
 * rect, recomputing whenever that rect resizes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AspectRatioScalerNew : UIBehaviour
{
    [SerializeField] protected RectTransform target;
    [SerializeField] protected float originalWidth;
    [SerializeField] protected float originalHeight;

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();

        var rectTransform = (RectTransform)transform;
        var widthSizeDif = originalWidth / rectTransform.rect.width;
        var heightSizeDif = originalHeight / rectTransform.rect.height;
        // The larger ratio lets the tighter axis decide: original 200x100 in a 100x100 rect gives
        // 2 and 1, so scale 0.5.
        var size = 1 / Mathf.Max(widthSizeDif, heightSizeDif);
        target.localScale = Vector3.one * size;
    }
}
