/*
 * Keeps a label showing the current gacha ticket count followed by its unit text, updated on every
 * value from UIManager's ticket stream.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Core;

namespace LansaNo.App.View
{
    public class GachaTicket : MonoBehaviour
    {
        void Awake()
        {
            var text = gameObject.GetText();
            UIManager.Instance.StreamGachaTicket
            .Subscribe(x => 
            {
                text.text = $" {x}{TextData.Get("Text_Gacha_Ticket_Unit")}";
            });
        }
    }
}
