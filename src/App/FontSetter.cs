/*
 * At Start, sets the font of the Text that GetText returns for this object to TextData.Font, and
 * leaves it unchanged when either the Text or the font is null.
 */
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;

namespace LansaNo.App
{
    public class FontSetter : MonoBehaviour
    {
        void Start()
        {
            Text text = gameObject.GetText();
            if(text == null)
            {
                return;
            }

            Font font = TextData.Font;
            if(font == null)
            {
                return;
            }
            text.font = font;
        }
    }
}
