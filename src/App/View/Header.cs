/*
 * Drives the shared header bar. UIManager's header stream sets the title text, shows the result
 * part and opens the header only at hierarchy 0, and closes it when null is pushed. It also swaps
 * between the coin and ticket displays through CanvasGroup alpha: ShowGacha shows tickets when any
 * are held and coins otherwise, and HideGacha returns to coins.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Ad;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.View
{
    public class Header : UIBase
    {
        public class Parameter
        {
            public string TextId { get; set; }
            public int Hierarchy { get; set; }
        }
        public override bool IsEnableBg => false;

        [SerializeField]
        private Text _TextName;
        [SerializeField]
        private GameObject _Result;
        [SerializeField]
        private CanvasGroup _CGTotalCoin;
        [SerializeField]
        private CanvasGroup _CGGachaTicket;

        void Start()
        {
            var ui = UIManager.Instance;
            ui.OnHeader()
            .Subscribe(parameter => 
            {
                if(parameter != null)
                {
                    _TextName.text = TextData.Get(parameter.TextId);
                    // Deeper levels update the title but leave the open state as it is.
                    _Result.SetActive(parameter.Hierarchy == 0);
                    if(parameter.Hierarchy == 0)
                    {
                        OnOpen();
                    }
                }
                else
                {
                    OnClose();
                }
            });

            if(AdUtility.IsVerticallyLong())
            {
                // Tall screens get 132 units more height and move down by half of that.
                var rectTransform = _UI.GetRectTransform();
                var size = rectTransform.sizeDelta;
                size.y += 132f;
                rectTransform.sizeDelta = size;
                rectTransform.AddAnchoredPositionY(-66f);
            }

            int ticket = 0;

            // Latest ticket count, read when ShowGacha arrives.
            ui.StreamGachaTicket.Subscribe(x => ticket = x);
            ui.StreamEvent.Where(x => x == UIEvent.ShowGacha)
            .Where(_ => ticket > 0)
            .Subscribe(_ => 
            {
                // Alpha only hides the group; its objects stay active.
                _CGTotalCoin.alpha = 0;
                _CGGachaTicket.alpha = 1;
            });
            ui.StreamEvent.Where(x => x == UIEvent.ShowGacha)
            .Where(_ => ticket <= 0)
            .Subscribe(_ => 
            {
                _CGTotalCoin.alpha = 1;
                _CGGachaTicket.alpha = 0;
            });
            ui.StreamEvent.Where(x => x == UIEvent.HideGacha)
            .Subscribe(_ => 
            {
                _CGTotalCoin.alpha = 1;
                _CGGachaTicket.alpha = 0;
            });
        }
    }
}
