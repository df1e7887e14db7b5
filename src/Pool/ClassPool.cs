/*
 * Recycles instances of a reference type that resets itself through IRelease. GetAItem reuses an
 * idle item from the queue or constructs a new one, lets the caller set it up and records it as
 * live. Retrive, RetrieveAt and Clear call each item's Release and move it to the idle queue, and
 * the pool's own Release does the same as Clear. ReleaseNotUse drops idle items from the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pool
{
    public class ClassPool<T> : IRelease where T : class,IRelease, new()
    {
        /// <summary>
        /// Handed-out items in the order they were taken; RetrieveAt removes by position, so later
        /// indexes shift down by one.
        /// </summary>
        private List<T> Lives;
        private Queue<T> Pool;

        public ClassPool()
        {
            Lives = new List<T>();
            Pool = new Queue<T>();
        }

        /// <summary>
        /// 获取池内T;
        /// </summary>
        /// <returns></returns>
        public T GetAItem(Action<T> ItemSetter = null)
        {
            T t= default(T);
            if (Pool.Count != 0)
            {
                t = Pool.Dequeue();
            }
            else
            {
                t = new T();
            }
            // Runs on reused items too, and those keep whatever state their Release left.
            if (ItemSetter != null)
            {
                ItemSetter(t);
            }
            Lives.Add(t);
            return t;
        }
        /// <summary>
        /// 清空对象池
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < Lives.Count; i++)
            {
                Lives[i].Release();
                Pool.Enqueue(Lives[i]);
            }
            Lives.Clear();
        }

        /// <summary>
        /// 回收池的方法;
        /// </summary>
        /// <param name="item"></param>
        public void Retrive(T item)
        {
            // Compares by reference; when the lookup gives -1 the item is not live and nothing
            // happens.
            int index = HelpTool.FindItem(Lives, temp => item == temp);
            if (index != -1)
            {
                RetrieveAt(index);
            }
        }

        /// <summary>
        /// 指定索引回收;
        /// </summary>
        /// <param name="index"></param>
        public void RetrieveAt(int index)
        {
            Lives[index].Release();
            Pool.Enqueue(Lives[index]);
            Lives.RemoveAt(index);
        }

        /// <summary>
        /// 这个释放Pool是释放内部存储器，并不回收内部存储
        /// </summary>
        public void Release()
        {
            Clear();
        }

        /// <summary>
        /// 根据索引取得对象;
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T this[int index]
        {
            get
            {
                // An out-of-range index gives null, not an exception: with 3 live items, index 3
                // or -1 returns null.
                if (Lives == null || Lives.Count <= index || index < 0)
                {
                    return null;
                }
                else
                {
                    return Lives[index];
                }
            }
        }

        public int Length
        {
            get 
            {
                return Lives.Count;
            }
        }

        /// <summary>
        /// 释放掉池内多余对象;
        /// </summary>
        public void ReleaseNotUse()
        {
            while (Pool.Count>0)
            {
                Pool.Dequeue();
            }
        }
    }
}
