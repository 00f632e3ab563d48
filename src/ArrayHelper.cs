/*
 * Generic array helpers driven by a key or test delegate. They sort in place in ascending or
 * descending order, pick the element with the largest or smallest key, find the first match or all
 * matches, and map each element to a key.
 */
using System;
using System.Collections.Generic;

  internal static class ArrayHelper
    {
       

        public delegate TKey Handler<T, TKey>(T t);
        /// <summary>升序<summary>
        public static void RaiseOrder<T, TKey>(T[] t, Handler<T, TKey> handler) where TKey : IComparable, IComparable<TKey>
        {
            // Each pass i swaps any later element with a smaller key into slot i, so slot i ends
            // up holding the smallest remaining key. With keys 3,1,2 the first pass gives 1,3,2
            // and the second gives 1,2,3. The sort is not stable, and every comparison calls
            // handler twice.
            for (int i = 0; i < t.Length - 1; i++)
            {
                for (int j = i + 1; j < t.Length; j++)
                {
                    T temp;
                    if (handler(t[i]).CompareTo(handler(t[j])) > 0)
                    {
                        temp = t[i];
                        t[i] = t[j];
                        t[j] = temp;
                    }
                }

            }
        }
        /// <summary>降序<summary>
        public static void DropOrder<T, TKey>(T[] t, Handler<T, TKey> handler) where TKey : IComparable, IComparable<TKey>
        {
            // This uses the same scheme as RaiseOrder with the comparison reversed, so slot i ends
            // up holding the largest remaining key.
            for (int i = 0; i < t.Length - 1; i++)
            {
                for (int j = i + 1; j < t.Length; j++)
                {
                    T temp;
                    if (handler(t[i]).CompareTo(handler(t[j])) < 0)
                    {
                        temp = t[i];
                        t[i] = t[j];
                        t[j] = temp;
                    }
                }

            }
        }

        /// <summary>得到最大值<summary>
        public static T Max<T, TKey>(T[] t, Handler<T, TKey> handler) where TKey : IComparable, IComparable<TKey>
        {
            // The array must hold at least one element, because t[0] is read first. On a tie the
            // earliest element is kept, since only a strictly greater key replaces it.
            TKey max = handler(t[0]);
            T result = t[0];
            for (int i = 1; i < t.Length; i++)
            {
                if (handler(t[i]).CompareTo(max) > 0)
                {
                    max = handler(t[i]);
                    result = t[i];
                }
            }
            return result;
        }

        /// <summary>得到最小值<summary>
        public static T Min<T, TKey>(T[] t, Handler<T, TKey> handler) where TKey : IComparable, IComparable<TKey>
        {
            // Same precondition and tie rule as Max, except that only a strictly smaller key
            // replaces the current one.
            TKey min = handler(t[0]);
            T result = t[0];
            for (int i = 1; i < t.Length; i++)
            {
                if (handler(t[i]).CompareTo(min) < 0)
                {
                    min = handler(t[i]);
                    result = t[i];
                }
            }
            return result;
        }





        public delegate bool FindHandler<T>(T t);

        public static T Find<T> (T[] arr, FindHandler<T> handler)
        {
            // If nothing matches, default(T) comes back (null for a class, zero for a number), so
            // a matching element equal to the default looks the same as no match.
            T result = default(T);
            for (int i = 0; i < arr.Length;i++)
            {
                if (handler(arr[i]))
                {
                    result = arr[i];
                    return result;
                }
            }

            return result;
        }

        public static List<T> FindAll<T>(T[] arr, FindHandler<T> handler)
        {
            // Matches keep their array order, and no match gives an empty list rather than null.
            List<T> listT = new List<T>();
            for (int i = 0; i < arr.Length; i++)
            {
                if (handler(arr[i]))
                {
                    listT.Add(arr[i]);
                }
            }
            return listT;
        }


        public delegate TKey SelectHandler<T, TKey>(T t);


        public static TKey[] Selected<T,TKey>(T[] arr,SelectHandler<T,TKey> handler)
        {
            // The output has the same length and order as the input.
            TKey[] list = new TKey[arr.Length];
            for (int i = 0; i < arr.Length;i++ )
            {
                list[i] = handler(arr[i]);
            }
            return list;
        }
    }
