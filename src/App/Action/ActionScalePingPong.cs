/*
 * Pulses the child Body, or the object itself when there is no such child, between its original
 * scale and a uniform _MaxSize in an endless ping-pong tween.
 */
using UnityEngine;

namespace LansaNo.App.Action
{
    public class ActionScalePingPong : MonoBehaviour, IActionEnemy
    {
        [SerializeField] private float _MaxSize = 1.1f;
        [SerializeField] private float _Sec = 0.2f;
        [SerializeField] private float _DelayMin;
        [SerializeField] private float _DelayMax;

        private GameObject _Body;
        private Vector3 _DefaultScale;

        private void Awake()
        {
            _Body = transform.Find("Body")?.gameObject ?? gameObject;
            _DefaultScale = _Body.transform.localScale;
        }

        public void StartAction()
        {
            _Body.transform.localScale = _DefaultScale;
            // The random delay in [_DelayMin, _DelayMax] lets instances started at the same time
            // pulse out of step.
            LeanTween.scale(_Body, Vector3.one * _MaxSize, _Sec).setLoopPingPong().setDelay(Random.Range(_DelayMin, _DelayMax));
        }

        public void FinishAction()
        {
            LeanTween.cancel(_Body);
        }
    }
}
