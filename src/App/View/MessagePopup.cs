/*
 * Title and text popup whose comment area grows with its text. Callers put a
 * MessagePopup.PopupParam in the core popup's ArgmentObject, and OnOpen copies it into the two
 * texts.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.View
{
    public class MessagePopup : UIBase
    {
        [SerializeField]
        private Text _TextTitle;
        [SerializeField]
        private Text _TextComment;

        public override void OnOpen()
        {
            base.OnOpen();
            var param = _PopupParam.ArgmentObject as PopupParam;
            _TextTitle.text = param.Title;
            _TextComment.text = param.Comment;

            // Waits for the first LateUpdate after the text is set, then fits the comment height
            // to preferredHeight and moves it down by half that height, so with a centred pivot
            // its top stays at the anchor.
            gameObject.LateUpdateAsObservable().First()
            .Subscribe(_ =>
            {
                var rt = _TextComment.gameObject.GetRectTransform();
                var size = rt.sizeDelta;
                size.y = _TextComment.preferredHeight;
                rt.sizeDelta = size;
                rt.SetAnchoredPositionY(-size.y * 0.5f);
            });
        }

        public class PopupParam
        {
            public string Title {get;set;}
            public string Comment {get;set;}
        }
    }
}
