/*
 * Animates a batch of pooled objects flying from one point to another. Register hands out a
 * RunBuilder preset from the inspector fields, and callers override settings through its chained
 * setters. Play then runs a coroutine on the singleton that spawns one object per WaitTime and
 * tweens each one to the end point. Each finished tween returns its object to the shared pool and
 * reports its index; when all have finished, the builder releases leftovers and calls the
 * completion callback, optionally after a delay. The Updateing flag puts tweens, waits and the
 * delay timer on unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityTimer;

public class UI_GoldRun : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Play and the pool accessors go through it, so a UI_GoldRun must have woken
    /// before any run starts.
    /// </summary>
    private static UI_GoldRun instance;


    //模板
    [SerializeField]
    private GameObject Template;

    //类对象池
    private Pool.ClassPool<RunBuilder> RunBuilderPool
    {
        get
        {
            return new Pool.ClassPool<RunBuilder>();
        }
    }

    //内部管理的容器
    public VesselPool<NormalVessel> pool;

    /// <summary>
    /// Held by value in the builder's field and changed in place there, so the CurrCount that OnEnd
    /// counts down is the same one the coroutine set.
    /// </summary>
    private struct Runner
    {
        public Vector3 PosStart;
        public Vector3 PosEnd;
        public Vector3 Scale;
        public float Duration;
        public Ease m_Ease;
        public int Count;
        public float WaitTime;
        public float Delay;
        /// <summary>
        /// True：不影响游戏下继续执行
        /// </summary>
        public bool Updateing;
        /// <summary>
        /// 进行中的回调
        /// </summary>
        public System.Action<int> ItemOnCompoleted;
        /// <summary>
        /// 结束时的回调
        /// </summary>
        public System.Action onCompeleted;

        /// <summary>
        /// Items still running; set to Count when the coroutine starts and decremented by OnEnd.
        /// </summary>
        public int CurrCount;
    }

    public class RunBuilder : Pool.IRelease
    {
        private Runner runner;

        /// <summary>
        /// Vessels and Tweeners are filled in the same order, so slot i of each belongs to item i;
        /// Remove nulls both slots when an item finishes so that Release skips it.
        /// </summary>
        private List<NormalVessel> Vessels;
        private List<Tweener> Tweeners;

        public RunBuilder()
        {
            runner = default(Runner);
            Vessels = new List<NormalVessel>();
            Tweeners = new List<Tweener>();
        }

        /// <summary>
        /// 配置初始位置
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public RunBuilder SetStartPos(Vector3 position)
        {
            runner.PosStart = position;
            return this;
        }

        /// <summary>
        /// 配置结束位置
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public RunBuilder SetEndPos(Vector3 position)
        {
            runner.PosEnd = position;
            return this;
        }

        /// <summary>
        /// 配置初始和结束位置
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public RunBuilder SetPos(Vector3 positionStart, Vector3 positionEnd)
        {
            runner.PosStart = positionStart;
            runner.PosEnd = positionEnd;
            return this;
        }

        /// <summary>
        /// 配置持续时间
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        public RunBuilder SetDuration(float duration)
        {
            runner.Duration = duration;
            return this;
        }

        /// <summary>
        /// 配置缓动类型
        /// </summary>
        /// <param name="ease"></param>
        /// <returns></returns>
        public RunBuilder SetEase(Ease ease)
        {
            runner.m_Ease = ease;
            return this;
        }

        /// <summary>
        /// 配置是否受Time.timescale影响
        /// </summary>
        /// <param name="updateing"></param>
        /// <returns></returns>
        public RunBuilder SetUpdateing(bool updateing)
        {
            runner.Updateing = updateing;
            return this;
        }

        /// <summary>
        /// 配置物件数量
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public RunBuilder SetCount(int count)
        {
            runner.Count = count;
            return this;
        }

        /// <summary>
        /// 配置每次生成的时间间隔
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public RunBuilder SetWaitTime(float time)
        {
            runner.WaitTime = time;
            return this;
        }

        /// <summary>
        /// 配置结束后的延时执行
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public RunBuilder SetEndDelay(float time)
        {
            runner.Delay = time;
            return this;
        }

        /// <summary>
        /// 配置每次复制出的物件的缩放值
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public RunBuilder SetScale(Vector3 scale)
        {
            runner.Scale = scale;
            return this;
        }

        /// <summary>
        /// 配置一次完成的回调
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public RunBuilder SetItemOnCompoleted(System.Action<int> callback)
        {
            runner.ItemOnCompoleted = callback;
            return this;
        }

        /// <summary>
        /// The completion callback is stored before the coroutine starts, because with Count 0
        /// OnEnd invokes it straight away.
        /// </summary>
        public void Play(System.Action compeleted)
        {
            runner.onCompeleted = compeleted;
            Instance.StartRuner(Runer());
        }

        IEnumerator Runer()
        {
            runner.CurrCount = runner.Count;
            // With no items nothing completes, so the run ends at once.
            if (runner.Count <= 0)
                OnEnd();

            for (int i = 0; i < runner.Count; i++)
            {
                var vessel = Instance.Pool.GetAItem();
                Vessels.Add(vessel);


                // Each object is parented under the singleton, placed at the start, scaled and
                // then activated before its tween begins.
                vessel.InitVessel(Instance.transform);
                vessel.SetPositon(runner.PosStart);
                vessel.transform.localScale = runner.Scale;
                vessel.Active();

                // Copies the loop variable so each completion lambda reports its own index rather
                // than the final one.
                int index = i;
                Tweener tweener = DOTween.To(() =>
                {
                    return runner.PosStart;
                }, (pos) =>
                {
                    vessel.SetPositon(pos);
                }, runner.PosEnd, runner.Duration)
                .OnComplete(() =>
                {
                    // Clears the slots first, so a later Release does not hand this object back to
                    // the pool a second time.
                    Remove(index);
                    Instance.Pool.Retrive(vessel);
                    Instance.Pool.UpdateIndex();

                    runner.ItemOnCompoleted?.Invoke(index);

                    OnEnd();
                })
                .SetEase(runner.m_Ease)
                .SetUpdate(runner.Updateing);

                Tweeners.Add(tweener);

                // The wait type follows Updateing, so spawn spacing uses the same time base as the
                // tweens. Example: Count 10 and WaitTime 0.1 start the last tween about 0.9
                // seconds after the first.
                if (runner.Updateing)
                    yield return new WaitForSecondsRealtime(runner.WaitTime);
                else
                    yield return new WaitForSeconds(runner.WaitTime);
            }
        }

        void Remove(int index)
        {
            Vessels[index] = null;
            Tweeners[index] = null;
        }
        void OnEnd()
        {
            runner.CurrCount--;
            if (runner.CurrCount <= 0)
            {
                Release();
                if (runner.Delay > 0)
                {
                    // Updateing is passed as the timer's last argument, matching the delay to the
                    // time base of the tweens.
                    Timer.Register(runner.Delay, () =>
                    {
                        runner.onCompeleted?.Invoke();
                    }, null, false, runner.Updateing);
                }
                else
                {
                    runner.onCompeleted?.Invoke();
                }
            }

        }

        public void Release()
        {
            // Returns every object still held in a slot to the pool and kills any tween still
            // stored; OnEnd calls this once the last item has finished.
            for (int i = 0; i < Vessels.Count; i++)
            {
                if (Vessels[i] != null)
                {
                    Instance.Pool.Retrive(Vessels[i]);
                    Instance.Pool.UpdateIndex();
                }

                if (Tweeners[i] != null)
                {
                    Tweeners[i].Kill();
                }
            }
        }
    }

    [SerializeField]
    private Vector3 PosStart;
    [SerializeField]
    private Vector3 PosEnd;
    [SerializeField]
    private Vector3 Scale;
    [SerializeField]
    private float Duration;
    [SerializeField]
    private Ease m_Ease;
    [SerializeField]
    private int Count;
    [SerializeField, Tooltip("每个金币之间的时间间隔")]
    private float WaitTime = 0.1f;
    [SerializeField]
    private float Delay;

    public static UI_GoldRun Instance
    {
        get
        {
            return instance;
        }
    }

    public VesselPool<NormalVessel> Pool
    {
        get
        {
            // Created on first use from Template, so the pool only exists once a run or caller
            // needs it.
            if (pool == null)
                pool = new VesselPool<NormalVessel>(Template, true);
            return pool;
        }
    }

    /// <summary>
    /// Exposes the inspector Count, which Register copies into every builder it hands out.
    /// </summary>
    public int GetCount
    {
        get
        {
            return Count;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public RunBuilder Register()
    {
        // The initializer sets start, end, scale, duration, ease, count, wait and delay, so each
        // builder handed out starts from the inspector defaults before the caller overrides them.
        return RunBuilderPool.GetAItem((item) =>
        {
            item.SetPos(PosStart, PosEnd);
            item.SetScale(Scale);
            item.SetDuration(Duration);
            item.SetEase(m_Ease);
            item.SetCount(Count);
            item.SetWaitTime(WaitTime);
            item.SetEndDelay(Delay);
        });
    }

    void StartRuner(IEnumerator enumerator)
    {
        // Coroutines run on this MonoBehaviour, so disabling or destroying it stops any run in
        // progress.
        StartCoroutine(enumerator);
    }
}
