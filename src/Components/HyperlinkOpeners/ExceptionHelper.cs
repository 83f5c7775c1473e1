/*
 * Wraps synchronous and asynchronous work so that any exception is logged through DebugWrapper and
 * turned into an optional callback or a default result instead of propagating. The string overload
 * of SafeRunAsync builds on the generic async overload and ShowRetryView to offer the user a retry
 * dialog after a failure.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace Components.HyperlinkOpeners
{

    /// <summary>
    /// 通用异常处理规范
    /// </summary>
    public static class ExceptionHelper
    {
        public static void SafeRun(Action handler, Action<Exception> onError = null)
        {
            try{
                handler();
            }catch(Exception e)
            {
                DebugWrapper.LogException(e);
                onError?.Invoke(e);
            }
        }

        public static T SafeRun<T>(Func<T> handler, Func<Exception, T> onError = null)
        {
            try
            {
                return handler();
            }catch(Exception e)
            {
                DebugWrapper.LogException(e);
                // Without onError a failing call yields default(T), so reference results come back
                // as null and callers must handle that.
                return onError == null ? default(T) : onError(e);
            }
        }

        public static async Task SafeRunAsync(Func<Task> handler, Action<Exception> onError = null)
        {
            try
            {
                // Awaiting inside the try catches both exceptions thrown while creating the task
                // and faults of the task itself.
                await handler();
            }catch(Exception e)
            {
                DebugWrapper.LogException(e);
                onError?.Invoke(e);
            }
        }

        public static async Task<T> SafeRunAsync<T>(Func<Task<T>> handler, Func<Exception, Task<T>> onError = null)
        {
            try
            {
                return await handler();
            }catch(Exception e)
            {
                DebugWrapper.LogException(e);
                return onError == null ? default(T) : await onError(e);
            }
        }
        
        public static async Task<T> SafeRunAsync<T>(Func<Task<T>> handler, string defaultMsgWhenRetry)
        {
            // The failure path shows the dialog and immediately returns default(T); a later retry
            // runs independently, so its result never reaches this caller.
            return await SafeRunAsync(handler, e =>
            {
                // Uses the exception message, falling back to defaultMsgWhenRetry only when
                // Message is null.
                ShowRetryView(e.Message ?? defaultMsgWhenRetry, () =>
                {
                    // Retrying re-enters this same overload, so each further failure offers
                    // another retry.
                    SafeRunAsync(handler, defaultMsgWhenRetry);
                });
                return Task.FromResult(default(T));
            });
        }

        public static void ShowRetryView(string retryMsg, Action retry)
        {
            ConfirmationBox.ShowMessage(
                retryMsg,
                (isYes, o) =>
                {
                    // Only the confirm button reruns the work; declining closes the dialog and
                    // does nothing else.
                    if (isYes)
                    {
                        retry();
                    }
                },
                ConfirmationBoxButtons.YesNo,
                "重试",
                "取消",
                null,
                true,
                ButtonLayoutType.OKButtonOnRight);
        }

    }
    
}
