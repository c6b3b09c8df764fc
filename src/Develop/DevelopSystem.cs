/*
 * Holds a static table of debug settings indexed by ContentId. It draws them as an IMGUI menu
 * where each tap cycles a value and pushes it to subscribers, and it shows an FPS counter. Other
 * code reads values with IsOn and GetValue, writes them with SetValue, and subscribes through
 * GetEventChangeValue. Opening the menu pauses game time, and Awake calls Destroy on the object.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.Develop
{
    public class DevelopSystem : Core.Singleton<DevelopSystem>
    {
        /// <summary>
        /// FPS is recalculated once at least this many seconds have passed.
        /// </summary>
        private const float Interval = 0.5f;

        /// <summary>
        /// The order must match _DebugSetting, because each value is used as an array index; Max
        /// equals the number of entries.
        /// </summary>
        public enum ContentId
        {
            // ゲーム内機能
            Fps,

            ShowDebugInfo,

            Ads,

            Coin_x10,

            Coin0,

            WeaponLvReset,

            WeaponAllGet,
            
            ShowDamage,
            
            StageChange,
            
            ResetScenarioFlag,
            
            NoEffect,

            SetRound,
            
            SetStageNo,
            
            SetPhaseNo,

            ScenarioTest,

            ScenarioSkip,

            Max,
        }

        [SerializeField]
        private GameObject _UI;

        [SerializeField]
        private Text _TextFps;

        private float  _OldTime = 0;
        private int    _Frame = 0;
        private float  _FrameRate = 0;
        private Canvas _Canvas;

        private class DebugSetting
        {
            public string Name { get; set; }
            public int Value { get; set; }
            /// <summary>
            /// Values cycle through 0 to MaxValue − 1, so the default of 2 makes a plain on/off
            /// toggle.
            /// </summary>
            public int MaxValue { get; set; } = 2;
            /// <summary>
            /// Carries each new value to whoever subscribed to this entry.
            /// </summary>
            public Subject<int> StreamChangeValue { get; } = new Subject<int>();
            
            public delegate string DelegateText();
            /// <summary>
            /// Optional label builder; when it is null, the menu shows OFF for 0 and ON otherwise.
            /// </summary>
            public DelegateText GetText { get; set; }
        }

        /// <summary>
        /// Static, so the values are shared by all instances and kept as long as the type is
        /// loaded.
        /// </summary>
        private static readonly DebugSetting[] _DebugSetting = new[]
        {
            // ReSharper disable StringLiteralTypo
            new DebugSetting() { Name = "FPS表示", Value = 1 },
            new DebugSetting() { Name = "デバッグ表示", Value = 0 },
            new DebugSetting() { Name = "広告表示", Value = 1 },
            new DebugSetting() { Name = "コイン×10", Value = 0 },
            new DebugSetting() { Name = "コインリセット", Value = 0 },
            new DebugSetting() { Name = "武器レベルリセット", Value = 0 },
            new DebugSetting() { Name = "武器全部ゲット", Value = 0 },
            new DebugSetting() { Name = "ダメージ数値表示", Value = 0 },
            new DebugSetting() { Name = "ステージ変更", Value = 0, MaxValue = 8 },
            new DebugSetting() { Name = "シナリオフラグリセット", Value = 0 },
            new DebugSetting() { Name = "エフェクト", Value = 1 },
            new DebugSetting() { Name = "周回数", Value = 0, MaxValue = 11 },
            new DebugSetting() { Name = "ステージNo", Value = 0, MaxValue = 8 },
            new DebugSetting() { Name = "フェーズNo", Value = 0, MaxValue = 21 },
            new DebugSetting() { Name = "シナリオテスト", Value = 0 },
            new DebugSetting() { Name = "シナリオスキップ", Value = 0 },
            // ReSharper restore StringLiteralTypo
        };

        /// <summary>
        /// Adds labels for the multi-valued entries, where 0 means off; for example, a SetRound
        /// value of 3 shows "3週目".
        /// </summary>
        private void SetSetting()
        {
            _DebugSetting[(int)ContentId.StageChange].GetText = () =>
            {
                var v = _DebugSetting[(int) ContentId.StageChange].Value;
                return v == 0 ? "-----" : $"Stage {v}";
            };
            
            _DebugSetting[(int)ContentId.SetRound].GetText = () =>
            {
                var v = _DebugSetting[(int) ContentId.SetRound].Value;
                return v == 0 ? "OFF" : $"{v}週目";
            };
            _DebugSetting[(int)ContentId.SetStageNo].GetText = () =>
            {
                var v = _DebugSetting[(int) ContentId.SetStageNo].Value;
                return v == 0 ? "OFF" : $"Stage {v}";
            };
            _DebugSetting[(int)ContentId.SetPhaseNo].GetText = () =>
            {
                var v = _DebugSetting[(int) ContentId.SetPhaseNo].Value;
                return v == 0 ? "OFF" : $"Phase {v}";
            };
        }
        
        /// <summary>
        /// Hands out the entry's shared subject, so every subscriber to one id receives the same
        /// notifications.
        /// </summary>
        public System.IObservable<int> GetEventChangeValue(ContentId id)
        {
            return _DebugSetting[(int) id].StreamChangeValue;
        }

        public void RemoveEventChangeValue(ContentId id)
        {
            // The subject is static, so disposing it affects that entry's stream for every caller
            // afterward.
            _DebugSetting[(int) id].StreamChangeValue.Dispose();
        }

        /// <summary>
        /// Without onnext the value changes silently, whereas taps in the menu notify any
        /// observers.
        /// </summary>
        public void SetValue(ContentId id, int value, bool onnext = false)
        {
            _DebugSetting[(int) id].Value = value;
            if (onnext)
            {
                _DebugSetting[(int) id].StreamChangeValue.OnNext(value);
            }
        }

        public bool IsOn(ContentId id)
        {
            // Any nonzero value counts as on, including the higher steps of multi-valued entries.
            return _DebugSetting[(int) id].Value != 0;
        }

        public int GetValue(ContentId id)
        {
            return _DebugSetting[(int) id].Value;
        }

        private void Awake()
        {
            Destroy(gameObject);
        }

        private void Start()
        {
            _OldTime = Time.realtimeSinceStartup;
            
            SetSetting();
        }

        private void Update()
        {
            // Counts frames and divides by the elapsed real time; for example, 31 frames over 0.52
            // s shows FPS:59.62.
            if (IsOn(ContentId.Fps))
            {
                _Frame++;
                var interval = Time.realtimeSinceStartup - _OldTime;

                if (interval >= Interval)
                {
                    _FrameRate = _Frame / interval;
                    _TextFps.text = $"FPS:{_FrameRate:f2}";
                    _OldTime = Time.realtimeSinceStartup;
                    _Frame = 0;
                }
            }
            else
            {
                _TextFps.text = string.Empty;
            }

            if (_Canvas.worldCamera == null)
            {
                // Reattaches the canvas to the main camera whenever it has none.
                _Canvas.worldCamera = Camera.main;
            }
        }

        public void OnTapMenu()
        {
            if (!_UI.activeSelf)
            {
                // A time scale of 0 pauses time-scaled gameplay while the menu is open, and 1
                // resumes it.
                Time.timeScale = 0;
                _UI.SetActive(true);
            }
            else
            {
                Time.timeScale = 1;
                _UI.SetActive(false);
            }
        }


        public void OnGUI()
        {
            if (!_UI.activeSelf)
            {
                return;
            }

            // Scales drawing from the reference resolution to the actual screen size.
            GUIUtility.ScaleAroundPivot(new Vector2(Screen.width / Utility.Resolution.ScreenW, Screen.height / Utility.Resolution.ScreenH), Vector2.zero);

            var guiStyleState = new GUIStyleState();
            var guiStyle = new GUIStyle();
            guiStyleState.textColor = Color.white;
            guiStyle.fontSize = 50;
            guiStyle.normal = guiStyleState;

            var buttonPos  = new Vector2(120, 300);
            var buttonSize = new Vector2(1000, 80);

            foreach (var setting in _DebugSetting)
            {
                // An entry with an empty name leaves a blank row.
                if (string.IsNullOrEmpty(setting.Name))
                {
                    buttonPos.y += buttonSize.y;
                    continue;
                }

                var valueText = setting.GetText != null ? setting.GetText() : setting.Value == 0 ? "OFF" : "ON";
                GUI.Label(new Rect(new Vector2(buttonPos.x + 600f, buttonPos.y), buttonSize), valueText, guiStyle);

                if (GUI.Button(new Rect(buttonPos, buttonSize), setting.Name, guiStyle))
                {
                    // Wraps at MaxValue; for example, StageChange with MaxValue 8 goes from 7 to
                    // 0.
                    setting.Value = (setting.Value + 1) % setting.MaxValue;
                    if (setting.StreamChangeValue.HasObservers)
                    {
                        setting.StreamChangeValue?.OnNext(setting.Value);
                    }
                }

                buttonPos.y += buttonSize.y;
            }

            // Resets the matrix so the scaling does not carry over into later GUI drawing.
            GUI.matrix = Matrix4x4.identity;
        }
    }
}
