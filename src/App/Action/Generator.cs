/*
 * Spawns enemies from a pool and gives each one a movement action and an optional shooter. Start
 * prepares the pool from the prefab's PoolNum and hides the child Shooter, which serves as a
 * template. StartAction builds a create step that places one enemy by generator type, attaches the
 * shooter and registers a release callback. It then schedules that step by pattern: once, forever
 * at _Interval, _Num times, _Num at once, or keeping up to _Num alive. emNum and loop are shared
 * by create, the schedules and the release callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    public class Generator : ActionOrder
    {
        public enum GeneratorType
        {
            Point,
            Circle,
            Zone,
            Radial,
        }
        private enum PatternType
        {
            Once,
            Infinity,
            Loop,
            Evenly,
            Limit,
        }
        [SerializeField] private GameObject _PrefabEnemy;
        [SerializeField] private GeneratorType _GeneratorType;
        [SerializeField] private PatternType _PatternType;
        [SerializeField] private int _Num;
        [SerializeField] private float _Interval = 1f;
        [SerializeField] private bool _IsRandom;
        [SerializeField] private float _AngleRange;
        [SerializeField] private GeneratorPointData _GeneratorPointData;
        [SerializeField] private GeneratorCircleData _GeneratorCircleData;
        [SerializeField] private GeneratorZoneData _GeneratorZoneData;
        [SerializeField] private GeneratorRadialData _GeneratorRadialData;
        private Pooler _Pooler;
        private GameObject _Shooteres;

        private void Start()
        {
            int num = _PrefabEnemy.GetComponent<EnemyProvider>().PoolNum;
            _Pooler = GameObject.FindGameObjectWithTag("Pooler/Enemy")?.GetComponent<PoolManager>()?.Setup(_PrefabEnemy, num);
            _Shooteres = GetComponentInChildren<Shooter>()?.gameObject;
            // The child shooter stays inactive as a template, and copies are made for each enemy.
            _Shooteres?.SetActive(false);
        }

        protected override void StartAction()
        {
            // loop counts the creates left for Loop, index feeds Evenly spacing, emNum counts live
            // enemies for Limit, and addRot carries each Radial shot direction into create.
            var loop = _Num;
            var index = 0;
            var emNum = 0;
            var addRot = Quaternion.identity;
            UnityAction create = () =>
            {
                var go = _Pooler.Get();
                go.transform.position = transform.position;
                // The spawn faces the generator's rotation plus the Radial shot angle, which is
                // identity for other types.
                go.transform.rotation = transform.rotation * addRot;
                var actionGenerator = GetComponent<ActionGenerator>();
                var actionData = actionGenerator.GetActionData();
                actionGenerator.AddComponent(go)?.SetData(actionData);
                switch (_GeneratorType)
                {
                    case GeneratorType.Point:
                        go.transform.position += _GeneratorPointData.GetPos(actionGenerator.ActionValue);
                        break;
                    case GeneratorType.Circle:
                        // circle参照してぶつけるとコピー元も値がへんかんされてしまう
                        var data = _GeneratorCircleData.Clone();
                        if (_IsRandom)
                            data.Size += UnityEngine.Random.Range(0f, _AngleRange);
                        if(_PatternType == PatternType.Evenly)
                        {
                            // Evenly spaces enemies round the circle: with _Num 4, StartPos is 0,
                            // 0.25, 0.5 and 0.75.
                            data.StartPos = 1f / _Num * index;
                        }
                        if (actionData is ActionCircleData)
                        {
                            var circle = actionData as ActionCircleData;
                            circle.IsGeneratorCircle = true;
                            data.Speed = circle.CircleDataList[0].Speed;
                            data.IsReverse = circle.CircleDataList[0].IsReverse;
                            var circleData = new CircleData(data);
                            circle.CircleDataList = new System.Collections.Generic.List<CircleData>();
                            circle.CircleDataList.Add(circleData);
                        }
                        go.transform.position += data.GetPos(actionGenerator.ActionValue);
                        break;
                    case GeneratorType.Zone:
                        go.transform.position += _GeneratorZoneData.GetPos(actionGenerator.ActionValue);
                        break;
                    case GeneratorType.Radial:
                        go.transform.position += _GeneratorRadialData.GetPos(actionGenerator.ActionValue);
                        break;
                }
                if (GetComponent<GeneratorAction>())
                {
                    actionData.Parent = transform;
                }

                GameObject shooter = null;
                if (_Shooteres != null && _Shooteres.GetComponent<Shooter>().IsValid)
                {
                    // Each child whose name starts with Set gets an inactive copy of the shooter,
                    // unless the template has a GroupAction. Otherwise one active copy goes on the
                    // enemy and gets damage and score from its EnemyParameter.
                    var sets = go.GetComponentsInChildren<Transform>().Where(comp => comp.name.StartsWith("Set")).ToList();
                    if (sets.Count > 0 && _Shooteres.GetComponent<GroupAction>() == null)
                    {
                        sets.ForEach(comp => Instantiate(_Shooteres, comp).SetActive(false));
                    }
                    else
                    {
                        // Only this single copy is kept in shooter, so only it is handed to the
                        // release callback below.
                        shooter = Instantiate(_Shooteres, go.transform);
                        shooter.SetActive(true);
                        EnemyParameter parameter = go.GetComponent<IDeliveryEnemyParameter>()?.GetEnemyParameter();
                        var parameterShell = new ShellEmParameter { Damage = parameter.Vitality, Score = parameter.Score };
                        shooter.GetComponent<IDeliveryShellEmParameter>().SetDelivaryShellParameter(parameterShell);
                    }
                }
                var game = Singleton<GameController>.Instance;
                // The all-kill phase is read at spawn time, so on release PhaseEnemyNum is
                // decremented only for enemies that incremented it.
                var isAllKillPhase = game.IsAllKillPhase;
                go?.GetComponent<IPooler>()?.Activation(() =>
                {
                    // On release, the shooter goes to its director's DeadAction or is destroyed,
                    // the enemy's transform is reset, and the enemy returns to the pool.
                    --emNum;
                    var director = shooter?.GetComponent<IActionDirector>();
                    director?.DeadAction();
                    if (shooter != null && director == null) Destroy(shooter);
                    go.transform.position = Vector3.zero;
                    go.transform.rotation = Quaternion.identity;
                    _Pooler.Free(go);
                    if (isAllKillPhase)
                        game.PhaseEnemyNum = Mathf.Max(game.PhaseEnemyNum - 1, 0);
                });
                ++emNum;
                if (isAllKillPhase)
                    game.PhaseEnemyNum++;
                if (_PatternType == PatternType.Loop)
                {
                    --loop;
                    if (loop <= 0) Done();
                }
            };
            switch (_GeneratorType)
            {
                case GeneratorType.Radial:
                    var radial = new UnityAction(() =>
                    {
                        _GeneratorRadialData.Shot(this, (dir, atk) =>
                        {
                            addRot = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
                            create?.Invoke();
                        });
                    });
					// create runs once per shot direction, so loop is scaled by the shots in one
					// volley. _Num 3 with radials of 4 and 2 shots gives 18 creates, or three
					// volleys.
					loop = loop * _GeneratorRadialData.ListRadial.Sum(r => r.OneShotNum);
                    // The first volley fires at once. Only Infinity and Loop repeat it, so other
                    // patterns fire a single volley.
                    radial?.Invoke();
                    switch (_PatternType)
                    {
                        case PatternType.Infinity:
                            IntervalAction(_Interval, radial, false);
                            break;
                        case PatternType.Loop:
                            if(loop > 0) IntervalAction(_Interval, radial, false);
                            break;
                    }
                    break;
                default:
                    switch (_PatternType)
                    {
                        case PatternType.Once:
                            create?.Invoke();
                            break;
                        case PatternType.Infinity:
                            create?.Invoke();
                            IntervalAction(_Interval, create, false);
                            break;
                        case PatternType.Loop:
                            create?.Invoke();
                            // With _Num 1, the first create calls Done and leaves loop at 0, so no
                            // interval starts.
                            if (loop > 0) IntervalAction(_Interval, create, false);
                            break;
                        case PatternType.Evenly:
                            // index here is the same variable that create reads for Evenly
                            // spacing.
                            for (index = 0; index < loop; ++index)
                            {
                                create?.Invoke();
                            }
                            break;
                        case PatternType.Limit:
                            // Starting at _Interval makes the first check spawn right away.
                            var timer = _Interval;
                            _Update = () =>
                            {
                                timer += Time.deltaTime;
                                if (timer >= _Interval)
                                {
                                    timer = 0;
                                    // Refills toward _Num live enemies. Zone fills the whole gap
                                    // in one tick, while other types add one per interval;
                                    // releases lower emNum so more can spawn.
                                    while (emNum < _Num)
                                    {
                                        create?.Invoke();
                                        if (_GeneratorType != GeneratorType.Zone)
                                            break;
                                    }
                                }
                            };
                            break;
                    }
                    break;
            }
        }
    }
}
