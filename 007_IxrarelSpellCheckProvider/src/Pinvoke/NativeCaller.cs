/*
 * Dispatches a call to one of two delegates, a 32-bit and a 64-bit variant of the same native
 * entry point, choosing by the process bitness that ProcessInfo computes once. Func overloads
 * return the chosen delegate's result, and Action overloads return nothing. Each overload takes
 * both delegates first and then the arguments, which pass through unchanged in the order given.
 * Only the selected delegate runs, so the other is never invoked in this process.
 */
using System;

namespace Ixrarel.SpellCheckProvider.Pinvoke
{
    class NativeCaller
    {
        #region Func
        /// <summary>
        /// One-argument form: when Is64BitProcess is true, nativeFunction64(param1) runs and its
        /// value is returned; otherwise nativeFunction32(param1) runs.
        /// </summary>
        internal static TResult Func<T1, TResult>(Func<T1, TResult> nativeFunction32
                                                                , Func<T1, TResult> nativeFunction64
                                                                , T1 param1)
        {
            return ProcessInfo.Is64BitProcess ? nativeFunction64(param1) : nativeFunction32(param1);
        }

        /// <summary>
        /// Two-argument form with the same selection rule; both arguments reach the chosen delegate
        /// in order.
        /// </summary>
        internal static TResult Func<T1, T2, TResult>(Func<T1, T2, TResult> nativeFunction32
                                                    , Func<T1, T2, TResult> nativeFunction64
                                                    , T1 param1, T2 param2)
        {
            return ProcessInfo.Is64BitProcess ? nativeFunction64(param1, param2) : nativeFunction32(param1, param2);
        }

        /// <summary>
        /// Three-argument form; exceptions from the chosen delegate reach the caller unchanged,
        /// since nothing here catches them.
        /// </summary>
        internal static TResult Func<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> nativeFunction32
                                        , Func<T1, T2, T3, TResult> nativeFunction64
                                        , T1 param1, T2 param2, T3 param3)
        {
            return ProcessInfo.Is64BitProcess ? nativeFunction64(param1, param2, param3) : nativeFunction32(param1, param2, param3);
        }

        /// <summary>
        /// Six-argument form. Func overloads exist for one, two, three, six and eight arguments
        /// only, so a four- or five-argument native function has no matching overload here.
        /// </summary>
        internal static TResult Func<T1, T2, T3, T4, T5, T6, TResult>(Func<T1, T2, T3, T4, T5, T6, TResult> nativeFunction32
                                                    , Func<T1, T2, T3, T4, T5, T6, TResult> nativeFunction64
                                                    , T1 param1, T2 param2, T3 param3, T4 param4, T5 param5, T6 param6)
        {
            return ProcessInfo.Is64BitProcess
                       ? nativeFunction64(param1, param2, param3, param4, param5, param6)
                       : nativeFunction32(param1, param2, param3, param4, param5, param6);
        }

        /// <summary>
        /// Eight-argument form, the widest Func overload in this class.
        /// </summary>
        internal static TResult
            Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult>(Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult> nativeFunction32
                                            , Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult> nativeFunction64
                                            , T1 param1, T2 param2, T3 param3, T4 param4, T5 param5, T6 param6, T7 param7,
                                            T8 param8)
        {
            return ProcessInfo.Is64BitProcess
                       ? nativeFunction64(param1, param2, param3, param4, param5, param6, param7, param8)
                       : nativeFunction32(param1, param2, param3, param4, param5, param6, param7, param8);
        }
        #endregion

        #region Action
        /// <summary>
        /// Action forms cover one to five arguments and run exactly one of the two void delegates,
        /// picked by the same bitness flag as the Func forms.
        /// </summary>
        internal static void Action<T1>(Action<T1> nativeAction32, Action<T1> nativeAction64, T1 param1)
        {
            if (ProcessInfo.Is64BitProcess)
            {
                nativeAction64(param1);
            }
            else
            {
                nativeAction32(param1);
            }
        }

        /// <summary>
        /// Two-argument action; the 32-bit delegate runs whenever the flag is false.
        /// </summary>
        internal static void Action<T1, T2>(Action<T1, T2> nativeAction32, Action<T1, T2> nativeAction64, T1 param1, T2 param2)
        {
            if (ProcessInfo.Is64BitProcess)
            {
                nativeAction64(param1, param2);
            }
            else
            {
                nativeAction32(param1, param2);
            }
        }

        /// <summary>
        /// Three-argument action with the same branch.
        /// </summary>
        internal static void Action<T1, T2, T3>(Action<T1, T2, T3> nativeAction32, Action<T1, T2, T3> nativeAction64, T1 param1, T2 param2, T3 param3)
        {
            if (ProcessInfo.Is64BitProcess)
            {
                nativeAction64(param1, param2, param3);
            }
            else
            {
                nativeAction32(param1, param2, param3);
            }
        }

        /// <summary>
        /// Four-argument action with the same branch.
        /// </summary>
        internal static void Action<T1, T2, T3, T4>(Action<T1, T2, T3, T4> nativeAction32, Action<T1, T2, T3, T4> nativeAction64, T1 param1, T2 param2, T3 param3, T4 param4)
        {
            if (ProcessInfo.Is64BitProcess)
            {
                nativeAction64(param1, param2, param3, param4);
            }
            else
            {
                nativeAction32(param1, param2, param3, param4);
            }
        }

        /// <summary>
        /// Five-argument action, the widest Action overload here.
        /// </summary>
        internal static void Action<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5> nativeAction32, Action<T1, T2, T3, T4, T5> nativeAction64, T1 param1, T2 param2, T3 param3, T4 param4, T5 param5)
        {
            if (ProcessInfo.Is64BitProcess)
            {
                nativeAction64(param1, param2, param3, param4, param5);
            }
            else
            {
                nativeAction32(param1, param2, param3, param4, param5);
            }
        }

        #endregion
    }
}
