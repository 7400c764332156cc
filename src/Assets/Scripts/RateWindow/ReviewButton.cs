using UnityEngine;

/// <summary>
/// Кнопка отзыва: просит у магазина окно отзыва; PlayerPrefs "rennovia_ReviewButton" отмечает, что отзыв уже просили.
/// </summary>
public class ReviewButton : ButtonWidget
{
    protected override void DoTouch()
    {
        PlayerPrefs.SetInt("rennovia_" + GetType().Name, 1);
        ReviewRequestProxy.RequestReview();
    }
}
