/*
 * Callback interface that receives a value of type R, which must implement Result, through
 * onResult.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}
