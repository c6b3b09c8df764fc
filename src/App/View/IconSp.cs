/*
 * Shows a special type's large icon and can fade it in: SetAnimOpen makes the image transparent,
 * then after 0.3 s raises alpha to full over 0.5 s.
 */
using UnityEngine;
using LansaNo.Core;

namespace LansaNo.App.View
{
    public class IconSp : MonoBehaviour
    {
        public void OnRefreshIcon(SpecialType type)
        {
            gameObject.GetImage().sprite = UIManager.Instance.GetSpecialSpriteBig(type);
        }

        public void SetAnimOpen()
        {
            gameObject.GetImage().SetColorA(0);
            LeanTween.alpha(gameObject.GetRectTransform(), 1, 0.5f).setDelay(0.3f);
        }
    }
}
