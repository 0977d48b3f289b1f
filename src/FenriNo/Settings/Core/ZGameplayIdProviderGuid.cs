/*
 * Issues gameplay ids whose value is a fresh GUID in the "N" format, which is 32 hex digits with
 * no hyphens or braces.
 */
using System;

namespace FenriNo.Settings.Core
{
    public class ZGameplayIdProviderGuid : ZIGameplayIdProvider
    {
        public ZGameplayIdProviderGuid()
        {

        }

        public ZGameplayId GetNewId()
        {
            var id = new ZGameplayId();
            id.value = Guid.NewGuid().ToString("N");
            return id;
        }
    }
}
