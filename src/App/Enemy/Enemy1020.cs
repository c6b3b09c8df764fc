/*
 * Rocks a launcher about Z around its authored angle with a cosine wave computed each frame. Once
 * the parent EnemyProvider's health rate falls to _VitalityRate, it slides to the authored
 * position plus _Offset. StartAction restores the pose and installs the per-frame _Update
 * delegate, and FinishAction clears the phase flag and calls SetNothing.
 */
using UnityEngine;
using LansaNo.App.Action;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App.Enemy
{
    /// <summary>
    /// 敵・ミサイル発射台が体力半分で格納される敵
    /// </summary>
    public class Enemy1020 : LansaNo.Utility.ActionBase, IActionEnemy
    {
        [SerializeField] private Vector3 _Offset = Vector3.zero;
        /// <summary>移動速度</summary>
        [SerializeField] private float _MoveSec = 0.5f;
        /// <summary>遷移が行われる体力</summary>
        [SerializeField, Range(0f, 1f)] private float _VitalityRate;
        /// <summary>Z軸の回転速度</summary>
        [SerializeField] private float _RotationAngleSec;
        /// <summary>Z軸の最小回転角度</summary>
        [SerializeField] private float _RotationAngleMin;
        /// <summary>Z軸の最大回転角度</summary>
        [SerializeField] private float _RotationAngleMax;
        /// <summary>座標の初期地点</summary>
        private Vector3 _DefaultPos;
        /// <summary>初期Z軸の回転位置</summary>
        private float _DefaultRotZ;
        /// <summary>フェーズチェンジしたフラグ</summary>
        private bool _IsPhaseChange;
        
        /// <summary>
        /// Captures the authored pose before any run moves it, so every StartAction can restore it.
        /// </summary>
        private void Awake()
        {
            _DefaultPos = transform.localPosition;
            _DefaultRotZ = transform.localRotation.eulerAngles.z;
        }

        public void StartAction()
        {
            var prov = GetComponentInParent<EnemyProvider>();

            // Random start within one full swing period of 2 × _RotationAngleSec.
            var timer = Random.Range(0, _RotationAngleSec * 2);

            transform.localPosition = _DefaultPos;
            transform.SetLocalEulerAngleZ(_DefaultRotZ);
            
            _Update = () =>
            {
                // Checked every frame, but the flag makes the move fire only once per run.
                if (!_IsPhaseChange && prov.VitalityRate <= _VitalityRate)
                {
                    _IsPhaseChange = true;
                    LeanTween.cancel(gameObject);
                    LeanTween.moveLocal(gameObject, (_DefaultPos + _Offset), _MoveSec);
                }

                // Wraps over a period of 2 × _RotationAngleSec; with 1 s, a timer of 1.9 plus 0.2
                // becomes 0.1.
                timer = Mathf.Repeat(timer + Time.deltaTime, _RotationAngleSec * 2);

                // Gives 1 at timer 0, 0 at _RotationAngleSec and 1 again at twice that, so the
                // angle goes from max to min and back.
                var rate = Mathf.Cos(timer / _RotationAngleSec * Mathf.PI) * 0.5f + 0.5f;

                var rot = transform.localEulerAngles;
                // The limits are offsets from the authored angle, not absolute angles.
                rot.z = Mathf.Lerp(_DefaultRotZ + _RotationAngleMin, _DefaultRotZ + _RotationAngleMax, rate);     
                transform.localEulerAngles = rot;
            };
        }

        public void FinishAction()
        {
            _IsPhaseChange = false;
            SetNothing();
        }
    }
}
