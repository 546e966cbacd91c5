/*
 * Interface that exposes a result's Status through one getStatus accessor.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}
