/*
 * Exposes one optional unsigned call reference; null means no value is set.
 */
using System;

namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public interface IHolded
    {
        UInt32? CallRef { get; }
    }
}
